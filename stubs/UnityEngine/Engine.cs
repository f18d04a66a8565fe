// Stand-in for the Unity player loop: life-cycle messages called by reflection, coroutines, Instantiate's
// clone of a hierarchy, Destroy at the end of the frame and scene loads. Driven by the host through Player.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static int buildingAssets;
        internal static int suspend;
        internal static float deltaTime, time, realtime;
        internal static int frameCount;
        private static int phase;
        internal static string pendingScene;
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string activeScene = string.Empty;

        internal static bool Live(GameObject go) { return !go.isAsset && suspend == 0 && !go.destroyed; }

        internal static void Reset()
        {
            gameObjects.Clear(); components.Clear(); behaviours.Clear(); scriptables.Clear();
            coroutines.Clear(); pendingDestroys.Clear(); sceneBuilders.Clear();
            while (posted.TryDequeue(out _)) { }
            buildingAssets = 0; suspend = 0; deltaTime = 0; time = 0; realtime = 0; frameCount = 0;
            pendingScene = null; activeScene = string.Empty;
        }

        internal static void Post(Action action) { posted.Enqueue(action); }

        // Service calls whose answer is not posted yet: a frame waits for them, as over a fast network.
        private static int serviceCalls;

        internal static void ServiceCall(int change) { Interlocked.Add(ref serviceCalls, change); }

        #region Messages

        internal static object Send(object target, string message, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), message, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static MethodInfo Find(Type type, string message, int argCount)
        {
            string key = type.FullName + ":" + message + ":" + argCount;
            lock (methods)
            {
                if (methods.TryGetValue(key, out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (m.Name == message && m.GetParameters().Length == argCount && !m.IsAbstract)
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null) break;
                }
                methods[key] = found;
                return found;
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled) return;
            mb.onEnableCalled = true;
            Send(mb, "OnEnable");
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void Load(ScriptableObject asset)
        {
            Send(asset, "Awake");
            Send(asset, "OnEnable");
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy || !Live(go)) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (!go.activeInHierarchy) return;
                Awake(mb);
                if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Enable(mb);
            }
            foreach (var child in go.transform.children.ToArray()) ActivateTree(child.owner);
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Disable(mb);
                StopCoroutines(mb);
            }
            foreach (var child in go.transform.children.ToArray()) DeactivateTree(child.owner);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!Live(go) || wasActive == go.activeInHierarchy) return;
            if (go.activeInHierarchy) ActivateTree(go);
            else DeactivateTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !Live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (mb.enabled)
            {
                Awake(mb);
                Enable(mb);
            }
            else Disable(mb);
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.destroyed && Live(mb.gameObject) && mb.gameObject.activeInHierarchy) Send(mb, message, args);
            }
        }

        #endregion

        #region Components

        private static Component Create(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                // A class that declares only a constructor with parameters still gets made, as Unity does: the
                // nearest parameterless constructor of its bases runs.
                var component = RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type.BaseType; t != null; t = t.BaseType)
                {
                    var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (ctor == null) continue;
                    ctor.Invoke(component, null);
                    break;
                }
                return (Component)component;
            }
        }

        private static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
                }
            }
            Component c = Create(type);
            Attach(go, c);
            if (c is MonoBehaviour mb && Live(go) && go.activeInHierarchy)
            {
                Awake(mb);
                if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Enable(mb);
            }
            return c;
        }

        #endregion

        #region Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            suspend++;
            GameObject clone;
            try
            {
                clone = CloneTree(root, map, null);
                foreach (var pair in map)
                {
                    if (pair.Key is Component src && !(src is Transform)) CopySerialized(src, pair.Value, map);
                }
                clone.name = root.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
            }
            finally
            {
                suspend--;
            }
            ActivateTree(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            int assets = buildingAssets;
            buildingAssets = 0;
            var go = new GameObject(src.name);
            buildingAssets = assets;
            go.active = src.active;
            go.hideFlags = src.hideFlags;
            // Of the transform, only the local position is copied, unlike Unity, whose clone also
            // takes the rotation and scale.
            go.transform.localPosition = src.transform.localPosition;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = Create(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).SetEnabledSilently(b.enabled);
                Attach(go, nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children) CloneTree(child.owner, map, go.transform);
            return go;
        }

        // Copies the fields Unity serializes (public, or [SerializeField]); lists, arrays and [Serializable]
        // classes by value, references to objects of the cloned hierarchy pointed at their clones.
        internal static void CopySerialized(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return SerializableType(f.FieldType);
        }

        private static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            if (t.Namespace == "UnityEngine") return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            return t.Namespace == null || !t.Namespace.StartsWith("System") ? t.IsDefined(typeof(SerializableAttribute), false) : false;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (depth > 8) return null;
            object result = t.IsValueType ? value : Activator.CreateInstance(t, true);
            CopySerialized(value, result, map, depth + 1);
            return result;
        }

        #endregion

        #region Destroy

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            // Destroyed before its first frame, a script gets no Start.
            if (delay <= 0) obj.destroyPending = true;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && Live(go)) DeactivateTree(go);
                DestroyTree(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Unity logs an error when a Transform is destroyed; here the call is skipped
                // without a word.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopCoroutines(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Send(obj, "OnDisable");
                    Send(obj, "OnDestroy");
                }
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.owner);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    StopCoroutines(mb);
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        private static void ProcessDestroys()
        {
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                var pair = pendingDestroys[i];
                if (pair.Value > time + 0.0001f) continue;
                pendingDestroys.RemoveAt(i--);
                DestroyNow(pair.Key);
            }
        }

        private static void Compact()
        {
            gameObjects.RemoveAll(x => x.destroyed);
            components.RemoveAll(x => x.destroyed);
            behaviours.RemoveAll(x => x.destroyed);
            scriptables.RemoveAll(x => x.destroyed);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            // A routine that ended before its first yield leaves no coroutine behind.
            return c.done ? null : c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines)
            {
                if (c.owner == (object)owner) c.stopped = true;
            }
        }

        private static void Step(Coroutine c)
        {
            c.stepFrame = frameCount;
            c.stepPhase = phase;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            // Any yielded value other than the four handled below, such as a
            // CustomYieldInstruction, a WaitUntil or a bare IEnumerator, resumes on the next
            // frame; Unity keeps waiting on those until they finish.
            object wait = c.routine.Current;
            c.until = 0;
            c.nested = null;
            if (wait is WaitForSeconds ws) { c.kind = 1; c.until = time + ws.seconds; }
            else if (wait is WaitForSecondsRealtime wr) { c.kind = 2; c.until = realtime + wr.seconds; }
            else if (wait is WaitForEndOfFrame) c.kind = 3;
            else if (wait is Coroutine nested) { c.kind = 4; c.nested = nested; }
            else c.kind = 0;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            phase++;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.stopped || c.owner.destroyed) continue;
                bool ready;
                if (endOfFrame) ready = c.kind == 3 && c.stepPhase != phase;
                else if (c.stepFrame == frameCount) ready = false;
                else
                {
                    switch (c.kind)
                    {
                        case 1: ready = time >= c.until - 0.00001f; break;
                        case 2: ready = realtime >= c.until - 0.00001f; break;
                        case 3: ready = false; break;
                        case 4: ready = c.nested.done || c.nested.stopped; break;
                        default: ready = true; break;
                    }
                }
                if (ready) Step(c);
            }
            coroutines.RemoveAll(x => x.done || x.stopped || x.owner.destroyed);
        }

        #endregion

        #region Frames and scenes

        /// <summary>
        /// Each frame sends Start, Update and OnGUI but no FixedUpdate or LateUpdate, both of which
        /// Unity's loop also calls.
        /// </summary>
        internal static void Frame(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += dt;
            realtime += dt;
            SpinWait.SpinUntil(() => Volatile.Read(ref serviceCalls) == 0, 5000);
            while (posted.TryDequeue(out Action action))
            {
                try { action(); } catch (Exception e) { Debug.LogException(e); }
            }
            var snapshot = behaviours.ToArray();
            foreach (var mb in snapshot)
            {
                if (mb.started || !Runnable(mb) || mb.destroyPending || mb.gameObject.destroyPending) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            foreach (var mb in snapshot)
            {
                if (!mb.started || !Runnable(mb)) continue;
                if (!mb.updateLooked)
                {
                    mb.updateLooked = true;
                    var m = Find(mb.GetType(), "Update", 0);
                    if (m != null) mb.updateCall = (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
                }
                if (mb.updateCall == null) continue;
                try { mb.updateCall(); } catch (Exception e) { Debug.LogException(e); }
            }
            StepCoroutines(false);
            foreach (var mb in snapshot)
            {
                // OnGUI is sent once a frame here; Unity calls it several times a frame, once for
                // each GUI event.
                if (mb.started && Runnable(mb) && Find(mb.GetType(), "OnGUI", 0) != null) Send(mb, "OnGUI");
            }
            StepCoroutines(true);
            ProcessDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
            Input.EndFrame();
            Compact();
        }

        private static bool Runnable(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && Live(mb.gameObject) && mb.gameObject.activeInHierarchy;
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (!go.destroyed && !go.isAsset && go.transform.parentTransform == null) yield return go;
            }
        }

        internal static void LoadSceneNow(string scene)
        {
            if (!sceneBuilders.TryGetValue(scene, out Action build))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in Roots())
            {
                if (!root.keepOnLoad) DestroyNow(root);
            }
            activeScene = scene;
            suspend++;
            try { build(); }
            finally { suspend--; }
            foreach (var root in Roots()) ActivateTree(root);
            SceneManagement.SceneManager.Loaded(scene);
        }

        internal static void Shutdown()
        {
            foreach (var root in Roots()) DestroyNow(root);
            foreach (var so in scriptables.ToArray()) DestroyNow(so);
            foreach (var go in gameObjects.ToArray()) go.destroyed = true;
            foreach (var c in components.ToArray()) c.destroyed = true;
        }

        #endregion
    }
}
