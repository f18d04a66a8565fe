using FSM;
using UnityEngine;

/// <summary>
/// Runs the first-run tutorial chain, from OpenEggState, until saveData.tutorialComplete.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    [SerializeField] private Animator anim;

    private FiniteStateMachine<TutorialManager> FSM = new FiniteStateMachine<TutorialManager>();

    public Animator Anim { get { return anim; } }

    private void Awake()
    {
        FSM.ConfigureWithOutInit(this);
    }

    /// <summary>
    /// After every Awake of the scene, so the pet is already there.
    /// </summary>
    private void Start()
    {
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialComplete)
        {
            DeleteTuto();
        }
        else
        {
            ChangeState(OpenEggState.Instance);
        }
    }

    private void Update()
    {
        FSM.Update();
    }

    public void ChangeState(FSMState<TutorialManager> newState)
    {
        FSM.ChangeState(newState);
    }

    public void DeleteTuto()
    {
        Destroy(gameObject);
    }
}
