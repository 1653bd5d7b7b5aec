// Stand-in for Unity's PlayerPrefs (a file in persistentDataPath), Resources (data files from the
// build output's Resources folder, prefabs and assets the host registers, blank placeholders for
// missing art) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string storePath;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Store Prefs
        {
            get
            {
                if (store == null || storePath != FilePath)
                {
                    storePath = FilePath;
                    store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) : new Store();
                }
                return store;
            }
        }
        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set<T>(Dictionary<string, T> d, string key, T value) { d[key] = value; Save(); }
        static T Get<T>(Dictionary<string, T> d, string key, T fallback) { return d.TryGetValue(key, out var v) ? v : fallback; }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
        public static void SetInt(string key, int value) { Set(Prefs.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Prefs.floats, key, value); }
        public static void SetString(string key, string value) { Set(Prefs.strings, key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(Prefs.ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(Prefs.floats, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(Prefs.strings, key, defaultValue); }
        /// <summary>
        /// Ints, floats and strings live in separate tables, so one key can hold a value of each
        /// type at the same time here, whereas in Unity a key holds one value and setting another
        /// type replaces it.
        /// </summary>
        public static bool HasKey(string key) { return Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key); }
        public static void DeleteAll() { store = new Store(); Save(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { "", ".txt", ".json", ".bytes", ".xml", ".csv" };

        // The host's side: a prefab is built once, on first load, as an asset (no messages, not in the scene).
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; assets.Remove(path); }
        public static void Register(string path, Object asset) { assets[path] = asset; }
        internal static void Clear() { prefabBuilders.Clear(); assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var found) && type.IsInstanceOfType(found)) return found;
            if (prefabBuilders.TryGetValue(path, out var build) && type.IsAssignableFrom(typeof(GameObject)))
            {
                Engine.buildingAsset++;
                try { found = build(); } finally { Engine.buildingAsset--; }
                return assets[path] = found;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = textExtensions.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (assets.TryGetValue(path + "|" + type.Name, out var cached)) return cached;
            // Missing art gets a blank asset, cached under the path and type name so repeated
            // loads return the same object, whereas Unity's Resources.Load returns null for a path
            // with no asset.
            Object blank = null;
            if (type == typeof(Sprite)) blank = new Sprite();
            else if (type == typeof(Texture2D) || type == typeof(Texture)) blank = new Texture2D(1, 1);
            else if (type == typeof(AudioClip)) blank = new AudioClip(path, 1f);
            else if (type == typeof(Material)) blank = new Material((Shader)null);
            else if (type == typeof(RuntimeAnimatorController)) blank = new RuntimeAnimatorController();
            if (blank == null) return null;
            blank.name = Path.GetFileName(path);
            return assets[path + "|" + type.Name] = blank;
        }
    }
}
