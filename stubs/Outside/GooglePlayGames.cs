// Stand-in for the GooglePlayGames plug-in (a sign-in service): it never signs anyone in,
// so Authenticate answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        /// <summary>
        /// The configuration is ignored here, unlike the plug-in, which applies it to the new
        /// instance.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }
        public static PlayGamesPlatform Activate() { UnityEngine.Social.Active = Instance; return Instance; }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback, bool silent) { callback?.Invoke(false); }
    }
}
