/*
 * Runs as a Windows service that asks a server which product packages this machine needs,
 * downloads them and runs their installers or patches. Main fixes the working directory and starts
 * the service. OnStart opens a named-pipe WCF endpoint through which client apps queue install
 * requests, runs any Autorun.txt entries on one background thread and the update loop on another.
 * The update loop and InstallPackage share a queue of requested package ids and two
 * AutoResetEvents: one wakes the loop early, and the other releases a caller once a run has
 * finished. Downloaded package ids are recorded in shared common-app-data folders and marked
 * installed when a later start processes Autorun.txt.
 */
using Ixrarel.Updater.Server.Common.DTO;
using Ixrarel.Updater.XML;
using Ixrarel.Windows.Logger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceProcess;
using System.Threading;

namespace Ixrarel.Updater
{
    /// <summary>
    /// Passing this instance to ServiceHost needs InstanceContextMode.Single, so the Windows
    /// service object and the WCF endpoint share one set of fields. ConcurrencyMode.Multiple lets
    /// InstallPackage calls run on WCF threads at the same time as the worker thread.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class UpdaterService : ServiceBase, IPackagesInstaller
    {
        private static readonly ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(UpdaterService));

        /// <summary>
        /// Number of failed cycles tolerated before giving up for the day. It is read on every
        /// access from NetworkErrorRetries and falls back to 5 when the setting is missing, empty
        /// or not an int, because the parse exception is swallowed.
        /// </summary>
        private int RetriesCount
        {
            get
            {
                int numOfRetries = 5;

                try
                {
                    string numOfRetriesConfigValue = ConfigurationManager.AppSettings["NetworkErrorRetries"];
                    if (!string.IsNullOrEmpty(numOfRetriesConfigValue))
                    {
                        numOfRetries = int.Parse(numOfRetriesConfigValue);
                    }
                }
                catch (Exception) { }

                return numOfRetries;
            }
        }

        /// <summary>
        /// Milliseconds the worker sleeps between passes, and also how long InstallPackage waits
        /// for a run. The default is 30*60*1000 = 1,800,000 ms (30 minutes); DelayMsBetweenRetries
        /// overrides it, with the same fallback on bad input.
        /// </summary>
        private int RetriesDelay
        {
            get
            {
                int retriesDelay = 30 * 60 * 1000;
                try
                {
                    string retriesDelayMsSettingsValue = ConfigurationManager.AppSettings["DelayMsBetweenRetries"];
                    if (!string.IsNullOrEmpty(retriesDelayMsSettingsValue))
                    {
                        retriesDelay = int.Parse(retriesDelayMsSettingsValue);
                    }
                }
                catch (Exception) { }

                return retriesDelay;
            }
        }

        /// <summary>
        /// AutoUpdateOff.chk, Autorun.txt and rc.txt are relative paths, resolved against the
        /// current directory that Main sets to the executable's folder.
        /// </summary>
        public const string AutoUpdateDisablerFileName = "AutoUpdateOff.chk";

        public const string AutorunFileName = "Autorun.txt";

        /// <summary>
        /// Gets one package id appended per fresh download, and is renamed to InstalledUpdates.txt
        /// by ChangeDownloadedPackagesToInstalledState.
        /// </summary>
        public const string DownloadedUpdatesFileName = "DownloadedUpdates.txt";

        public const string InstalledUpdatesFileName = "InstalledUpdates.txt";

        /// <summary>
        /// Folder names under CommonApplicationData. IsTpPackage sends ids containing "Lingdys" to
        /// the Lingdys folder and all other ids to Textpilot3.
        /// </summary>
        public const string TextpilotCommonDataFolder = "Textpilot3";

        public const string LingdysCommonDataFolder = "Lingdys";

        public const string RcFileName = "rc.txt";

        public const string RegistryBaseKey = @"HKEY_LOCAL_MACHINE\Software\Ixrarel AS";

        public const string ClientSecret = "YOUR_CLIENT_SECRET";

        private Thread _updaterWorkerThread;

