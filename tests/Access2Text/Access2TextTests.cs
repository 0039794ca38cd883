using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Nuance.OmniPage.CSDK.IproPlus;
using Talsatec.Scanning.Access2Text;
using Talsatec.Scanning.Access2Text.CustomUI;
using Xunit;

namespace Parts.Tests.Scanning
{
    /// <summary>An X display for the forms (the one given, else an Xvfb of our own), a settings folder of this run, and the base directory as a program's.</summary>
    public class DisplayFixture : IDisposable
    {
        private readonly Process mXvfb;

        public DisplayFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "a2t-tests-" + Process.GetCurrentProcess().Id));
            // A program's BaseDirectory ends in a separator (the code appends file names to it); Mono's test domain lacks it.
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                ((AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(AppDomain.CurrentDomain)).ApplicationBase = baseDirectory + Path.DirectorySeparatorChar;

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            // Xvfb picks a free display and writes its number to our stdout
            mXvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1280x1024x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + mXvfb.StandardOutput.ReadLine().Trim());
        }

        public void Dispose()
        {
            if (mXvfb != null && !mXvfb.HasExited)
                mXvfb.Kill();
            if (Directory.Exists(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME")))
                Directory.Delete(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), true);
        }
    }

    /// <summary>The host as Program.Main starts it, driven through its registry key as the client app does.</summary>
    public class Access2TextTests : IClassFixture<DisplayFixture>, IDisposable
    {
        private static string OutputFile { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Talsatec Software", "access2text.txt"); } }
        private static readonly string LogFile = Path.GetTempPath() + "Access2Text.LOG";

        private readonly RegistryKey mKey = Registry.CurrentUser.CreateSubKey(@"Software\Talsatec\Access2Text.Tests");
        private Thread mHost;

        public Access2TextTests()
        {
            Engine.Licensed = true;
            mKey.DeleteValue("AvailableLanguages", false);
            if (File.Exists(OutputFile))
                File.Delete(OutputFile);
        }

        public void Dispose()
        {
            Engine.Licensed = true;
            mKey.SetValue("Shutdown", "1");
            mHost?.Join(10000);
        }

        private void StartHost(bool waitForListener = true)
        {
            mHost = new Thread(() =>
            {
                var form = new ScanningHostForm("SelroBex", "Access2Text", AppDomain.CurrentDomain.BaseDirectory + "omnipage20.lcxz", "KEY");
                form.StartListening(mKey);
                Application.Run(form);
            });
            mHost.SetApartmentState(ApartmentState.STA);
            mHost.Start();
            if (waitForListener)
                Assert.True(SpinWait.SpinUntil(() => mKey.GetValue("AvailableLanguages") != null, 20000));
        }

        private static Form ShowText(int x, int y, params (int Left, int Top, string Text)[] labels)
        {
            Form form = null;
            var shown = new ManualResetEventSlim();
            var t = new Thread(() =>
            {
                form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Location = new Point(x, y), Size = new Size(420, 120), BackColor = Color.White };
                foreach (var l in labels)
                    form.Controls.Add(new Label { Left = l.Left, Top = l.Top, AutoSize = true, Text = l.Text, Font = new Font(FontFamily.GenericSansSerif, 14), ForeColor = Color.Black });
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            shown.Wait(10000);
            Thread.Sleep(500);
            return form;
        }

        private static string WaitForOutput()
        {
            Assert.True(SpinWait.SpinUntil(() => File.Exists(OutputFile) && new FileInfo(OutputFile).Length > 0, 60000));
            Thread.Sleep(200);
            return File.ReadAllText(OutputFile, Encoding.Unicode);
        }

        [Fact]
        public void MouseJobWritesTheWordUnderTheCursor()
        {
            StartHost();
            var words = ShowText(40, 40, (0, 10, "Quick"), (120, 10, "Scanner"));
            try
            {
                Cursor.Position = new Point(40 + 160, 40 + 22);
                mKey.SetValue("AddToQueue", "Mouse|1|out.txt|Product|Company|LANG_ENG|en-gb|x|False");

                Assert.Equal("Scanner", WaitForOutput());
            }
            finally { words.Invoke(new Action(words.Close)); }
        }

        [Fact]
        public void ScreenJobWritesTheDraggedRegionLineByLine()
        {
            StartHost();
            var text = ShowText(40, 300, (20, 20, "Hello world"), (20, 60, "Good morning"));
            try
            {
                mKey.SetValue("AddToQueue", "Screen|2|out.txt|Product|Company|LANG_ENG|en-gb|x|False");
                ScanScreenForm overlay = null;
                Assert.True(SpinWait.SpinUntil(() => (overlay = Application.OpenForms.OfType<ScanScreenForm>().FirstOrDefault()) != null, 20000));
                Thread.Sleep(500);
                // the user's drag, from above left of the text to below right of it
                overlay.Invoke(new Action(() =>
                {
                    Mouse(overlay, "OnMouseDown", 45, 305);
                    Mouse(overlay, "OnMouseMove", 300, 400);
                    Mouse(overlay, "OnMouseUp", 300, 410);
                }));

                var lines = WaitForOutput().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
                Assert.Equal(new[] { "Hello world", "Good morning" }, lines);
            }
            finally { text.Invoke(new Action(text.Close)); }
        }

        private static void Mouse(Control control, string handler, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void ShutdownEndsTheListenerAndSavesTheSettings()
        {
            string settings = AppInfoSettingsFolder() + "Access2Text.Settings.xml";
            if (File.Exists(settings))
                File.Delete(settings);
            StartHost();

            mKey.SetValue("Shutdown", "1");

            Assert.True(mHost.Join(10000));
            Assert.False(ScanningHostForm.IsListening);
            Assert.True(File.Exists(settings));
        }

        [Fact]
        public void MalformedRequestIsLoggedAndDropped()
        {
            StartHost();

            mKey.SetValue("AddToQueue", "Mouse|3|out.txt");

            Assert.True(SpinWait.SpinUntil(() => (string)mKey.GetValue("AddToQueue") == "", 5000));
            Thread.Sleep(500);
            Assert.Contains("Exception in ListenThread 2", File.ReadAllText(LogFile));
            Assert.False(File.Exists(OutputFile));
            Assert.True(ScanningHostForm.IsListening);
        }

        [Fact]
        public void UnlicensedEngineHoldsTheHostBack()
        {
            Engine.Licensed = false;
            StartHost(false);

            Thread.Sleep(1500);
            Assert.Null(mKey.GetValue("AvailableLanguages"));
            Assert.False(ScanningHostForm.IsListening);
            string log = "";
            SpinWait.SpinUntil(() => (log = ReadShared(LogFile)).Length > 0, 5000);
            Assert.Contains("Error calling Init on Engine instance", log);

            Engine.Licensed = true;
            Assert.True(SpinWait.SpinUntil(() => mKey.GetValue("AvailableLanguages") != null, 20000));
        }

        private static string ReadShared(string path)
        {
            try { return File.ReadAllText(path); }
            catch (IOException) { return ""; }
        }

        private static string AppInfoSettingsFolder()
        {
            var appInfo = typeof(ScanningHostForm).Assembly.GetType("Talsatec.Scanning.Access2Text.AppInfo");
            return (string)appInfo.GetProperty("SettingsFolder").GetValue(null);
        }
    }
}
