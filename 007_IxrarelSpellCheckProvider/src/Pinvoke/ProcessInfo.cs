/*
 * Detects a 64-bit process by pointer size: IntPtr.Size is 8 there and 4 in a 32-bit process, and
 * the flag is read once at type initialisation.
 */
namespace Ixrarel.SpellCheckProvider.Pinvoke
{
    public class ProcessInfo
    {
        internal static readonly bool Is64BitProcess = System.IntPtr.Size == 8;
    }
}