        private Thread _autorunWorkerThread;

        /// <summary>
        /// Every wait in the worker loop is on this event with a RetriesDelay timeout. OnStop and
        /// InstallPackage set it to end the wait early.
        /// </summary>
        private readonly AutoResetEvent _autoRes = new AutoResetEvent(false);

        /// <summary>
        /// Cleared by OnStop. The loop tests it only at the top of a pass, so a pass that is
        /// already running finishes first.
        /// </summary>
        private bool _stayAlive = true;

        /// <summary>
        /// Set by the worker after each package it runs and at the end of every cycle.
        /// InstallPackage resets it and then blocks on it.
        /// </summary>
        private readonly AutoResetEvent _installResetEvent = new AutoResetEvent(false);

        private readonly WebClient _webClient;

        private ServiceHost _packageInstallerServiceHost;

        /// <summary>
        /// Ids queued by InstallPackage. The worker reads them while building its download list,
        /// then clears the whole list.
        /// </summary>
        private List<string> _packagesToInstallForClient;

        /// <summary>
        /// False after a daily reset, which makes the next pass check for patches. It becomes true
        /// after a successful cycle or once the retries are used up.
        /// </summary>
        private bool _hasUpdaterRunToday;

        /// <summary>
        /// Number of attempts during one cycle (cycle is defined as during one operation without a successful result)
        /// </summary>
        private int _numAttemptsInCycle;

        /// <summary>
        /// Next moment at which the daily flags are cleared, set by RestDailyRunStatus.
        /// </summary>
        private DateTime _updaterResetTime;

        [MTAThread]
        public static void Main()
        {
            Logger.Debug("Starting service.");

            // Makes the relative file names used by the service resolve next to the executable
            // instead of the service's default working directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            ServiceBase.Run(new UpdaterService());
        }

        public UpdaterService()
        {
            _webClient = new WebClient();
            _packagesToInstallForClient = new List<string>();
        }

        protected override void OnStart(string[] args)
        {
            Logger.Debug("OnStart: " + Assembly.GetEntryAssembly().GetName().Version);

            // When the marker file exists, OnStart returns before the WCF host and the threads are
            // created, so the service stays running but does nothing.
            if (File.Exists(AutoUpdateDisablerFileName))
            {
                Logger.Debug("OnStart - AutoUpdate off (AutoUpdateOff.chk) - exiting.");
                return;
            }

            // init communication with client apps
            try
            {
                _packageInstallerServiceHost = new ServiceHost(this, new Uri("net.pipe://localhost"));

                NetNamedPipeBinding wcfBinding = new NetNamedPipeBinding
                {
                    CloseTimeout = TimeSpan.MaxValue,
                    OpenTimeout = TimeSpan.MaxValue,
                    SendTimeout = TimeSpan.MaxValue,
                    ReceiveTimeout = TimeSpan.MaxValue
                };

                _packageInstallerServiceHost.AddServiceEndpoint(typeof(IPackagesInstaller), wcfBinding, "IxrarelPackageInstaller");
                _packageInstallerServiceHost.Open();
                Logger.Debug("WCF PackageInstaller Service is available.");
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the worker still starts. OnStop's Close sits in a
                // try, so a host that never opened does not stop shutdown.
                Logger.Error("Problem starting WCF Package installer service.", ex);
            }

            // process autorun file
            if (File.Exists(AutorunFileName))
            {
                Logger.Debug("OnStart - Autorun is enabled - processing it.");
                // The autorun thread runs alongside the update loop and nothing waits for it.
                _autorunWorkerThread = new Thread(AutorunThread)
                {
                    IsBackground = true
                };
                _autorunWorkerThread.Start();
            }

            Logger.Debug("Starting worker thread");
            // start main worker thread
            _updaterWorkerThread = new Thread(UpdaterWorkerThread)
            {
                IsBackground = true
            };
            _updaterWorkerThread.Start();
        }

