/*
 * Reads the current user's custom proofing dictionary entries from the registry, keeps a snapshot
 * of each dictionary file's words, and watches each dictionary directory for "*.dic" changes. Init
 * builds the dictionary list, groups it by directory in data, and has InitWatcher start one
 * FileSystemWatcher per directory. A change notification goes to a BackgroundWorker, which, under
 * the sync lock, finds the matching dictionary and lets it diff the file against its snapshot.
 * Each difference raises AddWordEvent or RemoveWordEvent with the language ID and the word.
 */
using Ixrarel.Windows.Logger;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;

namespace Ixrarel.Windows.Common.Helpers.SpellCheckMonitor
{
    /// <summary>
    /// Holds one dictionary file's location, its language ID and the last-read set of words; blank
    /// lines and lines starting with "#" never enter that set.
    /// </summary>
    public class OfficeDictionaryInfo
    {
        static readonly ILogger _logger = Logger.Logger.Current.Get(typeof(OfficeDictionaryInfo));

        public string Name { get; set; }
        public string Path { get; set; }
        public string LanguageID { get; set; }

        public string FilePath { get { return System.IO.Path.Combine(Path, Name); } }

        private HashSet<string> allLines;

        public OfficeDictionaryInfo(string languageId, string name, string path)
        {
            LanguageID = languageId;
            Name = name;
            Path = path;

            // A missing file gives an empty snapshot, so every word in the file is reported as
            // added on the first change after it appears.
            if (File.Exists(FilePath))
                allLines = new HashSet<string>(File.ReadAllLines(FilePath).Where(line => !string.IsNullOrEmpty(line) && !line.StartsWith("#")));
            else
                allLines = new HashSet<string>();
        }

        /// <summary>
        /// Re-reads the file, reports words in it but not in the snapshot as added and snapshot
        /// words no longer in it as removed, then makes the new set the snapshot. For example, a
        /// snapshot {cat, dog} and a file {dog, owl} give one add for "owl" and one remove for
        /// "cat". A read failure throws before the snapshot changes, so a retry compares against
        /// the same old set; a null handler only skips its reports.
        /// </summary>
        public void FireEvent(Action<string, string> onAddWordEvent, Action<string, string> onRemoveWordEvent)
        {
            var newAllLines = new HashSet<string>(File.ReadAllLines(FilePath).Where(line => !string.IsNullOrEmpty(line) && !line.StartsWith("#")));
            _logger.Debug($"FireEvent: newAllLines count={newAllLines.Count}");
            _logger.Debug($"FireEvent: allLines count={allLines.Count}");

            foreach (var word in newAllLines.Where(line => !allLines.Contains(line)))
            {
                if (onAddWordEvent != null)
                {
                    _logger.Debug($"onAddWordEvent: word={word}");
                    onAddWordEvent(LanguageID, word);
                }
            }

            foreach (var word in allLines.Where(line => !newAllLines.Contains(line)))
            {
                if (onRemoveWordEvent != null)
                {
                    _logger.Debug($"onRemoveWordEvent: word={word}");
                    onRemoveWordEvent(LanguageID, word);
                }
            }

            
            allLines = newAllLines;
        }
    }

    public class OfficeDictionaryMonitor : IOfficeDictionaryMonitor
    {
        static readonly ILogger _logger = Logger.Logger.Current.Get(typeof(OfficeDictionaryMonitor));
        private readonly object sync = new object();

        private List<FileSystemWatcher> watchers;
        /// <summary>
        /// Dictionaries keyed by their directory, so files that share a directory also share one
        /// watcher.
        /// </summary>
        protected ILookup<string, OfficeDictionaryInfo> data;

        public event Action<string, string> AddWordEvent;
        public event Action<string, string> RemoveWordEvent;
        protected string searchPattern = ".dic";

        public OfficeDictionaryMonitor()
        {
            Init();
        }

        /// <summary>
        /// Disposes existing watchers before rebuilding, so a second call replaces watchers instead
        /// of adding more. If the Custom Dictionaries key is absent it returns with an empty
        /// watcher list and data untouched.
        /// </summary>
        protected void Init()
        {
            if (watchers != null)
            {
                foreach (var watcher in watchers)
                    watcher.Dispose();
            }
            watchers = new List<FileSystemWatcher>();

            var sharedToolsKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Shared Tools\Proofing Tools\1.0\Custom Dictionaries");
            if (sharedToolsKey == null)
                return;

            var dataList = new List<OfficeDictionaryInfo>();

            addInfo("LiveId", sharedToolsKey, ref dataList);
            addInfo("OrgId", sharedToolsKey, ref dataList);

            data = dataList.ToLookup(info => info.Path);

            InitWatcher();
        }

