using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Ixrarel.Windows.Logger;
using Microsoft.Win32;

namespace Ixrarel.Windows.Common
{
    /// <summary>
    /// Installer to setup SSL certs/ports and Windows fwall.
    /// </summary>
    public abstract class InstallerHelperBase : System.Configuration.Install.Installer
    {
		/// <summary>
		/// Machine-wide browser policy key. Each value under it is named by an integer.
		/// </summary>
		private const string ExtensionForceInstallSubkey = @"SOFTWARE\Policies\Google\Chrome\ExtensionInstallForcelist";
		/// <summary>
		/// Written as-is on install. On uninstall, every value containing this whole string is
		/// deleted.
		/// </summary>
		private const string ExtensionForceInstallValue = "dicejkhgnmmcjacnmljbblebljabbpnn;https://clients2.google.com/service/update2/crx";
		private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof (InstallerHelperBase));
		/// <summary>
		/// Used by both the URL reservation and the certificate binding. The uninstall calls need
		/// the same number the install calls used, or the install-time entries stay behind.
		/// </summary>
		public static int PortNumber = 8036;

		public abstract string ProductName { get; }
        public abstract void CopyOldUserWordlists();
        public abstract void RemoveMsspIntegrations();

        /// <summary>
        /// Called when installing
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            DoInstall();
        }

        /// <summary>
        /// Called when uninstalling
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            DoUninstall();
        }

        /// <summary>
        /// Order matters. Step 1 puts server.p12 and its private key into the machine Personal
        /// store, and netsh's sslcert binding in step 3 looks up certhash there. Only a failure to
        /// launch a command stops the sequence. netsh errors show up only in the logged output, and
        /// certificate import errors are logged and swallowed.
        /// </summary>
        public virtual void DoInstall()
        {
            Logger.Debug("Install started");

            Logger.Debug("--- Step 1");
            AddCertificatesToStore();

            Logger.Debug("--- Step 2");
            AddNamespaceReservation();

            Logger.Debug("--- Step 3");
            AddCertificateForPort();

            Logger.Debug("--- Step 4");
            AddFirewallRule();

            Logger.Debug("--- Step 5");
            UpdatePluginManifest();

            Logger.Debug("--- Step 6");
            Logger.Debug("CopyOldUserWordlists");
            CopyOldUserWordlists();

            Logger.Debug("--- Step 7");
            ReserveLoginSystemBrowserPortRange();
        }

        /// <summary>
        /// The broker is stopped first so that its process is gone before its firewall rule, URL
        /// reservation and certificate binding are removed.
        /// </summary>
        public virtual void DoUninstall()
        {
            KillMessageBrokerProcess();
            DeleteFirewallRule();
            RemoveNamespaceReservation();
            RemoveCertificateForPort();
            RemoveMsspIntegrations();
            RemoveLicenseFile();
            RemoveLoginSystemBrowserPortRangeReservation();
        }

        /// <summary>
        /// The install group runs first. If any install switch matched, the method returns true at
        /// once, and the uninstall, NETWORK_INI and FORCE_CHROME_EXTENSION options are ignored.
        /// Slash switches match in any case. The bare keywords must match case exactly. Returns
        /// false when nothing was recognized.
        /// </summary>
        public bool ProcessCommandLineOptions(string[] args)
        {
            var processSuccessful = false;

            //Installer actions 
            if (args.Any(a => a.Equals("/doInstallActions", StringComparison.OrdinalIgnoreCase)))
            {
                DoInstall();
                processSuccessful = true;
            }
            else 
            {
                if (args.Any(a => a.Equals("/addCertsToStore", StringComparison.OrdinalIgnoreCase)))
                {
                    AddCertificatesToStore();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/addNsRes", StringComparison.OrdinalIgnoreCase)))
                {
                    AddNamespaceReservation();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/addPort", StringComparison.OrdinalIgnoreCase)))
                {
                    AddCertificateForPort();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/addFWall", StringComparison.OrdinalIgnoreCase)))
                {
                    AddFirewallRule();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/updateManifest", StringComparison.OrdinalIgnoreCase)))
                {
                    UpdatePluginManifest();
                    processSuccessful = true;
                }
            }

            if (processSuccessful) return true;

            if (args.Any(a => a.Equals("/doUninstallActions", StringComparison.OrdinalIgnoreCase)))
            {
                DoUninstall();
                processSuccessful = true;
            }
            else 
            {
                if (args.Any(a => a.Equals("/delNsRes", StringComparison.OrdinalIgnoreCase)))
                {
                    RemoveNamespaceReservation();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/delPort", StringComparison.OrdinalIgnoreCase)))
                {
                    RemoveCertificateForPort();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/delFWall", StringComparison.OrdinalIgnoreCase)))
                {
                    DeleteFirewallRule();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/killMsgBroaker", StringComparison.OrdinalIgnoreCase)))
                {
                    KillMessageBrokerProcess();
                    processSuccessful = true;
                }
                if (args.Any(a => a.Equals("/removeLicenseFile", StringComparison.OrdinalIgnoreCase)))
                {
                    RemoveLicenseFile();
                    processSuccessful = true;
                }
            }

            // All three keys must be present. Each value is the argument right after its key, and
            // a repeated key keeps its last value. A key in the last position keeps its default.
            // For example, "NETWORK_INI_ENABLE True NETWORK_INI_SRV host NETWORK_INI_ACC x" writes
            // "host" and "x".
            if (args.Contains("NETWORK_INI_ENABLE") && args.Contains("NETWORK_INI_SRV") && args.Contains("NETWORK_INI_ACC"))
            {
                var networkIniEnable = "False";
                var networkIniSrv = "";
                var networkIniAcc = "";

                for (var i = 0; i < args.Length-1; i++)
                {
                    if (args[i].Equals("NETWORK_INI_ENABLE"))
                    {
                        networkIniEnable = args[i + 1];
                    }
                    if (args[i].Equals("NETWORK_INI_SRV"))
                    {
                        networkIniSrv = args[i + 1];
                    }
                    if (args[i].Equals("NETWORK_INI_ACC"))
                    {
                        networkIniAcc = args[i + 1];
                    }
                }

                CreateNetworkIni(networkIniEnable, networkIniSrv, networkIniAcc);
                processSuccessful = true;
            }

            // Expects two arguments after the keyword: the flag, then the mode, e.g.
            // "FORCE_CHROME_EXTENSION True Install". If the mode is missing, the index goes out of
            // range. The catch below logs that, and the registry is left untouched. The option
            // counts as handled either way.
            if (args.Contains("FORCE_CHROME_EXTENSION"))
            {
                Logger.Debug("FORCE_CHROME_EXTENSION command line specified");
                var forceChromeInstall = "False";
                //Can be Install or Uninstall
                var mode = "Uninstall";
                try
                {
                    for (var i = 0; i < args.Length - 1; i++)
                    {
                        if (args[i].Equals("FORCE_CHROME_EXTENSION"))
                        {
                            forceChromeInstall = args[i + 1];
                            mode = args[i + 2];
                        }
                    }

                    ForceChromeExtensionInstall(forceChromeInstall, mode);
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception when chrome extension force install", ex);
                }
                processSuccessful = true;
            }

            return processSuccessful;
        }

        /// <summary>
        /// Adds the policy entry only for flag True with mode Install. Mode Uninstall removes
        /// entries whatever the flag is. Any other combination, e.g. "False Install", changes
        /// nothing.
        /// </summary>
        private static void ForceChromeExtensionInstall(string forceInstall, string mode)
        {
            Logger.Debug("ForceInstallCalled: " + forceInstall);
            if (forceInstall.Equals("True", StringComparison.OrdinalIgnoreCase) && mode.Equals("Install", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var registryKey = Registry.LocalMachine.CreateSubKey(ExtensionForceInstallSubkey);
                    if (registryKey != null)
                    {
                        var valueNames = registryKey.GetValueNames();
                        // The new name is one above the largest integer name. Non-numeric names
                        // are ignored, and an empty key yields "1". For example, names "1", "3"
                        // and "x" produce "4". Installing twice adds a second entry with the same
                        // string.
                        var maxValue = 0;
                        foreach (var valueName in valueNames)
                        {
                            int tempInt;
                            if (Int32.TryParse(valueName, out tempInt) && maxValue < tempInt)
                            {
                                maxValue = tempInt;
                            }
                        }
                        maxValue++;
                        registryKey.SetValue(maxValue.ToString(), ExtensionForceInstallValue);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception when adding force install key", ex);
                }
            }
            else if (mode.Equals("Uninstall", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var registryKey = Registry.LocalMachine.OpenSubKey(ExtensionForceInstallSubkey, true);
                    if (registryKey != null)
                    {
                        var valueNames = registryKey.GetValueNames();
                        //Search for any where it matches
                        foreach (var valueName in valueNames)
                        {
                            // Contains rather than equality, so values carrying extra text around
                            // the string are removed too. The names were read before the loop, so
                            // deleting values doesn't disturb the iteration.
                            if (registryKey.GetValue(valueName).ToString().Contains(ExtensionForceInstallValue))
                            {
                                registryKey.DeleteValue(valueName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception when deleting force install key", ex);
                }
            }
        }

        /// <summary>
        /// CodeBase is a file URI. LocalPath turns it into a plain path in the assembly's original
        /// folder.
        /// </summary>
        public string ExecutingAssemblyPath => Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);


        /// <summary>
        /// This is the entry assembly of the current process, not of this library. The firewall
        /// rule is bound to this executable.
        /// </summary>
        public string ExecutableFileFullPath => Path.GetFullPath(new Uri(System.Reflection.Assembly.GetEntryAssembly().CodeBase).LocalPath);

        /// <summary>
        /// Runs a command hidden from the assembly's folder, with each output line logged. Standard
        /// output is read to its end, then standard error. The exit code is never examined. A
        /// launch failure is logged and rethrown.
        /// </summary>
        public void StartCommand(string cmd, string args = "")
        {
            Logger.Debug($"Starting StartCommand: {cmd} {args}");
            try
            {
                var process = new Process();
                process.StartInfo = new ProcessStartInfo(cmd, args)
                    {
                        Verb = "runas",
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        WorkingDirectory = ExecutingAssemblyPath + "\\",
                        UseShellExecute = false
                    };

                process.Start();
                Logger.Debug("StandardOutput Dump");
                while (!process.StandardOutput.EndOfStream)
                {
                    Logger.Debug(process.StandardOutput.ReadLine());
                }
                Logger.Debug("StandardError Dump");
                while (!process.StandardError.EndOfStream)
                {
                    Logger.Debug(process.StandardError.ReadLine());
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Problem with StartCommand: " + cmd, ex);
                throw;
            }
            Logger.Debug($"Exiting StartCommand: {cmd} {args}");
        }

        private void UpdatePluginManifest()
        {
            Logger.Debug("Updating manifest file");
            // Expected next to this assembly. A missing file is only logged.
            var manifestFile = new FileInfo(ExecutingAssemblyPath + "\\manifest.json");
            if (manifestFile.Exists)
            {
                try
                {
                    var manifestContent = File.ReadAllText(manifestFile.FullName);
                    var regex = new Regex("\"path+\".*(?=$)", RegexOptions.Multiline);

                    //Substitute any path with the message broker executable
                    manifestContent = regex.Replace(manifestContent, " \"path\": \"/Ixrarel.Windows.MessageBroker.exe\", ");

                    File.WriteAllText(manifestFile.FullName, manifestContent);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            else
            {
                Logger.Debug($"Manifest file not found at {ExecutingAssemblyPath}");
            }
        }

        private void AddCertToStoreImpl(string certFileName, StoreName storeName)
        {
            Logger.Debug($"Adding certificate to store: {storeName}");
            try
            {

                // MachineKeySet and PersistKeySet keep the private key in the machine key
                // container after this object is gone. The HTTP.sys binding needs that key to
                // serve HTTPS.
                var cert = new X509Certificate2(ExecutingAssemblyPath + "\\" + certFileName, "<certificate-password>", X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                var store = new X509Store(storeName, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                store.Add(cert);
                store.Close();

                Logger.Debug($"Successfuly added certificate to store: {storeName}");
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception when adding cert to store: {storeName}", ex);
            }
        }

        private void AddCertificatesToStore()
        {
            Logger.Debug("AddCertificatesToStore");

            // The root certificate goes to Trusted Root, and the server certificate with its key
            // goes to Personal, where step 3 finds it by thumbprint.
            AddCertToStoreImpl("rootCA.p12", StoreName.Root);

            AddCertToStoreImpl("server.p12", StoreName.My);

        }

        private void AddNamespaceReservation()
		{
            Logger.Debug("AddNamespaceReservation");
            // The "+" host matches any host name on the port. Granting the reservation to Everyone
            // lets a non-admin process listen.
            ReservePortForNonAdminUsers("https://+", PortNumber);
		}

	    private void ReserveLoginSystemBrowserPortRange()
	    {
            Logger.Debug("ReserveLoginSystemBrowserPortRange");
            // 9036 to 9056 inclusive, 21 ports and one netsh call each. The removal loop must use
            // the same range.
            for (int port = 9036; port <= 9056; ++port)
            {
                ReservePortForNonAdminUsers("http://127.0.0.1", port);
            }
        }

        private void RemoveLoginSystemBrowserPortRangeReservation()
        {
            Logger.Debug("ReserveLoginSystemBrowserPortRange");
            for (int port = 9036; port <= 9056; ++port)
            {
                RemovePortReservationForNonAdminUsers("http://127.0.0.1", port);
            }
        }

        private void ReservePortForNonAdminUsers(string prefix, int port)
        {
            StartCommand("netsh", $"http add urlacl url=\"{prefix}:{port}/\" user={GetLocalizedEveryoneAccountName()}");
        }

        private static NTAccount GetLocalizedEveryoneAccountName()
        {
            // Everyone is looked up by its well-known SID because netsh expects the account name,
            // which is localized on non-English Windows.
            return (NTAccount)(new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(NTAccount)));
        }

        private void AddCertificateForPort()
        {
			Logger.Debug("AddCertificateForPort");
            var cert = new X509Certificate2(ExecutingAssemblyPath + "\\server.crt");
            StartCommand("netsh", $"http add sslcert ipport=0.0.0.0:{PortNumber} certhash={cert.Thumbprint} appid={{{Guid.NewGuid()}}}");
        }

        /// <summary>
        /// Add a firewall rule to allow the product in explicitly
        /// This prevents Windows firewall notification message from appearing.
        /// </summary>
        public void AddFirewallRule()
        {
            Logger.Debug("AddFirewallRule");
            // The rule is keyed by ProductName. The delete call removes every rule with that name.
            StartCommand("netsh", "advfirewall firewall add rule name=\"" + ProductName + "\" dir=in protocol=tcp action=allow program=\"" + ExecutableFileFullPath + "\"");
        }

	    /// <summary>
	    /// Writes only when create is "True" in any case. The file is replaced, holding address on
	    /// the first line and access on the second. The folder under the common application data
	    /// path is created if it is missing.
	    /// </summary>
	    public void CreateNetworkIni(string create, string address, string access)
	    {
            Logger.Debug("CreateNetworkIni (" + create + ", " + address + ", " + access + ")");
            if (create.Equals("True", StringComparison.OrdinalIgnoreCase))
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + ProductName;
                var filePath = path + @"\network.ini";
                Directory.CreateDirectory(path);
                using (var sw = File.CreateText(filePath))
                {
                    sw.WriteLine(address);
                    sw.WriteLine(access);
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Make sure the Message broker is not running
        /// if running it will die
        /// </summary>
        private static void KillMessageBrokerProcess()
        {
            // Kills every process with this name, in all sessions. Failures such as an
            // already-exited process are ignored, and Kill returns without waiting for the process
            // to end.
            var processlist = Process.GetProcessesByName("Ixrarel.Windows.MessageBroker");

            foreach (var process in processlist)
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                }
            }
        }

        private void RemoveNamespaceReservation()
        {
            RemovePortReservationForNonAdminUsers("https://+", PortNumber);
		}

	    private void RemovePortReservationForNonAdminUsers(string prefix, int port)
	    {
            StartCommand("netsh", $"http delete urlacl url=\"{prefix}:{port}/\"");
        }

        private void RemoveCertificateForPort()
        {
            // Removes the binding by address and port only, so the appid chosen at install time
            // isn't needed.
            StartCommand("netsh", "http delete sslcert ipport=0.0.0.0:" + PortNumber);
		}

		public void DeleteFirewallRule()
        {
            StartCommand("netsh", "advfirewall firewall delete rule name=\"" + ProductName + "\"");
        }

        /// <summary>
        /// Does nothing here. Derived classes override it to delete their license file.
        /// </summary>
        public virtual void RemoveLicenseFile()
        {

        }
    }
}
