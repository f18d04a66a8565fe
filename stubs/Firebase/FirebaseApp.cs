// Stand-in for the Firebase app (Firebase.FirebaseApp): on this machine its dependencies are always available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavilableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public sealed class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }

        public static Task<DependencyStatus> FixDependenciesAsync() { return Task.Run(() => DependencyStatus.Available); }
    }
}
