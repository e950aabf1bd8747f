/*
 * Names every PlayerPrefs key the game uses, grouped by feature in nested static classes, and
 * wraps PlayerPrefs writes in static helpers. The constant values are the stored key strings, so
 * changing one leaves earlier saved data under the old key, out of reach. AddInt does a read, add,
 * clamp and write in one call. SetDate and GetDate store a DateTime as the decimal text of its
 * ToBinary value.
 */
using System;
using UnityEngine;
public class PlayerPrefsManager : MonoBehaviour
{
    /// <summary>
    /// Currencies
    /// </summary>
    public const string Gold = "Gold";

    public const string Spacegems = "Spacegems";

    public const string AllTimeTotalDistance = "AllTimeTotalDistance";

    /// <summary>
    /// Lifes keys
    /// </summary>
    public static class Lifes
    {
        public const string LifesQte = "LifesQte";

        public const string LastLifeGivenTime = "LastLifeGivenTime";
    }

    public static class Options
    {
        public const string MusicToggle = "MusicToggle";
        public const string SoundToggle = "SoundToggle";
        public const string GyroSensitivity = "GyroSensitivity";
        public const string DeathRecording = "DeathRecording";
        public const string BloomQuality = "BloomQuality";
        public const string ViewDistance = "ViewDistance";
        public const string NoShowLagMenu = "NoShowLagMenu";
        public const string PushNotifications = "PushNotifications";
    }

    public static class Analytic
    {
        public const string LastOpenDate = "LastOpenDate";
        public const string LastCloseDate = "LastCloseDate";
        public const string CounterAppLaunched = "CounterAppLaunched";
        public const string CounterAppLaunchedToday = "CounterAppLaunchedToday";
    }

    public static class GameModes
    {
        public const string TouchModeRecordDistance = "TouchModeRecordDistance";
        public const string GyroModeRecordDistance = "GyroModeRecordDistance";
        public const string LeftModeRecordDistance = "LeftModeRecordDistance";
        public const string RightModeRecordDistance = "RightModeRecordDistance";
        public const string SwitchModeRecordDistance = "SwitchModeRecordDistance";
        public const string ReverseModeRecordDistance = "ReverseModeRecordDistance";
        public const string HardModeRecordDistance = "HardModeRecordDistance";
    }

    public static class Tutorial
    {
        /// <summary>
        /// Tutorial key strings carry a Tuto prefix that the member names drop, so saved data is
        /// found under the string, not the member name.
        /// </summary>
        public const string Leaderboards = "TutoLeaderboards";
        public const string GameModes = "TutoGameModes";
        public const string PowerUps = "TutoPowerUps";
    }

    public static class Rating
    {
        public const string DidRate = "DidRate";
        public const string LastLaterDate = "LastLaterDate";
        public const string CounterRateProposal = "CounterRateProposal";
    }

    public static class Ships
    {
        public const string UnlockedShips = "UnlockedShips";
        public const string SelectedShipId = "SelectedShipId";
    }

    public static class Shop
    {
        public const string NoAds = "NoAds";
        public const string SlowMotionQty = "SlowMotionQty";
        public const string ShieldQty = "ShieldQty";
    }

    /// <summary>
    /// Reads the current value, falling back to defaultValue when the key is missing, adds qte and
    /// stores the sum clamped to minValue..maxValue. Example: with no key, defaultValue 3 and qte
    /// -1, the stored value is 2. With 0 stored, qte -1 and minValue 0, it stays 0.
    /// </summary>
    public static int AddInt(string prefName, int qte, int minValue = 0, int maxValue = int.MaxValue, int defaultValue = 0) {
        int qteToSet = PlayerPrefs.GetInt(prefName, defaultValue) + qte;
        PlayerPrefsManager.SetInt(prefName, Mathf.Clamp(qteToSet, minValue, maxValue));
        return qteToSet;
    }

    /// <summary>
    /// Writes without calling PlayerPrefs.Save, so Unity persists the change on its own schedule,
    /// such as on application quit.
    /// </summary>
    public static void SetInt(string prefName, int value) {
        PlayerPrefs.SetInt(prefName, value);
    }

    public static void SetFloat(string prefName, float value) {
        PlayerPrefs.SetFloat(prefName, value);
    }

    public static void SetString(string prefName, string value) {
        PlayerPrefs.SetString(prefName, value);
    }

    public static void SetDate(string prefName, DateTime value) {
        PlayerPrefs.SetString(prefName, value.ToBinary().ToString());
    }

    /// <summary>
    /// The default goes through the same ToBinary text form, so a missing key returns defaultValue
    /// unchanged. A stored string that is not a whole number makes Convert.ToInt64 throw.
    /// </summary>
    public static DateTime GetDate(string prefName, DateTime defaultValue = default(DateTime)) {
        long dateBinary = Convert.ToInt64(PlayerPrefs.GetString(prefName, defaultValue.ToBinary().ToString()));
        return DateTime.FromBinary(dateBinary);
    }
}
