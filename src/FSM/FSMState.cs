/*
 * A state's enter, per-update execute and exit hooks, each given the owner.
 */
namespace FSM
{
    public interface FSMState<T>
    {
        void Enter(T entity);
        void Execute(T entity);
        void Exit(T entity);
    }
}
