/*
 * Pairs a 32-bit and a 64-bit DLL file name with the language codes they serve;
 * MsspIntegrationHelper makes one registration per code.
 */
using System.Collections.Generic;

namespace Ixrarel.Windows.Common.SpellerServer
{
    public class DllFileNameInfo
    {
        public DllFileNameInfo(string dll32FileName, string dll64FileName, List<string> languageCodes)
        {
            Dll32FileName = dll32FileName;
            Dll64FileName = dll64FileName;
            // The caller's list reference is kept as it is, so later changes to that list show
            // through here.
            LanguageCodes = languageCodes;
        }

        public string Dll32FileName { get; private set; }
        public string Dll64FileName { get; private set; }
        public List<string> LanguageCodes { get; private set; }
    }
}
