using System;
using System.Collections;
using FSM;
using UnityEngine;

/// <summary>
/// The pet on screen, egg or pet. A tap on an egg opens it into its next form.
/// </summary>
[RequireComponent(typeof(ActionUI))]
[RequireComponent(typeof(Animator))]
public class BaseController : MonoBehaviour
{
    [Serializable]
    public class PetData
    {
        public PixType pixType;
        public Sprite photo;
    }

    public PetData data;
    public bool isEgg;
    public bool isLegend;
    [Tooltip("Minutes")]
    public float TimeForAutoEvolve;
    [HideInInspector]
    public bool pauseTimers;

    public event Action onPixTouched;

    protected Animator anim;
    protected Bocadillo bocadillo;

    private SpriteRenderer spriteRenderer;
    private ActionUI actionUI;
    private bool opening;

    public SpriteRenderer getSpriteRenderer { get { return spriteRenderer; } }

    protected virtual void Awake()
    {
        anim = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        actionUI = GetComponent<ActionUI>();
    }

    /// <summary>
    /// The game's state machine starts with no state: the pet that appears enters Idle, which also ends an
    /// evolution.
    /// </summary>
    protected virtual void Start()
    {
        Singleton<GameManager>.Instance.ChangeState(StateBase<Idle>.Instance);
    }

    protected virtual void OnEnable()
    {
        actionUI.onClickDown += TouchPix;
    }

    protected virtual void OnDisable()
    {
        actionUI.onClickDown -= TouchPix;
    }

    protected virtual void Update()
    {
    }

    public void Init(UIPix uiPix, Bocadillo bocadillo)
    {
        this.bocadillo = bocadillo;
    }

    public virtual void TouchPix(Vector3 position, ActionUI obj)
    {
        if (onPixTouched != null)
        {
            onPixTouched();
        }
        if (isEgg && !opening)
        {
            opening = true;
            Singleton<GameManager>.Instance.PregenerateNext();
            Singleton<GameManager>.Instance.Evolution();
        }
    }

    public void EggOpen()
    {
        anim.Play("Open");
        PlaySound("OpenEgg");
    }

    public virtual void Eating(Food eatData)
    {
    }

    public virtual void ClearPopo(Sprite clear)
    {
    }

    public virtual void Sleeping(bool sleeping, Sprite bocadilloSprite)
    {
        bocadillo.Activate(sleeping, bocadilloSprite);
    }

    /// <summary>
    /// A fresh evolution chooses the next form first; both wait for saveData.TimeEvolve, then evolve.
    /// </summary>
    public void EvolutionStart(bool fresh)
    {
        if (fresh)
        {
            Singleton<GameManager>.Instance.PregenerateNext(true);
        }
        StartCoroutine(WaitEvolution());
    }

    private IEnumerator WaitEvolution()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);
        // The time is set right after the state is entered (Idle.Evolve).
        yield return null;
        while (SingletonScriptableObject<BlackBoard>.Instance.saveData.TimeEvolve > UnbiasedTime.Instance.Now())
        {
            yield return wait;
        }
        Singleton<GameManager>.Instance.Evolution();
    }

    public void PlaySound(string name)
    {
        Singleton<SoundManager>.Instance.PlayEffect(name);
    }
}
