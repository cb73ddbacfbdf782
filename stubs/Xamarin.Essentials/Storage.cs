// Stand-in for Xamarin.Essentials Preferences and SecureStorage: written from this app's callers
// (Helpers/Settings.cs, Helpers/AppProperties.cs, ViewModels/*).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        public static string Get(string key, string defaultValue) => Store.Read(Store.PreferencesSection, key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Store.Read(Store.PreferencesSection, key, defaultValue);

        public static int Get(string key, int defaultValue) => Store.Read(Store.PreferencesSection, key, defaultValue);

        /// <summary>A null value removes the key.</summary>
        public static void Set(string key, string value) => Store.Write(Store.PreferencesSection, key, value == null ? null : new JValue(value));

        public static void Set(string key, bool value) => Store.Write(Store.PreferencesSection, key, new JValue(value));

        public static void Set(string key, int value) => Store.Write(Store.PreferencesSection, key, new JValue(value));
    }

    /// <summary>
    /// Kept beside the preferences, in plain text: this stands in for the phone's keystore, which
    /// the stand-in does not have.
    /// </summary>
    public static class SecureStorage
    {
        static int _pending;

        /// <summary>Reads in flight: the phone stand-in counts them as work that comes back to its main thread.</summary>
        public static int Pending => Volatile.Read(ref _pending);

        // As on the phone, the keystore is read off the calling thread.
        public static Task<string> GetAsync(string key)
        {
            Interlocked.Increment(ref _pending);
            return Task.Run(() =>
            {
                try { return Store.Read<string>(Store.SecureSection, key, null); }
                finally { Interlocked.Decrement(ref _pending); }
            });
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            Store.Write(Store.SecureSection, key, new JValue(value));
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Store.Write(Store.SecureSection, key, null);
    }

    /// <summary>
    /// One JSON file, essentials.json, holding both stores. It lives in the user's data folder
    /// (LocalApplicationData/miCitaPrevia), or in the folder named by MICITAPREVIA_DATA.
    /// </summary>
    static class Store
    {
        internal const string PreferencesSection = "preferences";
        internal const string SecureSection = "secureStorage";

        static readonly object Sync = new object();

        static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("MICITAPREVIA_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "miCitaPrevia");
                return Path.Combine(folder, "essentials.json");
            }
        }

        internal static T Read<T>(string section, string key, T defaultValue)
        {
            lock (Sync)
            {
                JToken value = Load()[section]?[key];
                return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
            }
        }

        /// <summary>Stores the value, or removes the key when it is null; tells whether the key was there.</summary>
        internal static bool Write(string section, string key, JToken value)
        {
            lock (Sync)
            {
                JObject root = Load();
                if (!(root[section] is JObject store))
                    root[section] = store = new JObject();
                bool existed = store.ContainsKey(key);
                if (value == null)
                    store.Remove(key);
                else
                    store[key] = value;

                string path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, root.ToString());
                return existed;
            }
        }

        static JObject Load()
        {
            string path = FilePath;
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }
    }
}
