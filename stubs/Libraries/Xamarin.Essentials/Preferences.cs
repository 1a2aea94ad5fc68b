// Stand-in for Xamarin.Essentials: Preferences, kept in a JSON file in the app's data folder (Phone.DataDirectory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only string, bool, int, long and double values can be kept here, and there are no sharedName
    /// overloads, whereas Xamarin.Essentials also stores float and DateTime values and can use
    /// named preference files.
    /// </summary>
    public static class Preferences
    {
        static readonly object Gate = new object();

        static string FilePath => Path.Combine(Phone.DataDirectory, "preferences.json");

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, s => s);

        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);

        public static int Get(string key, int defaultValue) => Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));

        public static long Get(string key, long defaultValue) => Read(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));

        public static double Get(string key, double defaultValue) => Read(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, long value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static bool ContainsKey(string key)
        {
            lock (Gate)
                return Load().ContainsKey(key);
        }

        public static void Remove(string key)
        {
            lock (Gate)
            {
                var values = Load();
                if (values.Remove(key))
                    Save(values);
            }
        }

        public static void Clear()
        {
            lock (Gate)
                Save(new Dictionary<string, string>());
        }

        static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (Gate)
                return Load().TryGetValue(key, out var text) && text != null ? parse(text) : defaultValue;
        }

        static void Write(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Save(values);
            }
        }

        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }
}
