using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.Documents.WinAPI;
using Ixrarel.Windows.Interop.EditDocHandler;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Interop.Documents
{
    /// <summary>
    /// Keeps the document handler of the focused window and hands each call to it. A handler
    /// class is any IDocumentOperations with a constructor (IntPtr, IDocumentWinapiMethods) and a
    /// static Type DocumentDetect(string className, string processName) that names it for the
    /// windows it serves; it is given the class name in lower case and the process name in upper
    /// case.
    /// </summary>
    public class DocumentsManager
    {
        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof(DocumentsManager));
        private static readonly int OwnProcessId = Process.GetCurrentProcess().Id;
        private readonly IBehaviourRulesManager _rulesManager;
        private readonly IDocumentWinapiMethods _winapiMethods;
        private readonly object _sync = new object();
        private List<MethodInfo> _detectors;
        private int _scannedAssemblies;
        private IntPtr _lastHwnd;
        private string _lastProcessName;
        private string _lastClassName;
        private DocumentSupportMode _lastHwndSupportMode = DocumentSupportMode.Disabled;
        private DocumentSupportMode _activeSupportMode = DocumentSupportMode.Disabled;
        private Rectangle? _caretPosition;
        private Rectangle _lastCaret;
        private Dispatcher _creatorDispatcher;
        private DispatcherTimer _focusTimer;

        public DocumentsManager(IBehaviourRulesManager rulesManager, IDocumentWinapiMethods winapiMethods)
        {
            _rulesManager = rulesManager;
            _winapiMethods = winapiMethods;
        }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

        /// <summary>
        /// Handlers are created on this dispatcher, which also watches the focused window and the
        /// caret.
        /// </summary>
        public Dispatcher CreatorDispatcher
        {
            get => _creatorDispatcher;
            set
            {
                _creatorDispatcher = value;
                _focusTimer?.Stop();
                if (value == null)
                {
                    return;
                }
                _focusTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(250), DispatcherPriority.Background, (s, e) => WatchFocusAndCaret(), value);
                _focusTimer.Start();
            }
        }

        public IDocumentOperations ActiveDocumentHandler { get; private set; }
        public DocumentHandlerType DocumentType => ActiveDocumentHandler?.DocumentType ?? DocumentHandlerType.Unknown;
        public string ClassName { get; private set; }
        public string ProcessName { get; private set; }
        /// <summary>
        /// Set when a window of this program that is no document took the focus; the document
        /// handler of the window before stays active.
        /// </summary>
        public bool IsOwnProcWindowInFocus { get; set; }
        public string SeparatorSymbols { get; set; } = new string(EditDocHandlerManager.WordsSplitSymbols);
        public string EndSentenceSymbols { get; set; } = new string(EditDocHandlerManager.EndSentenceSymbols);
        /// <summary>
        /// Set whenever the caret of the focused window moves.
        /// </summary>
        public ManualResetEventSlim OnChangeCursorPositionEvent { get; } = new ManualResetEventSlim(false);

        /// <summary>
        /// The caret of the active document in screen coordinates: the value a handler set, else
        /// the system caret of the document's window.
        /// </summary>
        public Rectangle CaretPosition
        {
            get => _caretPosition ?? GetSystemCaret();
            set => _caretPosition = value;
        }

        /// <summary>
        /// Takes hwnd as the focused window. A window that is no document of a known kind leaves the
        /// active handler as it is when it belongs to this program, and clears it otherwise. The
        /// handler is made anew unless it already serves hwnd and force is not set; the support
        /// mode is read again either way.
        /// </summary>
        public void ManageDocumentHandlersProxy(IntPtr hwnd, bool force)
        {
            if (hwnd == IntPtr.Zero)
            {
                return;
            }
            lock (_sync)
            {
                var className = GetClassName(hwnd);
                var processName = GetProcessName(hwnd, out int processId);
                var mode = _rulesManager.GetSupportMode(hwnd, processName, className);
                _lastHwnd = hwnd;
                _lastProcessName = processName;
                _lastClassName = className;
                _lastHwndSupportMode = mode;

                if (!force && ActiveDocumentHandler?.Hwnd == hwnd)
                {
                    IsOwnProcWindowInFocus = false;
                    if (mode != _activeSupportMode)
                    {
                        _activeSupportMode = mode;
                        DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(className, processName, mode));
                    }
                    return;
                }

                var handlerType = DetectHandlerType(className, processName);
                if (handlerType == null && processId == OwnProcessId)
                {
                    IsOwnProcWindowInFocus = true;
                    return;
                }
                IsOwnProcWindowInFocus = false;
                ActiveDocumentHandler = handlerType == null ? null : CreateHandler(handlerType, hwnd, className, processName);
                ClassName = className;
                ProcessName = processName;
                _activeSupportMode = mode;
                _caretPosition = null;
                Log.Debug($"Document {ActiveDocumentHandler?.DocumentType} for {processName} {className}, mode {mode}");
            }
            DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(ClassName, ProcessName, _activeSupportMode));
        }

        public void ForceDocumentChanged(object sender, DocumentChangedEventArgs documentChangedEventArgs)
        {
            DocumentChanged?.Invoke(sender, documentChangedEventArgs);
        }

        /// <summary>
        /// The support mode of the window that had the focus last, which may be one of this
        /// program's own; with reread it is asked of the rules again.
        /// </summary>
        public DocumentSupportMode GetLastHwndSupportMode(bool reread)
        {
            if (reread && _lastHwnd != IntPtr.Zero)
            {
                _lastHwndSupportMode = _rulesManager.GetSupportMode(_lastHwnd, _lastProcessName, _lastClassName);
            }
            return _lastHwndSupportMode;
        }

        public DocumentSupportMode GetActiveDocumentSupportMode()
        {
            return _activeSupportMode;
        }

        /// <summary>
        /// The user's choice for the active document's process and window class; it is kept in the
        /// rules.
        /// </summary>
        public void SetActiveDocumentSupportMode(DocumentSupportMode mode)
        {
            if (ActiveDocumentHandler == null)
            {
                return;
            }
            _rulesManager.SetWindowSupportMode(null, mode, ProcessName, ClassName, false);
            _activeSupportMode = mode;
        }

        public WordInfo GetWordAtCursor(char charPressed, out string leftWord, out string previousText)
        {
            leftWord = null;
            previousText = null;
            return ActiveDocumentHandler?.GetWordAtCursor(charPressed, out leftWord, out previousText);
        }

        public void GetTextAtCursor(ref string leftContext, ref string rightContext)
        {
            ActiveDocumentHandler?.GetTextAtCursor(out leftContext, out rightContext);
        }

        public string GetSentenceAtCursor()
        {
            return ActiveDocumentHandler?.GetSentenceAtCursor();
        }

        public WordInfo GetNextWord(CancellationToken token, Action<double, double?> updateStatusFn, bool isCheckGrammar, ref string previousWord, out string previousText, bool startFromBeginning = false)
        {
            previousText = null;
            return ActiveDocumentHandler?.GetNextWord(token, updateStatusFn, isCheckGrammar, ref previousWord, out previousText, startFromBeginning);
        }

        /// <summary>
        /// The next word with the language (ISO name) it is written in and the character after it;
        /// iso is left as it is when the document does not tell the language.
        /// </summary>
        public WordInfo GetNextWord(ref string iso, ref string langNoSpellchecker, ref char delimiter, bool startFromBeginning)
        {
            string previousWord = null;
            var wordInfo = GetNextWord(CancellationToken.None, null, false, ref previousWord, out _, startFromBeginning);
            if (wordInfo != null)
            {
                delimiter = wordInfo.NextChar;
                if (wordInfo.LanguageId > 0)
                {
                    iso = new CultureInfo(wordInfo.LanguageId).TwoLetterISOLanguageName;
                }
            }
            return wordInfo;
        }

        /// <summary>
        /// Takes the position of the word at the cursor when it is still the same word, for a
        /// document that moved its text since the word was read.
        /// </summary>
        public WordInfo FixPosition(WordInfo wordInfo)
        {
            var current = wordInfo == null ? null : GetWordAtCursor('\0', out _, out _);
            if (current != null && current.Text == wordInfo.Text)
            {
                wordInfo.Left = current.Left;
                wordInfo.Top = current.Top;
                wordInfo.Right = current.Right;
                wordInfo.Bottom = current.Bottom;
            }
            return wordInfo;
        }

        public string GetSelectedText(out bool isNotUpplyClipboard)
        {
            isNotUpplyClipboard = false;
            return ActiveDocumentHandler?.GetSelectedText(out isNotUpplyClipboard);
        }

        public string GetTextWithMetadataUnderPoint(Point screenCoordinates, bool returnAllDocumenttext)
        {
            return ActiveDocumentHandler?.GetTextWithMetadataUnderPoint(screenCoordinates, returnAllDocumenttext);
        }

        public void ReplaceWordAtCursor(string replacement)
        {
            ActiveDocumentHandler?.ReplaceWordAtCursor(replacement);
        }

        public void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars)
        {
            ActiveDocumentHandler?.ReplaceTextAtCursor(replacement, leftChars, rightChars);
        }

        public void ReplaceLastActiveWord(string replacement, string compoundWord = null)
        {
            ActiveDocumentHandler?.ReplaceLastActiveWord(replacement, compoundWord);
        }

        public void SelectLastActiveSentence()
        {
            ActiveDocumentHandler?.SelectLastActiveSentence();
        }

        public void InsertText(string text)
        {
            ActiveDocumentHandler?.InsertText(text);
        }

        public void RecheckDocument()
        {
            ActiveDocumentHandler?.RecheckDocument();
        }

        public void EnableDocumentSpellcheck(bool enabled = true)
        {
            ActiveDocumentHandler?.EnableDocumentSpellcheck(enabled);
        }

        private void WatchFocusAndCaret()
        {
            var hwnd = GetFocusedWindow();
            if (hwnd != _lastHwnd)
            {
                ManageDocumentHandlersProxy(hwnd, false);
            }
            var caret = CaretPosition;
            if (caret != _lastCaret)
            {
                _lastCaret = caret;
                OnChangeCursorPositionEvent.Set();
            }
        }

        private IntPtr GetFocusedWindow()
        {
            var foreground = _winapiMethods.GetForegroundWindow();
            uint threadId = _winapiMethods.GetWindowThreadProcessId(foreground, out _);
            _winapiMethods.GetGUIThreadInfo((int)threadId, out GuiThreadInfo info);
            return info.hwndFocus != IntPtr.Zero ? info.hwndFocus : foreground;
        }

        private Rectangle GetSystemCaret()
        {
            var hwnd = ActiveDocumentHandler?.Hwnd ?? IntPtr.Zero;
            if (hwnd == IntPtr.Zero)
            {
                return Rectangle.Empty;
            }
            uint threadId = _winapiMethods.GetWindowThreadProcessId(hwnd, out _);
            _winapiMethods.GetGUIThreadInfo((int)threadId, out GuiThreadInfo info);
            if (info.hwndCaret == IntPtr.Zero)
            {
                return Rectangle.Empty;
            }
            var topLeft = new POINT(info.rcCaret.left, info.rcCaret.top);
            _winapiMethods.ClientToScreen(info.hwndCaret, ref topLeft);
            return new Rectangle(topLeft.x, topLeft.y, info.rcCaret.right - info.rcCaret.left, info.rcCaret.bottom - info.rcCaret.top);
        }

        private string GetClassName(IntPtr hwnd)
        {
            var className = new StringBuilder(256);
            _winapiMethods.GetClassName(hwnd, className, className.Capacity);
            return className.ToString();
        }

        private string GetProcessName(IntPtr hwnd, out int processId)
        {
            _winapiMethods.GetWindowThreadProcessId(hwnd, out processId);
            try
            {
                return Process.GetProcessById(processId).ProcessName.ToUpper();
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        private IDocumentOperations CreateHandler(Type handlerType, IntPtr hwnd, string className, string processName)
        {
            Func<IDocumentOperations> create = () => (IDocumentOperations)Activator.CreateInstance(handlerType, hwnd, _winapiMethods);
            IDocumentOperations handler;
            try
            {
                handler = _creatorDispatcher != null ? InvokeOnCreatorDispatcher(create) : create();
            }
            catch (Exception ex)
            {
                Log.Error("Document handler could not be created: " + handlerType, ex);
                return null;
            }
            if (handler is BaseDocumentHandler baseHandler)
            {
                baseHandler.ClassName = className;
                baseHandler.ProcessName = processName;
                baseHandler.SeparatorSymbols = SeparatorSymbols;
                baseHandler.EndSentenceSymbols = EndSentenceSymbols;
            }
            return handler;
        }

        private IDocumentOperations InvokeOnCreatorDispatcher(Func<IDocumentOperations> create)
        {
            return _creatorDispatcher.CheckAccess() ? create() : _creatorDispatcher.Invoke(create);
        }

        /// <summary>
        /// The handler classes are looked up in the loaded assemblies that build on this one; the
        /// edit-control handler of this library is asked last.
        /// </summary>
        private Type DetectHandlerType(string className, string processName)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (_detectors == null || assemblies.Length != _scannedAssemblies)
            {
                _scannedAssemblies = assemblies.Length;
                _detectors = FindDetectors(assemblies);
            }
            var lowerClassName = className?.ToLower() ?? string.Empty;
            var upperProcessName = processName?.ToUpper() ?? string.Empty;
            foreach (var detector in _detectors)
            {
                try
                {
                    var type = detector.Invoke(null, new object[] { lowerClassName, upperProcessName }) as Type;
                    if (type != null)
                    {
                        return type;
                    }
                }
                catch (TargetInvocationException ex)
                {
                    Log.Error("Document detection failed in " + detector.DeclaringType, ex.InnerException);
                }
            }
            return null;
        }

        private static bool IsDocumentHandler(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && typeof(IDocumentOperations).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                // A base type from an assembly which is not there (WPF off Windows).
                return false;
            }
        }

        private static List<MethodInfo> FindDetectors(Assembly[] assemblies)
        {
            var own = typeof(DocumentsManager).Assembly;
            var ownName = own.GetName().Name;
            var types = new List<Type>();
            var users = assemblies.Where(a => a != own && !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == ownName));
            foreach (var assembly in users.Concat(new[] { own }))
            {
                try
                {
                    types.AddRange(assembly.GetExportedTypes());
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // Types that need an assembly which is not there (WPF off Windows) are skipped.
                    types.AddRange(ex.Types.Where(t => t != null));
                }
            }
            return types
                .Where(IsDocumentHandler)
                .Select(t => t.GetMethod("DocumentDetect", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string), typeof(string) }, null))
                .Where(m => m != null && m.ReturnType == typeof(Type))
                .ToList();
        }
    }
}
