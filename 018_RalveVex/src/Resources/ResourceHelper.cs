/*
 * Builds pack URIs that point into the RalveVex assembly's Resources folders and uses them to load
 * images, language flags, per-build splash and program icons, icons for extra applications, and
 * XAML resource dictionaries. The dictionaries and the toolbar style map are static fields, so
 * they load during type initialization in declaration order, and the style map reads from
 * Templates_Toolbar. Most lookups catch exceptions, log them through ErrorHandlerCommon and return
 * null, so callers must handle a null result. GetStream, GetProgramIcon and the GetFlag call with
 * a null code do not catch, so their exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Talsatec;

namespace RalveVex.Resources
{
    public static class ResourceHelper
    {
        private const string AppPack = "pack://application:,,,/RalveVex;";

        // Resources
        private const string ResourceURI = "pack://application:,,,/RalveVex;component/Resources/";
        /// <summary>
        /// Each base URI ends with a slash so that a bare file name can be appended, e.g. FlagURI +
        /// "flag_de.gif" gives ".../Resources/Flags/flag_de.gif".
        /// </summary>
        private const string FlagURI = "pack://application:,,,/RalveVex;component/Resources/Flags/";
        private const string SplashURI = "pack://application:,,,/RalveVex;component/Resources/Splash/";
        private const string IconURI = "pack://application:,,,/RalveVex;component/Resources/Icons/";
        private const string TemplatesURI = "pack://application:,,,/RalveVex;component/Resources/Templates/";

        /// <summary>
        /// There is no try/catch here, unlike GetImage, so any failure from the resource lookup or
        /// the Stream access reaches the caller.
        /// </summary>
        public static Stream GetStream(Uri uri)
        {
            return Application.GetResourceStream(uri).Stream;
        }

        /// <summary>
        /// Any exception from the BitmapImage constructor, such as a malformed or unresolvable URI,
        /// is logged and null is returned instead.
        /// </summary>
        public static BitmapImage GetImage(Uri uri)
        {
            BitmapImage result = null;

            try
            {
                result = new BitmapImage(uri);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }

            return result;
        }

        #region - Flags -

        /// <summary>
        /// Keys are upper-case codes, either a two-letter language code or a language-region pair
        /// such as "DE-AT". GetFlag upper-cases its input before lookup, so "de-at" matches as
        /// well.
        /// </summary>
        private static readonly Dictionary<string, Uri> mLanguageCodeToFlagImageMap = new Dictionary<string, Uri>
        {
            { "AR", new Uri(FlagURI + @"flag_ar.gif") },
            { "BE", new Uri(FlagURI + @"flag_be.gif") },
            { "CA", new Uri(FlagURI + @"flag_ca.gif") },
            { "CS", new Uri(FlagURI + @"flag_cs.gif") },
            { "CY", new Uri(FlagURI + @"flag_cy.gif") },
            { "DA", new Uri(FlagURI + @"flag_da.gif") },
            { "DE", new Uri(FlagURI + @"flag_de.gif") },
            { "DE-AT", new Uri(FlagURI + @"flag_de-at.gif") },
            { "EN", new Uri(FlagURI + @"flag_en.gif") },
            { "EN-AU", new Uri(FlagURI + @"flag_en-au.gif") },
            { "EN-CA", new Uri(FlagURI + @"flag_en-ca.gif") },
            { "EN-US", new Uri(FlagURI + @"flag_en-us.gif") },
            { "ES", new Uri(FlagURI + @"flag_es.gif") },
            { "ES-AR", new Uri(FlagURI + @"flag_es-ar.gif") },
            { "ES-MX", new Uri(FlagURI + @"flag_es-mx.gif") },
            { "ES-US", new Uri(FlagURI + @"flag_es-us.gif") },
            { "EU", new Uri(FlagURI + @"flag_eu.gif") },
            { "FI", new Uri(FlagURI + @"flag_fi.gif") },
            { "FR", new Uri(FlagURI + @"flag_fr.gif") },
            { "FR-BE", new Uri(FlagURI + @"flag_fr-be.gif") },
            { "FR-CA", new Uri(FlagURI + @"flag_fr-ca.gif") },
            { "IT", new Uri(FlagURI + @"flag_it.gif") },
            { "KO", new Uri(FlagURI + @"flag_ko.gif") },
            { "NL", new Uri(FlagURI + @"flag_nl.gif") },
            { "NL-BE", new Uri(FlagURI + @"flag_nl-be.gif") },
            { "NO", new Uri(FlagURI + @"flag_no.gif") },
            { "PL", new Uri(FlagURI + @"flag_pl.gif") },
            { "PT", new Uri(FlagURI + @"flag_pt.gif") },
            { "PT-BR", new Uri(FlagURI + @"flag_pt-br.gif") },
            { "PT-PT", new Uri(FlagURI + @"flag_pt-pt.gif") },
            { "SV", new Uri(FlagURI + @"flag_sv.gif") },
        };

        /// <summary>
        /// Tries the full code first and then falls back to its first two characters. For example,
        /// "pt-br" matches "PT-BR" directly, while "de-ch" misses and then falls back to "DE". A
        /// code such as "xx-yy" misses both lookups, logs a warning and returns null. A
        /// one-character code like "e" makes Substring throw; that exception is caught, logged as
        /// an error, and null is returned.
        /// </summary>
        public static BitmapImage GetFlag(string code)
        {
            // Keeps the caller's spelling for the log messages, because code is reassigned below.
            var codeOrig = code;
            // This line runs outside the try block, so a null code throws NullReferenceException
            // to the caller instead of being logged.
            code = code.ToUpperInvariant();

            try
            {
                if (mLanguageCodeToFlagImageMap.ContainsKey(code))
                {
                    return new BitmapImage(mLanguageCodeToFlagImageMap[code]);
                }
                else
                {
                    // Drops the region part, keeping only the language, so any regional variant
                    // not in the map falls back to its base language flag.
                    code = code.Substring(0, 2);

                    if (mLanguageCodeToFlagImageMap.ContainsKey(code))
                    {
                        return new BitmapImage(mLanguageCodeToFlagImageMap[code]);
                    }
                    else
                    {
                        ErrorHandlerCommon.LogWarning("Could not find flag for: " + codeOrig);
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(new Exception("Failed to load flag for " + codeOrig, ex));
                return null;
            }
        }

        #endregion

        #region - Splash -

        /// <summary>
        /// Both TalsatecStava builds share one splash image, and so do RalveVexPaid and
        /// RalveVexOrange. A build missing from this map makes the indexer on Splash throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<RalveVexBuildEnum, Uri> splash = new Dictionary<RalveVexBuildEnum, Uri>
        {
            { RalveVexBuildEnum.RalveVexSE, new Uri(SplashURI + @"ralvevexse-splash.png") },
            { RalveVexBuildEnum.TalsatecStavaFree, new Uri(SplashURI + @"clarostava-splash.png") },
            { RalveVexBuildEnum.TalsatecStavaPaid, new Uri(SplashURI + @"clarostava-splash.png") },
            { RalveVexBuildEnum.RalveVexPaid, new Uri(SplashURI + @"ralvevex-splash.png") },
            { RalveVexBuildEnum.RalveVexOrange, new Uri(SplashURI + @"ralvevex-splash.png") },
        };

        /// <summary>
        /// Exposes the splash map as IReadOnlyDictionary, so callers get lookups but no Add or
        /// Remove through this interface.
        /// </summary>
        public static IReadOnlyDictionary<RalveVexBuildEnum, Uri> Splash
        {
            get
            {
                return splash;
            }
        }

        /// <summary>
        /// Builds a fresh Uri on every read. The image does not depend on the build.
        /// </summary>
        public static Uri SplashSTT
        {
            get
            {
                return new Uri(SplashURI + @"STT_White.png");
            }
        }

        #endregion

        #region - ImageSource -

        /// <summary>
        /// Picks the icon file by FeaturesUtils.RalveVexBuild, grouping builds the same way as the
        /// splash map. A build with no case here throws, and nothing in this method catches it.
        /// </summary>
        public static ImageSource GetProgramIcon()
        {
            Uri resourceLocater = null;

            switch (FeaturesUtils.RalveVexBuild)
            {
                case (RalveVexBuildEnum.TalsatecStavaFree):
                case (RalveVexBuildEnum.TalsatecStavaPaid):
                    resourceLocater = new Uri(IconURI + @"TalsatecStava.ico");
                    break;
                case (RalveVexBuildEnum.RalveVexSE):
                    resourceLocater = new Uri(IconURI + @"RalveVexSE.ico");
                    break;
                case (RalveVexBuildEnum.RalveVexPaid):
                case (RalveVexBuildEnum.RalveVexOrange):
                    resourceLocater = new Uri(IconURI + @"RalveVex.ico");
                    break;
                default:
                    throw new Exception("Logic error in ImageSource(): build not handled: " + FeaturesUtils.RalveVexBuild.ToString());
            }

            // BitmapFrame.Create decodes the .ico from the pack URI. Any exception from it also
            // goes to the caller.
            return BitmapFrame.Create(resourceLocater);
        }
        #endregion

        /// <summary>
        /// Known extra names, some accepted under two spellings, map to keys in Icons_Extras. Any
        /// other name falls back to a user-supplied .ico file. The return type is object because
        /// these two paths return different kinds of value: a dictionary entry or a BitmapFrame.
        /// </summary>
        public static object GetExtraIcon(RalveVex.Utility.ExtraApplication extra)
        {
            switch (extra.Name)
            {
                case "AudioNote":
                case "Talsatec AudioNote":
                    return Icons_Extras[(string)"Icon_TalsatecAudioNote"];
                case "TalsatecView":
                    return Icons_Extras[(string)"Icon_TalsatecView"];
                case "BookReader":
                case "Talsatec BookReader":
                    return Icons_Extras[(string)"Icon_TalsatecBookReader"];
                case "TalsatecCapture":
                    return Icons_Extras[(string)"Icon_TalsatecCapture"];
                case "Capture":
                    return Icons_Extras[(string)"Icon_Capture"];
                case "ScreenMarker":
                    return Icons_Extras[(string)"Icon_ScreenMarker"];
                case "TalsatecIdeas":
                    return Icons_Extras[(string)"Icon_TalsatecIdeas"];
                case "Advanced Settings Editor":
                    return Icons_Extras[(string)"Icon_ASE"];
                case "Auto Converter":
                    return Icons_Extras[(string)"Icon_AutoConverter"];
                case "Batch Audio Converter":
                    return Icons_Extras[(string)"Icon_BatchAudioConverter"];
                case "ScreenRuler":
                    return Icons_Extras[(string)"Icon_ScreenRuler"];
                case "Speaking Calculator":
                    return Icons_Extras[(string)"Icon_SpeakingCalculator"];
                case "Writing Helper":
                case "WritingHelper":
                    return Icons_Extras[(string)"Icon_WritingHelper"];
                case "TalsatecPDF":
                    return Icons_Extras[(string)"Icon_TalsatecPDF"];

                default:
                    // The file name comes from extra.Icon, not extra.Name. For example, an Icon of
                    // "Foo" gives "<UserExtrasIconsFolderPath>\xtra_Foo.ico".
                    var path = $@"{Talsatec.PathUtils.UserExtrasIconsFolderPath}\xtra_{extra.Icon}.ico";

                    if (File.Exists(path))
                    {
                        return BitmapFrame.Create(new Uri(path));
                    }
                    else
                    {
                        // A missing file is only logged as a warning. Control then leaves the
                        // switch and the method returns null.
                        ErrorHandlerCommon.LogWarning($"Missing icon for Extra {extra.Name} at: {path}");
                    }

                    break;
            }

            return null;
        }

        #region - Dictionaries -

        /// <summary>
        /// Setting Source loads each XAML file while the static fields initialize. An exception
        /// thrown there surfaces as TypeInitializationException on the first use of ResourceHelper.
        /// </summary>
        public static readonly ResourceDictionary Icons_Extras = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_Extras.xaml", UriKind.Absolute) };

        public static readonly ResourceDictionary Icons_ToolbarClassic = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarClassic.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_ToolbarClassic_DarkMode = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarClassic_DarkMode.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_ToolbarModern = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarModern.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_ToolbarModern_DarkMode = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarModern_DarkMode.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_ToolbarModern_HighContrast = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarModern_HighContrast.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_ToolbarProfessional = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarProfessional.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_ToolbarProfessional_DarkMode = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarProfessional_DarkMode.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_ToolbarFun = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_ToolbarFun.xaml", UriKind.Absolute) };

        public static readonly ResourceDictionary Icons_SettingsClassic = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_SettingsClassic.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_SettingsModern = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_SettingsModern.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_SettingsProfessional = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_SettingsProfessional.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Icons_SettingsFun = new ResourceDictionary() { Source = new Uri(IconURI + @"Icons_SettingsFun.xaml", UriKind.Absolute) };

        public static readonly ResourceDictionary Templates_Toolbar = new ResourceDictionary() { Source = new Uri(TemplatesURI + @"Templates_Toolbar.xaml", UriKind.Absolute) };
        public static readonly ResourceDictionary Templates_Settings = new ResourceDictionary() { Source = new Uri(TemplatesURI + @"Templates_Settings.xaml", UriKind.Absolute) };

        /// <summary>
        /// Extension method on any ResourceDictionary. If the key holds a value that is not a
        /// ControlTemplate, the cast throws InvalidCastException, which is logged, and the method
        /// returns null.
        /// </summary>
        public static ControlTemplate GetControlTemplate(this ResourceDictionary dict, string templateName)
        {
            ControlTemplate result = null;

            try
            {
                result = (ControlTemplate)dict[templateName];
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// Works the same way as GetControlTemplate, but for Style. toolbarStyle below relies on
        /// this method while the class is still being initialized.
        /// </summary>
        public static Style GetStyle(this ResourceDictionary dict, string styleName)
        {
            Style result = null;

            try
            {
                result = (Style)dict[styleName];
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// Get ResourceDictionary by index we are using in ColorThemes on App.xaml.
        /// </summary>
        /// <param name="index">Index from App.Themes</param>
        /// <returns>Returns ResourceDictionary</returns>
        public static ResourceDictionary GetToolbarSkin(int index)
        {
            ResourceDictionary result = null;

            try
            {
                // Indexes map as 0 → Classic, 1 → Professional, 2 → Modern. This order differs
                // from the declaration order of the fields. Any other index leaves result null.
                // For example, index 2 under DarkMode returns Icons_ToolbarModern_DarkMode.
                switch (index)
                {
                    case 0:
                        // Each case picks the _DarkMode variant only when App.AppTheme is
                        // DarkMode. Every other theme gets the plain dictionary.
                        if (App.AppTheme == App.ColorThemes.DarkMode) result = Icons_ToolbarClassic_DarkMode;
                        else result = Icons_ToolbarClassic;
                        break;
                    case 1:
                        if (App.AppTheme == App.ColorThemes.DarkMode) result = Icons_ToolbarProfessional_DarkMode;
                        else result = Icons_ToolbarProfessional;
                        break;
                    case 2:
                        if (App.AppTheme == App.ColorThemes.DarkMode) result = Icons_ToolbarModern_DarkMode;
                        else result = Icons_ToolbarModern;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }

            return result;
        }

        /// <summary>
        /// Get ResourceDictionary by index we are using in ColorThemes on App.xaml.
        /// </summary>
        /// <param name="index">Index from App.Themes</param>
        /// <returns>Returns ResourceDictionary</returns>
        public static ResourceDictionary GetSettingsSkin(int index)
        {
            ResourceDictionary result = null;

            try
            {
                // Uses the same index order as GetToolbarSkin, but has no dark-mode variants. An
                // index outside 0–2 returns null.
                switch (index)
                {
                    case 0:
                        result = Icons_SettingsClassic;
                        break;
                    case 1:
                        result = Icons_SettingsProfessional;
                        break;
                    case 2:
                        result = Icons_SettingsModern;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }

            return result;
        }
        #endregion

        #region - Dynamic Styles -

        /// <summary>
        /// This field must stay below Templates_Toolbar, because static initializers run in textual
        /// order. If it were moved above, GetStyle would index a null dictionary; that exception is
        /// caught and logged, and every value here would become null. The Small/Medium/Large keys
        /// pick the 24/32/48 styles, and "_NoCaptions" picks the NoCaption variant.
        /// </summary>
        private static readonly Dictionary<string, Style> toolbarStyle = new Dictionary<string, Style>
        {
            { "Item_Small", Templates_Toolbar.GetStyle("Style_ToolbarItem_24") },
            { "Item_Medium", Templates_Toolbar.GetStyle("Style_ToolbarItem_32") },
            { "Item_Large", Templates_Toolbar.GetStyle("Style_ToolbarItem_48") },
            { "Item_Small_NoCaptions", Templates_Toolbar.GetStyle("Style_ToolbarItem_24_NoCaption") },
            { "Item_Medium_NoCaptions", Templates_Toolbar.GetStyle("Style_ToolbarItem_32_NoCaption") },
            { "Item_Large_NoCaptions", Templates_Toolbar.GetStyle("Style_ToolbarItem_48_NoCaption") },
            { "SubItem_Small", Templates_Toolbar.GetStyle("Style_ToolbarSubItem_24") },
            { "SubItem_Medium", Templates_Toolbar.GetStyle("Style_ToolbarSubItem_32") },
            { "SubItem_Large", Templates_Toolbar.GetStyle("Style_ToolbarSubItem_48") },
        };

        /// <summary>
        /// Read-only view over toolbarStyle. Lookups use the literal keys above, e.g.
        /// "Item_Medium_NoCaptions".
        /// </summary>
        public static IReadOnlyDictionary<string, Style> ToolbarStyle
        {
            get
            {
                return toolbarStyle;
            }
        }
        #endregion
    }
}
