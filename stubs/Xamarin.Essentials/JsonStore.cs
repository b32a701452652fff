// Stand-in for Xamarin.Essentials: the platform key/value storage behind Preferences and SecureStorage,
// kept as one JSON object in a file of the app's data folder, read at each access and written at each change.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    internal sealed class JsonStore
    {
        private readonly string fileName;
        private readonly object gate = new object();

        public JsonStore(string fileName)
        {
            this.fileName = fileName;
        }

        private string FilePath => Path.Combine(DataFolder.Get(), fileName);

        private JObject Load(string path)
        {
            if (!File.Exists(path))
                return new JObject();
            var text = File.ReadAllText(path);
            if (string.IsNullOrWhiteSpace(text))
                return new JObject();
            return JObject.Parse(text);
        }

        private static void Save(string path, JObject data)
        {
            var tmp = path + ".tmp";
            // Values land in the file as readable JSON text, whereas the platform stores behind
            // Xamarin.Essentials' SecureStorage encrypt them (Keychain on iOS, Android Keystore).
            File.WriteAllText(tmp, data.ToString(Formatting.Indented));
            if (File.Exists(path))
                File.Replace(tmp, path, null);
            else
                File.Move(tmp, path);
        }

        public bool TryGet<T>(string key, out T value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                var token = Load(FilePath)[key];
                value = default(T);
                if (token == null || token.Type == JTokenType.Null)
                    return false;
                try
                {
                    value = token.ToObject<T>();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool ContainsKey(string key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
                return Load(FilePath).ContainsKey(key);
        }

        public void Set(string key, JToken value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                var path = FilePath;
                var data = Load(path);
                data[key] = value;
                Save(path, data);
            }
        }

        public bool Remove(string key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                var path = FilePath;
                var data = Load(path);
                var removed = data.Remove(key);
                if (removed)
                    Save(path, data);
                return removed;
            }
        }

        public void Clear()
        {
            lock (gate)
                Save(FilePath, new JObject());
        }
    }
}
