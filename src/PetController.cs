/*
 * Drives the main pet: it ticks the hunger, happiness and energy stats once a second, advances
 * popo states over time and reacts to touches, food and sleep. Start builds three Timers over
 * timestamps in the save data, each given totalTime, and UpdateTimers feeds them to
 * ExtTimer.Update together with the BlackBoard's change methods. Popos advance only after
 * PoposCheck(true) has started their coroutine. Eating may add a popo in the Generating state, and
 * both UpdateTimePopo and the notification scheduler read it from the same save data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class PetController : BaseController
{
	private const float totalTime = 480f;

    bool sleeping;

    Timer hungryTime;
    Timer happyTime;
    Timer energyTime;

    Coroutine popoTimer;

    public float limitPetPoint = 100f;

    protected override void Start()
    {
        base.Start();

        // Each timer starts from its saved timestamp, and UpdateTimers passes the same field by
        // ref on every tick.
        hungryTime = new Timer(ref SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeEat, totalTime);
        happyTime = new Timer(ref SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeHappy, totalTime);
        energyTime = new Timer(ref SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeEnergy, totalTime);

        StartCoroutine(UpdateTimers());
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribed only while the pet is enabled and removed on disable, so a disabled pet does
        // not react to sick-state changes.
        SingletonScriptableObject<BlackBoard>.Instance.onSickStateChanged += AnimPixSick;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        SingletonScriptableObject<BlackBoard>.Instance.onSickStateChanged -= AnimPixSick;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// true refreshes the popos in the scene and starts the per-second check; false stops the check
    /// if it is running. Popos change state only while this check runs.
    /// </summary>
    public void PoposCheck(bool active)
    {
        if (active)
        {
            Singleton<GameManager>.Instance.CheckPoPosInScene(SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos);
            popoTimer = StartCoroutine(UpdateTimePopo());
            return;
        }
        if(popoTimer != null)
            StopCoroutine(popoTimer);
    }

    IEnumerator UpdateTimePopo()
    {
        WaitForSeconds wait = new WaitForSeconds(1);
        while (true)
        {
            // Each second, every popo whose timeToChange has passed moves to the next PoPoState.
            // Visualizing2 is skipped, so it is the last state a popo reaches. Each changed entry
            // is written back to the list, and the scene is redrawn.
            for (int i = 0; i < SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos.Count; i++)
            {
                var aux = SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos[i];
                Debug.Log(aux.popoState + " " + aux.timeToChange);
                if (aux.popoState == PoPoState.Visualizing2)
                {
                    continue;
                }
                else if ((aux.timeToChange - UnbiasedTime.Instance.Now()).Ticks < 0)
                {
                    aux.popoState++;
                    SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos[i] = aux;
                    Singleton<GameManager>.Instance.CheckPoPosInScene(SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos);
                }
            }
            yield return wait;
        }
    }

    IEnumerator UpdateTimers()
    {
        WaitForSeconds wait = new WaitForSeconds(1);
        while (true)
        {
            // Paused while the pet is out for a walk (Paseando).
            if (!pauseTimers)
            {
                ExtTimer.Update(hungryTime, ref SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeEat, SingletonScriptableObject<BlackBoard>.Instance.ChangeHungry, false);
                ExtTimer.Update(happyTime, ref SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeHappy, SingletonScriptableObject<BlackBoard>.Instance.ChangeHappy, false);
                // Only the energy timer gets the sleeping flag; hunger and happiness always pass
                // false.
                ExtTimer.Update(energyTime, ref SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeEnergy, SingletonScriptableObject<BlackBoard>.Instance.ChangeEnergy, SingletonScriptableObject<BlackBoard>.Instance.saveData.sleeping);
            }

            yield return wait;
        }
    }

    void AnimPixSick(bool sick)
    {
        // The mood-change sound plays only when the pet becomes sick, not when it recovers.
        anim.Play(sick ? "Sad" : "Idle");
        bocadillo.Activate(sick, Singleton<GameManager>.Instance.bocadilloSad);
        if (sick)
        {
            PlaySound("Moodchange");
        }
    }

    public override void TouchPix(Vector3 position, ActionUI obj)
    {
        // Touches do nothing while the pet is sick or asleep. Otherwise a pooled heart floats up,
        // the pet plays Happy and happiness rises by 1.
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.sick || SingletonScriptableObject<BlackBoard>.Instance.saveData.sleeping)
            return;

        SpriteRenderer heart = Singleton<PoolManager>.Instance.GetPooledObject();
        heart.transform.position = position;
        StartCoroutine(AnimCustom(heart, 20f, 2f, 3));
        anim.Play("Happy");
        SingletonScriptableObject<BlackBoard>.Instance.ChangeHappy(1);
        PlaySound("Love");
    }

    IEnumerator AnimCustom(SpriteRenderer go, float jumps, float time, int speed)
    {
        // Each step waits time/jumps/speed. For the 20 jumps, 2 s and speed 3 passed by TouchPix,
        // that is about 0.033 s, so 20 steps of 3 units up take about 0.67 s.
        WaitForSeconds wait = new WaitForSeconds(time / jumps / speed);
        Color colorAux = go.color;
        var alphaDiv = go.color.a / (jumps / 2);
        go.gameObject.SetActive(true);
        for (int i = 0; i < jumps; i++)
        {
            go.transform.position += Vector3.up * speed;
            // Fading starts after the midpoint: with 20 jumps, steps 11 to 19 each remove a tenth
            // of the starting alpha.
            if (i > jumps / 2)
            {
                colorAux.a -= alphaDiv;
                go.color = colorAux;
            }
            yield return wait;
        }
        go.gameObject.SetActive(false);
        // Alpha is reset after hiding, so the pooled object starts opaque the next time it is
        // used.
        colorAux.a = 1f;
        go.color = colorAux;
    }

    public override void Eating(Food eatData)
    {
        // Checks the flag set in Sleeping, not the sleeping field in the save data.
        if (sleeping)
            return;

        // Hunger at 100 counts as full: the food is refused and not consumed, and the refusal is
        // sent to analytics.
        if (System.Math.Abs(SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.hungry - 100f) < float.Epsilon)
        {
            anim.Play("Unconfortable");
            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "eat:reject:" + eatData.nameID, SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.hungry);
        }
        else
        {
            anim.Play("Eating");
            bocadillo.ActivateWithDelay(1, eatData.spriteButtonShop);
            // One unit of the food leaves the store before its feed, pet and quality points apply;
            // analytics then records hunger after feeding.
            SingletonScriptableObject<BlackBoard>.Instance.SetFoodStore(eatData.nameID, -1);
            SingletonScriptableObject<BlackBoard>.Instance.ChangeHungry(eatData.feedPoint);
            SingletonScriptableObject<BlackBoard>.Instance.ChangePixPoint(eatData.petPoint, limitPetPoint);
            SingletonScriptableObject<BlackBoard>.Instance.ChangeQualitisPercents(eatData.quality);
            PlaySound("Eat");
            GeneratePoPo();
            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "eat:eat:" + eatData.nameID, SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.hungry);
        }
    }

    private void GeneratePoPo()
    {
        bool generate = false;
        var popos = SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos;
        // The integer Range(0, 101) yields 0 to 100, so the chances are 20/101, 10/101 and 5/101
        // for zero, one and two existing popos. With three or more popos, none is added.
        switch (popos.Count)
        {
            case 0:
                generate = UnityEngine.Random.Range(0, 100 + 1) < 20;
                break;
            case 1:
                generate = UnityEngine.Random.Range(0, 100 + 1) < 10;
                break;
            case 2:
                generate = UnityEngine.Random.Range(0, 100 + 1) < 5;
                break;
        }
        if (generate)
        {
            PoPo popo = new PoPo();
            popo.Init(PoPoState.Generating);
            SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos.Add(popo);
        }
    }

    public override void Sleeping(bool sleeping, Sprite bocadilloSprite)
    {
        base.Sleeping(sleeping, bocadilloSprite);
        // Rebind resets the animator, so the chosen state plays from a clean start.
        anim.Rebind();
        if (sleeping)
        {
            anim.Play("Sleeping");
            PlaySound("Snoring");
        }
        else
        {
            anim.Play("Idle");
        }
        // Stored after the base call, for Eating to check.
        this.sleeping = sleeping;
    }

    public override void ClearPopo(Sprite clear)
    {
        anim.Play("Happy");
        bocadillo.ActivateWithDelay(1, clear);
        PlaySound("Clear");
    }

    public void PlayIdle()
    {
        anim.Rebind();
        anim.Play("Idle");
    }
}
