// Stand-in for the Unity engine: Social, a sign-in stand-in. The local user is never signed in,
// Authenticate answers false at once, and ShowLeaderboardUI only logs.
using System;

namespace UnityEngine
{
    public sealed class LocalUser
    {
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: sign-in refused (no social platform in the stand-in)");
            callback?.Invoke(false);
        }
    }

    public sealed class SocialPlatform
    {
        public LocalUser localUser { get; } = new LocalUser();
        public void ShowLeaderboardUI() { Debug.Log("Social: ShowLeaderboardUI (no social platform in the stand-in)"); }
    }

    public static class Social
    {
        public static SocialPlatform Active { get; } = new SocialPlatform();
        public static LocalUser localUser { get { return Active.localUser; } }
    }
}
