namespace FSM
{
    /// <summary>
    /// The new state is current before its Enter runs, so an Enter that changes state again exits itself and
    /// hands on.
    /// </summary>
    public class FiniteStateMachine<T>
    {
        private T owner;
        private FSMState<T> currentState;

        public void ConfigureWithOutInit(T owner)
        {
            this.owner = owner;
            currentState = null;
        }

        public void ChangeState(FSMState<T> newState)
        {
            if (currentState != null)
            {
                currentState.Exit(owner);
            }
            currentState = newState;
            currentState.Enter(owner);
        }

        public void Update()
        {
            if (currentState != null)
            {
                currentState.Execute(owner);
            }
        }
    }
}
