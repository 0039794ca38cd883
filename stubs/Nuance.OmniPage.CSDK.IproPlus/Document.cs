// Stand-in for the OmniPage CSDK document, page and character objects; recognition is handed to Debian's tesseract.
using System;
using System.Collections.Generic;
using System.IO;

namespace Nuance.OmniPage.CSDK.IproPlus
{
    public enum LANGUAGES { LANG_ENG, LANG_GER, LANG_FRE, LANG_DUT, LANG_SPA, LANG_ITA }

    public enum IMG_ROTATE { IMG_ROTATE_0 }

    public enum RUNPAGE { RUNPAGE_ALL = -1, RUNPAGE_CURRENT = -2 }

    public class Document
    {
        private readonly Pages mPages = new Pages();
        private readonly RecognitionLanguages mRecognitionLanguages = new RecognitionLanguages();

        public bool Check { get; set; }
        public bool Correction { get; set; }
        public string LanguagePlus { get; set; }
        public IMG_ROTATE Rotation { get; set; }
        public LANGUAGES SpellLanguage { get; set; }
        public int AutoZoning_Graphics { get; set; }
        public int AutoZoning_Table { get; set; }
        public int AutoZoning_Column { get; set; }
        public bool AutoZoning_Form { get; set; }

        public string TrainingData { get; private set; }
        public string UserDictionary { get; private set; }

        public void LoadImage(string path, int pageIndex, int imageIndex, out Page page)
        {
            page = new Page(File.ReadAllBytes(path));
            mPages.Add(page);
        }

        public void SetTrainingData(string path, bool readOnly)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Training data not found.", path);
            TrainingData = path;
        }

        public void SetUserDictionary(string path, bool readOnly)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("User dictionary not found.", path);
            UserDictionary = path;
        }

        public void GetRecognitionLanguages(out RecognitionLanguages languages) { languages = mRecognitionLanguages; }

        public void GetPages(out Pages pages) { pages = mPages; }

        /// <summary>Marks the pages for tesseract's own page layout analysis (else one block of text).</summary>
        public void LocateZones(object runPage)
        {
            foreach (var page in PagesOf(runPage))
                page.Zoned = true;
        }

        public void Recognize(object runPage)
        {
            var langs = mRecognitionLanguages.EnabledCodes();
            if (langs.Length == 0)
                langs = Tesseract.Code(SpellLanguage);
            foreach (var page in PagesOf(runPage))
                page.Recognized = Tesseract.Recognize(page.Image, langs, page.Zoned);
        }

        private IEnumerable<Page> PagesOf(object runPage)
        {
            if ((RUNPAGE)runPage == RUNPAGE.RUNPAGE_CURRENT)
                return new[] { mPages.Active };
            return mPages.All;
        }
    }

    public class Pages
    {
        private readonly List<Page> mItems = new List<Page>();

        internal IEnumerable<Page> All { get { return mItems; } }
        internal Page Active { get { return mItems[ActivePageIndex]; } }

        public int Count { get { return mItems.Count; } }
        public int ActivePageIndex { get; set; }

        internal void Add(Page page) { mItems.Add(page); }

        public void GetItem(int index, out Page page) { page = mItems[index]; }
    }

    public class Page
    {
        internal Page(byte[] image) { Image = image; Recognized = new List<Character>(); }

        internal byte[] Image { get; private set; }
        internal bool Zoned { get; set; }
        internal List<Character> Recognized { get; set; }

        public void Characters(object zone, object filter, out Characters characters)
        {
            characters = new Characters(Recognized);
        }
    }

    /// <summary>One recognised character: Code 0 is a space, bit 0 of Data ends a line.</summary>
    public struct Character
    {
        public int Code;
        public int left;
        public int top;
        public int Width;
        public int Height;
        public int Data;
    }

    public class Characters
    {
        private readonly List<Character> mItems;

        internal Characters(List<Character> items) { mItems = items; }

        public int Count { get { return mItems.Count; } }

        public void GetItem(int index, ref Character character) { character = mItems[index]; }
    }

    public class RecognitionLanguage
    {
        internal RecognitionLanguage(LANGUAGES language) { Language = language; }

        internal LANGUAGES Language { get; private set; }
        public bool Enabled { get; set; }
    }

    public class RecognitionLanguages
    {
        private readonly List<RecognitionLanguage> mItems = new List<RecognitionLanguage>();

        internal RecognitionLanguages()
        {
            foreach (LANGUAGES lang in Enum.GetValues(typeof(LANGUAGES)))
                mItems.Add(new RecognitionLanguage(lang) { Enabled = lang == LANGUAGES.LANG_ENG });
        }

        public void GetItem(int index, out RecognitionLanguage language) { language = mItems[index]; }

        internal string EnabledCodes()
        {
            var codes = new List<string>();
            foreach (var item in mItems)
                if (item.Enabled)
                    codes.Add(Tesseract.Code(item.Language));
            return string.Join("+", codes);
        }
    }
}
