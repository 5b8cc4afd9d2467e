// Stand-in for Plugin.SecureStorage: the keys live in one plain JSON file in the device data folder
// (the Personal folder, as on Android), read again on every call so it can be edited by hand.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.SecureStorage
{
    public interface ISecureStorage
    {
        string GetValue(string key, string defaultValue = null);
        bool SetValue(string key, string value);
        bool DeleteKey(string key);
        bool HasKey(string key);
    }

    public static class CrossSecureStorage
    {
        public static ISecureStorage Current { get; } = new FileSecureStorage();
    }

    public class FileSecureStorage : ISecureStorage
    {
        private static string Path => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "securestorage.json");

        public string GetValue(string key, string defaultValue = null) =>
            Read().TryGetValue(key, out var value) ? value : defaultValue;

        public bool SetValue(string key, string value) => Change(values => values[key] = value);

        public bool DeleteKey(string key) => Change(values => values.Remove(key));

        public bool HasKey(string key) => Read().ContainsKey(key);

        private bool Change(Action<Dictionary<string, string>> change)
        {
            lock (this)
            {
                var values = Read();
                change(values);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                // Values are written unencrypted; the plugin keeps them in the platform keychain
                // or keystore.
                File.WriteAllText(Path, JsonConvert.SerializeObject(values, Formatting.Indented));
                return true;
            }
        }

        private Dictionary<string, string> Read()
        {
            lock (this)
                return File.Exists(Path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
        }
    }
}
