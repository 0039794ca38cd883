/*
 * Loads the external applications offered as extras from an XML file and launches them on request.
 * Init picks the first existing file among three locations and builds one instance per application
 * element. It tries that element's search entries in order to locate the program and keeps only
 * the entries it finds in the static Extras list. Launch starts the program, or opens a URL as an
 * app window, posts an analytics event carrying the entry's first name, and can save settings
 * before or close the app after.
 */
using Talsatec;
using Talsatec.GA4Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace RalveVex.Utility
{
	public class ExtraApplication
	{
		// ===== Private fields and properties ==========================================================================

		private string _DisplayName {get;set;}
		private string _OriginalName = "";


		// ===== Properties ==============================================================================

		public string Name
		{
			get => _DisplayName;

			set
			{ 
				_DisplayName = value;
				// Only the first assignment is kept as OriginalName, so later renames change the
				// display name but not the name reported in analytics.
				if (_OriginalName == "")
				{
					_OriginalName = value;
				}
			}
		}
		private string OriginalName => _OriginalName;

		public int Icon { get; set; }
		public string Path { get; set; }
		public bool Found { get; set; }
		public string CommandlineArguments { get; set; }
		public bool RunAsWebApp { get; set; }
		public bool URL { get; set; }
		public bool CloseRalveVex { get; set; }
		public bool TriggerSettingsSave { get; set; }

		// ==== Methods =====================================================

		public void Launch()
		{
			try
			{
				if (Found)
				{
					if (TriggerSettingsSave)
						App.Engine.SaveSettings();

					ProcessStartInfo psi = new ProcessStartInfo();

					if (RunAsWebApp)
					{
						psi.FileName = "msedge";
						// The URL is wrapped in quotes, with inner quotes encoded as %22, so it
						// stays one argument; e.g. a"b becomes --app="a%22b", and a null Path
						// becomes --app="".
						psi.Arguments = "--app=\"" + (Path ?? "").Replace("\"", "%22") + "\"";
					}
					else
					{
						psi.Arguments = CommandlineArguments;
						psi.FileName = Path;
					}

					Process.Start(psi);
					Jalnetro.Components.GoogleAnalytics4.Event Event = new Jalnetro.Components.GoogleAnalytics4.Event("ExtraLaunched", "Feature", "Extra");
					Event.AddProperty("app_opened", OriginalName);
					GoogleAnalytics4.GA4.PostEvent(Event);
					if (CloseRalveVex == true)
						App.Close();
				}
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
			}
		}

		// ==== Static Methods =============================================

		public static List<ExtraApplication> Extras { get; private set; }

		public static void Init()
		{
			try
			{
				// The list is replaced before any file check, so a missing file leaves it empty
				// rather than null, and an exception part way keeps the extras added before it.
				Extras = new List<ExtraApplication>();
				string xtrasFname;
				// Files stored near settings in Documents folder are preferred
				string settingsFolder = System.IO.Path.Combine(Talsatec.PathUtils.CommonSettingsPath, "xtras.xml");
				// Preference order: xtras.xml beside the common settings, then the user-defined
				// extras file, then the default extras path.
				if (File.Exists(settingsFolder))
				{
					xtrasFname = settingsFolder;
				}
				else
				{
					// Check if user has put something into ProgramData
					if (File.Exists(Talsatec.PathUtils.UserDefinedExtrasFilename))
					{
						xtrasFname = Talsatec.PathUtils.UserDefinedExtrasFilename;
					}
					else
					{
						xtrasFname = Talsatec.PathUtils.ExtrasFilePath;
					}
				}

				if (!File.Exists(xtrasFname))
				{
					return;
				}

				var settings = new XmlReaderSettings
				{
					IgnoreWhitespace = true,
					IgnoreComments = true
				};

				foreach (var applicationElement in XmlStream.Read<XElement>(xtrasFname, settings).Where(el => el.Name.LocalName == "application"))
				{
					// A missing or non-numeric icon, or a missing searches element below, throws
					// and ends Init in the catch. closeralvevex counts if present with any
					// content; triggerSettingsSave counts only for exactly "yes".
					var extra = new ExtraApplication
					{
						Name = applicationElement.Element("name")?.Value,
						Icon = int.Parse(applicationElement.Element("icon")?.Value),
						CloseRalveVex = applicationElement.Element("closeralvevex") != null,
						TriggerSettingsSave = applicationElement.Element("triggerSettingsSave")?.Value == "yes",
						CommandlineArguments = applicationElement.Element("commandline")?.Value
					};

					// A successful path or productCode search stops the loop; a url search marks
					// the entry found without stopping, so a later search can still replace Path.
					foreach (var searchElement in applicationElement.Element("searches").Elements("search"))
					{
						string type = searchElement.Element("type")?.Value;
						if (type == "path")
						{
							string folder = searchElement.Element("path").Element("folder")?.Value;
							string file = searchElement.Element("path").Element("file")?.Value;
							string path;

							if (CheckPath(folder, file, out path))
							{
								extra.Path = path;
								extra.Found = true;
								break;
							}
						}

						if (type == "productCode")
						{
							string code = searchElement.Element("productCode")?.Value;
							string file = searchElement.Element("file")?.Value;
							string path;

							if (CheckProductCode(code, file, out path))
							{
								extra.Path = path;
								extra.Found = true;
								break;
							}
						}

						if (type == "url")
						{
							var url = searchElement.Element("url")?.Value;

							extra.Path = url;
							extra.URL = true;
							extra.Found = true;
							extra.RunAsWebApp = (searchElement.Element("webapp") != null);
						}
					}

					if (extra.Found)
					{
						Extras.Add(extra);
					}
				}
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
			}
		}

		private static bool CheckPath(string folder, string file, out string extraExePath)
		{
			try
			{
				string fullFolderPath = "";
				{
					// First, test if we really have a special folder (not likely, but hey)

					int intPath;
					// A numeric folder is read as an Environment.SpecialFolder value, e.g. "38"
					// gives ProgramFiles; a number the enum does not define, like "999", falls
					// through and is used as literal text.
					if (int.TryParse(folder, out intPath))
					{
						if (Enum.IsDefined(typeof(Environment.SpecialFolder), intPath))
						{
							fullFolderPath = Environment.GetFolderPath((Environment.SpecialFolder)intPath);
						}
						else
						{
							fullFolderPath = "";
						}
					}
				}
					
				if (fullFolderPath == "")
				{
					// The token app.path stands for the program's own folder; any other text is
					// taken as a folder path.
					if (folder == "app.path")
					{
						fullFolderPath = Talsatec.PathUtils.ProgramFolder;
					}
					else
					{
						fullFolderPath = folder;
					}
				}

				// We have a folder and a file, combine them...
				if (file.StartsWith(@".."))
				{
					// Handle stuff like ..\TalsatecWord.exe
					extraExePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(fullFolderPath, file));
				}
				else if (file.StartsWith(@"\"))
				{
					// Backslashes are trimmed from both ends because Path.Combine returns a rooted
					// second part on its own and drops the folder; e.g. \tools\x.exe becomes
					// tools\x.exe under the folder.
					string Temp = file.Trim(new char[] { '\\' });
					extraExePath = System.IO.Path.Combine(fullFolderPath, Temp);
				}
				else
				{
					extraExePath = System.IO.Path.Combine(fullFolderPath, file);
				}

				return File.Exists(extraExePath);
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
				extraExePath = "";
				return false;
			}

		}

		private static bool CheckProductCode(string productCode, string file, out string path)
		{
			path = "";
			try
			{
				int bufferLen = 512;
				StringBuilder buffer = new StringBuilder(bufferLen);
				// Asks Windows Installer for the product's InstallLocation into a 512-character
				// buffer; any nonzero status counts as not found.
				var status = NativeMethods.MsiGetProductInfo(productCode, "InstallLocation", buffer, ref bufferLen);
				if (status != 0)
				{
					return false;
				}

				// bufferLen now holds the length the call wrote. file is appended with no
				// separator, so it must begin with one unless the install location already ends
				// with one.
				path = buffer.ToString(0, bufferLen);
				path += file;
			
				return File.Exists(path);
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
				return false;
			}
		}
	}
}
