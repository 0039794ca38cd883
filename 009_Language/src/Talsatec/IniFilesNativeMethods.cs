/*
 * Declares the kernel32 private-profile functions with Unicode strings. GetPrivateProfileString
 * has a StringBuilder overload for single values and a char-array overload for name lists, because
 * a StringBuilder result would stop at the first null separator.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;

namespace Talsatec
{
    class IniFilesNativeMethods
    {
        public class NativeMethods
        {
            [DllImport("kernel32", CharSet = CharSet.Unicode)]
            public static extern long WritePrivateProfileString(
                string lpSection, string lpKeyName,
                string lpString, string lpFileName);

            [DllImport("kernel32", CharSet = CharSet.Unicode)]
            public static extern int GetPrivateProfileString(
                string lpSection, string lpKeyName, string lpDefault,
                StringBuilder lpReturnedString, uint nSize, string lpFileName);

            [DllImport("kernel32", CharSet = CharSet.Unicode)]
            public static extern int GetPrivateProfileString(
                string lpSection, string lpKeyName, string lpDefault,
                char[] lpReturnedString, int nSize, string lpFileName);
        }
    }
}
