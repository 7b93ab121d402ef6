// Stand-in for UnityEngine (Unity engine): Resources, TextAssets from the shipped Resources folder plus objects registered at run time.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<Object> registeredObjects = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        // Stand-in only: makes obj loadable at path (a prefab or asset a test or the host made); it wins over a file.
        public static void Register(string path, Object obj)
        {
            registered[Normalize(path)] = obj;
            registeredObjects.Add(obj);
        }

        internal static bool IsRegistered(Object obj) => registeredObjects.Contains(obj);

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            if (registered.TryGetValue(path, out Object obj) && Object.Alive(obj))
            {
                Object match = Match(obj, systemTypeInstance);
                if (match != null)
                {
                    return match;
                }
            }
            string file = FindFile(path);
            return file == null ? null : Match(LoadFile(file, path), systemTypeInstance);
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            SortedDictionary<string, Object> found = new SortedDictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (!file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                    {
                        string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                        rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                        found[rel] = LoadFile(file, rel);
                    }
                }
            }
            else if (FindFile(path) is string single)
            {
                found[path] = LoadFile(single, path);
            }
            foreach (KeyValuePair<string, Object> kv in registered)
            {
                if (Object.Alive(kv.Value) && (path.Length == 0 || kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase)
                    || kv.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)))
                {
                    found[kv.Key] = kv.Value;
                }
            }
            List<Object> result = new List<Object>();
            foreach (Object o in found.Values)
            {
                Object match = Match(o, systemTypeInstance);
                if (match != null)
                {
                    result.Add(match);
                }
            }
            return result.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o);

        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.FindObjects(type, true, false);

        static Object Match(Object o, Type type)
        {
            if (type.IsInstanceOfType(o))
            {
                return o;
            }
            return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        static string FindFile(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(path);
            string[] candidates = Directory.GetFiles(dir);
            Array.Sort(candidates, StringComparer.Ordinal);
            return Array.Find(candidates, f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
                && Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        static TextAsset LoadFile(string file, string path)
        {
            if (!files.TryGetValue(path, out TextAsset asset) || !Object.Alive(asset))
            {
                // Every file becomes a TextAsset of its raw bytes, whatever its extension; Unity
                // imports images, audio and models as their own asset types and makes TextAssets
                // only from text and .bytes files.
                asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                files[path] = asset;
            }
            return asset;
        }

        internal static void Reset()
        {
            registered.Clear();
            registeredObjects.Clear();
            files.Clear();
        }
    }
}
