/*
 * Runs a memory card game. Init deals two copies of each food sprite and of the skull across the
 * cards, and each click goes through Turn into the TurnDelayed coroutine. TurnDelayed compares a
 * revealed card with the one held in showedCard, counting matched pairs in checks and skull hits
 * in fails. A second skull ends the round with a payout based on the pairs found and a
 * retry-or-close popup, while matching every food pair wins. RetryGame hides all cards and reruns
 * Init, which resets the counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardGame : MiniGameBase
{
    [SerializeField] private List<Card> cards;
    [SerializeField] private List<Sprite> foodCards;
    [SerializeField] private Sprite skull;
    [SerializeField] private ActionUI close;

    /// <summary>
    /// Matched pairs this round; it sets the loss payout and decides the win.
    /// </summary>
    private int checks = 0;
    /// <summary>
    /// Skull cards turned this round; the round is lost when it reaches 2.
    /// </summary>
    private int fails = 0;
    private Card showedCard = null;
    /// <summary>
    /// TurnDelayed clears it at the end of each path, and Turn starts a turn only while it is null.
    /// </summary>
    private Coroutine coroutine;
    private PopUpDualOption dual;

    [SerializeField] private float timeCardDelay = 1f;


    void Start()
    {
        Singleton<SoundManager>.Instance.PlayMusic("MemoryGameMusic");

        Init();
    }

    private void Init()
    {
        checks = 0;
        fails = 0;
        showedCard = null;
        coroutine = null;

        // Example: 4 food sprites give 10 sprites, two of each food plus two skulls. Each card
        // takes the sprite at its own index, so cards must not outnumber this list.
        List<Sprite> cardSprites = new List<Sprite>();
        for (int i = 0; i < 2; i++)
        {
            foreach (Sprite sprite in foodCards)
            {
                cardSprites.Add(sprite);
            }

            cardSprites.Add(skull);
        }

        cardSprites.Shuffle();

        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].card = cardSprites[i];

            // Removing before adding keeps a single subscription when RetryGame runs Init again on
            // the same cards.
            cards[i].onClickDown -= Turn;
            cards[i].onClickDown += Turn;
        }

        close.onClickUp -= CloseGame;
        close.onClickUp += CloseGame;


        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "play:play:memorygame",
            BlackBoard.Instance.saveData.dataPix.happy);
    }

    private void Turn(Vector3 pos, ActionUI obj)
    {
        if (coroutine == null)
            coroutine = StartCoroutine(TurnDelayed(obj, timeCardDelay));
    }

    IEnumerator TurnDelayed(ActionUI obj, float timeToWait)
    {
        Card card = obj as Card;

        WaitForSeconds wait = new WaitForSeconds(timeToWait);

        // A skull shows for timeToWait and then turns back. Any card waiting for a partner also
        // goes face down, so a skull breaks a half-made pair.
        if (card.card == skull)
        {
            card.TurnCard(true);

            yield return wait;

            card.TurnCard(false);

            if (showedCard != null)
            {
                showedCard.TurnCard(false);
                showedCard = null;
            }

            fails++;
            // Example: 3 pairs with coinEarnedForPair 5 give loteria 15, and the % in the
            // localized text becomes "15*". Per-pair coins are only handed out here, on a loss; a
            // match only shows the "+N" note.
            if (fails >= 2)
            {
                Debug.Log("Has perdido, ¡paquete!");
                Singleton<SoundManager>.Instance.PlayEffect("MemoryGameLose");

                int loteria = checks * Singleton<GameManager>.Instance.coinEarnedForPair;

                string s = LocalizationManager.GetLocalizedText("KEY_MEMORY_LOSE");
                s = s.Replace("%", loteria + "*");
                Singleton<PopUpManager>.Instance
                    .ShowPopUpDualOption(PopUpManager.TypeDual.Dual, RetryGame, Close, s, string.Empty);

                // SetCoins gets the payout even when it is 0, but particles and the analytics
                // event only follow a positive amount.
                BlackBoard.Instance.SetCoins(TypeCoin.Soft, loteria);

                if (loteria > 0)
                {
                    Singleton<ParticleManager>.Instance.CallParticles(Vector2.zero, 5);
                }

                if (loteria > 0)
                {
                    GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source,
                        GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.Play, "memorygame", loteria);
                }
            }
            else
            {
                Singleton<SoundManager>.Instance.PlayEffect("MemoryGameError");

                Singleton<NotesManager>.Instance
                    .SetText(LocalizationManager.GetLocalizedText("KEY_MEMORY_LOSTLIFE"), true);
            }

            // This path ends with yield break, so it needs its own reset.
            coroutine = null;

            yield break;
        }

        if (showedCard == null)
        {
            card.TurnCard(true);
            showedCard = card;
        }
        else
        {
            card.TurnCard(true);
            yield return wait;

            // Cards match when they carry the same sprite reference; on a mismatch, both turn back
            // face down.
            if (showedCard.card != card.card)
            {
                card.TurnCard(false);
                showedCard.TurnCard(false);
            }
            else
            {
                checks++;

                BlackBoard.Instance.ChangeHappy(10);

                // The skull pair can never be matched, so one pair is left out. With 10 cards,
                // cards.Count / 2 - 1 is 4 food pairs. A win pays coinsEarnedForWonGame and no
                // per-pair coins.
                if (checks >= (cards.Count / 2) - 1)
                {
                    Debug.Log("Victoria");
                    Singleton<SoundManager>.Instance.PlayEffect("MemoryGameWin");

                    Singleton<PopUpManager>.Instance.ShowWonPopUp(Singleton<GameManager>.Instance.coinsEarnedForWonGame
                        .ToString(), "YOU WON!", Close);

                    BlackBoard.Instance
                        .SetCoins(TypeCoin.Soft, Singleton<GameManager>.Instance.coinsEarnedForWonGame);

                    Singleton<ParticleManager>.Instance.CallParticles(Vector2.zero, 10);

                    if (Singleton<GameManager>.Instance.coinsEarnedForWonGame > 0)
                    {
                        GameAnalyticsManager.SendResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source,
                            GameAnalyticsManager.Currency.Gold, GameAnalyticsManager.ItemType.Play, "memorygame",
                            Singleton<GameManager>.Instance.coinsEarnedForWonGame);
                    }
                }
                else
                {
                    Singleton<SoundManager>.Instance.PlayEffect("MemoryGameCorrect");

                    Singleton<NotesManager>.Instance.SetText("+" + Singleton<GameManager>.Instance.coinEarnedForPair,
                        true);
                }
            }

            showedCard = null;
        }

        coroutine = null;
    }

    private void RetryGame()
    {
        ResetCards();
        Init();
    }

    /// <summary>
    /// Turns each card face down before Init redeals the sprites.
    /// </summary>
    private void ResetCards()
    {
        foreach (Card card in cards)
        {
            card.TurnCard(false);
        }
    }

    private void CloseGame(Vector3 pos, ActionUI obj)
    {
        Close();
    }

    protected override void Close()
    {
        Singleton<SoundManager>.Instance.StopMusic();
        base.Close();
    }
}
