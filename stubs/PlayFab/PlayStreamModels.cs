// Stand-in for the PlayFab SDK for Unity: the PlayStream base class and enums that the game's
// src/PlayFab/PlayStreamModels/PlayStreamModels.cs names (nothing reads their members).
namespace PlayFab.PlayStreamModels
{
    public class PlayStreamEventBase { }
    public enum AlertLevel { }
    public enum AlertStates { }
    public enum ContinentCode { }
    public enum CountryCode { }
    public enum LoginIdentityProvider { }
    public enum MetricUnit { }
    public enum NewsStatus { }
    public enum PushNotificationPlatform { }
    public enum Region { }
    public enum StatisticResetIntervalOption { }
    public enum TaskInstanceStatus { }
}
