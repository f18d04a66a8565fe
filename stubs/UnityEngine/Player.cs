// What Unity's player and the phone give a host program: frames of a given length, touches, the mouse, keys,
// keyboard text, application pause, scene builders, registered assets, the data folder and the clock.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        public static DateTime StartDate { get; private set; } = DateTime.Now;

        public static bool Paused { get; private set; }

        // The server's folder: the Firebase stand-in keeps its database there between runs; none keeps it in memory.
        public static string ServerPath { get; set; }

        // The phone's Facebook account by name, then its friends' names; none cancels a login.
        public static string[] FacebookAccount { get; set; }

        // Counts the players made by Reset; a callback of an earlier one is not run.
        public static int Generation { get; private set; }

        public static bool QuitRequested { get { return Application.quitRequested; } }

        public static string ActiveScene { get { return Engine.activeScene; } }

        public static IReadOnlyList<KeyValuePair<Vector3, Vector3>> GizmoLines { get { return Gizmos.lines; } }

        public static event Action<string> UrlOpened
        {
            add { Application.urlOpened += value; }
            remove { Application.urlOpened -= value; }
        }

        // A fresh player: no objects, no scenes, the clock at startDate, the random numbers from seed.
        public static void Reset(string dataPath, int seed, DateTime startDate, SystemLanguage language = SystemLanguage.English)
        {
            Engine.Reset();
            Generation++;
            Resources.registered.Clear();
            Resources.loaded.Clear();
            Input.touchList = new Touch[0];
            Input.mouse = Vector3.zero;
            Input.EndFrame();
            Gizmos.lines.Clear();
            TouchScreenKeyboard.current = null;
            Application.quitRequested = false;
            Application.persistentDataPath = dataPath;
            Application.systemLanguage = language;
            Random.InitState(seed);
            StartDate = startDate;
            Paused = false;
        }

        public static void RegisterScene(string name, Action build) { Engine.sceneBuilders[name] = build; }

        public static void RegisterAsset(string path, Func<Object> load) { Resources.registered[path] = load; }

        // Objects made inside the returned scope are assets (prefabs): no message reaches them.
        public static IDisposable BuildingAssets()
        {
            Engine.buildingAssets++;
            return new Scope(() => Engine.buildingAssets--);
        }

        public static void Start(string firstScene)
        {
            RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            Engine.LoadSceneNow(firstScene);
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        public static void RunFrame(float seconds) { Engine.Frame(seconds); }

        // Time passes with no frame, as while the game is in the background.
        public static void Sleep(float seconds) { Engine.realtime += seconds; }

        public static void Pause(bool paused)
        {
            Paused = paused;
            Engine.SendToAll("OnApplicationPause", paused);
        }

        public static void Quit() { Engine.Shutdown(); }

        public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        public static void PressGuiButton(string label) { GUILayout.pressed = label; }

        public static bool TypeText(string text)
        {
            if (TouchScreenKeyboard.current == null) return false;
            TouchScreenKeyboard.current.text = text;
            return true;
        }

        // A touch on the object's collider: OnMouseDown (down) or OnMouseUp to its scripts, the mouse on it.
        public static void Touch(GameObject target, bool down)
        {
            var camera = Camera.main;
            Input.mouse = camera != null ? camera.WorldToScreenPoint(target.transform.position) : Vector3.zero;
            foreach (var c in target.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && target.activeInHierarchy) Engine.Send(mb, down ? "OnMouseDown" : "OnMouseUp");
            }
        }

        // The scene view's OnDrawGizmos to every live script; lines drawn are in GizmoLines.
        public static void DrawGizmos()
        {
            Gizmos.lines.Clear();
            Engine.SendToAll("OnDrawGizmos");
        }

        public static IEnumerable<GameObject> Roots() { return Engine.Roots(); }

        // Every live scene object, in the order they were made.
        public static IEnumerable<GameObject> Objects()
        {
            foreach (var go in Engine.gameObjects.ToArray())
            {
                if (!go.destroyed && !go.isAsset) yield return go;
            }
        }

        public static IEnumerable<GameObject> Children(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) yield return child.gameObject;
        }

        // Runs on the main thread at the start of the next frame (the services' callbacks).
        public static void Post(Action action) { Engine.Post(action); }

        public static void Post(Action action, int generation)
        {
            if (generation == Generation) Engine.Post(action);
        }

        private static void RunInitializers(RuntimeInitializeLoadType when)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || assembly.GetName().Name != "Assembly-CSharp") continue;
                foreach (var type in assembly.GetTypes())
                {
                    foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && attr.loadType == when) m.Invoke(null, null);
                    }
                }
            }
        }

        private sealed class Scope : IDisposable
        {
            private Action onDispose;

            public Scope(Action onDispose) { this.onDispose = onDispose; }

            public void Dispose()
            {
                onDispose?.Invoke();
                onDispose = null;
            }
        }
    }
}
