/*
 * Keeps the user settings object and a cloud copy in step by flattening the settings into a string
 * dictionary and reading it back. At startup, ProcessCloudSettingsAtStartup checks a claim,
 * fetches the cloud copy and compares its update time with the local settings file's write time,
 * which the constructor captured; the newer side wins, either by uploading a flattened dictionary
 * or by reading the cloud dictionary back into UserSettings. FromObjectToString handles both
 * directions by reflection, walking properties recursively and handing collection properties to
 * FromObjectToCollection when writing and FromCloudToCollection when reading. Keys are dotted
 * property paths, so both directions must build identical prefixes. UserSettings and ClaimsManager
 * must be set before any sync call.
 */
namespace Ixrarel.Windows.Common.Settings
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Ixrarel.Authorization.Client;
    using Ixrarel.Windows.Common.LanguageProfiles;
    using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
    using Ixrarel.Windows.Common.UI.Helpers;
    using Ixrarel.Windows.Interop.HookListeners.HotKeys;
    using Ixrarel.Windows.Logger;
    using Ixrarel.Windows.Settings;

    /// <summary>
    /// Class responsible for user settings data synchronization with cloud.
    /// </summary>
    public class CloudSettingsHelper
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(CloudSettingsHelper));

        /// <summary>
        /// Config class
        /// </summary>
        private IIxrarelProductConfig config;

        /// <summary>
        /// License manager.
        /// </summary>
        private Licensing.LicenseManager licenseManager;

        /// <summary>
        /// Last user settings file chage time stamp.
        /// </summary>
        private DateTime userSettingsFileChageTimeStamp;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSettingsHelper" /> class.
        /// </summary>        
        public CloudSettingsHelper(IIxrarelProductConfig config, Licensing.LicenseManager licenseManager)
        {
            this.config = config;
            this.licenseManager = licenseManager;
            // GetToken is called only once, here at construction.
            this.CloudSettingsManager = new CloudSettingsManager(this.config, this.licenseManager.GetToken(), string.Empty);
            // The file's write time is captured once, before any sync, and is the local side of
            // the comparison in ProcessCloudSettingsAtStartup; a later save does not move it. If
            // the file does not exist, File.GetLastWriteTimeUtc returns a time far in the past, so
            // any dated cloud copy counts as newer.
            this.userSettingsFileChageTimeStamp = File.GetLastWriteTimeUtc(Ixrarel.Windows.Settings.SettingsHelper.GetAppDataPath(this.config.SettingsPath, this.config.UserSettingsFileName));
        }

        /// <summary>
        /// Both are assigned from outside and are not checked for null; a sync call made before
        /// they are set throws inside the try blocks and is only logged.
        /// </summary>
        public IUserSettings UserSettings { get; set; }
        public IClaimsManager ClaimsManager { get; set; }

        /// <summary>
        /// Gets or sets cloud setting manager.
        /// </summary>
        /// <value>
        /// Cloud setting manager object.
        /// </value>
        private CloudSettingsManager CloudSettingsManager { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether local setting version is last one.
        /// </summary>
        public bool IsLocalVersionLast { get; set; }

        /// <summary>
        /// Retrives setting from cloud, compare update time with lokal settings save time, and either uploads the local settings or applies the cloud settings depending on the comparasion result.
        /// </summary>
        /// <returns>
        /// No returned value.
        /// </returns>
        public async Task ProcessCloudSettingsAtStartup()
        {
            try
            {
                // Without the claim nothing is fetched or uploaded, and IsLocalVersionLast keeps
                // its previous value.
                if (this.CloudIsEnabled() == false)
                {
                    return;
                }

                var cloudSettings = await this.CloudSettingsManager.GetSettings();

                // Local wins when the cloud copy has no update time or is strictly older than the
                // file time; equal times pick the cloud copy. Example: a cloud copy at 10:00 with
                // the file written at 10:05 gives true and an upload; with the file written at
                // 09:55 it gives false and the cloud values are applied.
                this.IsLocalVersionLast = cloudSettings.UpdateTime == null || cloudSettings.UpdateTime.ToDateTime() < this.userSettingsFileChageTimeStamp;

                if (this.IsLocalVersionLast)
                {
                    await this.UpdateCloudSettingsWithLocalUserSettingsAsync();
                }
                else
                {
                    // The cloud values become a string dictionary that is read back into
                    // UserSettings; keys absent from the cloud copy leave the matching local
                    // properties untouched.
                    this.FromStringToObject(await this.CloudSettingsManager.MapFieldToDictionary(cloudSettings.Values));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error when synchronizing cloud settings: ", ex);
            }
        }

        private bool CloudIsEnabled()
        {
            // Cloud sync depends on a single claim type and value pair held by ClaimsManager.
            return this.ClaimsManager.HasClaim("ixrarel.cloud.settings.debug", "Enabled");
        }

        /// <summary>
        /// Walks the properties of a settings object. When writing, flattens them into dictionary entries keyed by their property path;
        /// otherwise reads the dictionary entries back into the object.
        /// </summary>
        /// <param name="jsonSettingsObject">
        /// Settings object to walk.
        /// </param>
        /// <param name="objectPrefix">
        /// Key prefix that accumulates the property path of the walked object.
        /// </param>
        /// <param name="settingsDictionary">
        /// Dictionary holding the flattened settings entries.
        /// </param>
        /// <param name="withDataBind">
        /// True to write entries to the dictionary; false to read them into the object.
        /// </param>
        private void FromObjectToString(object jsonSettingsObject, string objectPrefix, ref Dictionary<string, string> settingsDictionary, bool withDataBind = true)
        {
            // All public properties are visited, including read-only ones; each property is
            // handled in its own try, so one failure skips only that property.
            var props = jsonSettingsObject.GetType().GetProperties();
            foreach (PropertyInfo p in props)
            {
                try
                {
                    var propType = p.PropertyType;

                    // string is matched here before the IEnumerable branch below, because string
                    // implements IEnumerable and would otherwise be walked as a collection.
                    // CultureInfo is stored as its ToString text.
                    if (propType.IsValueType || propType == typeof(string) || propType == typeof(CultureInfo))
                    {
                        if (withDataBind)
                        {
                            // A null property value makes ToString throw, so that property is
                            // logged and left out of the dictionary; Add also throws on a
                            // duplicate key, which drops the later entry.
                            settingsDictionary.Add(objectPrefix + p.Name, p.GetValue(jsonSettingsObject).ToString());
                            continue;
                        }

                        // A missing key leaves the string null; the converter then yields null or
                        // throws, and in either case the property keeps its current value.
                        settingsDictionary.TryGetValue(objectPrefix + p.Name, out string stringPropertyValue);
                        var pb = this.FromStringToObject(stringPropertyValue, propType);
                        // Read-only properties are skipped only when reading; they are still
                        // written when uploading.
                        if (pb != null && p.CanWrite)
                        {
                            p.SetValue(jsonSettingsObject, pb);
                        }
                    }

                    else if (propType == typeof(TypefaceEx))
                    {
                        if (withDataBind)
                        {
                            settingsDictionary.Add(objectPrefix + p.Name, p.GetValue(jsonSettingsObject).ToString());
                        }
                        else
                        {
                            settingsDictionary.TryGetValue(objectPrefix + p.Name, out string stringPropertyValue);
                            TypefaceEx typeface = null;
                            try
                            {
                                // A value that the TypefaceEx constructor rejects is ignored, and
                                // the property keeps its current typeface.
                                typeface = new TypefaceEx(stringPropertyValue);
                            }
                            catch (Exception)
                            {
                            }

                            if (typeface != null && p.CanWrite)
                            {
                                p.SetValue(jsonSettingsObject, typeface);
                            }
                        }
                    }

                    else if (p.PropertyType.GetInterface("IEnumerable") != null)
                    {
                        // The match is on the non-generic IEnumerable interface, so lists,
                        // collections and arrays all reach this branch; the element type is then
                        // taken from the first generic argument.
                        if (withDataBind)
                        {
                            this.FromObjectToCollection(jsonSettingsObject, objectPrefix, ref settingsDictionary, p);
                        }
                        else
                        {
                            this.FromCloudToCollection(jsonSettingsObject, objectPrefix, ref settingsDictionary, p);
                        }
                    }
                    else if (propType != typeof(ISettingsStore) && p.PropertyType.GetInterfaces().Length > 0)
                    {
                        // Any other type that implements at least one interface, except
                        // ISettingsStore, is walked as a nested object with its name added to the
                        // prefix, so property Inner of property Outer gets key Outer.Inner. Types
                        // with no interfaces are skipped. A null nested value throws at GetType in
                        // the recursive call and is logged here.
                        this.FromObjectToString(p.GetValue(jsonSettingsObject), objectPrefix + p.Name + ".", ref settingsDictionary, withDataBind);
                    }
                }
                catch (Exception ee)
                {
                    string setMethodNotFound = "Property set method not found.";
                    // SetValue on a property without a setter fails with this exact message; that
                    // case gets a short warning with the property name instead of the full
                    // exception.
                    if (ee.Message == setMethodNotFound)
                    {
                        Logger.Warn(setMethodNotFound + ": " + p.Name);
                    }
                    else
                    {
                        Logger.Warn(ee);
                    }
                }
            }
        }

        private void FromStringToObject(Dictionary<string, string> settingsDictionary)
        {
            // Reading starts at the root with an empty prefix, matching the root prefix used when
            // uploading.
            this.FromObjectToString(this.UserSettings, string.Empty, ref settingsDictionary, false);
        }

        private object FromStringToObject(string value, Type type)
        {
            try
            {
                // A null return means the text could not be converted, and callers then leave the
                // property unchanged. Example: "true" for bool gives true, while "abc" for int
                // throws and gives null.
                return TypeDescriptor.GetConverter(type).ConvertFromString(value);
            }
            catch (Exception) { }

            return null;
        }

        private void FromCloudToCollection(object jsonSettingsObject, string objectPrefix, ref Dictionary<string, string> settingsDictionary, PropertyInfo iEnumerableProperty)
        {
            // A generic collection type is required; an array or non-generic type has no generic
            // arguments, and the resulting exception is logged by the caller, which skips the
            // property.
            Type enumerableType = iEnumerableProperty.PropertyType.GetGenericArguments()[0];

            var enumerablePrefix = objectPrefix + iEnumerableProperty.Name + ".";

            // Collects the distinct item segments between the collection prefix and the next dot.
            // Example: prefix Groups. with keys Groups.Main.Enabled and Groups.Main.Keys.0. yields
            // Main, and list entries Words.0. and Words.1. yield 0 and 1. The query is deferred
            // and re-runs on each enumeration; a key with no dot after the prefix gives a negative
            // length and throws when enumerated.
            var enumerableKeysInSettingsDictionary = settingsDictionary
                .Where(x => x.Key.StartsWith(enumerablePrefix))
                .Select(x => x.Key.Substring(enumerablePrefix.Length, x.Key.IndexOf('.', enumerablePrefix.Length) - enumerablePrefix.Length))
                .Distinct();

            if (enumerableType == typeof(HotkeyGroup) || (enumerableType == typeof(HotKeySet)) || enumerableType == typeof(LanguageProfile))
            {
                // Existing items are updated in place first, each found by its Name or MainCulture
                // text in the key, which is the same segment that FromObjectToCollection writes.
                var iEnumerableObject = (ICollection)iEnumerableProperty.GetValue(jsonSettingsObject);

                if (iEnumerableObject != null)
                {
                    foreach (var enumerableItem in iEnumerableObject)
                    {
                        string enumerableSubPrefix = string.Empty;
                        if (enumerableType == typeof(LanguageProfile))
                        {
                            enumerableSubPrefix = enumerableType.GetProperty("MainCulture")?.GetValue(enumerableItem).ToString();
                        }
                        else
                        {
                            enumerableSubPrefix = enumerableType.GetProperty("Name")?.GetValue(enumerableItem).ToString();
                        }

                        this.FromObjectToString(enumerableItem, enumerablePrefix + enumerableSubPrefix + ".", ref settingsDictionary, false);
                    }
                }

                // Keys matching no existing item then become new instances appended to the
                // collection, and items present locally but missing from the cloud copy are kept.
                // A null collection is first replaced with a new empty one: a List or, for hotkey
                // sets, an ItemsChangeObservableCollection.
                object iEnumerableObjectConstructorPass = null;
                if (enumerableType == typeof(HotkeyGroup))
                {
                    iEnumerableObjectConstructorPass = this.FromCloudToCollectionOfComplexTypes<HotkeyGroup>(
                        (ICollection<HotkeyGroup>)iEnumerableObject ?? new List<HotkeyGroup>(),
                        enumerablePrefix,
                        settingsDictionary,
                        enumerableKeysInSettingsDictionary,
                        (x, y) => y.All(z => z.Name.ToString() != x));
                }
                else if (enumerableType == typeof(HotKeySet))
                {
                    iEnumerableObjectConstructorPass = this.FromCloudToCollectionOfComplexTypes<HotKeySet>(
                        (ICollection<HotKeySet>)iEnumerableObject ?? new ItemsChangeObservableCollection<HotKeySet>(),
                        enumerablePrefix,
                        settingsDictionary,
                        enumerableKeysInSettingsDictionary,
                        (x, y) => y.All(z => z.Name.ToString() != x));
                }
                else if (enumerableType == typeof(LanguageProfile))
                {
                    iEnumerableObjectConstructorPass = this.FromCloudToCollectionOfComplexTypes<LanguageProfile>(
                       (ICollection<LanguageProfile>)iEnumerableObject ?? new List<LanguageProfile>(),
                       enumerablePrefix,
                       settingsDictionary,
                       enumerableKeysInSettingsDictionary,
                       (x, y) => y.All(z => z.MainCulture.ToString() != x));
                }
                else
                {
                    throw new NotSupportedException("itemType");
                }

                // Assigning the collection back is what attaches a newly created one; a property
                // without a setter fails here and is logged by the caller.
                iEnumerableProperty.SetValue(jsonSettingsObject, iEnumerableObjectConstructorPass);

                return;
            }

            if (enumerableType == typeof(Keys))
            {
                var iCollectionFromObject = (ICollection<Keys>)iEnumerableProperty.GetValue(jsonSettingsObject);
                // A null or read-only collection makes Clear throw, and a fresh List is used
                // instead.
                try
                {
                    iCollectionFromObject.Clear();
                }
                catch (Exception)
                {
                    iCollectionFromObject = new List<Keys>();
                }

                // Items are appended in the order the dictionary enumerates their keys, not sorted
                // by index. Each value is parsed by name, and Enum.Parse also accepts the
                // comma-separated form that ToString gives for combined Keys flags.
                foreach (var item in enumerableKeysInSettingsDictionary)
                {
                    string enumerableItemKeyPrefix = enumerablePrefix + item + ".";
                    iCollectionFromObject.Add((Keys)Enum.Parse(typeof(Keys), settingsDictionary[enumerableItemKeyPrefix]));
                }

                iEnumerableProperty.SetValue(jsonSettingsObject, iCollectionFromObject);

                return;
            }

            if (enumerableType == typeof(string))
            {
                var iCollectionFromObject = (ICollection<string>)iEnumerableProperty.GetValue(jsonSettingsObject);
                if (iCollectionFromObject != null)
                {
                    iCollectionFromObject?.Clear();
                }
                else
                {
                    iCollectionFromObject = new List<string>();
                }

                foreach (var item in enumerableKeysInSettingsDictionary)
                {
                    string enumerableItemKeyPrefix = enumerablePrefix + item + ".";
                    // Each entry is looked up by the exact collection prefix, index and trailing
                    // dot that FromObjectToCollection writes for string items.
                    iCollectionFromObject.Add(settingsDictionary[enumerableItemKeyPrefix]);
                }

                iEnumerableProperty.SetValue(jsonSettingsObject, iCollectionFromObject);

                return;
            }

            // Dialect items are rebuilt from scratch: each key segment becomes a new
            // CountyMunicipalityDialect filled by a recursive read. Element types that match no
            // branch leave the property unchanged.
            if (enumerableType == typeof(CountyMunicipalityDialect))
            {
                var iCollectionFromObject = (ICollection<CountyMunicipalityDialect>)iEnumerableProperty.GetValue(jsonSettingsObject);
                if (iCollectionFromObject != null)
                {
                    iCollectionFromObject?.Clear();
                }
                else
                {
                    iCollectionFromObject = new List<CountyMunicipalityDialect>();
                }

                foreach (var item in enumerableKeysInSettingsDictionary)
                {
                    string enumerableItemKeyPrefix = enumerablePrefix + item + ".";
                    var countyMunicipalityDialect = new CountyMunicipalityDialect();
                    this.FromObjectToString(countyMunicipalityDialect, enumerableItemKeyPrefix, ref settingsDictionary, false);

                    iCollectionFromObject.Add(countyMunicipalityDialect);
                }

                iEnumerableProperty.SetValue(jsonSettingsObject, iCollectionFromObject);
            }
        }

        private object FromCloudToCollectionOfComplexTypes<T>(ICollection<T> convertedCollection, string objectPrefix, Dictionary<string, string> settingsDictionary, IEnumerable<string> enumerableKeysInSettingsDictionary, Func<string, ICollection<T>, bool> filter)
        {
            // Keeps only segments that match no item already in the collection, so the items
            // updated earlier are not added twice. The filter runs lazily while the collection
            // grows, but the segments are already distinct.
            var arrangedKeys = enumerableKeysInSettingsDictionary.Where(x => filter(x, convertedCollection));

            this.FromCloudToCollection<T>(ref settingsDictionary, arrangedKeys, objectPrefix, convertedCollection);

            return convertedCollection;
        }

        private void FromCloudToCollection<T>(ref Dictionary<string, string> settingsDictionary, IEnumerable<string> mappedKeys, string enumerablePrefix, ICollection<T> initialCollection)
        {
            foreach (var item in mappedKeys)
            {
                // T needs a public parameterless constructor; properties with no entry in the
                // dictionary keep their constructor defaults.
                var converted = (T)Activator.CreateInstance(typeof(T));
                this.FromObjectToString(converted, enumerablePrefix + item + ".", ref settingsDictionary, false);
                initialCollection.Add(converted);
            }
        }

        /// <summary>
        /// Convert <see cref="IUserSettings" /> properties to dictionary object and upload it to cloud.
        /// </summary>
        /// <returns>
        /// Task is returned.
        /// </returns>
        public async Task UpdateCloudSettingsWithLocalUserSettingsAsync()
        {
            try
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // A fresh dictionary is built on each call, so the upload is a full snapshot of
                // UserSettings rather than a set of changes.
                this.FromObjectToString(this.UserSettings, string.Empty, ref dict);

                // Upload failures are caught and logged as warnings and are not reported to the
                // caller.
                await this.CloudSettingsManager.UpdateSettings(dict);
            }
            catch (Exception ex)
            {
                Logger.Warn("Exception when uploading cloud settings", ex);
            }
        }

        /// <summary>
        /// Flattens the items of a collection property into dictionary entries. Hotkey groups, hotkey sets and language profiles are keyed
        /// by their name or main culture, other items by their index. Complex items are walked with <see cref="FromObjectToString" />.
        /// </summary>
        /// <param name="jsonSettingsObject">
        /// Object owning the collection property.
        /// </param>
        /// <param name="objectPrefix">
        /// Key prefix that accumulates the property path of the owning object.
        /// </param>
        /// <param name="settingsDictionary">
        /// Dictionary the flattened entries are added to.
        /// </param>
        /// <param name="iEnumerableProperty">
        /// The collection property.
        /// </param>
        private void FromObjectToCollection(object jsonSettingsObject, string objectPrefix, ref Dictionary<string, string> settingsDictionary, PropertyInfo iEnumerableProperty)
        {
            // The element type is read the same way as in FromCloudToCollection, so both
            // directions pick the same branch for a property.
            Type enumerableType = iEnumerableProperty.PropertyType.GetGenericArguments()[0];

            var path = objectPrefix + iEnumerableProperty.Name + ".";

            // A null collection makes the foreach throw; the caller logs it and writes nothing for
            // the property.
            var iEnumerableObject = (IEnumerable)iEnumerableProperty.GetValue(jsonSettingsObject);

            int i = 0;
            foreach (var enumerableItem in iEnumerableObject)
            {
                // Index keys are used for string, Keys and dialect items; named items replace the
                // index.
                var enumerableSubPrefix = i.ToString();
                if (enumerableType == typeof(HotkeyGroup) || (enumerableType == typeof(HotKeySet)) || enumerableType == typeof(LanguageProfile))
                {
                    if (enumerableType == typeof(LanguageProfile))
                    {
                        // Named items use their Name or MainCulture text as the segment, so two
                        // items with the same text collide on Add and the later item's entries are
                        // dropped with warnings. A null Name or MainCulture throws and stops the
                        // rest of this collection from being written.
                        enumerableSubPrefix = enumerableType.GetProperty("MainCulture")?.GetValue(enumerableItem).ToString();
                    }
                    else
                    {
                        enumerableSubPrefix = enumerableType.GetProperty("Name")?.GetValue(enumerableItem).ToString();
                    }

                    this.FromObjectToString(enumerableItem, path + enumerableSubPrefix + ".", ref settingsDictionary);
                    continue;
                }

                if ((enumerableType == typeof(string))
                    || (enumerableType == typeof(Keys))
                    || (enumerableType == typeof(CountyMunicipalityDialect)))
                {
                    if (enumerableType == typeof(CountyMunicipalityDialect))
                    {
                        this.FromObjectToString(enumerableItem, path + enumerableSubPrefix + ".", ref settingsDictionary);
                    }
                    else
                    {
                        // The trailing dot is needed because the reader finds an item segment by
                        // searching for the next dot after the collection prefix. Example: strings
                        // a and b under Words give Words.0. = a and Words.1. = b.
                        settingsDictionary.Add(path + enumerableSubPrefix + ".", enumerableItem.ToString());
                    }
                }

                // Only index-keyed items get here, so indexes count this collection's items
                // without gaps; an item of an unhandled element type still takes an index but
                // writes nothing.
                i++;
            }
        }
    }
}
