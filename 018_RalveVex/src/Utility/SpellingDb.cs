/*
 * Holds spelling-related data shapes, sort and column constants, and a homophone list loaded from
 * the engine. PopulateHPhoneList rebuilds HomophonesList by asking App.Engine for a count and
 * then, for each index, the key and its ignore state. A compound-words folder under the 32-bit
 * Program Files directory is resolved lazily, and CompoundWordsComponentFound reports whether the
 * Swedish compound-words XML exists there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace RalveVex.Utility
{
    public static class SpellingDb
    {
        public class Spelling
        {
            public string Error { get; set; }
            public string Correction { get; set; }
            public bool Contender { get; set; }
            public bool Suppress { get; set; }
            public string LastMade { get; set; }
        }

        /// <summary>
        /// Values run 0 to 4 in declaration order, matching the SPELL_SORT_* constants, so casting
        /// keeps the meaning, e.g. ByDateLastMade is 4, the same as SPELL_SORT_DATE.
        /// </summary>
        public enum SpellSortType : uint { ByError, ByCorrection, ByManualFreq, ByListSelectFreq, ByDateLastMade };

        const int SPELL_SORT_ERROR = 0;
        const int SPELL_SORT_CORRECTION = 1;
        const int SPELL_SORT_MANUAL_FREQ = 2;
        const int SPELL_SORT_LIST_FREQ = 3;
        const int SPELL_SORT_DATE = 4;
        const int SPELL_COL_ERROR = 0;
        const int SPELL_COL_CORRECTION = 1;
        const int SPELL_COL_CONTENDER = 2;
        const int SPELL_COL_SUPPRESS = 3;
        const int SPELL_COL_MANUAL_FREQ = 4;
        const int SPELL_COL_LIST_SELECT_FREQ = 5;
        const int SPELL_COL_LAST_MADE = 6;

        #region Homophones

        public class HomophoneListItem
        {
            public string Key { get; set; }
            public bool Ignore { get; set; }
            /// <summary>
            /// The position in the engine's list that this item was read from, so it can be matched
            /// back to the engine entry.
            /// </summary>
            public int Index { get; set; }
            public HomophoneListItem() { }
        }
        /// <summary>
        /// Null until PopulateHPhoneList first runs; each call assigns a new list rather than
        /// clearing the old one, so callers holding the old list keep its old contents.
        /// </summary>
        public static List<HomophoneListItem> HomophonesList { get; private set; }
        const int HPHONE_COL_KEY = 0;
        const int HPHONE_COL_DESCRIPTION = 1;
        const int HPHONE_COL_RELATED = 2;
        const int HPHONE_COL_IGNORE = 3;
        #endregion
        #region Database paths

        private static string mLocalCompoundWordsPath;
        /// <summary>
        /// Computed on first read and cached; a null or whitespace cache is recomputed on the next
        /// read.
        /// </summary>
        private static string LocalCompoundWordsPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mLocalCompoundWordsPath))
                    mLocalCompoundWordsPath = Path.Combine(
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86),
                        @"SelroBex\Spellcheck");
                return mLocalCompoundWordsPath;
            }
        }
        private const string STAVA_SV_SPELLINGDB_FILENAME = "Spellings_sv_STAVA.db";
        private const string STAVA_EN_SPELLINGDB_FILENAME = "Spellings_en-gb_STAVA.db";

        /// <summary>
        /// Checked against the file system on every read, with no caching, so it follows installs
        /// or removals while the app runs.
        /// </summary>
        public static bool CompoundWordsComponentFound
        {
            get
            {
                return File.Exists(Path.Combine(LocalCompoundWordsPath, "CompoundWords_sv.xml"));
            }
        }

        #endregion

        public static void PopulateHPhoneList()
        {
            try
            {
                // The new list is assigned before the loop, so if the engine throws partway,
                // HomophonesList holds the items read so far.
                HomophonesList = new List<HomophoneListItem>();
                var N = App.Engine.GetHomophoneListCount();
                // A count of zero or less leaves the list empty.
                for (int ix = 0; ix < N; ix++)
                {
                    var key = App.Engine.GetHomophoneListItem(ix);
                    var ignoreChecked = App.Engine.GetHomophoneListItemChecked(ix);
                    HomophonesList.Add(new HomophoneListItem() { Key = key, Ignore = ignoreChecked, Index = ix });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a caller sees only a shorter or empty
                // list.
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }


    }
}
