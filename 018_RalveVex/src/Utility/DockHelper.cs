#nullable disable

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Talsatec;
using Jalnetro.Components.WindowsAPI;

namespace RalveVex.Utility
{
	/// <summary>
	/// Registers the window as a shell app bar so other windows are kept out of the docked strip.
	/// Init must run after the window has a native handle, or Handle stays zero.
	/// </summary>
	public class DockHelper
	{
		public event EventHandler<AppBarEdge> PreviewDocked;
		public event EventHandler<AppBarEdge> Docked;

		private IntPtr Handle;
		Window Window;
		DpiScale DPI;

		public void Init(Window window, DpiScale dpi)
		{
			try
			{
				Handle = new WindowInteropHelper(window).Handle;
				Window = window; // for later dock drawing
				DPI = dpi;
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
			}
		}

		public void Dock(AppBarEdge edge)
		{
			try
			{
				LanguageIndependentSettings.ToolbarStatusEnum ToolbarDock = LanguageIndependentSettings.ToolbarDockSetting;

				AppBarData pabd = new AppBarData(Handle);

				// Only docking to the top raises PreviewDocked; Docked below is raised for every
				// edge, including None.
				if (edge == AppBarEdge.Top)
					PreviewDocked?.Invoke(this, edge);

				if (edge == AppBarEdge.None)
				{
					if (App.Toolbar != null)
					{
						// Undocking restores the caption height and title bar so the window can be
						// dragged again.
						App.Toolbar.MainWindowChrome.CaptionHeight = 28;
						App.Toolbar.TitleBarArea.Visibility = Visibility.Visible;
					}
					
					NativeMethods.SHAppBarMessage(ABMsg.ABM_REMOVE, in pabd);
				}
				else
				{
					// ABM_NEW must precede QUERYPOS and SETPOS, because the shell only positions
					// bars it has registered.
					NativeMethods.SHAppBarMessage(ABMsg.ABM_NEW, in pabd);

					Rect rect = this.Window.GetRect();

					// Get screen bounds
					System.Drawing.Rectangle ScreenSize = System.Windows.Forms.Screen.FromHandle(Handle).Bounds;

					// Set up values to dock window

					pabd.Edge = edge;
					
					if (edge == AppBarEdge.Top)
					{
						pabd.Rect.Left = ScreenSize.Left;
						pabd.Rect.Top = ScreenSize.Top;
						pabd.Rect.Right = ScreenSize.Right;
						// The window height is multiplied by the DPI scale, e.g. 60 at 1.5 scale
						// gives a 90-pixel strip. Edges other than Top leave the rectangle unset.
						pabd.Rect.Bottom = ScreenSize.Top + (int)((rect.Height * DPI.DpiScaleY));
					}

					// Resize the appbar to that dimension
					NativeMethods.SHAppBarMessage(ABMsg.ABM_QUERYPOS, in pabd);
					// QUERYPOS lets the shell adjust the rectangle around other app bars before
					// SETPOS reserves it. MoveWindow then uses the adjusted values.
					NativeMethods.SHAppBarMessage(ABMsg.ABM_SETPOS, in pabd);

					// Perform actual resizing and move the window
					NativeMethods.MoveWindow(Handle, pabd.Rect.X, pabd.Rect.Y, pabd.Rect.Width, pabd.Rect.Height, true);
				}

				Docked?.Invoke(this, edge);
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
			}
		}
	}
}
