using System;
using System.IO;
using System.Linq;
using Example;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the example host in a data folder of its own (or a given one), the services' stand-ins
    /// emptied first.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public static readonly DateTime Day = new DateTime(2026, 12, 13, 10, 0, 0);

        public readonly string Data;
        public readonly StringWriter Log = new StringWriter();
        public readonly Host Host;

        public Game(string data = null, int seed = 1, DateTime? start = null, SystemLanguage language = SystemLanguage.English, bool clearServices = true)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "pix-tests", Guid.NewGuid().ToString("N"));
            if (clearServices)
            {
                FacebookStandIn.Clear();
                StoreStandIn.Clear();
                FyberManager.Instance.FailVideos(false);
                FirebaseAuth.DefaultInstance.SignOut();
                FirebaseDatabase.DefaultInstance.RootReference.SetValueAsync(null).Wait();
            }
            Host = new Host(Data, seed, start ?? Day, Log);
            Host.Start(language);
        }

        public static SaveData Save { get { return BlackBoard.Instance.saveData; } }

        public void Run(params string[] commands)
        {
            foreach (var command in commands) Host.Execute(command);
        }

        public string Show() { return Host.Show(); }

        // Runs frames until the condition holds: the services answer on the thread pool, then on the main thread.
        public void Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(5);
                Host.Execute("wait 0.04");
            }
            Assert.True(condition());
        }

        public static DataSnapshot Db(string path)
        {
            return FirebaseDatabase.DefaultInstance.RootReference.Child(path).GetValueAsync().Result;
        }

        // A player past the tutorial: from the main menu, Play opens the Game scene.
        public static Game Playing(string data = null, int seed = 1)
        {
            var game = new Game(data, seed);
            Save.tutorialComplete = true;
            game.Run("wait 3", "tap Play", "wait 0.5");
            return game;
        }

        // A player past the tutorial whose egg has hatched.
        public static Game Hatched(string data = null, int seed = 1)
        {
            var game = Playing(data, seed);
            game.Run("tap Egg", "wait 2");
            return game;
        }

        // The last note shown (it stays a second on screen).
        public string Note { get { return GameObject.Find("NotesManager").transform.GetChild(0).GetComponent<SpriteText>().text; } }

        public void Dispose()
        {
            Host.Quit();
            // A script that threw is logged by the engine and the run goes on; no test may pass over one.
            Assert.DoesNotContain("Exception: ", Log.ToString());
        }
    }
}
