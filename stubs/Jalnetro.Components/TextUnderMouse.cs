// Stand-in for the outside text-under-mouse component: the UI Automation name of the element under the cursor.
using System;
using System.Runtime.InteropServices;
using System.Windows.Automation;

namespace Jalnetro.Components.TextUnderMouse
{
	public class TextUnderMouse
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct POINT { public int X; public int Y; }

		[DllImport("user32")]
		private static extern bool GetCursorPos(out POINT lpPoint);

		public string GetTextUnderMouse()
		{
			POINT p;
			if (!GetCursorPos(out p)) return "";
			var element = AutomationElement.FromPoint(new System.Windows.Point(p.X, p.Y));
			return element == null ? "" : element.Current.Name;
		}
	}
}
