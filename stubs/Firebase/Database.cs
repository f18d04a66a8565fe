// Stand-in for the Firebase Realtime Database (Firebase.Database), a server: one tree shared by the process,
// kept in database.json in the host's server folder (Player.ServerPath), read at first use and written after
// each change, or only in memory when there is none. Integers read back as long and empty nodes do not exist.
// Tasks complete on the thread pool, in the order they were asked; ValueChanged handlers are called on the main
// thread, with the current value when added and again whenever the value at their path changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference { get { return new DatabaseReference(string.Empty); } }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }

        public DataSnapshot Snapshot { get; private set; }
    }

    public sealed class DatabaseReference
    {
        private readonly string path;

        internal DatabaseReference(string path) { this.path = path; }

        public string Key { get { return path.Length == 0 ? null : path.Substring(path.LastIndexOf('/') + 1); } }

        public DatabaseReference Child(string pathString)
        {
            string child = pathString.Trim('/');
            return new DatabaseReference(path.Length == 0 ? child : path + "/" + child);
        }

        public Task<DataSnapshot> GetValueAsync() { return Tree.InOrder(() => Tree.Snapshot(path)); }

        public Task SetValueAsync(object value)
        {
            object normalized = Tree.Normalize(value);
            return Tree.InOrder(() => Tree.Set(path, normalized));
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            object parsed = Tree.FromJson(jsonValue);
            return Tree.InOrder(() => Tree.Set(path, parsed));
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { Tree.AddListener(path, value); }
            remove { Tree.RemoveListener(path, value); }
        }

        /// <summary>
        /// The host is fixed here; the real reference gives the URL of its own database location.
        /// </summary>
        public override string ToString() { return "https://stand-in.firebaseio.com/" + path; }
    }

    public sealed class DataSnapshot
    {
        private readonly string path;
        private readonly object data;

        internal DataSnapshot(string path, object data)
        {
            this.path = path;
            this.data = data;
        }

        public string Key { get { return path.Length == 0 ? null : path.Substring(path.LastIndexOf('/') + 1); } }

        public bool Exists { get { return data != null; } }

        public object Value { get { return Tree.Copy(data); } }

        public DataSnapshot Child(string pathString)
        {
            object node = data;
            foreach (var key in pathString.Split('/'))
            {
                node = node is Dictionary<string, object> d && d.TryGetValue(key, out object next) ? next : null;
            }
            return new DataSnapshot(path + "/" + pathString, node);
        }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (!(data is Dictionary<string, object> d)) return new DataSnapshot[0];
                // Keys are sorted as plain strings here, so 10 comes before 2; Firebase orders
                // keys that parse as 32-bit integers first, in numeric order, then the rest as
                // strings.
                return d.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k => new DataSnapshot(path + "/" + k, d[k])).ToArray();
            }
        }

        public string GetRawJsonValue() { return data == null ? null : JsonSerializer.Serialize(Tree.Copy(data)); }
    }

    internal static class Tree
    {
        private sealed class Listener
        {
            public string path;
            public EventHandler<ValueChangedEventArgs> handler;
            public string last;
        }

        private static readonly object gate = new object();
        private static Dictionary<string, object> root;
        private static string file;
        private static readonly List<Listener> listeners = new List<Listener>();
        private static Task last = Task.CompletedTask;

        internal static Task<T> InOrder<T>(Func<T> operation)
        {
            lock (listeners)
            {
                UnityEngine.Engine.ServiceCall(1);
                var next = last.ContinueWith(_ =>
                {
                    try { return operation(); }
                    finally { UnityEngine.Engine.ServiceCall(-1); }
                }, TaskScheduler.Default);
                last = next;
                return next;
            }
        }

        internal static Task InOrder(Action operation) { return InOrder(() => { operation(); return true; }); }

        private static Dictionary<string, object> Root
        {
            get
            {
                if (root == null)
                {
                    file = UnityEngine.Player.ServerPath == null ? null : Path.Combine(UnityEngine.Player.ServerPath, "database.json");
                    root = file != null && File.Exists(file) ? (Dictionary<string, object>)FromJson(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return root;
            }
        }

        internal static DataSnapshot Snapshot(string path)
        {
            lock (gate) return new DataSnapshot(path, Copy(Find(path)));
        }

        private static object Find(string path)
        {
            object node = Root;
            if (path.Length == 0) return node;
            foreach (var key in path.Split('/'))
            {
                node = node is Dictionary<string, object> d && d.TryGetValue(key, out object next) ? next : null;
                if (node == null) return null;
            }
            return node;
        }

        internal static void Set(string path, object value)
        {
            var changed = new List<Listener>();
            lock (gate)
            {
                var node = Root;
                if (path.Length == 0) root = value as Dictionary<string, object> ?? new Dictionary<string, object>();
                else
                {
                    string[] keys = path.Split('/');
                    for (int i = 0; i < keys.Length - 1; i++)
                    {
                        if (!(node.TryGetValue(keys[i], out object next) && next is Dictionary<string, object> d))
                        {
                            if (value == null) return;
                            d = new Dictionary<string, object>();
                            node[keys[i]] = d;
                        }
                        node = d;
                    }
                    if (Empty(value)) node.Remove(keys[keys.Length - 1]);
                    else node[keys[keys.Length - 1]] = value;
                }
                if (file != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, Json(root));
                }
                foreach (var l in listeners)
                {
                    string now = Json(Find(l.path));
                    if (now != l.last)
                    {
                        l.last = now;
                        changed.Add(l);
                    }
                }
            }
            foreach (var l in changed) Raise(l);
        }

        internal static void AddListener(string path, EventHandler<ValueChangedEventArgs> handler)
        {
            Listener l;
            lock (gate)
            {
                l = new Listener { path = path, handler = handler, last = Json(Find(path)) };
                listeners.Add(l);
            }
            Raise(l);
        }

        internal static void RemoveListener(string path, EventHandler<ValueChangedEventArgs> handler)
        {
            lock (gate)
            {
                int i = listeners.FindIndex(x => x.path == path && x.handler == handler);
                if (i >= 0) listeners.RemoveAt(i);
            }
        }

        private static void Raise(Listener l)
        {
            UnityEngine.Player.Post(() =>
            {
                DataSnapshot snapshot;
                lock (gate)
                {
                    if (!listeners.Contains(l)) return;
                    snapshot = new DataSnapshot(l.path, Copy(Find(l.path)));
                }
                l.handler(null, new ValueChangedEventArgs(snapshot));
            });
        }

        private static string Json(object node) { return node == null ? null : JsonSerializer.Serialize(node); }

        // The value types the database keeps: long, double, bool, string, and string-keyed dictionaries.
        internal static object Normalize(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return s;
                case bool b: return b;
                case int or long or short or byte or uint: return Convert.ToInt64(value);
                case float or double or decimal: return Convert.ToDouble(value);
                case IDictionary dict:
                    var d = new Dictionary<string, object>();
                    foreach (DictionaryEntry e in dict)
                    {
                        object v = Normalize(e.Value);
                        if (!Empty(v)) d[e.Key.ToString()] = v;
                    }
                    return d;
                case IEnumerable list:
                    var l = new Dictionary<string, object>();
                    int i = 0;
                    foreach (var item in list)
                    {
                        object v = Normalize(item);
                        if (!Empty(v)) l[i.ToString()] = v;
                        i++;
                    }
                    return l;
                default: throw new DatabaseException("Invalid value type " + value.GetType().Name);
            }
        }

        internal static object FromJson(string json) { return json == null ? null : FromElement(JsonDocument.Parse(json).RootElement); }

        private static object FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject())
                    {
                        object v = FromElement(p.Value);
                        if (!Empty(v)) d[p.Name] = v;
                    }
                    return d;
                case JsonValueKind.Array:
                    var l = new Dictionary<string, object>();
                    int i = 0;
                    foreach (var item in e.EnumerateArray())
                    {
                        object v = FromElement(item);
                        if (!Empty(v)) l[i.ToString()] = v;
                        i++;
                    }
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        private static bool Empty(object value) { return value == null || (value is Dictionary<string, object> d && d.Count == 0); }

        // Arrays are kept as objects keyed 0, 1, ...; a value read back turns such a node into a list.
        internal static object Copy(object node)
        {
            if (!(node is Dictionary<string, object> d)) return node;
            // Only keys exactly 0 to Count - 1 make a list here, so keys 0, 1 and 3 stay a
            // dictionary. Firebase turns all-integer keys into a list with nulls in the gaps when
            // more than half the slots up to the largest key are filled, giving four items with a
            // null at index 2.
            bool isList = d.Count > 0 && Enumerable.Range(0, d.Count).All(i => d.ContainsKey(i.ToString()));
            if (isList) return Enumerable.Range(0, d.Count).Select(i => Copy(d[i.ToString()])).ToList();
            return d.ToDictionary(p => p.Key, p => Copy(p.Value));
        }
    }

    public sealed class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message) { }
    }
}
