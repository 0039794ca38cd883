/*
 * Reports whether installed.ini exists in this assembly's directory. The file is checked once, and
 * the answer is cached in the static fields for the life of the process.
 */
using Talsatec.Scanning.Access2Text;
using System.IO;

namespace SelroBex
{
    public class InstalledState
    {
        static bool mIsInstalledStatusDefined = false;
        static bool mIsInstalled = false;

        public static bool IsInstalled
        {
            get
            {
                if (!mIsInstalledStatusDefined)
                {
                    mIsInstalled = File.Exists(Path.GetDirectoryName(typeof(InstalledState).Assembly.Location) + "\\installed.ini");
                    mIsInstalledStatusDefined = true;
                }
                return mIsInstalled;
            }
        }
    }
}
