// Stand-in for UnityEngine.Social: signs in a local player (no account) and shows the achievements that Play Games kept.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        public static void ShowAchievementsUI() { GooglePlayGames.PlayGamesPlatform.ShowAchievements(); }

        public class LocalUser
        {
            public bool authenticated;
            public string userName = "Local Player";
            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated) Engine.Report("play games: signed in as " + userName);
                authenticated = true;
                if (callback != null) callback(true);
            }
        }
    }
}
