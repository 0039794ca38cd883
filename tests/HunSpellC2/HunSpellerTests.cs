using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using HunSpellC2;
using Xunit;

namespace Parts.Tests.HunSpellC2
{
    public class HunSpellerTests
    {
        [Fact]
        public void SpellChecksSuggestsAndFindsMeaningsAndSynonyms()
        {
            var dir = Path.Combine(Path.GetTempPath(), "hunspeller-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var aff = Path.Combine(dir, "t.aff");
            var dic = Path.Combine(dir, "t.dic");
            var dat = Path.Combine(dir, "t.dat");
            File.WriteAllText(aff, "SET UTF-8\nTRY esianrtolcdugmphbyfvkwz\nSFX S Y 1\nSFX S 0 s .\n");
            File.WriteAllText(dic, "3\ncar/S\nhouse/S\nred\n");
            File.WriteAllText(dat, "UTF-8\ncar|2\n(noun)|auto|automobile\n(noun)|railway car|carriage\n");
            try
            {
                var speller = new HunSpeller();
                speller.ClearLog();
                Assert.False(speller.LoadSpellcheckLanguage(aff, dic, Path.Combine(dir, "missing.dat")));
                Assert.True(speller.LoadSpellcheckLanguage(aff, dic, dat));
                var clock = Stopwatch.StartNew();
                while (!speller.Log().Contains("Loaded Language") && clock.ElapsedMilliseconds < 20000)
                {
                    Thread.Sleep(20);
                }
                Assert.True(speller.IsDictionaryLoaded(), speller.Log());

                speller.StartSpellcheck("red carz houses");
                Assert.Equal("carz", speller.CurrentWord());
                Assert.Equal("red ", speller.LeftPart());
                Assert.Equal(" houses", speller.RightPart());
                Assert.Contains("cars", speller.GetSuggestions("carz"));

                speller.ReplaceCurrentWord("cars");
                speller.ProgressSpellcheck();
                Assert.Equal("red cars houses", speller.CurrentSentence());
                Assert.Equal("", speller.CurrentWord());

                // an inflected form finds the meanings of its root
                Assert.Equal(new[] { "(noun) auto", "(noun) railway car" }, speller.GetMeanings("cars"));
                Assert.Equal(new[] { "railway car", "carriage" }, speller.GetSynonyms("car", "(noun) railway car"));
                Assert.Equal(new[] { "auto", "automobile" }, speller.GetSynonyms("car", null));
                Assert.Equal(new[] { "" }, speller.GetSynonyms("red", ""));

                speller.AddWordToDictionary("carz");
                Assert.True(speller.IsWord("carz"));
                speller.RemoveWordFromDictionary("carz");
                Assert.False(speller.IsWord("carz"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
