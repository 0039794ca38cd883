// Stand-in for the outside Windows API helpers (ini files, window calls), over the Win32 functions themselves.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Jalnetro.Components.WindowsAPI
{
	public class IniFiles
	{
		public static string GetIniValue(string section, string key, string iniFilePath, string defaultValue)
		{
			var s = new StringBuilder(1024);
			try
			{
				NativeMethods.GetPrivateProfileString(section, key, defaultValue, s, (uint)s.Capacity, iniFilePath);
				return s.ToString();
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		public static bool SetIniValue(string section, string key, string iniFilePath, string value)
		{
			return NativeMethods.WritePrivateProfileString(section, key, value, iniFilePath);
		}

		public static bool IniValueToBool(string iniValue)
		{
			bool result;
			return iniValue == "1" || (bool.TryParse(iniValue, out result) && result);
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Win32Rect
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public int Width { get { return Right - Left; } }
		public int Height { get { return Bottom - Top; } }
	}

	public static class NativeMethods
	{
		public const int WM_WININICHANGE = 0x001A;

		[DllImport("kernel32", CharSet = CharSet.Unicode)]
		internal static extern bool WritePrivateProfileString(string lpSection, string lpKeyName, string lpString, string lpFileName);

		[DllImport("kernel32", CharSet = CharSet.Unicode)]
		internal static extern int GetPrivateProfileString(string lpSection, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

		[DllImport("user32", CharSet = CharSet.Unicode)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32")]
		public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

		[DllImport("user32")]
		public static extern bool GetWindowRect(IntPtr hWnd, out Win32Rect lpRect);

		[DllImport("user32", CharSet = CharSet.Unicode)]
		internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		[DllImport("user32", CharSet = CharSet.Unicode)]
		internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport("user32")]
		internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
	}

	public static class Helper
	{
		public static string GetWindowTitle(IntPtr handle)
		{
			var s = new StringBuilder(512);
			NativeMethods.GetWindowText(handle, s, s.Capacity);
			return s.ToString();
		}
	}
}
