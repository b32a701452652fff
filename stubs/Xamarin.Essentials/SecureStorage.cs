// Stand-in for Xamarin.Essentials.SecureStorage: the values persist in securestorage.json in the app's data folder.
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly JsonStore Store = new JsonStore("securestorage.json");

        /// <summary>The stored value, or null when the key is not stored.</summary>
        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            return Task.FromResult(Store.TryGet(key, out string value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            Store.Set(key, new JValue(value));
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            return Store.Remove(key);
        }

        public static void RemoveAll() => Store.Clear();
    }
}
