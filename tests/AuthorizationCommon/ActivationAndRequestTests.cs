using System;
using Ixrarel.Authorization.Common;
using Ixrarel.Authorization.Common.Requests;
using Xunit;

namespace Parts.Tests.AuthorizationCommon
{
    public class ActivationAndRequestTests
    {
        [Fact]
        public void ActivationCodeCheckCharacterAcceptsSignedAndRefusesTampered()
        {
            var body = "ABCD1234EFGH";
            var code = body + ActivationCode.GenerateSignedChar(body);
            Assert.True(ActivationCode.VerifyActivationCode(code));
            var tampered = "ABCD1235EFGH" + code[code.Length - 1];
            Assert.False(ActivationCode.VerifyActivationCode(tampered));
        }

        [Fact]
        public void EncodedRequestDecodesToItsOwnType()
        {
            var request = new ActivateDesktopRequest
            {
                RequestType = nameof(ActivateDesktopRequest),
                AppId = "app",
                ActivationCode = "CODE1",
                BoxId = "box",
                UserId = "user"
            };
            var decoded = RequestDecoder.Decode(RequestEncoder.Encode(request));
            var typed = Assert.IsType<ActivateDesktopRequest>(decoded);
            Assert.Equal("CODE1", typed.ActivationCode);
            Assert.Equal("box", typed.BoxId);
            Assert.Equal("app", typed.AppId);
        }

        [Fact]
        public void GarbageDoesNotDecode()
        {
            Assert.Throws<ArgumentException>(() => RequestDecoder.Decode("not base64!"));
        }
    }
}
