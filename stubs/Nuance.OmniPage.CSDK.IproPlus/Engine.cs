// Stand-in for the OmniPage CSDK engine object (the real SDK can't be had): licensing, settings objects and documents.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Nuance.OmniPage.CSDK.IproPlus
{
    public enum SCCFG_LOC { SCCFG_LOC_USER_PROFILE, SCCFG_LOC_APP_FOLDER, SCCFG_LOC_COMMON_PROFILE }

    public class Engine
    {
        // The engine licence: no key file is checked here, so Init refuses until a test sets this.
        internal static bool Licensed { get; set; }

        private bool mInitialised;
        private readonly Documents mDocuments = new Documents();

        public IntPtr WindowHandle { get; set; }

        public void Init(string companyName, string productName, string keyPath, string licenseKey)
        {
            if (!Licensed)
                throw new COMException("The engine licence was refused (" + keyPath + ").");
            mInitialised = true;
        }

        private void CheckInit()
        {
            if (!mInitialised)
                throw new COMException("The engine is not initialised.");
        }

        public void GetScanners(out Scanners scanners) { CheckInit(); scanners = new Scanners(); }
        public void GetConverters(out Converters converters) { CheckInit(); converters = new Converters(); }
        public void GetVerticalDictionaries(out VerticalDictionaries dictionaries) { CheckInit(); dictionaries = new VerticalDictionaries(); }
        public void GetBarcodeTypes(out BarcodeTypes barcodeTypes) { CheckInit(); barcodeTypes = new BarcodeTypes(); }
        public void GetUDManager(out UDManager manager) { CheckInit(); manager = new UDManager(); }
        public void GetSpellLanguages(out SpellLanguages languages) { CheckInit(); languages = new SpellLanguages(); }
        public void GetDocuments(out Documents documents) { CheckInit(); documents = mDocuments; }
    }

    public class Scanners
    {
        public SCCFG_LOC ConfigFileLocation { get; set; }
    }

    public class Converters
    {
        public void LoadSettings(string path)
        {
            if (!System.IO.File.Exists(path))
                throw new System.IO.FileNotFoundException("Converter settings not found.", path);
        }
    }

    public class VerticalDictionaries
    {
        public bool Enabled { get; private set; } = true;
        public void DisableAll() { Enabled = false; }
    }

    public class BarcodeTypes
    {
        public bool Enabled { get; private set; } = true;
        public void DisableAll() { Enabled = false; }
    }

    /// <summary>User dictionary: one word a line.</summary>
    public class UDManager
    {
        private List<string> mWords;

        public void Create() { mWords = new List<string>(); }

        public void SaveAs(string path, Document document)
        {
            System.IO.File.WriteAllLines(path, mWords);
        }

        public void Close() { mWords = null; }
    }

    public struct SpellLanguage
    {
        public int ID;
    }

    /// <summary>The languages that the installed tesseract data can read.</summary>
    public class SpellLanguages
    {
        private readonly List<LANGUAGES> mLanguages = Tesseract.InstalledLanguages();

        public int Count { get { return mLanguages.Count; } }

        public void GetItem(int index, ref SpellLanguage language)
        {
            language.ID = (int)mLanguages[index];
        }
    }

    public class Documents
    {
        private readonly List<Document> mItems = new List<Document>();

        public void Add(out Document document)
        {
            document = new Document();
            mItems.Add(document);
        }

        public void Remove(Document document)
        {
            mItems.Remove(document);
        }
    }
}
