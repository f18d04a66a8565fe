using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does Unity's part for the game: registers the scenes, starts the first one, runs the frames and turns the
    /// typed commands into input.
    /// </summary>
    public sealed class Host
    {
        public const float FrameSeconds = 1f / 30f;

        private readonly string dataPath;
        private readonly int seed;
        private readonly DateTime startDate;
        private readonly TextWriter output;
        private readonly string serverPath;
        private readonly string[] facebook;

        public Host(string dataPath, int seed, DateTime startDate, TextWriter output, string serverPath = null, string[] facebook = null)
        {
            this.dataPath = dataPath;
            this.seed = seed;
            this.startDate = startDate;
            this.output = TextWriter.Synchronized(output);
            this.serverPath = serverPath;
            this.facebook = facebook;
        }

        public bool Ended { get; private set; }

        public void Start(SystemLanguage language = SystemLanguage.English)
        {
            Directory.CreateDirectory(dataPath);
            Player.Reset(dataPath, seed, startDate, language);
            Player.ServerPath = serverPath;
            Player.FacebookAccount = facebook;
            Art.Reset();
            Application.logMessageReceived += OnLog;
            Player.UrlOpened += OnUrl;
            Scenes.Register();
            Player.Start("EmptySplash");
        }

        public void Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "": break;
                case "tap": Tap(argument); break;
                case "swipe": Swipe(argument == "left"); break;
                case "key": Key(argument); break;
                case "type": Type(argument); break;
                case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                case "pause": Pause(true); break;
                case "resume": Pause(false); break;
                case "show": output.Write(Show()); break;
                case "quit": Quit(); break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }

        public void Wait(float seconds)
        {
            if (Player.Paused)
            {
                Player.Sleep(seconds);
                return;
            }
            float frame = seconds > 60 ? 0.5f : FrameSeconds;
            float done = 0;
            while (done < seconds - 0.0001f && !Ended)
            {
                float dt = Math.Min(frame, seconds - done);
                Step(dt);
                done += dt;
            }
        }

        private void Step(float seconds)
        {
            if (Ended) return;
            Player.RunFrame(seconds);
            if (Player.QuitRequested) Quit();
        }

        public void Tap(string name)
        {
            GameObject target = Find(name);
            if (target == null)
            {
                output.WriteLine("tap: no active object " + name + " with an enabled collider");
                return;
            }
            Player.Touch(target, true);
            Step(FrameSeconds);
            if (target != null && target.activeInHierarchy) Player.Touch(target, false);
            Step(FrameSeconds);
        }

        // A fast horizontal touch over a few frames, then half a second for the rooms to settle.
        public void Swipe(bool left)
        {
            var position = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var delta = new Vector2(left ? -120 : 120, 0);
            Player.SetTouches(new Touch { position = position, phase = TouchPhase.Began });
            Step(FrameSeconds);
            for (int i = 0; i < 4; i++)
            {
                position += delta;
                Player.SetTouches(new Touch { position = position, deltaPosition = delta, phase = TouchPhase.Moved });
                Step(FrameSeconds);
            }
            Player.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
            Step(FrameSeconds);
            Player.SetTouches();
            Wait(0.5f);
        }

        public void Key(string key)
        {
            Player.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
            Step(FrameSeconds);
        }

        public void Type(string text)
        {
            if (!Player.TypeText(text)) output.WriteLine("type: no keyboard is open");
            Step(FrameSeconds);
        }

        public void Pause(bool paused)
        {
            Player.Pause(paused);
            if (!paused) Step(FrameSeconds);
        }

        public void Quit()
        {
            if (Ended) return;
            Ended = true;
            Player.Quit();
            Application.logMessageReceived -= OnLog;
            Player.UrlOpened -= OnUrl;
        }

        /// <summary>
        /// Every active object that shows a sprite or a text, by path.
        /// </summary>
        public string Show()
        {
            var text = new StringBuilder();
            foreach (var root in Player.Roots()) Show(root, root.name, text);
            return text.ToString();
        }

        private static void Show(GameObject go, string path, StringBuilder text)
        {
            if (!go.activeInHierarchy || (go.hideFlags & HideFlags.HideInHierarchy) != 0) return;
            var spriteText = go.GetComponent<SpriteText>();
            var sprite = go.GetComponent<SpriteRenderer>();
            var shown = new List<string>();
            if (sprite != null && sprite.enabled && sprite.sprite != null) shown.Add(sprite.sprite.name);
            if (spriteText != null && spriteText.enabled) shown.Add("\"" + spriteText.text + "\"");
            if (shown.Count > 0) text.AppendLine(path + ": " + string.Join(" ", shown));
            foreach (var child in Player.Children(go)) Show(child, path + "/" + child.name, text);
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>
        /// The active object named so (or by a path tail) with an enabled collider; the newest when several.
        /// </summary>
        public GameObject Find(string name)
        {
            return Player.Objects().LastOrDefault(go =>
            {
                if (!go.activeInHierarchy) return false;
                var collider = go.GetComponent<BoxCollider2D>();
                if (collider == null || !collider.enabled) return false;
                string path = PathOf(go);
                string plain = path.Replace("(Clone)", string.Empty);
                return path == name || path.EndsWith("/" + name) || plain == name || plain.EndsWith("/" + name);
            });
        }

        private void OnLog(string message, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Log: output.WriteLine(message); break;
                case LogType.Warning: output.WriteLine("Warning: " + message); break;
                case LogType.Exception: output.WriteLine("Exception: " + message + Environment.NewLine + stackTrace); break;
                default: output.WriteLine("Error: " + message); break;
            }
        }

        private void OnUrl(string url)
        {
            output.WriteLine("Open URL: " + url);
        }
    }
}
