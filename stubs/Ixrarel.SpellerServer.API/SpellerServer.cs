// Stand-in for the speller server API (legacy speller clients, MS Office CSAPI and OpenOffice integration); not the real product library.
using System;
using System.Collections.Generic;

namespace Ixrarel.SpellerServer.API
{
    public enum VerificationState
    {
        Verified,
        Misspelt
    }

    public interface ISpeller
    {
        VerificationState Verify(int wordListId, string word);
        IEnumerable<string> Suggest(int wordListId, string word);
        void AddUserWord(string word);
        void AddSessionWord(string sessionWord);
        void ResetSessionWords();
        void AddSessionReplacement(string replace, string with);
        string GetSessionReplacement(string word);
        void ResetReplacements();
    }

    public interface ISpellerServer
    {
        /// <summary>Handles the command a client left in the shared memory file.</summary>
        void ProcessCommand();
    }

    public static class SpellerServerFactory
    {
        public static ISpellerServer CreateSpellerServer(ISpeller speller, IntPtr windowHandle, int windowMessage, string memFileName, string mutexName)
        {
            return new PlainSpellerServer();
        }

        /// <summary>
        /// The client protocol of the real server (commands left in a shared memory file) is not
        /// rebuilt: a command is acknowledged and nothing more.
        /// </summary>
        private sealed class PlainSpellerServer : ISpellerServer
        {
            public void ProcessCommand()
            {
            }
        }
    }
}

namespace Ixrarel.SpellerServer.API.mssp3
{
    public class CsapiDlls
    {
        public string Custom32BitDllFileName { get; set; }
        public string Custom64BitDllFileName { get; set; }
    }

    /// <summary>Registration of a CSAPI speller DLL with MS Office: a plain stand-in that registers nothing.</summary>
    public class Mssp3Configurator
    {
        public Mssp3Configurator(string languageCode, CsapiDlls dlls)
        {
            LanguageCode = languageCode;
            Dlls = dlls;
        }

        public string LanguageCode { get; }
        public CsapiDlls Dlls { get; }

        public bool TryRegister32BitComponent()
        {
            return false;
        }

        public void UnregisterComponent()
        {
        }
    }
}

namespace Ixrarel.SpellerServer.API.OpenOffice
{
    /// <summary>Registration of the speller extension with OpenOffice: a plain stand-in that registers nothing.</summary>
    public class OpenOfficeExtensionConfigurator
    {
        public OpenOfficeExtensionConfigurator(string extensionFile, string componentId)
        {
            ExtensionFile = extensionFile;
            ComponentId = componentId;
        }

        public string ExtensionFile { get; }
        public string ComponentId { get; }

        public bool TryRegisterComponent()
        {
            return false;
        }

        public void UnregisterComponent()
        {
        }
    }
}
