/*
 * Runs the walk mini-game, a timed round in which coins pop up at random spots and tapping a coin
 * adds its value to the score or subtracts from it. Open hides the info and shop UI, clones this
 * prefab under a parent and hands the clone the pet. Start then runs three coroutines: one scrolls
 * the sky, one bounces the pet and one counts down while spawning coins from a pool of ten. Close,
 * reached by the timer or the back button, pays out the score as soft coins and happiness, then
 * restores the UI and the pet's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PaseoGame : MiniGameBase
{
    public enum PaseoState
    {
        None,
        Paseando,
        Regresando
    }

    [SerializeField]
    RectCont rectForCoins;

    [SerializeField]
    ActionUI coinPrefab;

    [SerializeField]
    Transform[] sky;

    [SerializeField]
    GameObject[] parentArbol;

    [SerializeField]
    SpriteText time;

    [SerializeField]
    SpriteText coins;

    [SerializeField]
    ActionUI GoBack;

    [SerializeField]
    AnimationCurve jumpCurve;

    [SerializeField]
    SpriteText noteText;

    [SerializeField]
    List<TypeSpriteCoins> typeCoin;

    [SerializeField]
    int speedSky = 1;

    [SerializeField]
    int durationInSeconds = 30;

    /// <summary>
    /// Maps each coin sprite to its score value; a tap finds the value by matching the coin's
    /// sprite.
    /// </summary>
    [System.Serializable]
    struct TypeSpriteCoins
    {
        public Sprite sprite;
        public int value;
    }

    int coinsEarned;

    List<ActionUI> coinsPool;

    Transform pet;

    Vector3 currentPos;

    TimeSpan span;

    /// <summary>
    /// Called on the prefab. The returned clone gets the pet and its starting local position, which
    /// Jump bounces from and Close restores.
    /// </summary>
    public PaseoGame Open(Transform parent, PetController pix)
    {
        pix.getSpriteRenderer.sortingOrder = 48;
        pix.PlayIdle();
        Singleton<GameManager>.Instance.uiController.info.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.shop.gameObject.SetActive(false);
        PaseoGame park = Instantiate(this, parent);
        park.pet = pix.transform;
        park.currentPos = pix.transform.localPosition;
        return park;
    }

    void Awake()
    {
        coinsPool = new List<ActionUI>();
        // Ten coins are created up front, so at most ten can be on screen at once.
        for (int i = 0; i < 10; i++)
        {
            var aux = Instantiate(coinPrefab, rectForCoins.transform);
            aux.gameObject.SetActive(false);
            coinsPool.Add(aux);
        }
    }

    void Start()
    {
        GoBack.onClickUp += GoHome;
        coins.text = coinsEarned + "*";
        StartCoroutine(SkyAnim());
        StartCoroutine(Jump());
        StartCoroutine(CoinGenerator());
    }

    /// <summary>
    /// Counts down durationInSeconds using UnbiasedTime, refreshes the label once a second and
    /// closes the game when the time runs out. The label shows only the seconds component of the
    /// remaining time (0–59), as two digits.
    /// </summary>
    IEnumerator CoinGenerator()
    {
        var timeEnd = UnbiasedTime.Instance.Now().AddSeconds(durationInSeconds);
        span = timeEnd - UnbiasedTime.Instance.Now();
        time.text = string.Format("{0}", span.Seconds.ToString("00"));
        StartCoroutine(GenerateRandomCoin());
        while (span.Ticks > 0)
        {
            yield return new WaitForSeconds(1);
            span = timeEnd - UnbiasedTime.Instance.Now();
            time.text = string.Format("{0}", span.Seconds.ToString("00"));
        }
        Close();
    }

    IEnumerator GenerateRandomCoin()
    {
        while (true)
        {
            // speed is the fraction of the round still left, so the wait shrinks from up to 1.6 s
            // at the start to up to 0.6 s at the end; with 15 of 30 s left, it falls between 0.3
            // and 1.1 s.
            var speed = (float)span.TotalSeconds / durationInSeconds;
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.6f + speed));
            ActionUI aux = null;
            // With no break, the last inactive coin in the pool is chosen. If all ten are showing,
            // this tick spawns nothing.
            for (int i = 0; i < coinsPool.Count; i++)
            {
                if (!coinsPool[i].gameObject.activeInHierarchy)
                {
                    aux = coinsPool[i];
                }
            }
            if (aux != null)
            {
                // The integer range 0 to 4 picks one of the first four entries, so typeCoin needs
                // at least four.
                aux.SetSprite(typeCoin[UnityEngine.Random.Range(0, 4)].sprite);
                aux.onClickDown += Aux_onClickDown;
                aux.transform.position = rectForCoins.GetRandomPointVector3;
                aux.gameObject.SetActive(true);
                // Runs on the coin itself, so StopAllCoroutines in Close does not stop it.
                aux.StartCoroutine(AutoInactive(aux));
            }
        }
    }

    IEnumerator AutoInactive(ActionUI coin)
    {
        // A coin that is not tapped disappears after 1 to 2.5 seconds, and its handler is cleared
        // before the pool hands it out again.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2.5f));
        coin.ClearSubscriptions();
        coin.gameObject.SetActive(false);
    }

    void Aux_onClickDown(Vector3 position, ActionUI obj)
    {
        var sprite = obj.GetSpriteRenderer.sprite;
        // Find returns a default entry with value 0 when no sprite matches, so an unknown sprite
        // scores nothing.
        var value = typeCoin.Find(x => x.sprite == sprite).value;
        coinsEarned += value;
        // The total never goes below zero: with 3 earned, a -5 coin leaves 0.
        coinsEarned = Mathf.Clamp(coinsEarned, 0, int.MaxValue);

        coins.text = coinsEarned + "*";
        obj.ClearSubscriptions();
        obj.gameObject.SetActive(false);

        var str = value < 0 ? "-" : "+";
        str += Mathf.Abs(value);
        Singleton<NotesManager>.Instance.SetText(str);

        // A coin worth zero counts as correct.
        if(value >= 0)
            Singleton<SoundManager>.Instance.PlayEffect("MemoryGameCorrect");
        else
            Singleton<SoundManager>.Instance.PlayEffect("MemoryGameError");
    }

    void GoHome(Vector3 position, ActionUI obj)
    {
        Close();
    }

    IEnumerator Jump()
    {
        // The jump peaks 5 units above the start. t grows without bound, so whether the jump
        // repeats depends on the post-wrap mode of jumpCurve.
        Vector3 hightPos = currentPos + Vector3.up * 5;
        float t = 0;
        while (true)
        {
            pet.localPosition = Vector3.Lerp(currentPos, hightPos, jumpCurve.Evaluate(t));
            yield return null;
            t += Time.deltaTime;
        }
    }

    IEnumerator SkyAnim()
    {
        WaitForSeconds wait = new WaitForSeconds(1);
        // Tile spacing comes from the first two tiles, so sky needs at least two entries, and
        // positions update once per second. For example, spacing 10, speedSky 1 and Time.time 13
        // put tile 0 at -3 and tile 1 at 7.
        float distance = Vector3.Distance(sky[0].localPosition, sky[1].localPosition);
        while (true)
        {
            yield return wait;
            for (int i = 0; i < sky.Length; i++)
            {
                var pos = sky[i].localPosition;
                // Each sky tile moves left over one tile width, offset by its index, and wraps, so
                // the tiles scroll in a loop.
                pos.x = -Mathf.Repeat(Time.time * speedSky, distance) + distance * i;
                sky[i].localPosition = pos;
            }
        }
    }

    public void SetRandomTree()
    {
        foreach (var elem in parentArbol)
        {
            // Each tree group is shown with a one-in-two chance, because the integer range yields
            // only 0 or 1.
            elem.SetActive(UnityEngine.Random.Range(0, 2) < 1);
        }
    }

    protected override void Close()
    {
        SingletonScriptableObject<BlackBoard>.Instance.SetCoins(TypeCoin.Soft, coinsEarned);
        var props = LocalizationManager.GetLocalizedText("KEY_NOTE_COINSEARNED");
        props = props.Replace("%", coinsEarned.ToString());
        Singleton<NotesManager>.Instance.SetText(props + "*", true);
        if (coinsEarned > 0)
        {
            Singleton<ParticleManager>.Instance.CallParticles(Vector2.zero, 10);
        }
        // Happiness rises by half the coins, rounded down by integer division: 7 coins give 3.
        SingletonScriptableObject<BlackBoard>.Instance.ChangeHappy(coinsEarned / 2);
        Singleton<GameManager>.Instance.uiController.info.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.uiController.shop.gameObject.SetActive(true);
        // Stops the sky, jump and countdown loops before the pet is moved back, so Jump cannot
        // overwrite the restored position.
        StopAllCoroutines();
        pet.localPosition = currentPos;
        base.Close();
    }
}
