using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Ixrarel.Updater.Api;
using Ixrarel.Windows.Logger;
using static Ixrarel.Updater.Api.NativeMethods;
namespace Ixrarel.Updater
{
    public static class ProcessExtensions
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(ProcessExtensions));

        // Gets the user token from the currently active session
        public static bool GetSessionUserToken(ref IntPtr phUserToken)
        {
            var bResult = false;
            var hImpersonationToken = IntPtr.Zero;
            // uint.MaxValue marks that no active session has been found.
            uint activeSessionId = uint.MaxValue;

            var pSessionInfo = IntPtr.Zero;
            var sessionCount = 0;

            // Get a handle to the user access token for the current active session.
            if (WTSEnumerateSessions(
                WTS_CURRENT_SERVER_HANDLE,
                0,
                1,
                ref pSessionInfo,
                ref sessionCount) != 0)
            {
                var arrayElementSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                var current = pSessionInfo;

                // If several sessions are active, the last one enumerated wins.
                for (var i = 0; i < sessionCount; i++)
                {
                    var sessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure(
                        current, typeof(WTS_SESSION_INFO));
                    // Moves to the next element of the unmanaged array, one struct size at a time.
                    current += arrayElementSize;
                    if (sessionInfo.State == WTS_CONNECTSTATE_CLASS.WTSActive)
                        activeSessionId = (uint)sessionInfo.SessionID;
                }
            }

            // If enumerate session fails then try with WTSGetActiveConsoleSessionId
            if (activeSessionId == uint.MaxValue)
            {
                // Get the Active session Id
                activeSessionId = WTSGetActiveConsoleSessionId();
            }

            // This call needs the SeTcbPrivilege that a LocalSystem service holds; otherwise it
            // fails and false is returned.
            if ((WTSQueryUserToken(activeSessionId, ref hImpersonationToken) != 0))
            {
                // Convert the Impersonation Token to Primary Token
                bResult = DuplicateTokenEx(hImpersonationToken, 0, IntPtr.Zero, SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                    TOKEN_TYPE.TokenPrimary, ref phUserToken);

                // The primary token in phUserToken is a separate handle, so the impersonation
                // token can be closed here; the caller owns phUserToken.
                CloseHandle(hImpersonationToken);
            }
            return bResult;
        }

        private static IntPtr GetLinkedToken(IntPtr hUserToken)
        {
            IntPtr hToken = IntPtr.Zero;
            try
            {
                uint dwReturnLength = 0;
                // This first call only asks for the needed buffer size, so its failure is
                // expected.
                GetTokenInformation(hUserToken,
                    TOKEN_INFORMATION_CLASS.TokenLinkedToken, IntPtr.Zero, dwReturnLength, out dwReturnLength);

                var pLinkedTokenInfo = Marshal.AllocHGlobal((int)dwReturnLength);

                if (GetTokenInformation(hUserToken, TOKEN_INFORMATION_CLASS.TokenLinkedToken, pLinkedTokenInfo,
                    dwReturnLength, out dwReturnLength))
                {
                    var linkedTokenInfo = (TOKEN_LINKED_TOKEN)Marshal.PtrToStructure(
                        pLinkedTokenInfo, typeof(TOKEN_LINKED_TOKEN));
                    // For a UAC split token this is the paired token; it stays zero if the query
                    // fails.
                    hToken = linkedTokenInfo.LinkedToken;
                }
                Marshal.FreeHGlobal(pLinkedTokenInfo);

            }
            catch (Exception e)
            {
                Logger.Warn("Exception when getting linkedToken", e);
            }

            return hToken;
        }

        /// <summary>
        /// Launches the given application with the given command line as active user and waits for the process to terminate.
        /// </summary>
        public static bool StartProcessAsCurrentUserAndWait(string appPath,
            string cmdLine = null, string workDir = null, bool visible = true)
        {
            var hUserTokenDup = IntPtr.Zero;
            var pi = new PROCESS_INFORMATION();
            var hEnv = IntPtr.Zero;

            try
            {
                // Get the user token for the active session
                if (!GetSessionUserToken(ref hUserTokenDup))
                    throw new Exception("StartProcessAsCurrentUserAndWait: GetSessionUserToken failed.");

                // The process is started with the linked token when one exists, else with the
                // session token, while the environment block comes from the session token.
                var linkedToken = GetLinkedToken(hUserTokenDup);
                if (linkedToken == IntPtr.Zero)
                    linkedToken = hUserTokenDup;
                if (!CreateEnvironmentBlock(ref hEnv, hUserTokenDup, false))
                    throw new Exception("StartProcessAsCurrentUserAndWait: CreateEnvironmentBlock failed.");

                // lpDesktop names the interactive window station and desktop, so the window
                // appears on the user's screen instead of the service's.
                var si = new STARTUPINFO
                {
                    cb = Marshal.SizeOf(typeof(STARTUPINFO)),
                    wShowWindow = (short)(visible ? SW.SHOW : SW.HIDE),
                    lpDesktop = @"winsta0\default"
                };

                // CREATE_UNICODE_ENVIRONMENT is needed because CreateEnvironmentBlock builds a
                // Unicode block.
                var dwCreationFlags = CREATE_UNICODE_ENVIRONMENT | (uint)(visible ? CreateProcessFlags.CREATE_NEW_CONSOLE : CreateProcessFlags.CREATE_NO_WINDOW);

                if (!CreateProcessAsUser(
                    linkedToken // HANDLE hToken
                    , appPath // LPCTSTR lpApplicationName
                    , cmdLine // LPTSTR lpCommandLine
                    , IntPtr.Zero // LPSECURITY_ATTRIBUTES lpProcessAttributes
                    , IntPtr.Zero // LPSECURITY_ATTRIBUTES lpThreadAttributes
                    , false // BOOL bInheritHandles
                    , dwCreationFlags // DWORD dwCreationFlags
                    , hEnv // LPVOID lpEnvironment
                    , workDir // LPCTSTR lpCurrentDirectory
                    , ref si // LPSTARTUPINFO lpStartupInfo
                    , out pi // LPPROCESS_INFORMATION lpProcessInformation
                    ))
                {
                    int err = Marshal.GetLastWin32Error();
                    throw new Exception("StartProcessAsCurrentUserAndWait: CreateProcessAsUser failed.  Error Code -" + err);

                }

                // Blocks with no timeout, and the exit code is not read, so true only means the
                // process started and ended.
                Process.GetProcessById((int)pi.dwProcessId).WaitForExit();
            }
            finally
            {
                // Runs on every path, including the throws above, so the token, environment block
                // and process handles are released.
                CloseHandle(hUserTokenDup);
                if (hEnv != IntPtr.Zero)
                {
                    DestroyEnvironmentBlock(hEnv);
                }
                CloseHandle(pi.hThread);
                CloseHandle(pi.hProcess);

            }

            return true;
        }

    }
}
