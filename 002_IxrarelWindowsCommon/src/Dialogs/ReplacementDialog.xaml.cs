/*
 * Shows a dialog that takes a word and its replacement and passes them to the replacements helper.
 * The constructor stores the helper and the optional application routine, and sets the title and
 * accent from the product config. When the window has loaded, it may pull itself to the
 * foreground, but only when the current foreground process is Chrome. It then subscribes both text
 * boxes to a focus-loss handler that re-activates the window while it is inactive. Pressing OK
 * adds the pair. The dialog stays open only when the helper answers No.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using MahApps.Metro.Controls;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Interop;


namespace Ixrarel.Windows.Common.Dialogs
{
    using System;
    using System.Runtime.InteropServices;
    using Ixrarel.WindowsAPI;

    /// <summary>
    /// Interaction logic for ReplacementDialog.xaml
    /// </summary>
    public partial class ReplacementDialog : MetroWindow
    {
	    /// <summary>
	    /// Stays null when the constructor gets no routine. SetChromeFore then returns 0 in the
	    /// Chrome case instead of moving the window.
	    /// </summary>
	    readonly IApplicationRoutine applicationRoutine;
        readonly ICommonReplacementsHelper replacementsHelper;

        /// <summary>
        /// One logger is shared by every dialog instance.
        /// </summary>
        static readonly ILogger logger = Logger.Logger.Current.Get(typeof(ReplacementDialog));

        public ReplacementDialog(ICommonReplacementsHelper replacementsHelper, 
	        IIxrarelProductConfig config, IApplicationRoutine applicationRoutine = null)
        {
            InitializeComponent();
            Loaded += ReplacementDialog_Loaded;
            this.replacementsHelper = replacementsHelper;
            if(applicationRoutine != null)
				this.applicationRoutine = applicationRoutine;

			Title = config.ProductName;
            Utilities.SetWindowAccentFromProductConfig(config, this);
        }

        /// <summary>
        /// Reads the last Win32 error only when the result is false. So it has to be called right
        /// after the native call whose result it receives. The string only labels the log line.
        /// </summary>
        static void CheckWin32Error(bool result, string lostKeyboardFocus)
        {
            if (!result)
            {
                var error = Marshal.GetLastWin32Error();
                logger.Debug($"Problem {lostKeyboardFocus}: {error}");
            }
            else
            {
                logger.Debug($"Success {lostKeyboardFocus}");
            }
        }

        /// <summary>
        /// Returns 1 when there is no foreground window, when the foreground process is not Chrome,
        /// or when no window is found. In the Chrome case it returns the routine's result, or 0 if
        /// there is no routine.
        /// </summary>
        int SetChromeFore([CallerMemberName]string callerName = "")
        {
            IntPtr hwnd = NativeMethods.GetForegroundWindow();
            if (hwnd != IntPtr.Zero)
            {
                int procId;
                NativeMethods.GetWindowThreadProcessId(hwnd, out procId);
                string name = Process.GetProcessById(procId).ProcessName;

                logger.Debug($"{callerName} foreground {hwnd}  foregroundProcName {name}");
                IntPtr parentHwnd = IntPtr.Zero;

                // The name is lowered before the comparison, so "Chrome" and "chrome" both match.
                if (name.ToLower() == "chrome")
                {
                    // Called on this window itself, so the handle found is this dialog's own. That
                    // handle exists because the method runs from the Loaded handler.
                    Window parentWindow = Window.GetWindow(this);
                    if (parentWindow != null)
                    {
                        WindowInteropHelper helper = new WindowInteropHelper(parentWindow);
                        parentHwnd = helper.Handle;
                        logger.Debug($"try to set {parentHwnd} foreground");
                        var rr = applicationRoutine?.SetForegroundWithThreadAttchment(parentHwnd);
                        return rr ?? 0;
                    }
                }
            }
            else
            {
                logger.Debug($"{callerName} foreground {0} ");
            }

            return 1;
        }
        /// <summary>
        /// The foreground attempt runs before the focus handlers are attached. Activate comes last
        /// so the dialog ends up as the active window.
        /// </summary>
        void ReplacementDialog_Loaded(object sender, RoutedEventArgs e)
        {
            SetChromeFore();

            TXSWord.LostKeyboardFocus += TX_LostKeyboardFocus;
            TXSReplacement.LostKeyboardFocus += TX_LostKeyboardFocus;
            Activate();
        }

        /// <summary>
        /// Runs only while the window is inactive. It waits 100 ms on a pool thread, then goes back
        /// through the Dispatcher, because Activate and Focus have to run on the UI thread. It then
        /// refocuses the text box that lost focus.
        /// </summary>
        void TX_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if(!this.IsActive)
            {
                Task.Factory.StartNew(() => Thread.Sleep(100)).ContinueWith(_ => Dispatcher.Invoke(() => { Activate(); ((TextBox) sender).Focus(); }));
            }
        }
        

        /// <summary>
        /// A No result keeps the dialog open and selects the replacement text so it can be edited
        /// again. Any other result closes the window.
        /// </summary>
        void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var result = replacementsHelper.AddReplacement(TXSWord.Text, TXSReplacement.Text, -1);
            if (result == MessageBoxResult.No)
            {
                TXSReplacement.Focus();
                TXSReplacement.SelectAll();
            }
            else
            {
                Close();
            }
        }
    }
}
