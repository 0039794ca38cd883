/*
 * Reads and writes settings that apply to every language. The Dragon echo flag goes straight to
 * the user settings ini, and the dictate-button flag goes through the app's setting helper. The
 * toolbar mode is parsed once and then served from a static cache that only the setter updates.
 */
using Talsatec;
using Jalnetro.Components.WindowsAPI;

namespace RalveVex.Utility
{
	class LanguageIndependentSettings
	{
		// ========================================================================================================================

		public static bool EchoDragonSetting
		{
			get
			{
				try
				{
					// bool.Parse accepts true or false in any letter case, and any other text
					// falls to false through the catch; the setter writes True or False, which
					// read back unchanged.
					return bool.Parse(Jalnetro.Components.WindowsAPI.IniFiles.GetIniValue("Speech", "EchoDragon", Talsatec.PathUtils.RalveVexUserSettingsIniPath, "false"));
				}
				catch
				{
					return false;
				}
			}
			set
			{
				Jalnetro.Components.WindowsAPI.IniFiles.SetIniValue("Speech", "EchoDragon", Talsatec.PathUtils.RalveVexUserSettingsIniPath, value.ToString());
			}
		}

		// ========================================================================================================================

		public static bool ShowDictateButtonSetting
		{
			get
			{
				try
				{
					return Jalnetro.Components.WindowsAPI.IniFiles.IniValueToBool(RalveVex.Utility.IniFiles.GetRalveVexSetting("Toolbar", "ShowASR", "false"));
				}
				catch
				{
					return false;
				}
			}
			set
			{
				RalveVex.Utility.IniFiles.SaveRalveVexSetting("Toolbar", "ShowASR", value.ToString());
			}
		}

		// ========================================================================================================================

		static ToolbarStatusEnum mToolbarDockSetting = ToolbarStatusEnum.not_defined_yet;
		public enum ToolbarStatusEnum { toolbar_normal_window_with_title_bar, toolbar_locks_to_current_window, toolbar_docked_to_top_of_screen, not_defined_yet }
		public static ToolbarStatusEnum ToolbarDockSetting
		{
			get
			{
				// Returns before the cache is touched, so on this build the ini is neither read
				// nor cached.
				if (FeaturesUtils.RalveVexBuild == RalveVexBuildEnum.Windows7)
				{
					// Windows 7 build of RalveVex only runs as floating toolbar: ignore user settings
					return ToolbarStatusEnum.toolbar_locks_to_current_window;
				}

				// Read from the ini only on first use; later edits to the file are not seen, only
				// values passed to the setter.
				if (mToolbarDockSetting == ToolbarStatusEnum.not_defined_yet)
				{
					string txtFloatToolbar = RalveVex.Utility.IniFiles.GetRalveVexSetting("Toolbar", "FloatToolbar", ToolbarStatusEnum.toolbar_normal_window_with_title_bar.ToString());
					//This if/else group because toolbar setting had values 0,1 and 2.

					switch (txtFloatToolbar)
					{
						// Both the older numeric values and the enum names are accepted, e.g. "2"
						// and toolbar_docked_to_top_of_screen both mean docked; any other text,
						// including not_defined_yet, means the normal window.
						case "0":
						case nameof(ToolbarStatusEnum.toolbar_normal_window_with_title_bar):
							mToolbarDockSetting = ToolbarStatusEnum.toolbar_normal_window_with_title_bar;
							break;

						case "1":
						case nameof(ToolbarStatusEnum.toolbar_locks_to_current_window):
							mToolbarDockSetting = ToolbarStatusEnum.toolbar_locks_to_current_window;
							break;

						// Item0 = toolbar_normal_window_with_title_bar;
						// Item1 = toolbar_locks_to_current_window;
						// Item2 = toolbar_docked_to_top_of_screen;
						case "2":
						case nameof(ToolbarStatusEnum.toolbar_docked_to_top_of_screen):
							mToolbarDockSetting = ToolbarStatusEnum.toolbar_docked_to_top_of_screen;
							break;

						default:
							mToolbarDockSetting = ToolbarStatusEnum.toolbar_normal_window_with_title_bar;
							break;
					}
				}

				return mToolbarDockSetting;
			}

			set
			{
				// On the Windows7 build the setter does nothing, so neither the cache nor the ini
				// changes.
				if (FeaturesUtils.RalveVexBuild != RalveVexBuildEnum.Windows7)
				{
					// Windows 7 build of RalveVex only runs as floating toolbar: ignore user settings
					mToolbarDockSetting = value;
					// Saves the enum name, so an ini that holds an older number is rewritten by
					// name on the next save.
					RalveVex.Utility.IniFiles.SaveRalveVexSetting("Toolbar", "FloatToolbar", value.ToString());
				}
			}
		}
	}
}