        protected override void OnStop()
        {
            Logger.Debug("OnStop");
            // Clearing the flag and then setting the event makes a sleeping worker wake, see
            // _stayAlive false and leave the loop. Both threads are background threads, so they do
            // not keep the process alive.
            _stayAlive = false;
            _autoRes.Set();
            try
            {
                _packageInstallerServiceHost.Close();
            }
            catch (Exception e)
            {
                Logger.Debug("Error stopping package installer service", e);
            }
        }

        /// <summary>
        /// Treats Autorun.txt as a queue, one command per line. For example, with "a.msi" and
        /// "b.exe" the first pass rewrites the file to hold only "b.exe" and runs a.msi. The second
        /// pass leaves it empty and runs b.exe, the empty text stops the loop, and the file is
        /// deleted.
        /// </summary>
        private void ProcessAutorunFile()
        {
            try
            {
                bool stop = false;
                while (!stop)
                {
                    var autorunLines = File.ReadAllLines(AutorunFileName);
                    // The file is shortened before the entry runs, so an entry cut off by a stop
                    // or crash is not repeated on the next start.
                    File.WriteAllLines(AutorunFileName, autorunLines.Skip(1));
                    string fileToRun = autorunLines.FirstOrDefault();
                    // Blank lines are skipped but still removed from the file.
                    if(!string.IsNullOrEmpty(fileToRun))
                    {
                        RunFileSynchronously(fileToRun, false, false);
                    }

                    if (string.IsNullOrEmpty(File.ReadAllText(AutorunFileName)))
                    {
                        stop = true;
                    }
                }

                // Any I/O exception ends processing, is logged, and leaves the remaining lines in
                // place for a later start.
                File.Delete(AutorunFileName);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception when processing autorun file", ex);
            }
        }

        /// <summary>
        /// Waits for the mutex to free, using default .net msiexec locking mechanics.
        /// </summary>
        /// <param name="msWaitTime"></param>
        /// <returns>True if mutex was freed, false if we timed out.</returns>
        private bool WaitForMsiExecFinish(int msWaitTime)
        {
            try
            {
                // Windows Installer holds Global\_MSIExecute while an installation runs. Acquiring
                // and at once releasing it only tests that no installation is active. The method
                // returns false only when msWaitTime passes without acquiring it; a missing mutex
                // or any other error counts as true.
                var mut = Mutex.OpenExisting(@"Global\_MSIExecute", System.Security.AccessControl.MutexRights.Synchronize | System.Security.AccessControl.MutexRights.Modify);
                var running = mut.WaitOne(msWaitTime, false);
                if (running)
                {
                    mut.ReleaseMutex();
                }
                return running;
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // great - no such mutex - msi setup is not running
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                Logger.Error("Exception when checking MSI mutex.", ex);
            }

            return true;
        }

