using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixrarel.Windows.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixrarel.Windows.Settings
{
    /// <summary>
    /// Settings kept in one JSON file: {"Version": "...", "Values": {"Key": value, ...}}. Each save
    /// first copies the previous file to "file.bak"; a file that cannot be read is replaced by its
    /// .bak copy, and failing that the store starts empty, so every value reads its default.
    /// </summary>
    public class FileSettingsStore : ISettingsStore
    {
        private static readonly ILogger logger = Logger.Logger.Current.Get(typeof(FileSettingsStore));

        private readonly object locker = new object();
        private readonly string filePath;
        private readonly Version version;
        private readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new TextFormConverter() } });
        private readonly Dictionary<string, JToken> storedValues;
        private readonly Dictionary<string, object> liveValues = new Dictionary<string, object>();
        private bool isDirty;

        public FileSettingsStore(string filePath, Version version)
        {
            this.filePath = filePath;
            this.version = version;
            storedValues = Load(filePath) ?? Load(filePath + ".bak") ?? new Dictionary<string, JToken>();
        }

        public bool IsDisposed { get; private set; }

        private static Dictionary<string, JToken> Load(string path)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                var values = JObject.Parse(File.ReadAllText(path))["Values"] as JObject;
                return values?.Properties().ToDictionary(p => p.Name, p => p.Value);
            }
            catch (Exception ex)
            {
                logger.Warn($"Settings file {path} cannot be read", ex);
                return null;
            }
        }

        public bool TryGetValue(string key, Type type, out object value)
        {
            lock (locker)
            {
                if (liveValues.TryGetValue(key, out value))
                    return true;
                JToken token;
                if (!storedValues.TryGetValue(key, out token))
                    return false;
                try
                {
                    value = token.ToObject(type, serializer);
                }
                catch (Exception ex)
                {
                    logger.Warn($"Setting {key} cannot be read as {type}", ex);
                    return false;
                }
                // Kept, so that changes made inside the returned object are saved too.
                liveValues[key] = value;
                return true;
            }
        }

        public void SetValue(string key, object value)
        {
            lock (locker)
            {
                liveValues[key] = value;
                isDirty = true;
            }
        }

        public void SaveNow()
        {
            lock (locker)
            {
                if (IsDisposed)
                    return;
                var values = new JObject();
                foreach (var pair in storedValues)
                    values[pair.Key] = pair.Value;
                foreach (var pair in liveValues)
                    values[pair.Key] = pair.Value == null ? JValue.CreateNull() : JToken.FromObject(pair.Value, serializer);
                var file = new JObject { ["Version"] = version?.ToString(), ["Values"] = values };

                var directory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                if (File.Exists(filePath))
                    File.Copy(filePath, filePath + ".bak", true);
                File.WriteAllText(filePath, file.ToString(Formatting.Indented));
                isDirty = false;
            }
        }

        public void Dispose()
        {
            lock (locker)
            {
                if (IsDisposed)
                    return;
                // Values read are saved too: lists and objects may have been changed in place.
                if (isDirty || liveValues.Count > 0)
                    SaveNow();
                IsDisposed = true;
            }
        }
    }

    /// <summary>
    /// Writes a class that is made from its own text (a public constructor taking a string, and
    /// ToString giving that text, like a typeface description) as that text.
    /// </summary>
    internal class TextFormConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType.IsClass && objectType != typeof(string)
                && objectType.GetConstructor(new[] { typeof(string) }) != null
                && objectType.GetMethod("ToString", Type.EmptyTypes).DeclaringType == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : Activator.CreateInstance(objectType, (string)reader.Value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }
    }
}
