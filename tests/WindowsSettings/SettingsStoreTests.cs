using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Settings;
using Xunit;

namespace Parts.Tests.WindowsSettings
{
    public interface ITestUserSettings : ISettings, INotifyPropertyChanged
    {
        int HoverDelayForVoice { get; set; }
        string Culture { get; set; }
        DayOfWeek FirstDay { get; set; }
        List<string> LanguageProfiles { get; set; }
        HotKeySet OpenDictionaryKey { get; set; }
        IWindowStateSettings SettingsWindowState { get; }
    }

    /// <summary>
    /// Defaults in the apps' form: values in DefaultValue attributes, nothing assigned.
    /// </summary>
    public class TestDefaultUserSettings : ITestUserSettings
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public ISettingsStore SettingsStore { get; }
        [DefaultValue(200)]
        public int HoverDelayForVoice { get; set; }
        [DefaultValue("nb-NO")]
        public string Culture { get; set; }
        [DefaultValue(DayOfWeek.Monday)]
        public DayOfWeek FirstDay { get; set; }
        [DefaultValue("Enumerable.Empty")]
        public List<string> LanguageProfiles { get; set; }
        [DefaultValue("Control+F9")]
        public HotKeySet OpenDictionaryKey { get; set; }
        public IWindowStateSettings SettingsWindowState { get; }
    }

    public class SettingsStoreTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private ITestUserSettings Open(string file = "UserSettings.conf")
        {
            return SettingsAdapterFactory.New<ITestUserSettings>(
                new FileSettingsStore(Path.Combine(folder, file), new Version(1, 2)), new TestDefaultUserSettings());
        }

        [Fact]
        public void UnstoredValuesReadTheDefaults()
        {
            var settings = Open();
            Assert.Equal(200, settings.HoverDelayForVoice);
            Assert.Equal("nb-NO", settings.Culture);
            Assert.Equal(DayOfWeek.Monday, settings.FirstDay);
            Assert.Empty(settings.LanguageProfiles);
            Assert.Equal(new List<Keys> { Keys.Control, Keys.F9 }, settings.OpenDictionaryKey.HotKeys);
            Assert.Equal(int.MinValue, settings.SettingsWindowState.Left);
            Assert.Same(settings.SettingsStore, settings.SettingsWindowState.SettingsStore);
        }

        [Fact]
        public void SavedValuesComeBackThroughANewStore()
        {
            var settings = Open();
            var changed = new List<string>();
            settings.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            settings.HoverDelayForVoice = 350;
            settings.FirstDay = DayOfWeek.Sunday;
            settings.LanguageProfiles.Add("en-US");
            settings.OpenDictionaryKey = new HotKeySet(new[] { Keys.LMenu, Keys.D4 }) { Name = "Dictionary", Enabled = false };
            settings.SettingsWindowState.Width = 640;
            settings.SettingsStore.SaveNow();
            Assert.Equal(new List<string> { "HoverDelayForVoice", "FirstDay", "OpenDictionaryKey" }, changed);

            var reread = Open();
            Assert.Equal(350, reread.HoverDelayForVoice);
            Assert.Equal(DayOfWeek.Sunday, reread.FirstDay);
            Assert.Equal(new List<string> { "en-US" }, reread.LanguageProfiles);
            Assert.Equal("Dictionary", reread.OpenDictionaryKey.Name);
            Assert.False(reread.OpenDictionaryKey.Enabled);
            Assert.Equal("Alt+4", reread.OpenDictionaryKey.HotkeyDisplayString);
            Assert.Equal(640, reread.SettingsWindowState.Width);
            Assert.Equal("nb-NO", reread.Culture);
        }

        [Fact]
        public void ExportThenImportRestoresTheSettings()
        {
            var settings = Open();
            settings.Culture = "sv-SE";
            settings.SettingsStore.Dispose();
            var exportFile = Path.Combine(folder, "..", Guid.NewGuid().ToString("N") + ".exp");
            SettingsHelper.ExportSettings(exportFile, folder);

            var otherFolder = folder + "-other";
            Directory.CreateDirectory(otherFolder);
            SettingsHelper.RemoveFolderWithFiles(SettingsHelper.ImportSettings(exportFile, otherFolder));
            File.Delete(exportFile);
            var imported = SettingsAdapterFactory.New<ITestUserSettings>(
                new FileSettingsStore(Path.Combine(otherFolder, "UserSettings.conf"), new Version(1, 2)), new TestDefaultUserSettings());
            SettingsHelper.RemoveFolderWithFiles(otherFolder);
            Assert.Equal("sv-SE", imported.Culture);
        }

        [Fact]
        public void CorruptFileFallsBackToBackupThenToDefaults()
        {
            var settings = Open();
            settings.HoverDelayForVoice = 1;
            settings.SettingsStore.SaveNow();
            settings.HoverDelayForVoice = 2;
            settings.SettingsStore.SaveNow();
            var file = Path.Combine(folder, "UserSettings.conf");
            File.WriteAllText(file, "{ \"Values\": { \"HoverDelayForVoice\": ");
            Assert.Equal(1, Open().HoverDelayForVoice);

            File.Delete(file + ".bak");
            Assert.Equal(200, Open().HoverDelayForVoice);
        }

        public void Dispose()
        {
            SettingsHelper.RemoveFolderWithFiles(folder);
        }
    }
}
