// Stand-ins for namespaces the scripts import but call nothing from (DOTween, .NET Framework remoting).
namespace DG.Tweening
{
    internal static class Namespace
    {
    }
}

namespace System.Runtime.Remoting.Messaging
{
    internal static class Namespace
    {
    }
}
