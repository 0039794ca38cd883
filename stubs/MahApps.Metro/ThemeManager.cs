// Stand-in for MahApps.Metro's ThemeManager (library not served): named accents and app themes are
// resource dictionaries that ChangeAppStyle merges into a window's resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro
{
    public class Accent
    {
        public Accent(string name, Uri resourceAddress)
        {
            Name = name;
            Resources = new ResourceDictionary { Source = resourceAddress };
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }
    }

    public class AppTheme
    {
        public AppTheme(string name, Uri resourceAddress)
        {
            Name = name;
            Resources = new ResourceDictionary { Source = resourceAddress };
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }
    }

    public static class ThemeManager
    {
        private static readonly List<Accent> accents = new List<Accent>();
        private static readonly List<AppTheme> appThemes = new List<AppTheme>();

        /// <summary>
        /// Registers the accent once; returns false when the name is already registered.
        /// </summary>
        public static bool AddAccent(string name, Uri resourceAddress)
        {
            if (GetAccent(name) != null)
                return false;
            accents.Add(new Accent(name, resourceAddress));
            return true;
        }

        public static bool AddAppTheme(string name, Uri resourceAddress)
        {
            if (GetAppTheme(name) != null)
                return false;
            appThemes.Add(new AppTheme(name, resourceAddress));
            return true;
        }

        public static Accent GetAccent(string name)
        {
            return accents.FirstOrDefault(a => a.Name == name);
        }

        public static AppTheme GetAppTheme(string name)
        {
            return appThemes.FirstOrDefault(t => t.Name == name);
        }

        /// <summary>
        /// Replaces the accent and theme dictionaries merged into the window's resources.
        /// </summary>
        public static void ChangeAppStyle(Window window, Accent newAccent, AppTheme newTheme)
        {
            if (window == null)
                throw new ArgumentNullException(nameof(window));
            var merged = window.Resources.MergedDictionaries;
            foreach (var old in merged.Where(d => accents.Any(a => a.Resources == d) || appThemes.Any(t => t.Resources == d)).ToList())
                merged.Remove(old);
            if (newTheme != null)
                merged.Add(newTheme.Resources);
            if (newAccent != null)
                merged.Add(newAccent.Resources);
        }
    }
}
