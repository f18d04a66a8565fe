/*
 * Exercises the card memory game and the walk mini-game end to end. Each test opens a Game, feeds
 * it scripted commands such as "tap Name" and "wait seconds" through Run, then checks the text
 * dump from Show, the values under Game.Save and live scene objects. The card helpers query the
 * board again on every call, so each step sees the cards as the previous command left them. The
 * walk tests read the coins on screen to predict the payout, and a timing test checks that stats
 * stop while walking.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MiniGameTests
    {
        /// <summary>
        /// Looks up the CardGame and its Card children again on every access, so card state after a
        /// tap or wait is always current.
        /// </summary>
        private static Card[] Cards { get { return Object.FindObjectOfType<CardGame>().GetComponentsInChildren<Card>(); } }

        /// <summary>
        /// Taps two cards and waits 1.1 s so the flip and compare can finish before the next step.
        /// Skulls are excluded, and so is any card whose collider is off, since those cannot take a
        /// tap.
        /// </summary>
        private static void TapPair(Game game, bool match)
        {
            var cards = Cards.Where(c => c.card.name != "card_skull" && c.getCollider.enabled).ToArray();
            var first = cards[0];
            // With match true this takes the first later card showing the same card asset as the
            // first one; with match false it takes the first one showing a different asset. First
            // throws if no such card is left.
            var second = cards.Skip(1).First(c => (c.card == first.card) == match);
            game.Run("tap " + first.name, "tap " + second.name, "wait 1.1");
        }

        /// <summary>
        /// Taps the first skull that can still be tapped, then waits the same 1.1 s as a pair.
        /// </summary>
        private static void TapSkull(Game game)
        {
            game.Run("tap " + Cards.First(c => c.card.name == "card_skull" && c.getCollider.enabled).name, "wait 1.1");
        }

        [Fact]
        public void MatchedPairsWinTheCardGame()
        {
            using (var game = Game.Hatched())
            {
                // Lowers happiness so the reward for a matched pair shows in the value checked
                // below.
                BlackBoard.Instance.ChangeHappy(-50);
                game.Run("tap Game");
                Assert.Contains("PopUps/CardGame(Clone)", game.Show());
                Assert.Equal("MemoryGameMusic", GameObject.Find("Music").GetComponent<AudioSource>().clip.name);
                Assert.False(GameManager.Instance.uiController.bgScroller.enabled);
                TapPair(game, false);
                // After a mismatch both cards turn back over, so eight backs remain. A matched
                // pair stays face up, which is why the count falls to six further on.
                Assert.Equal(8, Cards.Count(c => c.GetSpriteRenderer.sprite.name == "card_back"));
                TapPair(game, true);
                Assert.Equal(60, Game.Save.dataPix.happy);
                Assert.Equal("+5", game.Note);
                Assert.Equal(6, Cards.Count(c => c.GetSpriteRenderer.sprite.name == "card_back"));
                TapPair(game, true);
                // Info is tapped while the card game is open; the check after the win shows that
                // no InfoPopUp was opened by it.
                game.Run("tap Info");
                TapPair(game, true);
                Assert.Contains("PopUps/WonPopUp(Clone)/Title: \"YOU WON!\"", game.Show());
                Assert.DoesNotContain("InfoPopUp(Clone)", game.Show());
                // Winning raises coins to 130 from the 100 that a hatched game starts with (other
                // tests also read 100 as the start).
                Assert.Equal(130, Game.Save.coins);
                // Closing the won pop-up also removes the card game, and the game returns
                // background scrolling, stops its music and lets Info open again.
                game.Run("tap WonPopUp/Close", "wait 0.1");
                Assert.DoesNotContain("CardGame(Clone)", game.Show());
                game.Run("tap Info");
                Assert.Contains("InfoPopUp(Clone)", game.Show());
                Assert.True(GameManager.Instance.uiController.bgScroller.enabled);
                Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
            }
        }

        [Fact]
        public void TheSecondSkullEndsTheRoundPayingThePairsAndOffersARetry()
        {
            using (var game = Game.Hatched())
            {
                game.Run("tap Game");
                // One matched pair is made before the skulls, so the loss still pays for it.
                TapPair(game, true);
                TapSkull(game);
                Assert.Equal("A skull! One life lost", game.Note);
                TapSkull(game);
                Assert.Contains("Two skulls, you lose! You earn 5*", game.Show());
                // The payout of 5 coins per pair brings the start of 100 up to 105.
                Assert.Equal(105, Game.Save.coins);
                // Ok starts a new round with every card face down again. The two skulls that
                // follow find no pairs, so coins stay at 105.
                game.Run("tap Ok");
                Assert.Equal(8, Cards.Count(c => c.GetSpriteRenderer.sprite.name == "card_back"));
                TapSkull(game);
                TapSkull(game);
                Assert.Equal(105, Game.Save.coins);
                game.Run("tap Cancel", "wait 0.1");
                Assert.DoesNotContain("CardGame(Clone)", game.Show());
                // Reopening the game and closing it straight away with CloseGame also removes it
                // and re-enables background scrolling.
                game.Run("tap Game", "tap CloseGame", "wait 0.1");
                Assert.DoesNotContain("CardGame(Clone)", game.Show());
                Assert.True(GameManager.Instance.uiController.bgScroller.enabled);
            }
        }

        [Fact]
        public void TheWalkCollectsCoinsAndEndsWithARetry()
        {
            using (var game = Game.Hatched())
            {
                // Happiness is lowered first so the half of the collected coins that goes to
                // happiness can be checked as 50 + collected / 2.
                BlackBoard.Instance.ChangeHappy(-50);
                game.Run("tap Paseo", "wait 2");
                // Sky1 is sampled one second apart; a smaller x shows the sky scrolls left while
                // walking.
                var sky = GameObject.Find("Sky1").transform;
                float skyX = sky.localPosition.x;
                game.Run("wait 1");
                Assert.True(sky.localPosition.x < skyX);
                Assert.True(GameManager.Instance.pet.pauseTimers);
                Assert.False(GameManager.Instance.uiController.bgScroller.enabled);
                Assert.DoesNotContain("UI/Contain/Shop", game.Show());
                int collected = 0;
                // Six attempts at a coin. An attempt that finds no coin waits half a second and
                // still counts as one of the six, so the total can be below six coins.
                for (int i = 0; i < 6; i++)
                {
                    var coin = GameObject.Find("CoinArea").GetComponentsInChildren<ActionUI>().LastOrDefault();
                    if (coin == null) { game.Run("wait 0.5"); continue; }
                    // Maps the sprite name to a value: bronze 1, silver 3, gold 5, bad −4.
                    int value = new[] { 1, 3, 5, -4 }[new[] { "coin_bronze", "coin_silver", "coin_gold", "coin_bad" }.ToList().IndexOf(coin.GetSpriteRenderer.sprite.name)];
                    // Mirrors the game's floor of zero. For example, silver then bad gives max(0,
                    // 3 − 4) = 0, not −1.
                    collected = System.Math.Max(0, collected + value);
                    game.Run("tap CoinArea/" + coin.name);
                }
                Assert.Contains("Paseo(Clone)/CoinCount: \"" + collected + "*\"", game.Show());
                game.Run("tap GoBack");
                Assert.Equal(100 + collected, Game.Save.coins);
                // Integer division: collecting 7 adds 3 to happiness.
                Assert.Equal(50 + collected / 2, Game.Save.dataPix.happy);
                Assert.False(GameManager.Instance.pet.pauseTimers);
                // GoBack also restarts the pet's timers and returns it to (0, 24, 0).
                Assert.Equal(new Vector3(0, 24, 0), GameManager.Instance.pet.transform.localPosition);
                Assert.Contains("Go for another walk?", game.Show());
                // After Ok starts another walk, the 31-second wait lets it end on its own, and the
                // same retry prompt appears again.
                game.Run("tap Ok", "wait 31");
                Assert.DoesNotContain("Paseo(Clone)", game.Show());
                Assert.Contains("Go for another walk?", game.Show());
            }
        }

        [Fact]
        public void TheStatsStandStillDuringAWalk()
        {
            using (var game = Game.Hatched())
            {
                // The 470-second wait brings the clock close to a hunger drop. Hunger reads 99
                // only two seconds after GoBack, so a drop was due, and the 100 seen after 15 s of
                // walking shows the walk held it back.
                game.Run("wait 470", "tap Paseo", "wait 15");
                Assert.Equal(100, Game.Save.dataPix.hungry);
                game.Run("tap GoBack", "wait 2");
                Assert.Equal(99, Game.Save.dataPix.hungry);
            }
        }

        [Fact]
        public void RandomTreesShowSomeOfTheTrees()
        {
            using (var game = Game.Hatched())
            {
                game.Run("tap Paseo");
                var walk = Object.FindObjectOfType<PaseoGame>();
                // Redraws the trees 20 times and counts the sprites named tree after each draw.
                var shown = Enumerable.Range(0, 20).Select(_ =>
                {
                    walk.SetRandomTree();
                    return walk.GetComponentsInChildren<SpriteRenderer>().Count(r => r.sprite.name == "tree");
                }).ToArray();
                // Min below max shows the count changes between draws; the range caps it at four
                // trees.
                Assert.True(shown.Min() < shown.Max());
                Assert.InRange(shown.Max(), 0, 4);
            }
        }
    }
}
