// Stand-in for Xamarin.Essentials.Preferences: the values persist in preferences.json in the app's data folder.
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly JsonStore Store = new JsonStore("preferences.json");

        public static bool ContainsKey(string key) => Store.ContainsKey(key);

        public static void Remove(string key) => Store.Remove(key);

        public static void Clear() => Store.Clear();

        public static string Get(string key, string defaultValue) =>
            Store.TryGet(key, out string value) ? value : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            Store.TryGet(key, out bool value) ? value : defaultValue;

        public static void Set(string key, string value)
        {
            // A null string removes the key, as on the phone.
            if (value == null)
                Store.Remove(key);
            else
                Store.Set(key, new JValue(value));
        }

        public static void Set(string key, bool value) => Store.Set(key, new JValue(value));
    }
}
