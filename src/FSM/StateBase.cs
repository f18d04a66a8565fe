/*
 * Instance builds a new T on every read, not a shared object.
 */
namespace FSM
{
    public abstract class StateBase<T> where T : new()
    {
        public static T Instance { get { return new T(); } }
    }
}
