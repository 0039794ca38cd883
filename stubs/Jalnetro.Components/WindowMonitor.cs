// Stand-in for the outside window monitor component: tells which process and kind of window has the focus.
using System;
using System.Diagnostics;
using System.Text;
using Jalnetro.Components.Common.WindowTypes;
using Jalnetro.Components.WindowsAPI;

namespace Jalnetro.Components.Common.WindowTypes
{
	public enum FocusWindowType
	{
		UNKNOWN = 0,
		TEXT_FOCUS_WINDOW = 1,
		TEXT_FOCUS_WINDOW_Word = 2
	}
}

namespace Jalnetro.Components.WindowMonitor
{
	public class WindowTypeEventArgs : EventArgs
	{
		public string ProcessName { get; set; } = "";
		public int ProcessId { get; set; }
		public IntPtr WindowHandle { get; set; }
		public string WindowClassname { get; set; } = "";
		public FocusWindowType FocusWindowType { get; set; }
	}

	public class WindowMonitorListener
	{
		/// <summary>
		/// Fills args for the window; Word's document window (class _WwG) and edit controls count as text windows.
		/// </summary>
		public bool GetWindowTypeEventArgs(IntPtr windowHandle, ref WindowTypeEventArgs args)
		{
			uint processId;
			if (NativeMethods.GetWindowThreadProcessId(windowHandle, out processId) == 0) return false;

			var className = new StringBuilder(256);
			NativeMethods.GetClassName(windowHandle, className, className.Capacity);

			args.WindowHandle = windowHandle;
			args.ProcessId = (int)processId;
			args.ProcessName = Process.GetProcessById((int)processId).ProcessName;
			args.WindowClassname = className.ToString();
			if (args.WindowClassname == "_WwG")
				args.FocusWindowType = FocusWindowType.TEXT_FOCUS_WINDOW_Word;
			else if (args.WindowClassname.IndexOf("edit", StringComparison.OrdinalIgnoreCase) >= 0)
				args.FocusWindowType = FocusWindowType.TEXT_FOCUS_WINDOW;
			else
				args.FocusWindowType = FocusWindowType.UNKNOWN;
			return true;
		}
	}
}
