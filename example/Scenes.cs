/*
 * Registers data, prefabs, the BlackBoard asset and the scene builders with Player; each builder
 * creates a scene's objects in code. Data and prefabs are built up front inside one BuildingAssets
 * scope, while the BlackBoard is made only when first requested. Register hands each scene builder
 * to Player under its scene name. The Social builder is in SocialScene.cs.
 */
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The scenes, built in code with the objects and serialized values the scripts look up.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Each name goes through Art.Clip, in this order, into the SoundManager's clip list.
        /// </summary>
        private static readonly string[] Clips =
        {
            "Button", "BuyEat", "BuyFurniture", "Change", "Evolution", "Heal", "MemoryGameCorrect", "MemoryGameError", "MemoryGameLose",
            "MemoryGameWin", "OpenMicroShop", "ShopOpen", "MemoryGameMusic", "Clear", "Eat", "Love", "Moodchange", "OpenEgg", "Snoring"
        };

        public static void Register()
        {
            // Data is made before the prefabs because the prefab builders read its lists.
            using (Player.BuildingAssets())
            {
                Data.Make();
                Prefabs.Make();
            }
            // The factory builds the BlackBoard on demand and points its loadingPopUp at
            // Prefabs.Loading, which Prefabs.Make has already made by then. BlackBoard.OnEnable
            // reads both saves when the asset is created.
            Player.RegisterAsset("BlackBoard", () =>
            {
                using (Player.BuildingAssets()) return Asset<BlackBoard>("BlackBoard", "loadingPopUp", Prefabs.Loading, "audioMixer", Art.Mixer);
            });
            Player.RegisterScene("EmptySplash", EmptySplash);
            Player.RegisterScene("Splash", Splash);
            Player.RegisterScene("MainMenu", MainMenu);
            Player.RegisterScene("Game", Game);
            Player.RegisterScene("Garden", Garden);
            Player.RegisterScene("Social", Social);
        }

        private static void Camera()
        {
            // Orthographic size is half the view height, so 160 shows y from -160 to 160, which
            // covers the button rows at ±140.
            Add<Camera>(Go("Main Camera"), "m_OrthographicSize", 160f);
        }

        private static void Sound()
        {
            var go = Go("SoundManager");
            var clips = new List<AudioClip>();
            foreach (var name in Clips) clips.Add(Art.Clip(name));
            Add<SoundManager>(go, "music", Add<AudioSource>("Music", go.transform), "effects", Add<AudioSource>("Effects", go.transform), "clips", clips);
        }

        private static void EmptySplash()
        {
            Camera();
            Add<EmptySplash>(Go("EmptySplash"));
        }

        private static void Splash()
        {
            Camera();
            Image("Logo", null, "logo");
            Add<Init>(Go("Init"));
            // Both live across scenes: NotificationsSender keeps its object on load.
            var services = Go("Services");
            Add<NotificationsSender>(services);
            Add<GameAnalyticsManager>(services);
        }

        private static void MainMenu()
        {
            Camera();
            var menu = Go("MainMenu");
            var logo = Image("Logo", menu.transform, "logo", 0, 100).gameObject;
            var buttons = Go("Buttons", menu.transform);
            var book = Go("PixBookPanel", menu.transform, active: false);
            var about = Go("AboutPanel", menu.transform, active: false);
            Text("AboutText", about.transform, "PIX, a virtual pet", 0, 40);
            // pixContainer starts null because the Book's transform exists only after Add; the
            // next line points it at that transform.
            var pets = Add<PixBook>(Go("Book", book.transform), "pixContainer", null);
            Set(pets, "pixContainer", pets.transform);
            // The collider spans 60 per pet, the same spacing the copies below get.
            Add<BoxCollider2D>(pets.gameObject).size = new Vector2(60 * Data.Pets.Count, 80);
            Add<ScrollBook>(pets.gameObject);
            for (int i = 0; i < Data.Pets.Count; i++)
            {
                // Each copy is renamed to its source's name, which drops the (Clone) suffix
                // Instantiate adds.
                var copy = Object.Instantiate(Data.Pets[i], pets.transform);
                copy.name = Data.Pets[i].name;
                copy.transform.localPosition = new Vector3(i * 60, 0, 0);
            }
            Add<MainMenu>(menu, "logo", logo, "play", Button("Play", buttons.transform, "play", 0, 20), "pixbook", Button("PixBook", buttons.transform, "book", 0, -10),
                "faq", Button("Faq", buttons.transform, "faq", -40, -40), "about", Button("About", buttons.transform, "about", 40, -40),
                "facebook", Button("Facebook", buttons.transform, "facebook", 0, -80), "facebookDes", Button("FacebookLogout", buttons.transform, "facebook_logout", 0, -80),
                "buttonsObject", buttons, "pixBookObject", book, "backPixBook", Button("BackPixBook", book.transform, "back", -70, -140),
                "aboutObject", about, "backAbout", Button("BackAbout", about.transform, "back", -70, -140));
            Sound();
        }
    }
}
