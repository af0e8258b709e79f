// Stand-in for the Xam.Plugins.Settings package: only the members CRMMobile calls.
// Values are kept in a JSON file in the device folder (Xamarin.Essentials.FileSystem.AppDataDirectory).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool Contains(string key);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        sealed class FileSettings : ISettings
        {
            readonly object gate = new object();

            static string FilePath => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "settings.json");

            /// <summary>
            /// Values live in settings.json, not in the platform's preferences as in the plugin;
            /// every call rereads the whole file, each change rewrites it, and a file holding JSON
            /// null reads as empty.
            /// </summary>
            static Dictionary<string, string> Load() => File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();

            public string GetValueOrDefault(string key, string defaultValue)
            {
                lock (gate)
                    return Load().TryGetValue(key, out var value) ? value : defaultValue;
            }

            public bool AddOrUpdateValue(string key, string value)
            {
                lock (gate)
                {
                    var values = Load();
                    if (values.TryGetValue(key, out var old) && old == value) return false;
                    values[key] = value;
                    File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                    return true;
                }
            }

            public bool Contains(string key)
            {
                lock (gate) return Load().ContainsKey(key);
            }

            public void Remove(string key)
            {
                lock (gate)
                {
                    var values = Load();
                    if (values.Remove(key))
                        File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                }
            }
        }
    }
}
