// Stand-in for the Android runtime permissions plug-in: this machine is the phone, and it grants what is asked.
// Each request is kept in Requested.
using System.Collections.Generic;

public static class AndroidRuntimePermissions
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    private static readonly List<string> requested = new List<string>();

    public static IReadOnlyList<string> Requested { get { return requested.ToArray(); } }

    public static Permission[] RequestPermissions(params string[] permissions)
    {
        var result = new Permission[permissions.Length];
        for (int i = 0; i < permissions.Length; i++)
        {
            requested.Add(permissions[i]);
            result[i] = Permission.Granted;
        }
        return result;
    }
}
