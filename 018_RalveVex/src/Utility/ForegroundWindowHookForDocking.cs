/*
 * Relays each system-wide change of foreground window to subscribers of ForegroundWindowChanged
 * through an out-of-context WinEvent hook, which Hook installs and Unhook removes.
 */
using System;
using System.Diagnostics;
using Jalnetro.Components.WindowsAPI;
using Talsatec;

namespace RalveVex.Utility
{
	public static class ForegroundWindowHookForDocking // Does not need registration, because starts and ends in FloatingToolbar.Init() and Close().
	{
		// ==============================================

		private static IntPtr hWinEventHook = IntPtr.Zero;
		public static event EventHandler<IntPtr> ForegroundWindowChanged;
		static WinEventDelegate callback;

		static ForegroundWindowHookForDocking()
		{
			// The delegate lives in a static field so the garbage collector cannot reclaim it
			// while native code still holds the callback.
			callback = new WinEventDelegate(WinEventProc);
		}

		// ==============================================

		public static bool Hook()
		{
			// A second call while hooked installs nothing and just reports true.
			if (hWinEventHook == IntPtr.Zero)
			{
				try
				{
					// I'm trying to reduce HOOKPROC timeouts by using WINEVENT_OUTOFCONTEXT instead of WINEVENT_INCONTEXT
					hWinEventHook = NativeMethods.SetWinEventHook(WinEvent.SystemForeground, WinEvent.SystemForeground, IntPtr.Zero, callback, 0, 0, WinEventFlags.OutOfContext);
				}
				catch (Exception Ex)
				{
					ErrorHandlerCommon.LogError(Ex);
				}
			}
			return hWinEventHook != IntPtr.Zero;
		}
		
		static readonly object _hookLock = new object();
		/// <summary>
		/// Removes the foreground window hook.
		/// </summary>
		public static bool Unhook()
		{
			lock (_hookLock)
			{
				if (hWinEventHook == IntPtr.Zero)
				{
					return true; //already unregistered.
				}
				else
				{
					try
					{
						// On failure the handle is kept, so a later Unhook can try again.
						if (!NativeMethods.UnhookWinEvent(hWinEventHook))
						{
							return false;
						}
						hWinEventHook = IntPtr.Zero;
						return true;
					}
					catch (Exception Ex)
					{
						ErrorHandlerCommon.LogError(Ex);
						return false;
					}
				}
			}
		}

		[DebuggerStepThrough]
		static void WinEventProc(IntPtr hWinEventHook, WinEvent eventType, IntPtr hWnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
		{
			try
			{
				if (ForegroundWindowChanged != null)
				{
					// Sender is null and the argument is the window that just became foreground;
					// handler exceptions are logged, so none escape into the native callback.
					ForegroundWindowChanged(null, hWnd);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
			}
		}
	}
}
