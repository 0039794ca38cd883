/*
 * Runs a hidden OCR host. The constructor loads settings and sets up the OmniPage engine, then
 * StartListening writes the available spell languages to a registry key and starts two background
 * threads. ListenThread polls that key, turns each '|'-separated "AddToQueue" request into a
 * ScanInstruction on the shared, locked queue, and watches the "Shutdown" value. JobThread takes
 * instructions off the queue one at a time and runs ProcessJob, which does capture, zoning,
 * recognition, text output and document removal. The static IsListening flag is the stop signal
 * both loops check, and StartListening needs a successfully created engine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using Nuance.OmniPage.CSDK.IproPlus;

using Talsatec.Scanning.Access2Text.CustomUI;

namespace Talsatec.Scanning.Access2Text
{
    public partial class ScanningHostForm : Form, IDisposable
    {
        /// <summary>
        /// Shared by ListenThread, which adds instructions, and JobThread, which removes them;
        /// Enqueue and Dequeue each run under a lock on the queue object itself.
        /// </summary>
        private Queue<ScanInstruction> mJobQueue;
        
		/// <summary>
		/// Stays null only when the Engine constructor threw; StartListening checks for that and
		/// throws.
		/// </summary>
		private Engine mEngine;
        /// <summary>
        /// Loaded from the per-user file when it exists, otherwise from the shipped defaults; saved
        /// back to the per-user folder when ListenThread's loop ends.
        /// </summary>
        private Settings mSettings;

		/// <summary>
		/// Size in screen pixels of the box grabbed around the cursor for mouse jobs;
		/// ProcessMouseJob multiplies it by NativeMethods.SCALE_FACTOR to find the cursor in the
		/// scaled image.
		/// </summary>
		private const int MOUSE_CAPTURE_RECT_WIDTH = 250;
		private const int MOUSE_CAPTURE_RECT_HEIGHT = 80;

        /// <summary>
        /// Static, so there is one listener pair per process; the IsListening check in
        /// StartListening stops a second call from starting another pair.
        /// </summary>
        private static Thread mListenThread;
        private static Thread mJobThread;

        /// <summary>
        /// Set true by StartListening and false by StopListening or Dispose; both worker loops test
        /// it on each pass and leave once it is false.
        /// </summary>
        public static bool IsListening { get; private set; }

        /// <summary>
        /// Settings are loaded first because the scanner configuration location comes from them.
        /// Any exception outside the Engine creation step is logged and swallowed, so construction
        /// can finish with the engine only partly configured.
        /// </summary>
        public ScanningHostForm(string companyName, string appName, string keyPath, string licenseKey)
		{
            InitializeComponent();

            try
            {
                this.mSettings = new Settings();
                if (File.Exists(AppInfo.SettingsFolder + "Access2Text.Settings.xml"))
                    this.mSettings.Load(AppInfo.SettingsFolder + "Access2Text.Settings.xml");
                else
                    this.mSettings.Load(AppDomain.CurrentDomain.BaseDirectory + @"Data\Access2Text.DefaultSettings.xml");

                // 1) Engine
                try
                {
                    // If this throws, Application.Exit is requested and the constructor returns
                    // early with mEngine still null.
                    this.mEngine = new Engine();
                }
                catch (Exception ex)
                {
                    Program.LogError(new Exception("Error creating Engine instance.", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                    Application.Exit();
                    return;
                }

                // The Init method is the main initialization routine; it is retried until it succeeds.
                while (true)
                {
                    // Init is called again straight after each failure with no pause, so the
                    // constructor blocks until some call returns normally, logging every failed
                    // attempt.
                    try
                    {
                        if (this.mEngine == null)
                            break;
                        this.mEngine.Init(companyName, appName, keyPath, licenseKey);

                        // Reached only after Init succeeded; it adds one second to start-up before
                        // leaving the loop.
                        System.Threading.Thread.Sleep(1000);
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Lists only the arguments that are not null; the licence key's value is
                        // replaced with asterisks so it never reaches the log.
                        string err = "";
                        if (companyName != null) err += "companyName=" + companyName + "; ";
                        if (appName != null) err += "appName=" + appName + "; ";
                        if (keyPath != null) err += "keyPath=" + keyPath + "; ";
                        if (licenseKey != null) err += "licenseKey=***; ";

                        Program.LogError(new Exception("Error calling Init on Engine instance: " + err, ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                    }
                }

                // Reading Handle forces the form's native window to be created if it does not
                // exist yet, so the engine always receives a real window handle.
                this.mEngine.WindowHandle = this.Handle;



                // 2) Scanners -- set where the scanner configuration file is kept.
                try
                {
                    // A failure here is logged at Information level and setup carries on, because
                    // having no scanners is an accepted state.
                    this.mEngine.GetScanners(out Scanners scanners);

                    // Any ConfigFileLocation value not listed leaves the scanners' location at
                    // whatever the engine already had.
                    switch (this.mSettings.ConfigFileLocation)
                    {
                        case Settings.ConfigFileLocations.AppData:
                            scanners.ConfigFileLocation = SCCFG_LOC.SCCFG_LOC_USER_PROFILE;
                            break;

                        case Settings.ConfigFileLocations.Local:
                            scanners.ConfigFileLocation = SCCFG_LOC.SCCFG_LOC_APP_FOLDER;
                            break;

                        case Settings.ConfigFileLocations.ProgramData:
                            scanners.ConfigFileLocation = SCCFG_LOC.SCCFG_LOC_COMMON_PROFILE;
                            break;
                    }
                }
                catch (COMException ex)
                {
                    Program.LogError(new Exception("COM error accessing .Scanners object, so no scanners are availble to Omnipage engine. This is only a problem if you think there are some scanners attached and configured.", ex), (int)Errors.InitializeError1002, EventLogEntryType.Information);
                }

                // 3) Converters -- settings are loaded from a file in the app bin directory.
                this.mEngine.GetConverters(out Converters converters);
                // Unlike the scanner step, errors here and in the steps below are not caught
                // locally; they go to the outer catch, which logs them and skips the rest of the
                // setup, including creating mJobQueue.
                converters.LoadSettings(AppDomain.CurrentDomain.BaseDirectory + @"\ConvSettings.sts");



                // 4) VerticalDictionaries -- all disabled.
                this.mEngine.GetVerticalDictionaries(out VerticalDictionaries vDicts);
                // Only spell and recognition languages chosen per job in ZoneDocument apply, since
                // every vertical dictionary is off.
                vDicts.DisableAll();

                // 5) BarcodeTypes -- barcode recognition is turned off.
                this.mEngine.GetBarcodeTypes(out BarcodeTypes barcodeTypes);
                barcodeTypes.DisableAll();



                // queue and job setup
                this.mJobQueue = new Queue<ScanInstruction>();

                // Check for default dictionary
                if (!File.Exists(AppInfo.SettingsFolder + "User Dictionary.dat"))
                {
                    // On first run an empty user dictionary is created and saved, so
                    // ZoneDocument's SetUserDictionary call finds a file at that path.
                    this.mEngine.GetUDManager(out UDManager initMan);
                    initMan.Create();
                    initMan.SaveAs(AppInfo.SettingsFolder + "User Dictionary.dat", (Document)null);
                    initMan.Close();
                }
            }
            catch (Exception ex)
			{
                // Only logged; the form is still built so the caller can go on.
                Program.LogError(new Exception("Unhandled exception in ScanningHostForm Constructor", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);

            }
        }

        /// <summary>
        /// Adds an extended window style bit each time the native window is created; this works
        /// together with ShowInTaskbar = false and the Hide call in the Shown handler to keep the
        /// host window out of the way.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 128; //0x00000080;  // Turn on WS_EX_TOOLWINDOW style bit
                return cp;
            }
        }

        /// <summary>
        /// Returns at once when already listening. The key's values are reset before any thread
        /// starts, so the listener never acts on a leftover request or shutdown flag. It throws
        /// only for a null key or a missing engine; failures after that are logged, not thrown.
        /// </summary>
        public void StartListening(RegistryKey listenKey)
        {
            if (ScanningHostForm.IsListening) return;
            if (listenKey == null)
                throw new ArgumentNullException("Can't pass null for listenKey in StartListening()");
            if (this.mEngine == null)
                throw new Exception("mEngine is null, initialise it before calling StartListening()");

            try
            {
                // Building string of available languages for write to key watched by client app
                this.mEngine.GetSpellLanguages(out SpellLanguages allLangs);

                var builder = new StringBuilder();
                SpellLanguage spellLang = default(SpellLanguage);
                // Joins the language IDs with '|' and no trailing separator; IDs 3, 7 and 12 give
                // "3|7|12".
                for (int i = 0, len = allLangs.Count; i < len; i++)
                {
                    allLangs.GetItem(i, ref spellLang);
                    builder.Append(spellLang.ID.ToString()).Append((i < len - 1) ? "|" : "");
                }

                listenKey.SetValue("AvailableLanguages", builder.ToString());
                // Without this reset, a request left over from an earlier run would be queued at
                // once, and a stale "1" in Shutdown would stop the listener straight away.
                listenKey.SetValue("AddToQueue", "");
                listenKey.SetValue("Shutdown", "0");
                listenKey.SetValue("CapturedText", "");

                // Set before the threads start, because each loop exits immediately if it sees the
                // flag false.
                ScanningHostForm.IsListening = true;

                // The key goes in as the thread argument and ListenThread casts it back to
                // RegistryKey.
                mListenThread = new Thread(new ParameterizedThreadStart(this.ListenThread));
                mListenThread.Start(listenKey);

                mJobThread = new Thread(new ThreadStart(this.JobThread));
                mJobThread.Start();
            }
            catch (Exception ex)
			{
                Program.LogError(new Exception("Exception in StartListening", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
            }
        }

		/// <summary>
		/// Polls the key about ten times a second. A request is a '|'-separated string: field 0
		/// names a ScanInstructionType, fields 1 to 6 give job ID, output file, product name,
		/// company name, language and UI language, and field 8 is parsed with bool.Parse for
		/// PlaySounds.
		/// </summary>
		private void ListenThread(Object key)
		{
            try
            {
                var reg = key as RegistryKey;

                while (ScanningHostForm.IsListening)
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(reg.GetValue("AddToQueue") as string))
                        {
                            try
                            {
                                // The value is cleared right after it is read, so the next poll
                                // does not queue the same request again.
                                string[] args = (reg.GetValue("AddToQueue") as string).Split('|');
                                reg.SetValue("AddToQueue", "");

                                var si = new ScanInstruction();
                                // Enum.Parse throws for an unknown type name and the field reads
                                // throw when there are fewer than nine fields; either way the
                                // inner catch logs it and the already cleared request is dropped.
                                si.ScanType = (ScanInstructionType)Enum.Parse(typeof(ScanInstructionType), args[0]);

                                // Both known types fill the instruction the same way; a parsed
                                // type with no case here is still queued with only ScanType set.
                                switch (si.ScanType)
                                {
                                    case ScanInstructionType.Screen:
                                        si.JobID = args[1];
                                        si.OutputFile = args[2];
                                        si.ProductName = args[3];
                                        si.CompanyName = args[4];
                                        si.Language = args[5];
                                        si.UILanguage = args[6];
                                        si.PlaySounds = bool.Parse(args[8]);

                                        si.InputFile = null;
                                        si.ShowGraphics = false;
                                        si.Simplify = false;
                                        si.Preview = false;
                                        si.Proof = false;
                                        // The job keeps the listening key, and CapturedText is
                                        // emptied so the client does not read a previous result.
                                        si.ResultKey = reg;
                                        si.ShowResult = true;

                                        reg.SetValue("CapturedText", "");
                                        break;
                                    case ScanInstructionType.Mouse:
                                        si.JobID = args[1];
                                        si.OutputFile = args[2];
                                        si.ProductName = args[3];
                                        si.CompanyName = args[4];
                                        si.Language = args[5];
                                        si.UILanguage = args[6];
                                        si.PlaySounds = bool.Parse(args[8]);
                                        si.InputFile = null;
                                        si.ShowGraphics = false;
                                        si.Simplify = false;
                                        si.Preview = false;
                                        si.Proof = false;
                                        si.ResultKey = reg;
                                        si.ShowResult = true;

                                        reg.SetValue("CapturedText", "");
                                        break;
                                }


                                // The lock pairs with the one around Dequeue in JobThread, because
                                // Queue<T> is not thread-safe.
                                lock (this.mJobQueue)
                                    this.mJobQueue.Enqueue(si);
                            }
                            catch (Exception ex)
                            {
                                Program.LogError(new Exception("Exception in ListenThread 2", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.LogError(new Exception("Exception in ListenThread 3", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                    }

                    // A "1" calls StopListening, which clears IsListening so this loop ends after
                    // the sleep. If the value is missing, GetValue returns null and ToString
                    // throws, so the outer catch ends the thread without saving settings.
                    if (reg.GetValue("Shutdown").ToString() == "1")
                        this.StopListening(true);

                    Thread.Sleep(100); // so we don't pummel the CPU
                }

                // Runs once, after the loop ends on shutdown.
                this.mSettings.Save(AppInfo.SettingsFolder + @"\Access2Text.Settings.xml");
            }
            catch (Exception ex)
            {
                Program.LogError(new Exception("Exception in ListenThread 1", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Runs one job at a time, so jobs finish in arrival order and never overlap. ProcessJob
        /// catches its own exceptions, so a failed job does not stop this loop.
        /// </summary>
        private void JobThread()
        {
            try
            {
                while (ScanningHostForm.IsListening)
                {
                    // SpinUntil with no timeout spins and then yields until a job is queued or
                    // listening stops.
                    SpinWait.SpinUntil(() => !(this.mJobQueue.Count < 1) || !ScanningHostForm.IsListening);

                    // Checked again so that a stop signal during the wait exits without taking
                    // another job.
                    if (!ScanningHostForm.IsListening)
                        break;

                    ScanInstruction job;
                    lock (this.mJobQueue)
                        job = this.mJobQueue.Dequeue();
                    ProcessJob(job);
                }
            }
            catch (Exception ex)
            {
                Program.LogError(new Exception("Exception in JobThread()", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Runs the steps in a fixed order: capture an image into an engine document, set languages
        /// and locate zones, recognise each page, write the text, then remove the document from the
        /// engine. Recognition depends on the languages, dictionaries and zones that ZoneDocument
        /// sets up.
        /// </summary>
        private void ProcessJob(ScanInstruction job)
		{
            try
            {
			    Document doc = null;

                // Gives the instruction a reference back to this host.
                job.ScanHost = this;

                switch (job.ScanType)
                {
                    case ScanInstructionType.Screen:
                        doc = this.GetDocumentFromScreen();
                        break;

                    case ScanInstructionType.Mouse:
                        doc = this.GetDocumentFromMouse();
                        break;
                }

                // A null document means the grab failed or the user gave no usable region; the
                // file path is the same fixed one used for real results.
                if (doc == null)
                {
                    // in this error state, we'll write a blank file for the client to pick up so it doesn't spit the dummy
                    string path = this.GetOutputPathForScanScreen();
                    try
                    {
                        using (var sw = new StreamWriter(path, false))
                        {
                            sw.Write("");
                            sw.Flush();
                            sw.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.LogError(new Exception("Unhandled exception trying to write blank temp file in ProcessJob", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                    }

                    return;
                }

                // zoning determines where the text is on the page
                ZoneDocument(job, ref doc);

                // recognition converts the images of text to characters
                RecognizeDocument(job, ref doc);

                switch (job.ScanType)
                {
                    case ScanInstructionType.Screen:
                        ProcessScreenJob(job, ref doc);
                        break;

                    case ScanInstructionType.Mouse:
                        this.ProcessMouseJob(job, ref doc);
                        break;
                }

                // Reached only when output was produced; it takes the document out of the engine's
                // Documents collection.
                this.RemoveDocument(doc);
            }
            catch (Exception ex)
            {
                Program.LogError(new Exception("Unhandled exception in ScanningHostForm ProcessJob", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Picks out the one word nearest the cursor. It finds the printable character whose centre
        /// is closest to the image centre, then grows the selection left and right until it reaches
        /// a character with code below 33 (space or a control code). The result is written as
        /// UTF-16; it is empty when there are no pages or no character near the cursor.
        /// </summary>
        private void ProcessMouseJob(ScanInstruction job, ref Document doc)
        {
			doc.GetPages(out Pages pages);

            var output = new StringBuilder();

            if (doc == null)
                throw new ArgumentException("Passed ProcessMouseJob a null iProPlus Document!");
            if (pages == null)
                throw new ArgumentException("Passed ProcessMouseJob an iProPlus Document with a null .Pages property!");

			if (pages.Count > 0)
			{
				pages.GetItem(0, out Page page);
				page.Characters(null, null, out Characters chars);

                // The grab is centred on the cursor, so the cursor sits at the centre of the scaled image.
                var mouseLoc = new Point(MOUSE_CAPTURE_RECT_WIDTH * NativeMethods.SCALE_FACTOR / 2, MOUSE_CAPTURE_RECT_HEIGHT * NativeMethods.SCALE_FACTOR / 2);
                // A 1000 by 1000 search window centred on the cursor point; characters that do not
                // overlap it are ignored.
                var mouseRect = new Rectangle(mouseLoc.X - 500, mouseLoc.Y - 500, 1000, 1000);

                int closestIndex = -1;
                // Starts larger than any distance possible inside the window, so the first
                // candidate always wins.
                double closestDistance = 1000000.0;

				for (int i = 0; i < chars.Count; i++)
				{
					Character c = default(Character);
					chars.GetItem(i, ref c);
                    var charRect = new Rectangle(c.left, c.top, c.Width, c.Height);
                    // Space and control codes are never chosen as the anchor character.
                    if (c.Code >= 33)
					{
                        var charCentre = this.CalculateCentre(charRect);
						if (mouseRect.IntersectsWith(charRect))
						{
                            var distance = this.CalculateDistance(charCentre, mouseLoc);
							// Strict less-than, so on a tie the earlier character in recognition
							// order is kept.
							if (distance < closestDistance)
							{
                                closestDistance = distance;
                                closestIndex = i;
							}
						}
					}
				}

				if (closestIndex > -1)
				{
                    // select preceeding until whitespace
                    int start;
                    // Walks backwards to the first whitespace character and starts just after it.
                    // With "ab cd" and the anchor at index 4 ('d'), index 3 is 'c' and index 2 is
                    // a space, so start = 3.
                    if (closestIndex > 0)
                    {
                        for (int i = closestIndex - 1; ;i--)
						{
                            Character c = default(Character);
                            chars.GetItem(i, ref c);
                            if (c.Code < 33)
                            {
                                start = i + 1;
                                break;
                            }

                            if (i == 0)
                            {
                                start = 0;
                                break;
                            }
                        }
                    }
                    else
                        start = 0;

                    // select following until whitespace
                    int end;
                    // Same walk forwards; with 'd' as the last character, end = Count - 1 = 4,
                    // giving "cd".
                    if (closestIndex < chars.Count - 1)
                    {
                        for (int i = closestIndex + 1; ;i++)
                        {
                            Character c = default(Character);
                            chars.GetItem(i, ref c);
                            if (c.Code < 33)
                            {
                                end = i - 1;
                                break;
                            }

                            if (i == chars.Count - 1)
                            {
                                end = i;
                                break;
                            }
                        }
                    }
                    else
                        end = chars.Count - 1;

                    // select everything in between
                    for (int i = start; i <= end; i++)
                    {
                        Character c = default(Character);
                        chars.GetItem(i, ref c);
                        // Each character code becomes one UTF-16 unit in the output.
                        output.Append((char)c.Code);
                    }
                }
            }

            // Written even when empty, replacing the previous result so the client does not pick
            // up old text.
            using (var writer = new StreamWriter(this.GetOutputPathForScanScreen(), false, Encoding.Unicode))
            {
                writer.Write(output.ToString());
                writer.Flush();
                writer.Close();
            }
        }

        private Point CalculateCentre(Rectangle r)
        {
            // Integer division truncates: a 5 by 3 rectangle at 10,20 has centre 12,21.
            return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        private double CalculateDistance(Point a, Point b)
        {
            // Straight-line distance; from 0,0 to 3,4 it is 5.
            return Math.Sqrt((a.X - b.X)*(a.X - b.X) + (a.Y - b.Y)*(a.Y - b.Y));
        }

        /// <summary>
        /// Copies the whole virtual desktop, cuts out a box centred on the cursor, saves it as a
        /// temporary BMP, scales it in place with NativeMethods.ScaleBmp and loads it into a new
        /// engine document. It returns null if the screen copy or the save throws.
        /// </summary>
        internal Document GetDocumentFromMouse()
        {
            Point mouse = Cursor.Position;

			var scrSize = new Size(0, 0);
			var scrOrigin = new Point(0, 0);

			foreach (var screen in Screen.AllScreens)
			{
				// Sizes the grab from the furthest left and top screen edge to the furthest right
				// and bottom screen edge. Screens left of or above the primary (negative
				// coordinates) move the grab origin. For example, a 1920x1080 screen at 0,0 plus one at
				// 1920,0 gives 3840x1080.
				if (screen.Bounds.Left < scrOrigin.X)
					scrOrigin.X = screen.Bounds.Left;

				if (screen.Bounds.Top < scrOrigin.Y)
					scrOrigin.Y = screen.Bounds.Top;

				if (screen.Bounds.Left + screen.Bounds.Width > scrSize.Width)
					scrSize.Width = screen.Bounds.Left + screen.Bounds.Width;

				if (screen.Bounds.Top + screen.Bounds.Height > scrSize.Height)
					scrSize.Height = screen.Bounds.Top + screen.Bounds.Height;
			}

			// Turns the furthest right and bottom edges into a size measured from the origin:
			// screens spanning -1280..0 and 0..1920 give origin -1280 and width 1920 - (-1280) =
			// 3200.
			scrSize.Width -= scrOrigin.X;
			scrSize.Height -= scrOrigin.Y;

			Cursor.Position = new Point(-100, -100); // we need to move the cursor away while doing the grab or else we also grab the cursor image

			using (var screengrab = new Bitmap(scrSize.Width, scrSize.Height))
			{
				try
				{
					using (var graph = Graphics.FromImage(screengrab))
						graph.CopyFromScreen(scrOrigin.X, scrOrigin.Y, 0, 0, scrSize);
				}
				catch
				{
					return null;
				}

				// Restore mouse
				Cursor.Position = new Point(mouse.X, mouse.Y);

				// A fixed 24-bit RGB bitmap of the capture box size that the cut-out is drawn
				// into.
				var result = new Bitmap(MOUSE_CAPTURE_RECT_WIDTH, MOUSE_CAPTURE_RECT_HEIGHT, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                // Converts the cursor to bitmap coordinates by subtracting the origin, then moves
                // back half the box: a cursor at 1000,500 with origin 0,0 gives the rectangle
                // 875,460,250,80.
                var srcRect = new Rectangle(mouse.X - scrOrigin.X - (MOUSE_CAPTURE_RECT_WIDTH / 2), mouse.Y - scrOrigin.Y - (MOUSE_CAPTURE_RECT_HEIGHT / 2), MOUSE_CAPTURE_RECT_WIDTH, MOUSE_CAPTURE_RECT_HEIGHT);

				using (var resultGraph = Graphics.FromImage(result))
					resultGraph.DrawImage(screengrab, 0, 0, srcRect, GraphicsUnit.Pixel); // we can use this override of DrawImage rather than the pixel by pixel copy because the srcRect will be of equal size to the target rect

				// GetTempFileName creates an empty file with a unique name; the BMP is saved over
				// it, scaled in place and deleted after loading.
				var tempFile = Path.GetTempFileName();

				try
				{
					result.Save(tempFile, System.Drawing.Imaging.ImageFormat.Bmp);
				}
				catch
				{
					return null;
				}

                NativeMethods.ScaleBmp(tempFile, tempFile);

                this.mEngine.GetDocuments(out Documents docs);
                docs.Add(out Document newDoc);
                newDoc.LoadImage(tempFile, -1, -1, out Page newPage);

                File.Delete(tempFile);
                
                return newDoc;
            }
        }

        /// <summary>
        /// Shows ScanScreenForm on its own STA thread with its own message loop while the job
        /// thread spins until that thread sets the flag. A grab smaller than 5 pixels in either
        /// direction is not saved, so no file exists and null is returned.
        /// </summary>
        internal Document GetDocumentFromScreen()
        {
            bool hasResult = false;

            // The GUID makes the name unique; whether this file exists after the wait is what
            // tells a usable grab from none.
            string resultFile = Path.GetTempPath() + Guid.NewGuid().ToString() + ".bmp";

			var showGuiThread = new Thread(new ThreadStart(() =>
			{
                try
                {
				    var form = new ScanScreenForm();
				    form.Prepare();

				    Application.Run(form);

				    if (form.GrabResult != null && form.GrabResult.Width >= 5 && form.GrabResult.Height >= 5)
					    form.GrabResult.Save(resultFile, System.Drawing.Imaging.ImageFormat.Bmp);

                    // Set even when nothing was saved, so the wait below ends. If the form throws,
                    // the flag is set in the catch below, so the wait still ends.
                    hasResult = true;
                }
                catch (Exception ex)
                {
                    Program.LogError(ex, (int)Errors.InitializeError1002, EventLogEntryType.Error);
                    hasResult = true;
                }
			}));

            // The form needs a single-threaded apartment to run its message loop; the job thread
            // is not one.
            showGuiThread.SetApartmentState(ApartmentState.STA);
			showGuiThread.Start();

            // No timeout, so the job thread waits as long as the user keeps the selection form
            // open.
            SpinWait.SpinUntil(() => hasResult);

            if (!File.Exists(resultFile))
                return null;

			NativeMethods.ScaleBmp(resultFile, resultFile);

			this.mEngine.GetDocuments(out Documents docs);
			docs.Add(out Document newDoc);
			newDoc.LoadImage(resultFile, -1, -1, out Page newPage);

			File.Delete(resultFile);
			
            return newDoc;
		}

        /// <summary>
        /// Sets up the document before zoning: checking, correction, training data, user
        /// dictionary, LanguagePlus looked up by job.Language, and no rotation. If job.Language is
        /// not a LANGUAGES name the method returns before LocateZones, so no zones are located.
        /// </summary>
        public void ZoneDocument(ScanInstruction job, ref Document doc)
        {
            doc.Check = true;
            doc.Correction = true;

            // On first use the shipped training data is copied into the per-user settings folder,
            // so the engine works on a per-user copy.
            if (!System.IO.File.Exists(AppInfo.SettingsFolder + "\\Training Data.dat"))
                System.IO.File.Copy(AppDomain.CurrentDomain.BaseDirectory + "Training Data.dat", AppInfo.SettingsFolder + "\\Training Data.dat");
            doc.SetTrainingData(AppInfo.SettingsFolder + "\\Training Data.dat", false);
            doc.SetUserDictionary(AppInfo.SettingsFolder + "\\User Dictionary.dat", false);
            doc.LanguagePlus = this.mSettings.ScanLanguagePlus[job.Language];
            doc.Rotation = IMG_ROTATE.IMG_ROTATE_0;
			if(Enum.TryParse(job.Language, out Nuance.OmniPage.CSDK.IproPlus.LANGUAGES langEnum))
			{
				doc.SpellLanguage = langEnum;

				doc.GetRecognitionLanguages(out RecognitionLanguages recLangs);
				// Disables item 0 and enables the item whose index equals the LANGUAGES value,
				// which relies on the collection being ordered by that value.
				recLangs.GetItem(0, out RecognitionLanguage powerSetLang);
				powerSetLang.Enabled = false;
				recLangs.GetItem((int)langEnum, out RecognitionLanguage thisRecLang);
				thisRecLang.Enabled = true;
			}
			else
			{
				return;
			}

            // ListenThread sets ShowGraphics to false for both request types, so the second value
            // is the one used for queued jobs.
            if (job.ShowGraphics)
                doc.AutoZoning_Graphics = 262144;
            else
                doc.AutoZoning_Graphics = 65536;

            doc.AutoZoning_Table = 1024;
            doc.AutoZoning_Column = 4;
            doc.AutoZoning_Form = false;

            // Locates zones on every page at once; recognition later goes page by page.
            doc.LocateZones((object)RUNPAGE.RUNPAGE_ALL);
        }

        public void RemoveDocument(Document doc)
        {
            this.mEngine.GetDocuments(out Documents docs);
            // Undoes the docs.Add made when the image was captured.
            docs.Remove(doc);
        }

        /// <summary>
        /// Makes each page the active page in turn and recognises only that page.
        /// </summary>
        public void RecognizeDocument(ScanInstruction job, ref Document doc)
        {
			doc.GetPages(out Pages pages);
			for (int i = 0, len = pages.Count; i < len; i++)
			{
				pages.ActivePageIndex = i;
				doc.Recognize((object)RUNPAGE.RUNPAGE_CURRENT);
			}
		}

        private string GetOutputPathForScanScreen()
        {
            // Every job writes to this single file in the user's roaming application data, so each
            // result replaces the one before; the folder is created when missing.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string folder2 = folder + Path.DirectorySeparatorChar + @"Talsatec Software";
            if (!Directory.Exists(folder2))
                Directory.CreateDirectory(folder2);
            string resultFile = folder2 + Path.DirectorySeparatorChar + "access2text.txt";

            return resultFile;
        }

        /// <summary>
        /// Makes two passes. The first works out a typical character width, and the second rebuilds
        /// the text, indenting the first character of each line by its left edge divided by that
        /// width. The file and clipboard are written on a separate STA thread that is started but
        /// not waited for.
        /// </summary>
        public void ProcessScreenJob(ScanInstruction job, ref Document doc)
        {
            double wordSpace = 0;

			doc.GetPages(out Pages pages);
            for (int j = 0, len1 = pages.Count; j < len1; j++)
            {
                pages.GetItem(j, out Page page);

                page.Characters(null, null, out Characters chars);
                for (int k = 0, len2 = chars.Count; k < len2; k++)
                {
                    Character c = default(Character);
                    chars.GetItem(k, ref c);
                    // Within a page this is the mean width, e.g. widths 10, 12 and 14 give 12;
                    // across several pages the per-page means are added together.
                    wordSpace += (double)c.Width / len2;
                }
            }

            var text = new StringBuilder();
            bool lineFirstChar = true;

            if (wordSpace > 0) // if wordSpace == 0 then there are no chars in the doc or some bad failure has happened
            {
                for (int j = 0, len1 = pages.Count; j < len1; j++)
                {
                    pages.GetItem(j, out Page page);
                    page.Characters(null, null, out Characters chars);

                    for (int k = 0, len2 = chars.Count; k < len2; k++)
                    {
                        Character c = default(Character);
                        chars.GetItem(k, ref c);
                        // Code 0 is written as a space and does not count as the first character
                        // of a line.
                        if (c.Code == 0)
                            text.Append(' ');
                        else
                        {
                            if (lineFirstChar)  // detect column of recognized text on new line
                            {
                                // The cast truncates: a left edge of 125 with a width of 12 gives
                                // 10 spaces.
                                text.Append(' ', (int)((double)c.left / wordSpace));
                                lineFirstChar = false;
                            }
                            text.Append((char)c.Code);
                            // The lowest bit of Data marks the last character on a line; after it
                            // a newline is added and the next character is indented again.
                            if ((c.Data & 1) > 0)
                            {
                                text.AppendLine();
                                lineFirstChar = true;
                            }
                        }
                    }
                }
            }

            // The clipboard needs an STA thread. The text is complete before the thread starts, so
            // ProcessJob can go on to remove the document while this runs. The clipboard is
            // cleared first, the file is written, and the clipboard is set one second later.
            var showCompleteFormThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Clipboard.Clear();
                }
                catch (Exception ex)
                {
                    Program.LogError(new Exception("Error clearing clipboard when doing scan from screen result.", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                }

                try
                {
                    string resultFile = this.GetOutputPathForScanScreen();

                    using (var writer = new StreamWriter(resultFile, false, Encoding.Unicode))
                    {
                        writer.Write(text.ToString());
                        writer.Flush();
                        writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    Program.LogError(new Exception("Error setting registry entry with scan from screen result.", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                }

                try
                {
                    Thread.Sleep(1000);
                    Clipboard.SetText(text.ToString());
                }
                catch (Exception ex)
                {
                    Program.LogError(new Exception("Error setting showing complete form or setting clipboard with scan from screen result.", ex), (int)Errors.InitializeError1002, EventLogEntryType.Error);
                }
            }));

            showCompleteFormThread.SetApartmentState(ApartmentState.STA);
			showCompleteFormThread.Start();

        }

        /// <summary>
        /// With force set it carries on even when the flag is already false. Clearing the flag ends
        /// both loops; Close is marshalled to the UI thread with Invoke, which blocks the calling
        /// thread until Close has run.
        /// </summary>
        public void StopListening(bool force)
        {
            if (!ScanningHostForm.IsListening && !force)
                return;

            ScanningHostForm.IsListening = false;
            Program.LogError(new Exception("Access2Text is closing..."), (int)Errors.InitializeError1002, EventLogEntryType.Information);

            // Prepare for shutdown
            this.Invoke(new ThreadStart(() => { this.Close(); }));
        }

        /// <summary>
        /// Hides the base Dispose, so this body runs only when called through a ScanningHostForm
        /// reference; it stops the loops and closes the form on the UI thread before the base
        /// disposal.
        /// </summary>
        public new void Dispose()
        {
            ScanningHostForm.IsListening = false;
            this.Invoke(new ThreadStart(() =>
            {
                this.Close();
            }));

			base.Dispose();
        }

		private void ScanningHostForm_Load(object sender, EventArgs e)
		{

		}

		private void ScanningHostForm_Shown(object sender, EventArgs e)
		{
            this.Hide(); // needs to happen here, doing it from the thread(s) doesn't happen
		}
	}
}