        /// <summary>
        /// Starts a downloaded or autorun file and blocks until it exits and Windows Installer is
        /// idle. Every exception is logged and swallowed, so the caller carries on with the next
        /// package.
        /// </summary>
        private void RunFileSynchronously(string filename, bool isInstallDownload, bool tryRunningAsCurrentUser)
        {
            try
            {
                Logger.Debug("Running file: " + filename);
                Logger.Debug("Checksum: " + new Md5Checksum(filename));

                var startInfo = new ProcessStartInfo
                {
                    FileName = filename,
                };

                // The EndsWith checks are case-sensitive, so "Setup.EXE" gets no silent arguments
                // and "X.MSI" never takes the current-user route.
                if (isInstallDownload && filename.EndsWith("exe"))
                {
                    startInfo.Arguments = "/exenoui /qn /norestart";
                }

                bool ranAsCurrentUser = false;
                // An .msi that is neither an install download nor the updater's own package is run
                // in the logged-in user's session. When that fails, it falls back to Process.Start
                // under the service account.
                if (filename.EndsWith("msi") && !isInstallDownload && !filename.Contains("IxrarelUpdater"))
                {
                    ranAsCurrentUser = TryRunMsiFromBatAsCurrentUser(filename);
                }
                if (!ranAsCurrentUser)
                {
                    Process p = Process.Start(startInfo);
                    Logger.Debug("Waiting for MSIexec mutex");

                    if (p != null)
                    {
                        p.WaitForExit();
                    }
                }

                // After the process exits, waits up to 120,000 ms (2 minutes) for the MSI mutex,
                // so the next file does not start while an installation launched by this one is
                // still running.
                Logger.Debug($"Finished waiting, res: {WaitForMsiExecFinish(120000)}");

                Logger.Debug("Finished waiting for: " + filename);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception when running " + filename, ex);
            }
        }

        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path))+"\\";
            }
        }

        private static bool TryRunMsiFromBatAsCurrentUser(string filename)
        {
            Logger.Debug($"TryRunMsiFromBatAsCurrentUser {filename}");

            try
            {
                // For filename "p.msi" and folder "C:\App\", this builds: /c START /wait
                // <system>\msiexec.exe /i "C:\App\p.msi" /qb /l... "C:\App\install-p.msi.log". The
                // filename must therefore be relative to the assembly folder. START /wait keeps
                // cmd alive until msiexec ends, and /qb shows basic progress UI to the user.
                var allCommand = $"/c START /wait {Environment.SystemDirectory}\\msiexec.exe /i \"" + AssemblyDirectory + filename + "\" /qb /lvoicewarmupx! \"" + AssemblyDirectory + "install-" + filename + ".log\"";

                Logger.Debug($"TryRunMsiFromBatAsCurrentUser: command: { allCommand}");

                // Returns true whenever this call returns without throwing, whatever msiexec's
                // result was.
                ProcessExtensions.StartProcessAsCurrentUserAndWait(Environment.SystemDirectory + "\\cmd.exe", allCommand, workDir: null, visible: false);
            }
            catch (Exception ex)
            {
                Logger.Debug($"TryRunMsiFromBatAsCurrentUser failed ", ex);
                return false;
            }

            Logger.Debug($"TryRunMsiFromBatAsCurrentUser {filename}. Finished.");
            return true;
        }

        private void AutorunThread()
        {
            // Autorun entries run first; only afterwards is DownloadedUpdates.txt promoted to
            // InstalledUpdates.txt.
            ProcessAutorunFile();

            ChangeDownloadedPackagesToInstalledState();
        }

        private void RestDailyRunStatus()
        {
            Logger.Debug("Resetting daily run status");

            _hasUpdaterRunToday = false;
            _numAttemptsInCycle = 0;

            // A time-only value such as "03:00" parses to today at 03:00. At 10:00 that moment has
            // already passed, so a day is added and the next reset falls tomorrow at 03:00.
            _updaterResetTime = DateTime.Parse(ConfigurationManager.AppSettings["TimeToRun"]);
            if (_updaterResetTime <= DateTime.Now)
            {
                _updaterResetTime = _updaterResetTime.AddDays(1);
            }
            Logger.Debug("Updater time initialized: " + _updaterResetTime);
        }

        /// <summary>
        /// Main loop. Each pass either sleeps while giving up, runs an update cycle when the daily
        /// check is still due or client requests are queued, or just sleeps. It then checks whether
        /// the daily reset time has passed. Because RestDailyRunStatus clears _hasUpdaterRunToday,
        /// the first cycle runs as soon as the service starts.
        /// </summary>
        private void UpdaterWorkerThread()
        {
            Logger.Debug("UpdaterWorkerThread started");

            RestDailyRunStatus();
            while (_stayAlive)
            {
                // check if we should give up
                if (PatchRegistryHelper.ShouldGiveUp())
                {
                    Logger.Warn("Giving up (reason: FailedPatchesCounter)");
                    // While PatchRegistryHelper.ShouldGiveUp reports true, each pass recreates any
                    // missing giveUpMessage.txt files and sleeps for RetriesDelay.
                    CreateGiveUpMessageFile();
                    bool autoresResult = _autoRes.WaitOne(RetriesDelay);
                    Logger.Debug($"Finished waiting: {autoresResult}");
                }
                else if (!_hasUpdaterRunToday || _packagesToInstallForClient.Any())
                {
                    var cycleSucceeded = false;
                    try
                    {
                        // Any network or parsing exception from here on skips the rest of the try
                        // and is counted as a failed attempt in the finally block.
                        var packages = DownloadPackagesList();

                        if (packages.Packages.Count > 0)
                        {
                            List<Tuple<Package, Download>> packagesToInstallOrPatch = new List<Tuple<Package, Download>>();
                            if (!_hasUpdaterRunToday)
                            {
                                // Patch candidates are only collected on the first successful
                                // cycle after each daily reset; later passes handle client
                                // installs only.
                                packagesToInstallOrPatch = GetPatchesThatShouldBeDownloadedAndExecuted(packages);
                                Logger.Debug($"Patch has not run today, getting download list. Items: {packagesToInstallOrPatch.Count}");
                            }

                            if (_packagesToInstallForClient.Any())
                            {
                                var packagesInstallForClient = GetInstallsDownloadList(packages);
                                Logger.Debug($"Packages to install from client list is not empty, getting download list. Items: {packagesInstallForClient.Count}");
                                // Client installs come first; Union drops later tuples that
                                // compare equal to earlier ones.
                                packagesToInstallOrPatch = packagesInstallForClient.Union(packagesToInstallOrPatch).ToList();
                            }

                            if (!packagesToInstallOrPatch.Any())
                            {
                                // Nothing to install or patch counts as a healthy run and clears
                                // the registry failure counter.
                                PatchRegistryHelper.ResetFailedRunsCounter();
                            }

                            // The queue is cleared before downloading, so ids queued during this
                            // cycle wait for the next pass. Ids the server did not list are
                            // dropped.
                            _packagesToInstallForClient.Clear();

                            foreach (var packageToUpdate in packagesToInstallOrPatch)
                            {
                                _hasUpdaterRunToday = true;

                                var download = packageToUpdate.Item2;
                                // Item2 is null when a package has no download of the wanted type.
                                // download.Type then throws inside DownloadPackageIfNeeded's try,
                                // which returns null, so the package is skipped. The failure
                                // counter is reset after every package either way.
                                var downloadFileName = DownloadPackageIfNeeded(packageToUpdate.Item1, download);

                                if (!string.IsNullOrEmpty(downloadFileName))
                                {
                                    // Install downloads run as the service with silent arguments;
                                    // patch downloads may run in the user's session when they are
                                    // .msi files.
                                    if (download.Type == Download.InstallDownloadType)
                                    {
                                        RunFileSynchronously(downloadFileName, isInstallDownload: true, tryRunningAsCurrentUser: false);
                                        Logger.Debug("Setting InstallResetEvent (after running file, install)");
                                        _installResetEvent.Set();
                                    }
                                    else
                                    {
                                        RunFileSynchronously(downloadFileName, isInstallDownload: false, tryRunningAsCurrentUser: true);
                                        Logger.Debug("Setting InstallResetEvent (after running file, patch)");
                                        _installResetEvent.Set();
                                    }
                                }

                                // patch downloaded and installed => clear failures counter
                                PatchRegistryHelper.ResetFailedRunsCounter();
                            }
                        }

                        // Success clears the attempt count and marks the day done, so only client
                        // requests trigger further cycles before the reset time.
                        _numAttemptsInCycle = 0;
                        _hasUpdaterRunToday = true;
                        cycleSucceeded = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug("Exception in UpdaterWorkerThread", ex);
                    }
                    finally
                    {
                        Logger.Debug("Setting InstallResetEvent (finally in main thread)");
                        // Setting the event in finally releases an InstallPackage caller even when
                        // the cycle threw.
                        _installResetEvent.Set();

                        //increase finished attempts and check max attempts
                        if (cycleSucceeded || _numAttemptsInCycle++ < RetriesCount)
                        {
                            // Reached after a success (the counter is untouched because of ||) or
                            // while failures stay within RetriesCount. With 5, failures 1 to 5 see
                            // 0..4 < 5 and sleep, and failure 6 sees 5 < 5 and falls to the else
                            // branch.
                            Logger.DebugFormat("Tried to fetch packages list or downloading packages {0} times - wait for {1} seconds.", _numAttemptsInCycle, RetriesDelay / 1000);
                            bool autoresResult = _autoRes.WaitOne(RetriesDelay);
                            Logger.Debug($"Finished waiting: {autoresResult}");
                        }
                        else
                        {
                            // Retries are exhausted: the registry failure counter is increased and
                            // the day is marked done. There is no sleep here; the next pass takes
                            // the idle branch unless client ids are queued.
                            Logger.Error("Problem with fetching packages list or downloading packages - retry tomorrow.");

                            PatchRegistryHelper.IncreaseFailedRunsCounter();

                            _hasUpdaterRunToday = true;
                        }
                    }
                }
                else
                {
                    // Idle branch: nothing is due, so the worker sleeps until RetriesDelay passes
                    // or _autoRes is set.
                    Logger.Debug(string.Format("Wait for {0} seconds", RetriesDelay / 1000));

                    bool autoresResultAgain = _autoRes.WaitOne(RetriesDelay);
                    Logger.Debug($"Finished waiting: {autoresResultAgain}");
                }

                // The comparison is strict, so the flags reset only once the current time is later
                // than _updaterResetTime.
                if (HasUpdaterResetTimePassed())
                {
                    RestDailyRunStatus();
                }
            }
        }

		/// <summary>
		/// Returns the first (and only one) network device MAC address that is
		/// in up state. We use MAC address as a client (Updater service on one box) id.
		/// </summary>
		public static string GetBoxId()
		{
			// PhysicalAddress.ToString gives hex digits without separators, for example
			// "001A2B3C4D5E". Interfaces with an empty address, such as loopback, are skipped.
			// Returns null when no interface that is up has an address, and otherwise the first
			// one in enumeration order.
			return NetworkInterface.GetAllNetworkInterfaces()
				.Where(nic => nic.OperationalStatus == OperationalStatus.Up)
				.Select(nic => nic.GetPhysicalAddress().ToString())
				.FirstOrDefault(a => !string.IsNullOrEmpty(a));
		}

        /// <summary>
        /// Accepts only a server certificate that validates on this machine, as LicenseManager's does;
        /// a server whose root is not known needs that root installed in the machine's trusted store.
        /// </summary>
        public static void IgnoreMissingRootCertificate()
        {
            // The callback accepts a certificate only when SslPolicyErrors is None. It is
            // registered process-wide on ServicePointManager.
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, policyErrors) => policyErrors == SslPolicyErrors.None;
        }

        private PackagesList DownloadPackagesList()
        {
            var boxId = GetBoxId();
            var packagesListUrl = ConfigurationManager.AppSettings["RcPackagesServiceUrl"];

            // The request carries the box id, whether rc.txt exists in the working directory, and
            // the locally found products.
            var currentApps = Package.GetLocalPackages().ToArray();
            IgnoreMissingRootCertificate();

            var rcFileExists = File.Exists(RcFileName);

            Logger.Debug("DownloadPackagesList started RcFile = " + rcFileExists.ToString());

            HttpResponseMessage response;
            using (var client = new HttpClient())
            {
                // .Result blocks the worker thread until the POST completes. Exceptions propagate
                // to UpdaterWorkerThread as a failed attempt.
                response = client.PostAsJsonAsync(packagesListUrl, new UpdateRequest() { BoxId = boxId, RCFlag = rcFileExists, Products = currentApps }).Result;
            }

            var packagesToUpdate = response.Content.ReadAsAsync<ProductVersionUpdate[]>().Result;

            Logger.Debug($"DownloadPackagesList received list: \n" + String.Join("\n", packagesToUpdate.Select(i => i.Name + " | " + i.Version).ToArray()));

            // The server's version entries are wrapped in PackagesList, which the patch and
            // install selectors read.
            return new PackagesList(packagesToUpdate);
        }

        private bool HasUpdaterResetTimePassed()
        {
            var now = DateTime.Now;
            var timeCompare = now.CompareTo(_updaterResetTime);

            var result = timeCompare > 0;

            Logger.Debug($"Comparing Now({now}) to ResetTime({_updaterResetTime}");

            Logger.Debug("HasUpdaterResetTimePassed result: " + timeCompare + " [" + result.ToString() + "]");

            return result;
        }

        private List<Tuple<Package, Download>> GetPatchesThatShouldBeDownloadedAndExecuted(PackagesList packages)
        {
            // Selects packages whose PatchExecutionNeeded is true, each paired with its first
            // patch-type download, or with null when it has none.
            return packages.Packages
                .Where(package => package.PatchExecutionNeeded())
                .Select(package => new Tuple<Package, Download>(package, package.Downloads.FirstOrDefault(d => d.Type.Equals(Download.PatchDownloadType))))
                .ToList();
        }

        private List<Tuple<Package, Download>> GetInstallsDownloadList(PackagesList packages)
        {
            // Selects packages whose Id is in the client queue, each paired with its first
            // install-type download, or with null when it has none.
            return packages.Packages
                .Where(package => _packagesToInstallForClient.Contains(package.Id))
                .Select(package => new Tuple<Package, Download>(package, package.Downloads.FirstOrDefault(d => d.Type.Equals(Download.InstallDownloadType))))
                .ToList();
        }

        /// <summary>
        /// Returns the local file name for a package download, fetching the file only when the
        /// local copy's MD5 does not match the hash in the server list. Returns null on any
        /// exception, and the caller then skips the package.
        /// </summary>
        private string DownloadPackageIfNeeded(Package package, Download download)
        {
            try
            {
                Logger.DebugFormat("DownloadPackageIfNeeded({0}, {1}, {2})", package.Id, package.Version, download.Type);

                var url = download.Value;
                var downloadFileName = package.GetDownloadFileName(download.Type);

                var downloadFileChecksum = new Md5Checksum(downloadFileName);
                if (downloadFileChecksum.Equals(download.Hash))
                {
                    Logger.DebugFormat("Skipping file download - this file already exists locally.");
                }
                else
                {
                    Logger.Debug("Starting download from URL: " + url);
                    _webClient.DownloadFile(new Uri(url), downloadFileName);
                    // The id is recorded right after the download, before the checksum is
                    // compared.
                    SaveDownloadedPackageSharedInfo(package.Id);

                    var localDownloadFileChecksum = new Md5Checksum(downloadFileName);

                    Logger.Debug("Download finished. Local file checksum: " + localDownloadFileChecksum);
                    // A mismatch is only logged; the file name is still returned and the caller
                    // runs the file.
                    if (!localDownloadFileChecksum.Equals(download.Hash))
                    {
                        Logger.Warn("Checksum is different from the one specified in XML: " + download.Hash);
                    }
                }

                return downloadFileName;
            }
            catch (Exception ex)
            {
                Logger.Debug("DownloadPackageIfNeeded exception", ex);
            }

            return null;
        }

        private void CreateGiveUpMessageFile()
        {
            try
            {
                // giveUpMessage.txt is created only in product folders that already exist; missing
                // folders are not created.
                CreateGiveUpMessageFileInFolder(Path.Combine(CommonAppDataFolder, TextpilotCommonDataFolder));
                CreateGiveUpMessageFileInFolder(Path.Combine(CommonAppDataFolder, LingdysCommonDataFolder));
            }
            catch (Exception) { }
        }

        private static void CreateGiveUpMessageFileInFolder(string theFolder)
        {
            if (Directory.Exists(theFolder))
            {
                var fileName = Path.Combine(theFolder, "giveUpMessage.txt");
                if (!File.Exists(fileName))
                {
                    File.Create(fileName).Dispose();
                }
            }
        }

        /// <summary>
        /// WCF operation. It queues an id, wakes the worker and blocks until the worker signals the
        /// end of a run or RetriesDelay passes. An id that is already queued returns at once
        /// without waiting. The method returns true in every case.
        /// </summary>
        public bool InstallPackage(string packageId)
        {
            Logger.Info("InstallPackage called: " + packageId);
            if (_packagesToInstallForClient.All(pid => pid != packageId))
            {
                _packagesToInstallForClient.Add(packageId);
                try
                {
                    var setResult = _autoRes.Set();
                    Logger.Debug($"Event set result = {setResult}");
                }
                catch (Exception ex)
                {
                    Logger.Error("Error when setting event: ", ex);
                }
                // Resetting first makes sure a Set left over from an earlier run does not release
                // this caller at once.
                _installResetEvent.Reset();
                var installResult = _installResetEvent.WaitOne(RetriesDelay);
                Logger.Debug($"Finished waiting for install reset event, result = {installResult}");
            }

            return true;
        }

        private void SaveDownloadedPackageSharedInfo(string packageId)
        {
            try
            {
                // The updater's own package is never recorded. Other ids go to the Textpilot3 or
                // Lingdys folder, which is created when missing, and each download appends one
                // line.
                if (!packageId.Equals("IxrarelUpdater"))
                {
                    var folderForStoringInfo = Path.Combine(CommonAppDataFolder, TextpilotCommonDataFolder);
                    if (!IsTpPackage(packageId))
                    {
                        folderForStoringInfo = Path.Combine(CommonAppDataFolder, LingdysCommonDataFolder);
                    }

                    if (!Directory.Exists(folderForStoringInfo))
                    {
                        Directory.CreateDirectory(folderForStoringInfo);
                    }

                    File.AppendAllText(Path.Combine(folderForStoringInfo, DownloadedUpdatesFileName), packageId + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("Exception when saving download file info.", ex);
            }
        }

        private bool IsTpPackage(string packageId)
        {
            // The check is case-sensitive: "LingdysReader" gives false and goes to the Lingdys
            // folder, while "lingdys" gives true.
            var result = !packageId.Contains(LingdysCommonDataFolder);
            Logger.Debug($"IsTpPackage: {packageId} = {result}");
            return result;
        }

        private void GrantAccessToAllUsers(string fullPath)
        {
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(fullPath);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // Adds an allow rule giving the World SID (Everyone) full control. Errors are only
                // logged.
                dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
            }
            catch (Exception ex)
            {
                Logger.Debug("Exception when changing permissions for " + fullPath, ex);
            }
        }

        private string CommonAppDataFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        /// <summary>
        /// Promotes the downloaded-ids file to the installed-ids file in both product folders. It
        /// runs only from AutorunThread, after the autorun entries.
        /// </summary>
        private void ChangeDownloadedPackagesToInstalledState()
        {
            try
            {
                RenameDownloadedFileToInstallaedFile(Path.Combine(CommonAppDataFolder, TextpilotCommonDataFolder));
                RenameDownloadedFileToInstallaedFile(Path.Combine(CommonAppDataFolder, LingdysCommonDataFolder));
            }
            catch (Exception ex)
            {
                Logger.Debug("Exception when saving installed updates file info.", ex);
            }
        }

        private void RenameDownloadedFileToInstallaedFile(string folderToUse)
        {
            var downloadedUpdatesFile = Path.Combine(folderToUse, DownloadedUpdatesFileName);
            var installedUpdatesFile = Path.Combine(folderToUse, InstalledUpdatesFileName);
            if (File.Exists(downloadedUpdatesFile))
            {
                if (File.Exists(installedUpdatesFile))
                {
                    // The old InstalledUpdates.txt is replaced, not merged, so it lists only the
                    // ids recorded since the previous promotion.
                    File.Delete(installedUpdatesFile);
                }
                File.Move(downloadedUpdatesFile, installedUpdatesFile);
                GrantAccessToAllUsers(installedUpdatesFile);
            }
        }
    }
}
