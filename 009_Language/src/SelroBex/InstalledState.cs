using System.IO;

namespace SelroBex
{
    /// <summary>
    /// Installation is detected once per process by the presence of installed.ini next to this
    /// assembly; the cached result is never refreshed, so a file added or removed later is not
    /// seen.
    /// </summary>
    public class InstalledState
    {
        private static bool mIsInstalledStatusDefined = false;
        private static bool mIsInstalled;

        public static bool IsInstalled
        {
            get
            {
                //Caches the value, as the installation state shouldn't change during execution.
                if (mIsInstalledStatusDefined)
                {
                    return mIsInstalled;
                }

                //If the file exists, Talsatec Read must be installed.
                var talsatecDir = Path.GetDirectoryName(typeof(InstalledState).Assembly.Location);
                var flagFile = talsatecDir + @"\installed.ini";
                mIsInstalled = File.Exists(flagFile);

                // Set only after mIsInstalled is assigned, so the cached branch never returns an
                // unassigned result.
                mIsInstalledStatusDefined = true;

                return mIsInstalled;
            }
        }
    }
}
