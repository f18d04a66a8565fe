/*
 * Runs the main pet scene. It finds the current and next pet nodes of the evolution graph from
 * prefab names kept in the save data, spawns the pet, and keeps those names up to date when
 * disabled or paused. Evolution swaps the pet for the prefab already chosen as the next node, and
 * PregenerateNext picks the node after that from graph probabilities adjusted by food eaten or,
 * for legend pets, by room furniture quality. A once-a-second coroutine advances the gift timer,
 * which spawns one clickable gift at a time, and the scene also shows, clears and counts droppings
 * and opens info letters for the pet stats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALVAVEL;
using VALVAVEL.Atributes;
using FSM;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public VALVAVEL_NodeGraph evolutionTree;

    public Grid grid;
    public UIController uiController;
    public Transform pivotPix;
    public Bocadillo bocadillo;

    public event Action OnPixEvolved;
    public GameObject explosion;
    public UIPix uiPix;

    public ActionUI[] gifts;
    public int timeToGift;
    public int coinsEarnedForGift;
    public int coinsEarnedForWonGame;
    public int coinEarnedForPair;

    public GameObject[] PoposObject;

    public Sprite bocadilloSad;

    public Sprite bocadilloClear;

    [HideInInspector]
    public BaseController pet;

    /// <summary>
    /// Reference to the BlackBoard save data taken in Awake; most of the other methods read
    /// BlackBoard's saveData directly.
    /// </summary>
    private SaveData saveData;
    /// <summary>
    /// The node the pet will evolve into next, chosen ahead of time by PregenerateNext.
    /// </summary>
    private VALVAVEL_NodeState preNode;
    private VALVAVEL_NodeState currentNode;
    private Timer gift;
    private ActionUI giftGo;

    [SerializeField]
    private Sprite zzz;

    public Sprite Zzz { get { return zzz; } }


    private FiniteStateMachine<GameManager> FSM = new FiniteStateMachine<GameManager>();


    private void Awake()
    {
        // Nodes are matched by prefab name, since that is the only link between the save data and
        // the graph.
        FSM.ConfigureWithOutInit(this);

        saveData = SingletonScriptableObject<BlackBoard>.Instance.saveData;

        foreach (var i in evolutionTree.nodes)
        {
            var state = i as VALVAVEL_NodeState;

            if (state == null)
            {
                continue;
            }

            if (state.pop != null)
            {
                if (state.pop.name == saveData.nameObject)
                {
                    currentNode = state;
                }

                if (state.pop.name == saveData.namePreObject)
                {
                    preNode = state;
                }
            }
        }

        // With no saved current node, a first node is picked from the graph's anyNode and spawned
        // as a fresh pet.
        if (currentNode == null)
        {
            PregenerateNext();
            InstancePix(true);
        }
        else
        {
            InstancePix();
        }
    }

    void Start()
    {
        // The timer is bound by ref to the saved Gift field, so the gift countdown carries over
        // between sessions.
        gift = new Timer(ref SingletonScriptableObject<BlackBoard>.Instance.saveData.Gift, timeToGift);
        StartCoroutine(UpdateTimers());

        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.navigation, "widget:main_game");
        SubscribeStatePupUpInfo();
    }

    private void OnDestroy()
    {
        UnsubscribeStatePopUpInfo();
    }

    private void Update()
    {
        FSM.Update();
    }

    public void ChangeState(FSMState<GameManager> newState)
    {
        FSM.ChangeState(newState);
    }

    IEnumerator UpdateTimers()
    {
        var wait = new WaitForSeconds(1);

        while (true)
        {
            // Runs once per second, passing GenerateGift as the callback for the gift timer.
            ExtTimer.Update(gift, ref SingletonScriptableObject<BlackBoard>.Instance.saveData.Gift, GenerateGift);

            yield return wait;
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Saving on pause as well writes the names when the app goes into the background, not only
        // when this component is disabled.
        if (pause)
            OnDisable();
    }

    void OnDisable()
    {
        if (currentNode != null)
        {
            // Only prefab names are stored; Awake turns them back into nodes on the next launch.
            saveData.nameObject = currentNode.pop.name ?? string.Empty;
        }

        if (preNode != null)
        {
            saveData.namePreObject = preNode.pop.name ?? string.Empty;
        }

        SingletonScriptableObject<BlackBoard>.Instance.Save();
    }

    private void InstancePix(bool next = false)
    {

        // When evolving, or when there is no current node, the pre-chosen next node becomes
        // current and the pet data is refilled before the new prefab is spawned.
        if (next || currentNode == null)
        {
            currentNode = preNode;
            SingletonScriptableObject<BlackBoard>.Instance.RefillDataPix();

            var data = currentNode.pop.GetComponent<BaseController>();

            if (data.isEgg)
            {
                GameAnalyticsManager.SendProgresion(GameAnalyticsManager.ProgressionType.ShowEgg, data.data.pixType.age);
            }
            else
            {
                GameAnalyticsManager.SendProgresion(GameAnalyticsManager.ProgressionType.ShowPet, data.data.pixType.age);
            }

            // The auto-evolve deadline starts from now; with TimeForAutoEvolve 30 it falls 30
            // minutes ahead.
            SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeToAutoEvolve =
                UnbiasedTime.Instance.Now().AddMinutes(data.TimeForAutoEvolve);
        }

        var wObject = Instantiate(currentNode.pop, pivotPix);
        // The pet is kept inactive until it is placed and Init has run, so its enable-time code
        // sees it fully set up.
        wObject.SetActive(false);
        pet = wObject.GetComponent<BaseController>();
        // The pet is lifted by part of its sprite's pixel height: a 96 px egg sits at 32 and a 96
        // px pet at 48.
        var height = pet.isEgg
            ? wObject.GetComponent<SpriteRenderer>().sprite.rect.height / 3
            : wObject.GetComponent<SpriteRenderer>().sprite.rect.height / 2;
        wObject.transform.localPosition = new Vector3(0, height, 0);
        pet.Init(uiPix, bocadillo);
        wObject.SetActive(true);

        if (pet.data.pixType.age == PixType.Age.Adult)
        {
            if (!SingletonScriptableObject<BlackBoard>.Instance.saveData.petBook.Contains(pet.data.pixType))
                SingletonScriptableObject<BlackBoard>.Instance.saveData.petBook.Add(pet.data.pixType);
        }

        // Evolutions play a sound only for pets past baby age; a new baby instead gets its next
        // form chosen at once.
        if (next && pet.data.pixType.age != PixType.Age.Baby)
        {
            Singleton<SoundManager>.Instance.PlayEffect("Evolution");
        }

        if (next && pet.data.pixType.age == PixType.Age.Baby)
        {
            PregenerateNext();
        }

        StartCoroutine(UpdateDBPix());
    }

    /// <summary>
    /// After the yield, if a user record exists, its pix field is set to the current prefab name
    /// and written back through the user property.
    /// </summary>
    IEnumerator UpdateDBPix()
    {
        yield return Singleton<FireBaseManager>.Instance.user;
        var temp = Singleton<FireBaseManager>.Instance.user;

        if (temp != null)
        {
            temp.pix = currentNode.pop.name;
            Singleton<FireBaseManager>.Instance.user = temp;
        }
    }

    [Button]
    public void Evolution()
    {
        StartCoroutine(EvoDelay());
    }

    /// <summary>
    /// An egg plays its opening, is destroyed after 1.2 s and the new pet appears at 0.8 s, so the
    /// two overlap briefly. Other pets are removed at once behind an explosion that lasts as long
    /// as its first animation state.
    /// </summary>
    IEnumerator EvoDelay()
    {
        if (pet.isEgg)
        {
            pet.EggOpen();
            Destroy(pet.gameObject, 1.2f);

            // Sent before InstancePix replaces pet, so it reports the age of the egg being opened.
            GameAnalyticsManager.SendProgresion(GameAnalyticsManager.ProgressionType.OpenEgg, pet.data.pixType.age);

            yield return new WaitForSeconds(0.8f);
        }
        else
        {
            var go = Instantiate(explosion, pivotPix);
            Destroy(go, go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);

            Destroy(pet.gameObject);
        }

        InstancePix(true);
        if (OnPixEvolved != null)
        {
            OnPixEvolved();
        }
    }

    /// <summary>
    /// Picks the node the pet will evolve into. With no current node, or at a node with no outputs,
    /// it chooses from the graph's anyNode instead. progression true also sends unlock and
    /// progression events and needs pet to be set.
    /// </summary>
    public void PregenerateNext(bool progression = false)
    {
        var death = false;
        if (currentNode == null || currentNode.outputs.Count == 0)
        {
            Debug.Log("Estas en la ultima evolucion, renacer!!!");
            death = true;
        }

        var node = death ? evolutionTree.anyNode : currentNode;

        var roomObjects = new List<BaseObjects>();

        // A legend pet's odds depend on the room: each stored scroller slot adds four entries, its
        // left and right objects, floor and wall.
        if(pet != null && pet.isLegend)
        {
            foreach (var r in uiController.bgScroller.scrollObjects)
            {
                if (r.GetStored != null)
                {
                    roomObjects.Add(Singleton<ManagerShop>.Instance.GetFurnitureData(r.GetStored.nameObjectLeft));
                    roomObjects.Add(Singleton<ManagerShop>.Instance.GetFurnitureData(r.GetStored.nameObjectRight));
                    roomObjects.Add(Singleton<ManagerShop>.Instance.GetFurnitureData(r.GetStored.nameFloor));
                    roomObjects.Add(Singleton<ManagerShop>.Instance.GetFurnitureData(r.GetStored.nameWall));
                }
            }
        }

        // Each output starts from its own probability. For a legend pet, every room object of
        // quality Q1, Q2 or Q3 adds that output's q1, q2 or q3 once. Otherwise the q weights are
        // scaled by food eaten: probability 0.2 with q1 0.05 and foodQ1 3 gives 0.35. With no pet
        // yet, only the base probabilities are used.
        var chances = new float[node.outputs.Count];
        for (int i = 0; i < node.outputs.Count; i++)
        {
            var current = node.outputs[i] as VALVAVEL_NodeState;

            chances[i] = current.probability;
            if(pet != null)
            {
                if (pet.isLegend)
                {
                    foreach(var b in roomObjects)
                    {
                        if(b.quality == BaseObjects.Quality.Q1)
                        {
                            chances[i] += current.q1;
                        }

                        if (b.quality == BaseObjects.Quality.Q2)
                        {
                            chances[i] += current.q2;
                        }

                        if (b.quality == BaseObjects.Quality.Q3)
                        {
                            chances[i] += current.q3;
                        }
                    }
                }
                else
                {
                    chances[i] += current.q1 * SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.foodQ1;
                    chances[i] += current.q2 * SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.foodQ2;
                    chances[i] += current.q3 * SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.foodQ3;
                }
            }
        }

        // The food tallies are cleared after use, except for an adult pet.
        if(pet != null && pet.data.pixType.age != PixType.Age.Adult)
        {
            SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.foodQ1 = 0;
            SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.foodQ2 = 0;
            SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.foodQ3 = 0;
        }

        // The index that VALVAVEL_SUtils.Choose returns over the chances array selects the output,
        // so chances must line up with node.outputs.
        var index = VALVAVEL_SUtils.Choose(chances);

        preNode = node.outputs[index] as VALVAVEL_NodeState;

        if (progression)
        {
            GameAnalyticsManager.SendUnlock(preNode);
            GameAnalyticsManager.SendProgresion(GameAnalyticsManager.ProgressionType.PressEvoPet, pet.data.pixType.age);
        }
    }
    public void PixEating(Food eatData)
    {
        if (pet != null)
        {
            pet.Eating(eatData);
        }
    }

    [Button]
    public void GenerateGift()
    {
        // Only one gift is out at a time; after Destroy, Unity's null check treats giftGo as null
        // again, so another can spawn.
        if (giftGo != null)
        {
            return;
        }

        // Random.Range with int bounds excludes the upper bound, so any entry of gifts can be
        // chosen.
        giftGo = gifts[UnityEngine.Random.Range(0, gifts.Length)];
        giftGo = Instantiate(giftGo, grid.transform);
        giftGo.onClickDown += OnGiftClicked;
    }

    private void OnGiftClicked(Vector3 pos, ActionUI obj)
    {
        Singleton<PopUpManager>.Instance.ShowPopUpTripleGift(coinsEarnedForGift.ToString(), obj.name, () => { });
        // The timer restarts only once the gift is clicked, so the next countdown starts from the
        // click.
        ExtTimer.RestartTime(gift, ref SingletonScriptableObject<BlackBoard>.Instance.saveData.Gift);
        Destroy(giftGo.gameObject);
    }

    /// <summary>
    /// Each entry sets the scene slot at the same index, so popos must not outnumber PoposObject.
    /// Slots past the last entry are hidden.
    /// </summary>
    public void CheckPoPosInScene(List<PoPo> popos)
    {
        int count = 0;
        for (; count < popos.Count; count++)
        {
            PoposObject[count].SetActive(popos[count].popoState > 0);
        }

        for (; count < PoposObject.Length; count++)
        {
            PoposObject[count].SetActive(false);
        }
    }

    public void ClearPopos()
    {
        var popos = SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos;
        // Only droppings with popoState above zero count as shown; the count becomes the value of
        // the clean or reject event.
        var shownPopos = popos.FindAll(x => x.popoState > 0);

        if (shownPopos.Count > 0)
        {
            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "clean:clean", shownPopos.Count);

            pet.ClearPopo(bocadilloClear);
        }
        else
        {
            GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.action, "clean:reject", shownPopos.Count);
        }

        // Walking backwards keeps the remaining indexes valid while shown droppings are removed.
        for (int i = popos.Count - 1; i >= 0; i--)
        {
            if (popos[i].popoState > 0)
                popos.Remove(popos[i]);
        }

        SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos = popos;

        CheckPoPosInScene(SingletonScriptableObject<BlackBoard>.Instance.saveData.dataPix.popos);

    }

    #region STATE

    /// <summary>
    /// Each of the four stat buttons and the pet point tip opens a letter with a localized title
    /// and info text and plays the button sound.
    /// </summary>
    public void SubscribeStatePupUpInfo()
    {
        uiPix.hungry.Button.onClickDown += Hungry_OnClickDown;
        uiPix.heart.Button.onClickDown += Heart_OnClickDown;
        uiPix.energy.Button.onClickDown += Energy_OnClickDown;
        uiPix.happy.Button.onClickDown += Happy_OnClickDown;

        uiController.petPointTip.onClickDown += PetPoint_OnClickDown;

    }

    public void UnsubscribeStatePopUpInfo()
    {
        // The stat entries are checked for null because they may be gone when this runs during
        // teardown.
        if (uiPix.hungry != null) uiPix.hungry.Button.onClickDown -= Hungry_OnClickDown;
        if (uiPix.heart != null) uiPix.heart.Button.onClickDown -= Heart_OnClickDown;
        if (uiPix.energy != null) uiPix.energy.Button.onClickDown -= Energy_OnClickDown;
        if (uiPix.happy != null) uiPix.happy.Button.onClickDown -= Happy_OnClickDown;

        uiController.petPointTip.onClickDown -= PetPoint_OnClickDown;
    }

    private void Hungry_OnClickDown(Vector3 position, ActionUI obj)
    {
        Singleton<PopUpManager>.Instance.OpenLetter(() => { }, LocalizationManager.GetLocalizedText("KEY_HUNGER"), LocalizationManager.GetLocalizedText("KEY_INFO_HUNGRY"));
        Singleton<SoundManager>.Instance.PlayEffect("Button");

    }
    private void Heart_OnClickDown(Vector3 position, ActionUI obj)
    {
        Singleton<PopUpManager>.Instance.OpenLetter(() => { }, LocalizationManager.GetLocalizedText("KEY_HEALTH"), LocalizationManager.GetLocalizedText("KEY_INFO_HEART"));
        Singleton<SoundManager>.Instance.PlayEffect("Button");

    }
    private void Happy_OnClickDown(Vector3 position, ActionUI obj)
    {
        Singleton<PopUpManager>.Instance.OpenLetter(() => { }, LocalizationManager.GetLocalizedText("KEY_HAPPINESS"), LocalizationManager.GetLocalizedText("KEY_INFO_HAPPY"));
        Singleton<SoundManager>.Instance.PlayEffect("Button");

    }

    private void Energy_OnClickDown(Vector3 position, ActionUI obj)
    {
        Singleton<PopUpManager>.Instance.OpenLetter(() => { }, LocalizationManager.GetLocalizedText("KEY_ENERGY"), LocalizationManager.GetLocalizedText("KEY_INFO_ENERGY"));
        Singleton<SoundManager>.Instance.PlayEffect("Button");

    }

    private void PetPoint_OnClickDown(Vector3 position, ActionUI obj)
    {
        Singleton<PopUpManager>.Instance.OpenLetter(() => { }, LocalizationManager.GetLocalizedText("KEY_PETPOINTS"), LocalizationManager.GetLocalizedText("KEY_INFO_PETPOINT"));
        Singleton<SoundManager>.Instance.PlayEffect("Button");

    }

    #endregion
}
