/*
 * Works out where the application's folders and files live, and reads and writes ini settings
 * through the Win32 private profile functions. IniFilesUtils wraps those functions: single values
 * use a fixed 1024-character buffer, while section and key listings retry with a doubled buffer
 * until the whole null-separated list fits. PathUtils builds most paths once in Init, which every
 * lazy getter triggers on first use. Init also creates the per-user and per-machine settings
 * folders and seeds default ini and XML files from the engine folder. PathUtils' ini helpers then
 * hand these resolved paths to IniFilesUtils.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using System.Text;
using NativeMethods = Talsatec.IniFilesNativeMethods.NativeMethods;
using PathUtils;

namespace PathUtils
{
	/// <summary>
	/// Thin static wrappers over the private profile functions; the caller supplies the ini path,
	/// and these methods keep no state.
	/// </summary>
	public static class IniFilesUtils
	{
		//uses private profile apis
		public static string GetIniValue(string section, string key,string iniFilePath , string defaultValue)
		{
			// Capacity is passed as the buffer size, so a value longer than this buffer can return
			// shortened.
			StringBuilder s = new StringBuilder(1024);

			try
			{
				NativeMethods.GetPrivateProfileString(section, key, defaultValue, s, (uint) s.Capacity,iniFilePath);

				return s.ToString();
			}
			catch
			{
				// Any exception from the native call yields the caller's default, so callers
				// cannot tell a failed read from a missing key.
				return defaultValue;
			}
		}
		//uses private profile apis
		public static void SetIniValue(string section, string key, string iniFilePath,string value)
		{
			NativeMethods.WritePrivateProfileString(section, key, value, iniFilePath);
		}

		//dynamically resizes buffer if its isn't enough to hold the size of the ini file
		public static string[] ReadSections(string filePath)
		{
			// Starting size; each round that looks full doubles it, e.g. 1024, then 2048, then
			// 4096.
			int bufferSize = 1024;

			while (true)
			{
				char[] sectionBuffer = new char[bufferSize];
				// With both section and key null, the API fills the buffer with every section
				// name, each ended by a null, plus one final null.
				int result = NativeMethods.GetPrivateProfileString(null, null, "", sectionBuffer, bufferSize, filePath);
				// Zero means no sections were found, including when the file does not exist;
				// callers get null rather than an empty array.
				if (result == 0)
				{
					return null;
				}
				
				//number of characters is bufferSize less two for the terminating null characters
				if (result < bufferSize - 2)
				{
					//string ends with two terminating nulls so remove them
					string s = new string(sectionBuffer, 0, result);

					// new char[1] holds a single '\0', so this splits on nulls. For example,
					// "A\0B\0" with result 4 gives ["A","B"], and RemoveEmptyEntries drops the
					// trailing empty piece.
					return s.Split(new char[1], StringSplitOptions.RemoveEmptyEntries);
				}
				else
				{
					// A return of bufferSize - 2 is the API's sign that the list was cut off, so
					// the read repeats with a larger buffer.
					bufferSize = bufferSize * 2;
				}
			}
		}

		//dynamically resizes buffer if the isn't enough to hold all the keys for the section
		public static string[] ReadKeys(string section, string filePath)
		{
			int bufferSize = 1024;

			while (true)
			{
				char[] sectionBuffer = new char[bufferSize];
				// A named section with a null key makes the API list that section's key names in
				// the same null-separated form as the section listing.
				int result = NativeMethods.GetPrivateProfileString(section, null, "", sectionBuffer, bufferSize, filePath);
				if (result == 0)
				{
					// Zero covers both an empty section and a missing section or file.
					return  null;
				}

				//number of characters is bufferSize less two for the terminating null characters
				if (result < bufferSize - 2)
				{
					//string ends with two terminating nulls so remove them
					string s = new string(sectionBuffer, 0, result);

					return s.Split(new char[1], StringSplitOptions.RemoveEmptyEntries);
				}
				else
				{
					bufferSize = bufferSize * 2;
				}
			}
		}

	}
}

namespace Talsatec
{
	/// <summary>
	/// Lazily resolved, process-wide paths. Every public getter that returns a cached field first
	/// makes sure Init has run.
	/// </summary>
	public static class PathUtils
	{
		private static string mAccess2TextOmnipagePath = "";
		/// <summary>
		/// Fills all cached path fields in one pass, creates the settings folders and copies
		/// default files into the roaming settings folder.
		/// </summary>
		private static void Init()
		{
			if (mInitialised) return;

			// The flag is set before any work. Getters called later in this method, such as
			// SettingsPath and UserSettingsIniFile, therefore return the fields already assigned
			// instead of re-entering Init. Those fields must be set before their getters are read
			// here.
			mInitialised = true;

			//Added this so that the Advanced Settings Editor gets the version info of RalveVex.dll
			if (Assembly.GetEntryAssembly() == null &&
			    Process.GetCurrentProcess().ProcessName.ToLower() == "advanced settings editor")
			{
				//Load version from RalveVex.dll instead.
				mAssemblyInfo =
					FileVersionInfo.GetVersionInfo((Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
						"RalveVex.dll")));
			}
			else
			{
				// A null entry assembly, as under some hosts, falls back to this library's own
				// file for version info.
				mAssemblyInfo = FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
			}
			

			// Uses the executing assembly, not the entry assembly, so the program folder is where
			// this library sits.
			mProgramFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			mProgramIniFile = Path.Combine(mProgramFolder, "RalveVex.ini");

			mEngineFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Talsatec Software","Engine");

			mExtrasFilePath = Path.Combine(mEngineFolder, "xtras.xml");

			// The fixed Version string becomes a folder level, so settings are kept apart per
			// major version.
			mLocalSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Talsatec Software",Version);

			// CreateDirectory does nothing if the folder already exists, so repeated start-ups are
			// harmless.
			Directory.CreateDirectory(LocalSettingsPath);

			mSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Talsatec Software", "RalveVex",Version);

			Directory.CreateDirectory(mSettingsPath);
			
			mCommonSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Talsatec Software", "Common");

			Directory.CreateDirectory(mCommonSettingsPath);

			mMachineSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				"Talsatec Software", "RalveVex", Version);

			Directory.CreateDirectory(mMachineSettingsPath);
			
			mScan2TextExePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
				"Talsatec Software", "Scan2Text", "scan2text.exe");

			mAccess2TextOmnipagePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
				@"Talsatec Software\Scan2Text\Access2Text.exe");

			// When the first install location has no such executable, the second is used without
			// checking that it exists either.
			if (!File.Exists(mAccess2TextOmnipagePath))
			{
				mAccess2TextOmnipagePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
				@"Talsatec Software\Scan Screen Plus\Access2Text.exe");
			}
			mStavaSpellingDBPathENProgramFiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
				@"Talsatec Software\Spellcheck\", STAVA_EN_SPELLINGDB_FILENAME);
			mStavaSpellingDBPathSVProgramFiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
				@"Talsatec Software\Spellcheck\", STAVA_SV_SPELLINGDB_FILENAME);

			mStavaSpellingDBPathSVAppData = Path.Combine(mSettingsPath,
				@"Spelling\",STAVA_SV_SPELLINGDB_FILENAME);

			mStavaSpellingDBPathENAppData = Path.Combine(mSettingsPath,
				@"Spelling\", STAVA_EN_SPELLINGDB_FILENAME);

			// Reads SettingsPath, which relies on mSettingsPath having been assigned above.
			mRalveVexUserSettingsIniFile = Path.Combine(SettingsPath, "RalveVex.UserSettings.ini");

			var languagesToShowPathAppData = Path.Combine(SettingsPath, "LanguagesToShow.xml");
			// The engine folder holds read-only defaults, named after ProductName.
			var userSettingsIniPathInEngineFolder = Path.Combine(EngineFolder, ProductName + ".UserSettings.ini");
			var languagesToShowPathInEngineFolder = Path.Combine(EngineFolder, "LanguagesToShow.xml");

			//Put default ini in appdata
			if (File.Exists(userSettingsIniPathInEngineFolder) && !File.Exists(UserSettingsIniFile))
			{
				// Copies only when no user copy exists, so later edits to the user's file are
				// never overwritten.
				File.Copy(userSettingsIniPathInEngineFolder, UserSettingsIniFile);
			}

			if (File.Exists(languagesToShowPathInEngineFolder) && !File.Exists(languagesToShowPathAppData))
			{
				File.Copy(languagesToShowPathInEngineFolder, languagesToShowPathAppData);
			}

		}

		#region Paths

		/// <summary>
		/// Guards Init. It is set once and never cleared.
		/// </summary>
		private static bool mInitialised;
		private static string mSettingsPath;
		private static string mCommonSettingsPath;
		private static string mMachineSettingsPath;
		private static string mLocalSettingsPath;
		private static string mProgramFolder;
		private static string mEngineFolder;
		private static string mProgramIniFile;
		private static string mRalveVexUserSettingsIniFile;
		private static FileVersionInfo mAssemblyInfo;
		private static string mExtrasFilePath;
		private static string mScan2TextExePath;
		private const string STAVA_SV_SPELLINGDB_FILENAME = "Spellings_sv_STAVA.db";
		private const string STAVA_EN_SPELLINGDB_FILENAME = "Spellings_en-gb_STAVA.db";

		private static string mStavaSpellingDBPathENAppData;
		private static string mStavaSpellingDBPathENProgramFiles;
		private static string mStavaSpellingDBPathSVProgramFiles;
		private static string mStavaSpellingDBPathSVAppData;


		public static string SettingsPath
		{
			get
			{
				if (!mInitialised) Init();

				return mSettingsPath;
			}
		}

		public static string CommonSettingsPath
		{
			get
			{
				if (!mInitialised) Init();

				return mCommonSettingsPath;
			}
		}

		private static string MachineSettingsPath
		{
			get
			{
				if (!mInitialised) Init();

				return mMachineSettingsPath;
			}
		}

		private static string LocalSettingsPath
		{
			get
			{
				if (!mInitialised) Init();

				return mLocalSettingsPath;
			}
		}

		public static string ProgramFolder
		{
			get
			{
				if (!mInitialised) Init();

				return mProgramFolder;
			}
		}

		public static string EngineFolder
		{
			get
			{
				if (!mInitialised) Init();

				return mEngineFolder;
			}
		}

		private static string ProgramIniFile
		{
			get
			{
				// Calls Init without checking the flag; Init returns at once if already done, so
				// the result is the same.
				Init();

				return mProgramIniFile;
			}
		}

		public static string UserSettingsIniFile
		{
			get
			{
				if (!mInitialised) Init();

				return mRalveVexUserSettingsIniFile;
			}
		}

		public static string CompanyName
		{
			get
			{
				return "Talsatec Software";
			}
		}

		public static string ProductName
		{
			get
			{
				return "RalveVex";
			}
		}

		/// <summary>
		/// The hard-coded value feeds every versioned settings folder. Changing it moves users to
		/// fresh, empty folders.
		/// </summary>
		public static string Version
		{
			//can be this hard coded value as version number never changes
			get { return "6"; }
		}

		public static FileVersionInfo AssemblyInfo
		{
			get
			{
				if (!mInitialised) Init();

				return mAssemblyInfo;
			}
		}

		public static string ExtrasFilePath
		{
			get
			{
				if (!mInitialised) Init();

				return mExtrasFilePath;
			}
		}

		public static string Scan2TextExePath
		{
			get
			{
				if (!mInitialised) Init();

				return mScan2TextExePath;
			}
		}
		#endregion

		#region Internals

		/// <summary>
		/// Returns the same field as UserSettingsIniFile.
		/// </summary>
		public static string RalveVexUserSettingsIniPath
		{
			get
			{
				if (!mInitialised) Init();

				return mRalveVexUserSettingsIniFile;
			}
		}

		public static string Access2TextOmnipagePath
		{
			get
			{
				Init();

				return mAccess2TextOmnipagePath;
			}
		}

		public static string GetParentFolderPath()
		{
			if (!mInitialised) Init();

			// AssemblyInfo.FileName is the file chosen in Init, so this is that file's folder's
			// parent, not the program folder.
			return Directory.GetParent(AssemblyInfo.FileName).FullName;
		}

		/// <summary>
		/// Reads values from any ini file specified in 'path' parameter
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetSettingFromAnyIniFile(string section, string key, string defaultValue, string iniFilePath)
		{
			return IniFilesUtils.GetIniValue(section, key, iniFilePath, defaultValue);
		}

		/// <summary>
		/// Always writes to the per-user settings ini, which Init may have seeded from the engine
		/// folder's default.
		/// </summary>
		public static void SaveSettingIni(string section, string key, string value)
		{
			IniFilesUtils.SetIniValue(section, key, UserSettingsIniFile, value);
		}

		public static string ReadProgramIni(string section, string key, string defaultValue)
		{
			// Reads the ini beside this library's file; missing files or keys return defaultValue.
			return IniFilesUtils.GetIniValue(section, key, ProgramIniFile, defaultValue);
		}

		#endregion

		public static string GetMachineSettingsPath()
		{
			if (!mInitialised) Init();
			
			return mMachineSettingsPath;
		}

		public static string StavaSpellingDBPathENAppData
		{
			get
			{
				if (!mInitialised) Init();

				return mStavaSpellingDBPathENAppData;
			}
		}

		public static string StavaSpellingDBPathENProgramFiles
		{
			get
			{
				if (!mInitialised) Init();

				return mStavaSpellingDBPathENProgramFiles;
			}
		}

		public static string StavaSpellingDBPathSVProgramFiles
		{
			get
			{
				if (!mInitialised) Init();

				return mStavaSpellingDBPathSVProgramFiles;
			}
		}

		public static string StavaSpellingDBPathSVAppData
		{
			get
			{
				if (!mInitialised) Init();

				return mStavaSpellingDBPathSVAppData;
			}
		}

		/// <summary>
		/// Extras list a user or admin puts into the machine settings folder (ProgramData).
		/// </summary>
		public static string UserDefinedExtrasFilename
		{
			// Lies in the per-machine folder, separate from ExtrasFilePath in the engine folder.
			get { return Path.Combine(GetMachineSettingsPath(), "xtras.xml"); }
		}

		/// <summary>
		/// Icons of user-defined extras sit beside their xtras.xml.
		/// </summary>
		public static string UserExtrasIconsFolderPath
		{
			get { return GetMachineSettingsPath(); }
		}

		/// <summary>
		/// The ini holding the forced UI language ([I18N] ForcedLanguage) that the Language program writes.
		/// </summary>
		public static string LanguageOverrideIniFilename
		{
			// Computed on each call under the versioned roaming settings folder.
			get { return Path.Combine(SettingsPath, "config.ini"); }
		}

		public static string LicensingIniFilePath
		{
			get {
				// Built on each call without Init and joined with a literal backslash instead of
				// Path.Combine.
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Texthelp\licences.ini";
			}
		}

	}
}
