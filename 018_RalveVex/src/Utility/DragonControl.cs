/*
 * Drives an external speech-recognition COM component from one background polling loop, so callers
 * on other threads only set a pending command. Static methods write a single command field (start,
 * toggle, exit) that the worker reads every 200 ms, acts on and resets. The worker in turn copies
 * mic state and loaded status back into static fields that IsDragonRunning and other readers
 * consume. Init must run once to create the instance whose constructor starts the worker. The
 * preference must also be resolved through UserSpeechRecognitionPreference before
 * StartDragonIfRequired is called.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DragonController;
using Jalnetro.Components.WindowsAPI;
using Microsoft.Win32;
using Process = System.Diagnostics.Process;

namespace RalveVex.Utility
{
    class DragonControl
    {
        public enum UserSpeechRecognitionPreferenceEnum
        {
            Dragon,
            Windows
        }
        enum DragonThingsToDo
        {
            Nothing,
            StartDragon,
            Exit,
            Toggle
        }

        static BackgroundWorker dragonThread;

        public static DragonMicState MicState;

        static int _AppToolbarHandle;
        /// <summary>
        /// Single-slot command mailbox: only the latest value is seen, so if two commands are set
        /// within one 200 ms poll, only the second runs.
        /// </summary>
        private static DragonThingsToDo _dragonThingToDo = DragonThingsToDo.Nothing;
        private static DragonControl _dragonControl;
        private static bool DragonLoaded = false;
        private static UserSpeechRecognitionPreferenceEnum _userSpeechRecognitionPreference;
        private static bool _workedOutUserSpeechRecognitionPreference = false;

        /// <summary>
        /// Computed on first read and cached for the process. The Speech/DictationType setting
        /// (default "dragon", compared case-insensitively) selects Dragon only when
        /// IsDragonInstalled is true; any other value, or no installation, gives Windows.
        /// </summary>
        public static UserSpeechRecognitionPreferenceEnum UserSpeechRecognitionPreference
        {
            get
            {
                if (_workedOutUserSpeechRecognitionPreference == false)
                {
                    if (IsDragonInstalled())
                    {
                        if (IniFiles.GetRalveVexSetting("Speech", "DictationType", "dragon").ToLowerInvariant() == "dragon")
                        {
                            _userSpeechRecognitionPreference = UserSpeechRecognitionPreferenceEnum.Dragon;
                        }
                        else
                        {
                            _userSpeechRecognitionPreference = UserSpeechRecognitionPreferenceEnum.Windows;
                        }
                    }
                    else
                    {
                        // Something is wrong, so use the Speech to Text feature
                        _userSpeechRecognitionPreference = UserSpeechRecognitionPreferenceEnum.Windows;
                    }
                    _workedOutUserSpeechRecognitionPreference = true;
                }
                return _userSpeechRecognitionPreference;
            }
        }

        /// <summary>
        /// Creates the single instance once; repeat calls do nothing.
        /// </summary>
        public static void Init()
        {
            if (_dragonControl == null)
                _dragonControl = new DragonControl();
        }

        public DragonControl()
        {
            dragonThread = new BackgroundWorker();
            dragonThread.DoWork += DragonThread_DoWork;
            dragonThread.WorkerSupportsCancellation = true;
            // The worker loop holds the COM object in a local variable, so every call on it is
            // made from this one worker thread.
            dragonThread.RunWorkerAsync();
        }

        private void DragonThread_DoWork(object sender, DoWorkEventArgs e)
        {
            DragonControllerClass Dragon = null;

            while ((!e.Cancel && !App.IsClosing))
            {
                switch (_dragonThingToDo)
                {
                    case DragonThingsToDo.StartDragon:
                        // The COM object is created only on the first start request. Later start
                        // requests reuse it and only reset the command.
                        if (Dragon == null)
                        {
                            //Instantiate the Dragon controller.
                            var id = new Guid("295582F6-20B8-492E-AD80-1BFA289CCB6B");
                            var objectType = Type.GetTypeFromCLSID(id);
                            Dragon = (DragonControllerClass)Activator.CreateInstance(objectType);

                            // If the component reports it is not installed, the object is kept but
                            // never loaded, and the failure is logged.
                            if (Dragon.IsDragonInstalled)
                            {
                                // The toolbar handle captured by StartDragonIfRequired is passed
                                // by reference to the load call.
                                Dragon.LoadDragon(ref _AppToolbarHandle);
                                Talsatec.GA4Helper.GoogleAnalytics4.GA4.PostEvent("DictationStarted", "Feature", "NA", Analytics.NameValueToDictionary("engine", "dragon"));
                            }
                            else
                            {
                                ErrorHandler.LogError(new Exception($"No Dragon installed, can't start it! Don't set {nameof(DragonControl)} to start Dragon!"));
                            }
                        }
                        _dragonThingToDo = DragonThingsToDo.Nothing;
                        break;

                    case DragonThingsToDo.Exit:
                        if (Dragon != null)
                        {
                            Dragon.UnloadDragon();
                        }
                        _dragonThingToDo = DragonThingsToDo.Nothing;
                        // Returning ends the worker after unloading, so no further commands are
                        // processed.
                        return;

                    case DragonThingsToDo.Toggle:
                        if (Dragon != null)
                        {
                            Dragon.Toggle();
                        }
                        _dragonThingToDo = DragonThingsToDo.Nothing;
                        break;

                    case DragonThingsToDo.Nothing:
                        break;

                }

                // Once the object exists, its mic state and loaded flag are copied on every pass,
                // so readers on other threads see values at most about 200 ms old.
                if (Dragon != null)
                {
                    MicState = Dragon.DragonMicState;
                    DragonLoaded = Dragon.IsDragonLoaded;
                }

                Thread.Sleep(200);
            }
        }

        public static void StartDragonIfRequired()
        {
            // This reads the backing field, not the property. Until
            // UserSpeechRecognitionPreference has been read, the field holds its default, Dragon,
            // and a start is queued.
            switch (_userSpeechRecognitionPreference)
            {
                case UserSpeechRecognitionPreferenceEnum.Windows:
                    return;
                default:
                    // App.Toolbar must already have a window handle. The handle is stored as an
                    // int for the load call made on the worker.
                    _AppToolbarHandle = (int)App.Toolbar.Handle;
                    _dragonThingToDo = DragonThingsToDo.StartDragon;
                    break;
            }
        }
        /// <summary>
        /// The Exit command is handled on the worker's next poll, which unloads the component
        /// before the loop returns.
        /// </summary>
        public static void ExitDragonProgram()
        {
            _dragonThingToDo = DragonThingsToDo.Exit;

            if (dragonThread != null)
            {
                dragonThread.CancelAsync();
            }
        }
        public static void ToggleDictate()
        {
            _dragonThingToDo = DragonThingsToDo.Toggle;
        }

        public static bool IsDragonInstalled()
        {
            try
            {
                // Installed means the default value of the HKEY_CLASSES_ROOT\Dragon.MicBtn key is
                // a non-empty string. A missing key gives null, which counts as not installed, and
                // a registry error also returns false.
                bool Installed = System.String.IsNullOrEmpty((string)
                     (Registry.GetValue("HKEY_CLASSES_ROOT\\Dragon.MicBtn", "", "")))
                     ? false : true;


                return Installed;
            }
            catch
            {
                return false;
            }


        }
        public static bool IsDragonRunning()
        {
            try
            {
                var hwnd = Jalnetro.Components.WindowsAPI.NativeMethods.FindWindow(null, @"Dragon");
                var hwndDragonBar = Jalnetro.Components.WindowsAPI.NativeMethods.FindWindow(null, @"DragonBar");
                // A top-level window titled Dragon or DragonBar is not enough on its own; the
                // worker must also have seen the component report itself loaded.
                if ((hwnd != IntPtr.Zero) || (hwndDragonBar != IntPtr.Zero))
                {
                    if (DragonLoaded == true)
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
