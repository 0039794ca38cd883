using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Talsatec;
using Jalnetro.Components.WindowsAPI;


namespace RalveVex.Utility
{
	/// <summary>
	/// Detects Dragon and starts or stops its helper processes. The helpers are stopped through a
	/// registry value, not by killing the process.
	/// </summary>
	internal class Dragon
	{
		// ===== Private fields ==================================================================================================

		private static SpeechRecognitionPreferenceEnum _SpeechRecognitionPreference = SpeechRecognitionPreferenceEnum.Undefined;

		// ===== Enums ==========================================================================================================

		public enum SpeechRecognitionPreferenceEnum { Dragon, Windows, Undefined };

		// ===== Properties ==========================================================================================================
		//

		public static SpeechRecognitionPreferenceEnum SpeechRecognitionPreference
		{
			get
			{
				// Resolved once and cached for the process lifetime, so a later change to the INI
				// setting or a Dragon install takes effect only after a restart.
				if (_SpeechRecognitionPreference == SpeechRecognitionPreferenceEnum.Undefined)
				{
					// First-ever initialisation of this class, so ensure _SpeechRecognitionPreference is set up to defaults appropriately.

					if (IsDragonInstalled)
					{
						// The default is "dragon", so with Dragon installed and no setting
						// present, Dragon is used. The comparison ignores case.
						if (RalveVex.Utility.IniFiles.GetRalveVexSetting("Speech", "DictationType", "dragon").ToLowerInvariant()== "dragon")
						{
							_SpeechRecognitionPreference = SpeechRecognitionPreferenceEnum.Dragon;
							ErrorHandlerCommon.LogInfo("DRAGON: Dragon is installed and RalveVex will try to use it.");
						}
						else
						{
							_SpeechRecognitionPreference = SpeechRecognitionPreferenceEnum.Windows;
							ErrorHandlerCommon.LogInfo("DRAGON: Dragon is installed, but user settings says to use Windows Speech Recognition.");
						}
					}
					else
					{
						ErrorHandlerCommon.LogInfo("DRAGON: Dragon is not installed. Use Windows Speech Recognition.");
						_SpeechRecognitionPreference = SpeechRecognitionPreferenceEnum.Windows;
					}
				}

				return _SpeechRecognitionPreference;
			}

		}


		/// <summary>
		/// Checked afresh on every read, with a registry lookup and a folder test each time.
		/// Callers in loops pay that cost repeatedly.
		/// </summary>
		public static bool IsDragonInstalled
		{
			get
			{
				try
				{
					// HKEY_CLASSES_ROOT\Dragon.MicBtn
					object o; o = Registry.GetValue(@"HKEY_CLASSES_ROOT\Dragon.MicBtn", "", null);
					// The key must exist and the NaturallySpeaking15 folder must be absent. Both
					// conditions are needed, since that version also creates the key.
					if (o == null)
					{
						// No Dragon, so exit.
						return false;
					}
					// Dragon v15 now uses this key too, but in a different version, so next check will deal with that.

					if (Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Nuance", "NaturallySpeaking15")))
					{
						ErrorHandlerCommon.LogInfo("\tDragon 15 folder found, so Dragon version too old.");
						return false;
					}

					return true;
				}
				catch (Exception) // Could be registry access from multiple threads.
				{
					// Any failure counts as not installed, so Dragon features stay off rather than
					// throwing.
					return false;
				}
			}
		}


		// ===== Methods =========================================================================================================

		/// <summary>
		/// Starts Talsatec.DragonEcho.exe from the program folder and starts the engine's Dragon echo timer.
		/// Stops it by writing an instruction to the Windows Registry, used as an interprocess communication system, and stops the timer.
		/// </summary>
		/// <param name="startDragonEcho">True to start, false to stop.</param>
		public static void StartOrStopDragonEcho(bool startDragonEcho)
		{
			if (!IsDragonInstalled)
			{
				return;
			}

			if (startDragonEcho)
			{
				try
				{
					// The helper is expected next to this assembly. If it fails to start, the
					// error is logged but the echo timer below still starts.
					Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Talsatec.DragonEcho.exe"));

				}
				catch (Exception Ex)
				{
					Ex = new Exception("Failed to start Talsatec.DragonEcho.exe", Ex);
					ErrorHandlerCommon.LogError(Ex);
				}
				App.Engine.DragonEchoTimer(true);
			}
			else
			{
				try
				{
					// The helper reads this value to know it should exit. Stopping only writes the
					// instruction and does not wait for the process to end.
					Registry.SetValue(@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\SelroBex\Interprocess Communication", "DragonEchoInstruction", "EXIT");
				}
				catch (Exception Ex)
				{
					Ex = new Exception("Failed to stop Talsatec.DragonEcho.exe via registry write.", Ex);
					ErrorHandlerCommon.LogError(Ex);
				}
				// Null-conditional here because stopping may run during shutdown, after the engine
				// is gone.
				App.Engine?.DragonEchoTimer(false);
			}
		}

		// ========================================================================================================================

		/// <summary>
		/// Starts Talsatec.DragonMicControllerVB.exe from the program folder when Dragon is the preferred speech recognition.
		/// Stops it by writing an instruction to the Windows Registry, used as an interprocess communication system.
		/// </summary>
		/// <param name="startDragonMicController">True to start, false to stop.</param>
		public static void StartOrStopDragonMicControllerIfRequired(bool startDragonMicController)
		{
			// When Dragon is not the preference, the call does nothing in either direction, so no
			// stop instruction is ever written either.
			if (SpeechRecognitionPreference != SpeechRecognitionPreferenceEnum.Dragon)
			{
				return;
			}

			if (startDragonMicController)
			{
				try
				{
					Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Talsatec.DragonMicControllerVB.exe"));
					
				}
				catch (Exception Ex)
				{
					Ex = new Exception("Failed to start Talsatec.DragonMicControllerVB.exe", Ex);
					ErrorHandlerCommon.LogError(Ex);
				}
			}
			else
			{
				try
				{
					Registry.SetValue(@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\SelroBex\Interprocess Communication",
						"DragonMicInstruction", "EXIT");
				}
				catch (Exception Ex)
				{
					Ex = new Exception("Failed to stop Talsatec.DragonMicControllerVB.exe via registry write.", Ex);
					ErrorHandlerCommon.LogError(Ex);
				}
			}
		}

		/// <summary>
		/// Returns true if a window titled "Dragon" or "DragonBar" exists.
		/// </summary>
		public static bool IsDragonRunning
		{
			get
			{
				try
				{
					IntPtr hWndDragon = Jalnetro.Components.WindowsAPI.NativeMethods.FindWindow(null, "Dragon");
					IntPtr hWndDragonBar = Jalnetro.Components.WindowsAPI.NativeMethods.FindWindow(null, "DragonBar");
					// Either window title counts as Dragon running. FindWindow matches the exact
					// title only.
					if (hWndDragon != IntPtr.Zero || hWndDragonBar != IntPtr.Zero)
					{
						return true;
					}
					return false;
				}
				catch
				{
					return false;
				}
			}
		}
	}
}
