// Stand-in for Firebase Authentication (Firebase.Auth), a sign-in service: users are made locally, with no
// network. The anonymous user is kept on the device (the data folder) until SignOut, and anonymous sign-in
// returns it; the first one gets a new id. A Facebook credential signs in the user it is linked to, or a new
// one. Tasks complete on the thread pool.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId) { UserId = userId; }

        public string UserId { get; private set; }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            return Task.Run(() =>
            {
                lock (FirebaseAuth.accounts)
                {
                    if (FirebaseAuth.accounts.TryGetValue(credential.token, out FirebaseUser linked) && linked.UserId != UserId)
                        throw new FirebaseException("This credential is already associated with a different user account.");
                    FirebaseAuth.accounts[credential.token] = this;
                }
                return this;
            });
        }
    }

    public sealed class Credential
    {
        internal readonly string token;

        internal Credential(string token) { this.token = token; }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) { return new Credential(accessToken); }
    }

    public sealed class FirebaseAuth
    {
        internal static readonly Dictionary<string, FirebaseUser> accounts = new Dictionary<string, FirebaseUser>();

        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public FirebaseUser CurrentUser { get; private set; }

        private static string UserFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "firebase-user"); } }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            string file = UserFile;
            return Task.Run(() =>
            {
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 20));
                return CurrentUser = new FirebaseUser(File.ReadAllText(file));
            });
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return Task.Run(() =>
            {
                lock (accounts)
                {
                    if (!accounts.TryGetValue(credential.token, out FirebaseUser user))
                    {
                        user = new FirebaseUser(Guid.NewGuid().ToString("N").Substring(0, 20));
                        accounts[credential.token] = user;
                    }
                    return CurrentUser = user;
                }
            });
        }

        public void SignOut()
        {
            CurrentUser = null;
            File.Delete(UserFile);
        }
    }
}

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message) { }
    }
}

namespace Firebase.Extensions
{
    // Runs the continuation on the main thread (the next frame), as the Firebase Unity SDK's extension does.
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return ((Task)task).ContinueWithOnMainThread(t => continuation(task));
        }

        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            int generation = UnityEngine.Player.Generation;
            UnityEngine.Engine.ServiceCall(1);
            return task.ContinueWith(t =>
            {
                UnityEngine.Player.Post(() => continuation(t), generation);
                UnityEngine.Engine.ServiceCall(-1);
            });
        }
    }
}
