// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms. Until a platform is made active (Google Play's stand-in does), a local platform whose user never signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // No account to sign in to on this device: the user is never signed in; sign-in and reports answer false a
    // frame later.
    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }
        public void Authenticate(Action<bool> callback) { Answer(callback); }
        public void ReportScore(long score, string board, Action<bool> callback) { Answer(callback); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Answer(callback); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }

        static void Answer(Action<bool> callback) { if (callback != null) Host.Later(() => callback(false)); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        static Social() { Host.OnReset(() => active = null); }

        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
