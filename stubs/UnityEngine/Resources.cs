// Stand-in for Unity's Resources, prefab assets, TextAsset, AudioClip, Sprite and AssetBundle (engine not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Reads the Resources folder: *.prefab objects, *.bytes text, *.wav clips, *.png sprites.
    /// </summary>
    public static class Resources
    {
        private static string root;
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>
        /// Resources (or src/Resources) beside the program, else src/Resources above the current
        /// directory.
        /// </summary>
        private static string Root
        {
            get
            {
                if (root != null)
                    return root;
                root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (!Directory.Exists(root))
                    root = Path.Combine(AppContext.BaseDirectory, "src", "Resources");
                for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(root) && d != null; d = d.Parent)
                    root = Path.Combine(d.FullName, "src", "Resources");
                return root;
            }
        }

        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// The first file named path.* that is (or, for a prefab, has on its root) the type; else null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir))
                return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .Select(f => As(LoadFile(f), systemTypeInstance)).FirstOrDefault(a => a != null);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            // A path naming a single file rather than a folder gives an empty array here, whereas
            // Unity returns that one asset.
            if (!Directory.Exists(dir))
                return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => As(LoadFile(f), typeof(T)) as T).Where(a => a != null).ToArray();
        }

        private static Object As(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset))
                return asset;
            GameObject go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        private static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out Object asset))
                return asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    asset = new Prefab(file).Load();
                    break;
                case ".bytes":
                    asset = new TextAsset(File.ReadAllBytes(file));
                    break;
                case ".wav":
                    asset = new AudioClip(WavLength(File.ReadAllBytes(file)));
                    break;
                case ".png":
                    // Nothing is read from the image, so this Sprite has no texture or size,
                    // unlike Unity's.
                    asset = new Sprite();
                    break;
                default:
                    return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return cache[file] = asset;
        }

        private static float WavLength(byte[] b)
        {
            int byteRate = 0;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4);
                if (id == "fmt " && p + 20 <= b.Length)
                    byteRate = BitConverter.ToInt32(b, p + 16);
                if (id == "data")
                    return byteRate > 0 ? Math.Min(size, b.Length - p - 8) / (float)byteRate : 0f;
                p += 8 + size + (size & 1);
            }
            return 0f;
        }

        /// <summary>
        /// A component class by its simple name, from the loaded assemblies.
        /// </summary>
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
                return found;
            foreach (Assembly asm in new[] { typeof(Object).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                Type[] all;
                try
                {
                    all = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types.Where(t => t != null).ToArray();
                }
                // Components are matched by simple class name and the first assembly hit wins, so
                // same-named classes in different namespaces resolve to one, whereas Unity prefabs
                // reference their scripts by asset identity.
                found = all.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (found != null)
                    break;
            }
            return types[name] = found;
        }
    }

    /// <summary>
    /// One line per object: path from the root (first line: the root's name), component names,
    /// field=value settings, tag= and active=false; # starts a comment; "quotes" keep spaces.
    /// </summary>
    internal class Prefab
    {
        private readonly string file;
        private readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
        private GameObject root;
        private int lineNo;

        internal Prefab(string file)
        {
            this.file = file;
        }

        internal GameObject Load()
        {
            List<(int, GameObject, List<Component>, List<string>)> lines = new List<(int, GameObject, List<Component>, List<string>)>();
            EngineHost.loadingAsset++;
            try
            {
                foreach (string text in File.ReadAllLines(file))
                {
                    lineNo++;
                    List<string> tokens = Tokens(text);
                    if (tokens.Count == 0)
                        continue;
                    string path = tokens[0];
                    GameObject go;
                    if (root == null)
                        go = root = new GameObject(path);
                    else
                    {
                        int slash = path.LastIndexOf('/');
                        GameObject parent = slash < 0 ? root : Get(path.Substring(0, slash)) ?? throw Error("no parent for " + path);
                        go = new GameObject(path.Substring(slash + 1));
                        go.transform.SetParent(parent.transform, false);
                        objects[path] = go;
                    }
                    List<Component> comps = new List<Component>();
                    foreach (string token in tokens.Skip(1).Where(t => !t.Contains('=')))
                    {
                        Type type = Resources.FindType(token) ?? throw Error("unknown component " + token);
                        comps.Add(type == typeof(Transform) ? go.transform : go.AddComponent(type));
                    }
                    comps.Add(go.transform);
                    lines.Add((lineNo, go, comps, tokens.Skip(1).Where(t => t.Contains('=')).ToList()));
                }
                foreach ((int no, GameObject go, List<Component> comps, List<string> settings) in lines)
                {
                    lineNo = no;
                    foreach (string setting in settings)
                        Apply(go, comps, setting);
                }
            }
            finally
            {
                EngineHost.loadingAsset--;
            }
            return root;
        }

        private Exception Error(string message) => new InvalidDataException(file + ":" + lineNo + ": " + message);

        private static List<string> Tokens(string line)
        {
            List<string> list = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            bool any = false;
            foreach (char ch in line)
            {
                if (ch == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (!quoted && char.IsWhiteSpace(ch))
                {
                    if (any)
                    {
                        list.Add(sb.ToString());
                        sb.Clear();
                        any = false;
                    }
                }
                else if (!quoted && ch == '#' && !any)
                    break;
                else
                {
                    sb.Append(ch);
                    any = true;
                }
            }
            if (any)
                list.Add(sb.ToString());
            return list;
        }

        private GameObject Get(string path)
        {
            if (objects.TryGetValue(path, out GameObject go))
                return go;
            if (path == "" || path == "." || path == root.name)
                return root;
            return null;
        }

        /// <summary>
        /// Sets the first component of the line (the Transform last) that has the public field or
        /// settable property.
        /// </summary>
        private void Apply(GameObject go, List<Component> comps, string setting)
        {
            int eq = setting.IndexOf('=');
            string key = setting.Substring(0, eq);
            string value = setting.Substring(eq + 1);
            try
            {
                if (key == "tag")
                {
                    go.tag = value;
                    return;
                }
                if (key == "active")
                {
                    go.active = bool.Parse(value);
                    return;
                }
                foreach (Component c in comps)
                {
                    // Only public fields are looked up, so private [SerializeField] fields cannot
                    // be set from a line, though Unity prefabs store them; settable public
                    // properties are set too, which Unity's serialized prefab data never does.
                    FieldInfo f = c.GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance);
                    if (f != null)
                    {
                        f.SetValue(c, Value(value, f.FieldType));
                        return;
                    }
                    PropertyInfo p = c.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(c, Value(value, p.PropertyType));
                        return;
                    }
                }
            }
            catch (Exception e) when (!(e is InvalidDataException))
            {
                throw Error(setting + ": " + e.Message);
            }
            throw Error("no component has " + key);
        }

        private object Value(string s, Type t)
        {
            if (t == typeof(string))
                return s;
            if (t.IsEnum)
                return Enum.Parse(t, s);
            if (t == typeof(bool))
                return bool.Parse(s);
            if (t.IsPrimitive)
                return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] f = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return t == typeof(Vector2) ? new Vector2(f[0], f[1])
                    : t == typeof(Vector3) ? new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f)
                    : (object)new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                string[] parts = s.Length == 0 ? new string[0] : s.Split(et.IsValueType && !et.IsPrimitive && !et.IsEnum ? ';' : ',');
                Array array = Array.CreateInstance(et, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                    array.SetValue(Value(parts[i].Trim(), et), i);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                GameObject go = Get(s);
                object o = go == null ? Resources.Load(s, t) : t == typeof(GameObject) ? go : (object)go.GetComponent(t);
                return o ?? throw Error("no " + t.Name + " at " + s);
            }
            throw Error("cannot set a " + t.Name);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(float length)
        {
            this.length = length;
        }

        /// <summary>
        /// Seconds, from the WAV header.
        /// </summary>
        public float length { get; }
    }

    public sealed class Sprite : Object
    {
    }

    /// <summary>
    /// No bundles here: nothing is found in one.
    /// </summary>
    public class AssetBundle : Object
    {
        /// <summary>
        /// The name is ignored and null comes back every time, whereas Unity returns the named
        /// asset from the bundle.
        /// </summary>
        public Object LoadAsset(string name) => null;
    }
}
