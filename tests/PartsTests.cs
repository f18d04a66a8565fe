/*
 * Checks smaller parts of the game one by one. Covered are the reminders scheduled on pause, the
 * analytics event strings, the layout of SpriteText, sliders, mixer volumes, random points in a
 * rectangle, paging in the book, weighted love rewards, short-lived UI pieces and pooled
 * particles, and saving of any serializable type. Most tests build their objects directly, setting
 * fields by name with Build.Set, and run frames with Game.Run only where the code needs time to
 * pass. Several tests record a count from a shared list such as GameAnalytics.Events or
 * NotificationManager.Scheduled first, so they read only entries added afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Example;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Serializable type for the SaveGame test. Its default text "new" tells a freshly created
    /// instance apart from one that was saved and loaded back.
    /// </summary>
    [Serializable]
    public class Note
    {
        public string text = "new";
    }

    public class PartsTests
    {
        /// <summary>
        /// Formats each scheduled notification as "Id:Message" so the whole schedule can be
        /// compared as one array.
        /// </summary>
        private static string[] Reminders { get { return NotificationManager.Scheduled.Select(n => n.Id + ":" + n.Message).ToArray(); } }

        [Fact]
        public void RemindersAreScheduledOnPauseAndCancelledOnResume()
        {
            // A notification is queued before the game starts; the empty check just after it shows
            // that starting the game clears pending ones.
            NotificationManager.SendCustom(new NotificationParams { Id = 9 });
            using (var game = Game.Hatched())
            {
                Assert.Empty(NotificationManager.Scheduled);
                // A PoPo in the Generating state is added and happiness lowered before the garden
                // steps; pausing then schedules six reminders with ids 0 to 5.
                var popo = new PoPo();
                popo.Init(PoPoState.Generating);
                Game.Save.dataPix.popos.Add(popo);
                BlackBoard.Instance.ChangeHappy(-90);
                game.Run("tap Garden", "wait 0.1", "tap PlantPot1/Pot", "tap Seed1", "tap Yes", "pause");
                Assert.Equal(new[]
                {
                    "0:Your pet needs cleaning", "1:Your pet needs to rest", "2:Your pet is hungry", "3:Your pet is ready to evolve",
                    "4:La planta está lista", "5:La planta se ha echado a perder."
                }, Reminders);
                // The rest reminder fires after 80 × 4 = 320 minutes. Precision 0 compares the
                // values rounded to whole minutes.
                Assert.Equal(80 * 4, NotificationManager.Scheduled[1].Delay.TotalMinutes, 0);
                // The plant planted just before pausing is due in 60 minutes.
                Assert.Equal(60, NotificationManager.Scheduled[4].Delay.TotalMinutes, 0);
                game.Run("resume");
                Assert.Empty(NotificationManager.Scheduled);
                // While evolving, pausing schedules only the evolution reminder, which takes id 0.
                Game.Save.isEvolving = true;
                game.Run("pause");
                Assert.Equal(new[] { "0:Your pet has evolved!" }, Reminders);
            }
        }

        [Fact]
        public void AnalyticsEventsCarryTheirNames()
        {
            string data;
            // Events from earlier tests stay in the shared list, so only entries after this count
            // are checked.
            int sent = GameAnalytics.Events.Count;
            using (var game = Game.Hatched())
            {
                // The data folder is kept so a second Game can start on the same saved state and
                // count as a returning player.
                data = game.Data;
                BlackBoard.Instance.ChangeHungry(-30);
                // Eating, a pause and resume, evolving and a 1802-second wait produce the session,
                // navigation, eat and progression events checked below.
                game.Run("tap Eat", "pause", "resume", "tap Evolve", "tap Ok", "wait 1802");
                var events = GameAnalytics.Events.Skip(sent).ToArray();
                // The first-session and first-boot events must each appear exactly once.
                Assert.Equal(1, events.Count(e => e == "design:session:first:app"));
                Assert.Equal(1, events.Count(e => e == "design:FTUE:0:First_boot"));
                Assert.Contains("design:session:start:app", events);
                Assert.Contains("design:navigation:app:main_menu", events);
                Assert.Contains("design:navigation:widget:main_game", events);
                Assert.Contains("design:action:eat:eat:Bread = 90", events);
                Assert.Contains("progression:Start:1:0_baby:0_evolving", events);
                Assert.Contains("progression:Complete:1:0_baby:0_evolving", events);
                Assert.Contains("progression:Start:1:0_baby:1_main", events);
                Assert.Contains("progression:Complete:1:0_baby:2_late", events);
                Assert.Contains("progression:Start:1:1_kid:1_main", events);
            }
            sent = GameAnalytics.Events.Count;
            // A second run on the same data must not report a first session.
            using (var game = new Game(data))
            {
                game.Run("wait 3");
                Assert.DoesNotContain("design:session:first:app", GameAnalytics.Events.Skip(sent));
                GameAnalyticsManager.SendResourceEvent(GAResourceFlowType.Sink, GameAnalyticsManager.Currency.Gem, GameAnalyticsManager.ItemType.Food, "Sushi", 2);
                GameAnalyticsManager.SendBusiness("USD", "Store", GameAnalyticsManager.Currency.Gem, "gems_small", 99);
                GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tap_egg, 2);
                // Fixes the string format of each event kind. A resource event joins flow,
                // currency, item type and item, a business event joins currency, gem type, item id
                // and cart, and each adds " = amount". FTUE events carry a step number, 1 for
                // Tap_egg here and 0 for First_boot above.
                Assert.Equal(new[] { "resource:Sink:Gem:Food:Sushi = 2", "business:USD:Gem:gems_small:Store = 99", "design:FTUE:1:Tap_egg = 2" }, GameAnalytics.Events.Skip(GameAnalytics.Events.Count - 3));
            }
        }

        /// <summary>
        /// Builds a SpriteText with a three-glyph font: A and ? are 4 px wide, B is 6 px, all are 7
        /// px high. The object is kept inactive while fields are set, because Unity delays a
        /// component's Awake and OnEnable on an inactive object until it is activated.
        /// </summary>
        private static SpriteText Text(string text, int maxPixels = 150, SpriteText.Alignment alignment = SpriteText.Alignment.Left, bool localizable = false)
        {
            var font = ScriptableObject.CreateInstance<SpriteFont>();
            font.chars = new[] { 'A', 'B', '?' }.Select(c => new SpriteFont.CChar { name = c, image = Art.Sprite("letter" + c, c == 'B' ? 6 : 4, 7) }).ToList();
            var go = new GameObject("Label");
            go.SetActive(false);
            var label = go.AddComponent<SpriteText>();
            label.spriteFont = font;
            label.text = text;
            label.maxPixelsPerLine = maxPixels;
            label.alignment = alignment;
            // localizable is set on the field of that name through Build.Set.
            Build.Set(label, "localizable", localizable);
            go.SetActive(true);
            return label;
        }

        /// <summary>
        /// Each laid-out glyph is a child object of the label, so the children are its letters in
        /// order.
        /// </summary>
        private static Transform[] Letters(SpriteText label) { return Player.Children(label.gameObject).Select(g => g.transform).ToArray(); }

        [Fact]
        public void SpriteTextLaysOutWrapsAlignsAndRedraws()
        {
            using (var game = new Game())
            {
                game.Run("wait 3");
                var label = Text("AB C");
                // Layout is checked after one short wait, so the letters are built over a frame
                // and not when text is assigned.
                game.Run("wait 0.04");
                var letters = Letters(label);
                // C is not in the font and is drawn with the ? glyph.
                Assert.Equal(new[] { "letterA", "letterB", "letter?" }, letters.Select(l => l.GetComponent<SpriteRenderer>().sprite.name));
                // The values fit glyph centres with a one-pixel gap: A covers 0–4 (centre 2), B
                // 5–11 (centre 8), and after the space ? covers 15–19 (centre 17).
                Assert.Equal(new[] { 2f, 8f, 17f }, letters.Select(l => l.localPosition.x));
                Assert.All(letters, l => Assert.True((l.gameObject.hideFlags & HideFlags.HideInHierarchy) != 0));

                var wrapped = Text("AAAA BBBB", 30);
                game.Run("wait 0.04");
                // With 30 px per line, "AAAA" takes 4 × 4 + 3 = 19 px, so "BBBB" (27 px) cannot
                // follow it and moves one line down, to y −9.
                Assert.Equal(new[] { 0f, 0f, 0f, 0f, -9f, -9f, -9f, -9f }, Letters(wrapped).Select(l => l.localPosition.y));
                var lastWord = Text("AAAA AB", 30);
                game.Run("wait 0.04");
                // Even the short last word wraps: "AB" takes 11 px, and together with "AAAA" and a
                // space it passes 30 px.
                Assert.Equal(new[] { 0f, 0f, 0f, 0f, -9f, -9f }, Letters(lastWord).Select(l => l.localPosition.y));

                var right = Text("AB", 150, SpriteText.Alignment.Right);
                var center = Text("AB", 150, SpriteText.Alignment.Center);
                game.Run("wait 0.04");
                // Compared with the left layout (2, 8), right alignment shifts the same letters 12
                // px left and centre alignment shifts them 6.5 px left.
                Assert.Equal(new[] { -10f, -4f }, Letters(right).Select(l => l.localPosition.x));
                Assert.Equal(new[] { -4.5f, 1.5f }, Letters(center).Select(l => l.localPosition.x));

                var localized = Text("KEY_NOTE_BEDROOM", localizable: true);
                game.Run("wait 0.04");
                // A localizable label swaps its key for the translated text.
                Assert.Equal("Bedroom", localized.text);
                label.text = "B";
                game.Run("wait 0.04");
                // Changing text rebuilds the letters within a frame and leaves no child from the
                // old text.
                Assert.Single(Letters(label));
            }
        }

        [Fact]
        public void SlidersMixersRectanglesAndTheBookDoTheirWork()
        {
            using (var game = new Game())
            {
                var bars = Enumerable.Range(0, 4).Select(i => new GameObject("Bar" + i)).ToList();
                var slider = new GameObject("Slider").AddComponent<SliderSprite>();
                Build.Set(slider, "bars", bars);
                // 0.6 of four bars lights the first two.
                slider.FillAmount = 0.6f;
                Assert.Equal(new[] { true, true, false, false }, bars.Select(b => b.activeSelf));
                // A fill above 1 lights every bar without error.
                slider.FillAmount = 2;
                Assert.All(bars, b => Assert.True(b.activeSelf));
                var tenBars = Enumerable.Range(0, 10).Select(i => new GameObject("Bar" + i)).ToList();
                Build.Set(slider, "bars", tenBars);
                // A full fill must light all ten bars as well.
                slider.FillAmount = 1;
                Assert.All(tenBars, b => Assert.True(b.activeSelf));

                var mixer = Art.Mixer;
                // Music and effects volumes land on the exposed Music and Effects parameters.
                AudioMixerManager.SetVolumeMusic(mixer, -10);
                AudioMixerManager.SetVolumeSfx(mixer, -20);
                // Muting sets Master to −80. Unmuting leaves Master with no value set, so GetFloat
                // reports false.
                AudioMixerManager.Mute(mixer, true);
                Assert.True(mixer.GetFloat("Music", out float music) && music == -10);
                Assert.True(mixer.GetFloat("Effects", out float effects) && effects == -20);
                Assert.True(mixer.GetFloat("Master", out float master) && master == -80);
                AudioMixerManager.Mute(mixer, false);
                Assert.False(mixer.GetFloat("Master", out master));

                var rect = new GameObject("Rect").AddComponent<RectCont>();
                rect.transform.position = new Vector3(10, 5, 0);
                Build.Set(rect, "size", new Vector3(4, 2, 3));
                // Fifty random points must all lie within x 10–14 and y 5–7, and z comes out as
                // the size's 3, not the position's 0.
                for (int i = 0; i < 50; i++)
                {
                    var p = rect.GetRandomPointVector3;
                    Assert.InRange(p.x, 10, 14);
                    Assert.InRange(p.y, 5, 7);
                    Assert.Equal(3, p.z);
                }
                Player.DrawGizmos();
                // The gizmo outline includes the top edge, from (10, 7, 0) to (14, 7, 0).
                Assert.Contains(Player.GizmoLines, l => l.Key == new Vector3(10, 7, 0) && l.Value == new Vector3(14, 7, 0));

                // The tutorial is marked complete before the book is opened.
                Game.Save.tutorialComplete = true;
                game.Run("wait 3", "tap PixBook", "wait 0.1");
                var book = GameObject.Find("Book").transform;
                float start = book.localPosition.x;
                // The book opens with its x at −90 + 270 = 180; precision 1 compares to one
                // decimal place.
                Assert.Equal(-90 + 270, start, 1);
                game.Run("swipe left");
                Assert.True(book.localPosition.x < start);
                // Five left swipes in all bring the book to its far end at 90 − 270 = −180.
                for (int i = 0; i < 4; i++) game.Run("swipe left");
                Assert.Equal(90 - 270, book.localPosition.x, 1);
                // Nine right swipes is more than enough to get back, so ending exactly at the
                // start shows that paging stops at the first page.
                for (int i = 0; i < 9; i++) game.Run("swipe right");
                Assert.Equal(start, book.localPosition.x, 1);
            }
        }

        [Fact]
        public void RewardsForLoveComeByWeightAboutOnceIn59()
        {
            using (var game = new Game())
            {
                var manager = new GameObject("Rewards").AddComponent<RewardManager>();
                // Weights 1 and 3 give the common reward about three quarters of the draws that
                // return a reward.
                var rare = new DataReward { prob = 1 };
                var common = new DataReward { prob = 3 };
                Build.Set(manager, "rewards", new[] { rare, common });
                // Of 59000 calls about 1000 return a reward, checked within 850–1150. The common
                // reward's share is checked within 0.68–0.82 around 0.75.
                var rewards = Enumerable.Range(0, 59000).Select(_ => manager.GetRewardForLove()).Where(r => r != null).ToArray();
                Assert.InRange(rewards.Length, 850, 1150);
                Assert.InRange(rewards.Count(r => r == common) / (double)rewards.Length, 0.68, 0.82);
            }
        }

        [Fact]
        public void TestAnimPlaysTheButtonsAnimationOnEveryChild()
        {
            using (var game = new Game())
            {
                game.Run("wait 3");
                var root = new GameObject("Pets");
                // The root stays inactive until the three Animator children and TestAnim are all
                // added, so TestAnim starts with every child in place.
                root.SetActive(false);
                var animators = Enumerable.Range(0, 3).Select(i => Build.Add<Animator>("Pet" + i, root.transform)).ToArray();
                root.AddComponent<TestAnim>();
                root.SetActive(true);
                game.Run("wait 0.04");
                // Pressing the Sleeping button must put each child's Animator on layer 0 into the
                // Sleeping state after one frame.
                Player.PressGuiButton("Sleeping");
                game.Run("wait 0.04");
                Assert.All(animators, a => Assert.True(a.GetCurrentAnimatorStateInfo(0).IsName("Sleeping")));
            }
        }

        [Fact]
        public void ShortLivedPiecesShowAndGoAway()
        {
            using (var game = Game.Hatched())
            {
                // The loading pop-up shown by the call appears in the garden view, and HideLoading
                // removes it after a frame.
                BlackBoard.Instance.loadingPopUp.ShowLoading();
                game.Run("tap Garden", "wait 0.1");
                Assert.Contains("Loading(Clone): loading", game.Show());
                BlackBoard.Instance.loadingPopUp.HideLoading();
                game.Run("wait 0.04");
                Assert.DoesNotContain("Loading(Clone)", game.Show());

                NotesManager.Instance.SetText("Hello", false);
                // The note does not appear at once, only after a frame. With false as the second
                // argument it has no Background child, and it is gone after one second.
                Assert.DoesNotContain("Hello", game.Show());
                game.Run("wait 0.04");
                Assert.Contains("NotesManager/Note: \"Hello\"", game.Show());
                Assert.DoesNotContain("NotesManager/Note/Background", game.Show());
                game.Run("wait 1");
                Assert.DoesNotContain("Hello", game.Show());

                // The reward icon shows at once and is gone after 1.05 s.
                RewardInfo.Instance.Init(Art.Sprite("carrot_basket"), "+3");
                Assert.Contains("RewardInfo/Reward: carrot_basket", game.Show());
                game.Run("wait 1.05");
                Assert.DoesNotContain("carrot_basket", game.Show());

                ParticleManager.Instance.CallParticles(Vector2.zero, 3);
                game.Run("wait 0.25");
                // Three particles are active a quarter second after the call, and none are active
                // after 1.5 s more.
                Assert.Equal(3, PoolManager.Instance.GetComponentsInChildren<SpriteRenderer>().Length);
                game.Run("wait 1.5");
                Assert.Empty(PoolManager.Instance.GetComponentsInChildren<SpriteRenderer>());
                ParticleManager.Instance.CallParticles(Vector2.zero, 3);
                game.Run("wait 0.25");
                // Counting inactive objects too finds 3 after the second call, not 6, so the pool
                // reuses the first particles and makes no new ones.
                Assert.Equal(3, PoolManager.Instance.GetComponentsInChildren<SpriteRenderer>(true).Length);
            }
        }

        [Fact]
        public void SaveGameKeepsAnySerializableType()
        {
            using (var game = new Game())
            {
                // Save files are named after the type's full name plus ".dat" inside the game's
                // data folder.
                string file = Path.Combine(game.Data, typeof(Note) + ".dat");
                // Loading when no file exists returns a new default Note and writes its file.
                Assert.Equal("new", SaveGame.Load<Note>().text);
                Assert.True(File.Exists(file));
                SaveGame.Save(new Note { text = "kept" });
                Assert.Equal("kept", SaveGame.Load<Note>().text);
                // Deleting removes the file, so the next Load would start from the default again.
                SaveGame.DeleteSaveData<Note>();
                Assert.False(File.Exists(file));
            }
        }
    }
}
