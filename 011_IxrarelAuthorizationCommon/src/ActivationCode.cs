/*
 * Computes a check character for activation codes and verifies codes whose last character is the
 * check character for the body before it.
 */
using System.Text;

namespace Ixrarel.Authorization.Common
{
    public class ActivationCode
    {
        private const string ACODE_CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public static char GenerateSignedChar(string activationCode)
        {
            int sum = 0;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(activationCode))
            {
                sum += b;
            }

            // The byte sum picks an alphabet index: for body "A" the sum is 65, and 65 % 36 = 29
            // gives '3'.
            var selector = sum % ACODE_CHARS.Length;
            return ACODE_CHARS[selector];
        }

        public static bool VerifyActivationCode(string activationCode)
        {
            var lastCharIndex = activationCode.Length;
            var codeChar = activationCode.Substring(0,lastCharIndex-1);
            var signedChar = activationCode.ToCharArray(lastCharIndex - 1,1)[0];

            return GenerateSignedChar(codeChar) == signedChar;
        }
    }
}