        /// <summary>
        /// Value names longer than one character are grouped by their text before the first '_'. In
        /// each group, the name ending with the suffix holds the path and the one ending with the
        /// suffix plus "_culturetag" holds the language ID; for example "1_LiveId" and
        /// "1_LiveId_culturetag" make one dictionary. Groups without a path name are skipped, and a
        /// missing culture tag gives a null language ID.
        /// </summary>
        private void addInfo(string liveid, RegistryKey sharedToolsKey, ref List<OfficeDictionaryInfo> dataList)
        {
            foreach (var group in sharedToolsKey.GetValueNames().Where(valueName => valueName.Length > 1).GroupBy(valueName => valueName.Split('_').FirstOrDefault()))
            {
                var key = group.FirstOrDefault(valueName => valueName.EndsWith(liveid));
                if (string.IsNullOrEmpty(key))
                    continue;
                var culture = group.FirstOrDefault(valueName => valueName.EndsWith(liveid + "_culturetag"));
                

                string fullPath = sharedToolsKey.GetValue(key).ToString();
                string lang = string.IsNullOrEmpty(culture) ? null : sharedToolsKey.GetValue(culture).ToString();
                // A value containing a backslash is split into directory and file name; a bare
                // file name is placed under the roaming application data folder's Microsoft\UProof
                // directory.
                if (fullPath.Contains('\\'))
                    dataList.Add(new OfficeDictionaryInfo(lang, Path.GetFileName(fullPath), Path.GetDirectoryName(fullPath)));
                else
                    dataList.Add(new OfficeDictionaryInfo(lang, fullPath, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\UProof")));
             
                _logger.Debug($"Add Dictionary: culture={lang}, Path={fullPath}");
            }
        }

        /// <summary>
        /// Creates each directory if needed and attaches a watcher; a directory that cannot be
        /// checked or created gets no watcher. Only the Changed event is subscribed.
        /// </summary>
        protected virtual void InitWatcher()
        {
            lock (sync)
            {
                foreach (var group in data)
                {
                    try
                    {
                        if (!Directory.Exists(group.Key))
                            Directory.CreateDirectory(group.Key);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                   
                    FileSystemWatcher watcher = new FileSystemWatcher(group.Key, "*" + searchPattern);
                    watcher.Changed += FileChanged;
                    watcher.EnableRaisingEvents = true;
                    watchers.Add(watcher);
                }
            }
        }
        
        /// <summary>
        /// A Created change rebuilds all state through Init on the notifying thread; a Changed
        /// change hands its full path to a new BackgroundWorker, so the file read and the word
        /// handlers run off the watcher's callback. Other change types are ignored.
        /// </summary>
        private void FileChanged(object sender, FileSystemEventArgs e)
        {
            _logger.Debug($"Start {e.ChangeType} operation, FullPath={e.FullPath}");
            switch (e.ChangeType)
            {
                    case WatcherChangeTypes.Created:
                            Init();
                            _logger.Debug($"End {e.ChangeType} operation, FullPath={e.FullPath}");
                            break;
                case WatcherChangeTypes.Changed:
                    var changeWorker = new BackgroundWorker();
                    changeWorker.DoWork += ChangeWorkerOnDoWork;
                    changeWorker.RunWorkerAsync(e.FullPath);
                    break;
            }
        }

        /// <summary>
        /// The lock keeps diffs from overlapping each other or InitWatcher. Reading can throw while
        /// the file is held open by its writer, so up to three attempts run 200 ms apart; the first
        /// attempt that does not throw ends the loop, even when no dictionary matches. If all three
        /// throw, the change is dropped.
        /// </summary>
        protected void ChangeWorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            _logger.Debug($"ChangeWorkerOnDoWork: Start data={doWorkEventArgs.Argument}");

            lock (sync)
            {
                string fullPath = (string)doWorkEventArgs.Argument;
                int repeat = 3;
                while (repeat-- > 0)
                {
                    try
                    {
                        var directory = Path.GetDirectoryName(fullPath);
                        _logger.Debug($"Directory Name: {Path.GetDirectoryName(fullPath)}");
                        if (data.Contains(directory))
                        {
                            // Matching is by exact string equality with the watcher's path, so any
                            // difference in casing or form finds no dictionary.
                            var dict =
                                data[directory]
                                    .FirstOrDefault(info => info.FilePath == fullPath);
                            if (dict != null)
                            {
                                _logger.Debug("FireEvent");
                                dict.FireEvent(AddWordEvent, RemoveWordEvent);
                            }
                        }
                        break;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(200);
                    }
                }
                _logger.Debug($"End Changed operation, FullPath={fullPath}");
            }
        }

        public void Dispose()
        {
            foreach (var watcher in watchers)
            {
                watcher.Dispose();
            }
        }
    }
}
