/*
 * Runs a settings screen that stores each option in PlayerPrefs, reads the stored values back to
 * draw buttons, labels, slider and toggle, and pushes them into the audio mixers, push
 * subscription, gyro sensitivity, bloom, tunnel length and the GIF share object. While enabled it
 * redraws itself whenever PlayFab or Facebook login state or the nickname changes. Every option
 * handler follows the same order: read the current value, write the new one through
 * PlayerPrefsManager, call RefreshUI, call applyPrefs, then log an analytics event. It also opens
 * an external Facebook page, the credits panel and the store page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Assets.Scripts.Facebook;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.Analytics;
using VelnoLia.TunnelRush;

public class OptionsMenu : MonoBehaviour
{
    [SerializeField]
    private Text txtNickname;
    [SerializeField]
    private GameObject btnChangeNickname;
    [SerializeField]
    private GameObject btnConnectPlayfab;
    [SerializeField]
    private Text txtFBName;

    [SerializeField]
    private GameObject btnFBLogout;
    [SerializeField]
    private GameObject btnFBLogin;
    [SerializeField]
    private Button btn_DeathRecorder;
    [SerializeField]
    private Button btn_Bloom;
    [SerializeField]
    private Button btn_ViewDistance;
    [SerializeField]
    private Slider sldr_GyroSensitivity;
    [SerializeField]
    private GameObject soundMuted;
    [SerializeField]
    private GameObject musicMuted;
    [SerializeField]
    private AudioMixer sfxMixer;
    [SerializeField]
    private AudioMixer musicMixer;
    [SerializeField]
    private GameObject ShareGif;
    [SerializeField]
    private GameObject creditsPanel;
    [SerializeField]
    private Toggle pushToggle;

    /// <summary>
    /// Subscribes RefreshUI to the four account events so the account section redraws whenever
    /// login state or nickname changes while the menu is shown.
    /// </summary>
    void OnEnable()
    {
        EventsManager.AddListner(EventsManager.Events.PlayFabLoggedIn, RefreshUI);
        EventsManager.AddListner(EventsManager.Events.FBLoginCompleted, RefreshUI);
        EventsManager.AddListner(EventsManager.Events.FBLoggedOut, RefreshUI);
        EventsManager.AddListner(EventsManager.Events.PlayFabNicknameChanged, RefreshUI);

        // Draws once straight away, since no event may arrive while the menu is open.
        RefreshUI();
    }

    /// <summary>
    /// Removes exactly the four listeners added in OnEnable; a mismatch would leave a disabled menu
    /// still redrawing on events.
    /// </summary>
    void OnDisable()
    {
        EventsManager.RemoveListner(EventsManager.Events.PlayFabLoggedIn, RefreshUI);
        EventsManager.RemoveListner(EventsManager.Events.FBLoginCompleted, RefreshUI);
        EventsManager.RemoveListner(EventsManager.Events.FBLoggedOut, RefreshUI);
        EventsManager.RemoveListner(EventsManager.Events.PlayFabNicknameChanged, RefreshUI);
    }

    /// <summary>
    /// Re-applies every stored setting to the live systems, not only the one just changed, so each
    /// handler can call it after any single write.
    /// </summary>
    public void applyPrefs()
    {
        bool soundActive = PlayerPrefs.GetInt("SoundToggle", 1) == 1; //default is true            
        // 0 dB plays at full mixer level and -80 dB is the mixer's floor, so a muted option
        // silences the group without touching clip volumes; the mixer must expose a parameter
        // named "Volume".
        sfxMixer.SetFloat("Volume", soundActive ? 0 : -80);

        bool musicActive = PlayerPrefs.GetInt("MusicToggle", 1) == 1; //default is true            
        musicMixer.SetFloat("Volume", musicActive ? 0 : -80);

        bool push = PlayerPrefs.GetInt("PushNotifications", 1) == 1; //default is true            
        // The stored push choice is handed to OneSignal on each call, even when only another
        // option changed.
        OneSignal.SetSubscription(push);

        float gyroS = PlayerPrefs.GetFloat("GyroSensitivity", 1.0f); //default is 1.0            
        // The stored slider value becomes the player's accelerometer multiplier directly, e.g. 1.5
        // makes tilt input one and a half times as strong as the default 1.0.
        VelnoLia.TunnelRush.GameManager.Player.accelerometerSensitivityMultiplier = gyroS;

        // The stored int is cast to the enum without a range check, so any number is accepted
        // here.
        BloomManager.BloomQualities bloomQuality = (BloomManager.BloomQualities)PlayerPrefs.GetInt("BloomQuality", (int)BloomManager.BloomQualities.High); //default is High
        BloomManager.instance.bloomQuality = bloomQuality;
        BloomManager.instance.ApplyConfig();

        bool viewHigh = PlayerPrefs.GetInt("ViewDistance", 1) == 1; //default is true            
        // High view distance gives a tunnel length of 500 and low gives 350; setFogDistance is
        // called right after so it runs with the new length.
        GameManager.LevelManager.tunnelLength = viewHigh ? 500 : 350;
        GameManager.LevelManager.setFogDistance();

        bool deathRecording = PlayerPrefs.GetInt("DeathRecording", 1) == 1; //default is true
        // Death recording only shows or hides the ShareGif object here.
        ShareGif.SetActive(deathRecording);
    }

    /// <summary>
    /// Rebuilds every control from stored state and login status, so it draws nothing of its own
    /// and is safe to call after any change.
    /// </summary>
    void RefreshUI()
    {
        // PlayFab
        if (!PlayFabManager.IsLoggedIn())
        {
            btnConnectPlayfab.SetActive(true);
            btnChangeNickname.SetActive(false);
            txtNickname.gameObject.SetActive(false);
        }
        else
        {
            // The nickname text reads PlayFabManager.accountInfo only in this logged-in branch.
            btnConnectPlayfab.SetActive(false);
            btnChangeNickname.SetActive(true);
            txtNickname.gameObject.SetActive(true);

            // Principal nickname
            txtNickname.text = string.Format("Current nickname:\n{0}", PlayFabManager.accountInfo.TitleInfo.DisplayName);
        }

        // Facebook
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            btnFBLogin.SetActive(true);
            btnFBLogout.SetActive(false);
            txtFBName.gameObject.SetActive(false);
        }
        else
        {
            btnFBLogin.SetActive(false);
            btnFBLogout.SetActive(true);
            txtFBName.gameObject.SetActive(true);

            // The name comes from FacebookManager.FullName rather than from the FB SDK itself.
            txtFBName.text = string.Format("Logged as:\n{0}", FacebookManager.FullName);
        }

        bool soundActive = PlayerPrefs.GetInt("SoundToggle", 1) == 1; //default is true
        soundMuted.SetActive(!soundActive);

        bool musicActive = PlayerPrefs.GetInt("MusicToggle", 1) == 1; //default is true
        musicMuted.SetActive(!musicActive);

        float gyroS = PlayerPrefs.GetFloat("GyroSensitivity", 1.0f); //default is 1.0
        // Setting the slider to the stored value it already shows does not change its value.
        sldr_GyroSensitivity.value = gyroS;

        bool pushActive = PlayerPrefs.GetInt("PushNotifications", 1) == 1; //default is true
        // When the toggle already matches, setting isOn does not raise its change event again.
        pushToggle.isOn = pushActive;

        // Any stored value that is not High, Medium, Low or xLow, including Off, falls through to
        // the red "Off" branch.
        BloomManager.BloomQualities bloomQuality = (BloomManager.BloomQualities) PlayerPrefs.GetInt("BloomQuality", (int)BloomManager.BloomQualities.High); //default is High
        if (bloomQuality == BloomManager.BloomQualities.High)
        {
            btn_Bloom.GetComponent<Image>().color = Color.green;
            btn_Bloom.GetComponentInChildren<Text>().text = "High";
        }
        else if (bloomQuality == BloomManager.BloomQualities.Medium)
        {
            btn_Bloom.GetComponent<Image>().color = Color.yellow;
            btn_Bloom.GetComponentInChildren<Text>().text = "Medium";
        }
        else if (bloomQuality == BloomManager.BloomQualities.Low)
        {
            btn_Bloom.GetComponent<Image>().color = new Color(1, 0.6f, 0);
            btn_Bloom.GetComponentInChildren<Text>().text = "Low";
        }
        else if (bloomQuality == BloomManager.BloomQualities.xLow)
        {
            btn_Bloom.GetComponent<Image>().color = Color.yellow;
            btn_Bloom.GetComponentInChildren<Text>().text = "Low";
        }
        else
        {
            btn_Bloom.GetComponent<Image>().color = Color.red;
            // Passing true lets the search include inactive children when looking for the label.
            btn_Bloom.GetComponentInChildren<Text>(true).text = "Off";
        }

        bool viewHigh = PlayerPrefs.GetInt("ViewDistance", 1) == 1; //default is true
        btn_ViewDistance.GetComponent<Image>().color = viewHigh ? Color.green : Color.yellow;
        btn_ViewDistance.GetComponentInChildren<Text>(true).text = viewHigh ? "High" : "Low";

        bool deathRecording = PlayerPrefs.GetInt("DeathRecording", 1) == 1; //default is true
        btn_DeathRecorder.GetComponent<Image>().color = deathRecording ? Color.green : Color.red;
        btn_DeathRecorder.GetComponentInChildren<Text>(true).text = deathRecording ? "On" : "Off";        
    }

    public void FacebookLogout()
    {
        FacebookManager.LogOut();
    }

    public void SolverioStudio_FB()
    {
        // The analytics event is logged before the platform check, so it counts every press.
        Analytics.CustomEvent("MessageSolverio");        

        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/1000000000000000");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/1000000000000000");
        }
    }

    /// <summary>
    /// Asks Android's PackageManager through the Unity Java bridge for all installed packages and
    /// compares each package name with the argument; these calls depend on the Android player.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {
        var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var ca = up.GetStatic<AndroidJavaObject>("currentActivity");

        var packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        // The flag 0 requests the basic package list with no extra info.
        var appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int num = appList.Call<int>("size");
        for (int i = 0; i < num; i++)
        {
            var appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageNew = appInfo.Get<string>("packageName");
            // Returns true at the first name that compares equal; an empty list, or no match, ends
            // the loop and gives false.
            if (packageNew.CompareTo(package) == 0)
            {
                return true;
            }
        }

        return false;
    }

    #region SettingsToggleMethods
    /// <summary>
    /// Flips the stored sound flag, redraws the buttons, then applies the new mixer volume.
    /// </summary>
    public void SoundClick()
    {
        bool soundActive = PlayerPrefs.GetInt("SoundToggle", 1) == 1; //default is true
        PlayerPrefsManager.SetInt("SoundToggle", soundActive ? 0 : 1);
        RefreshUI();
        applyPrefs();
        // The event records the value from before the click, e.g. sound on before the click writes
        // 0 but logs isSoundActive as 1; the music, view distance and death recorder handlers log
        // the same way.
        Analytics.CustomEvent("OptionChanged", new Dictionary<string, object>
        {
            { "isSoundActive", soundActive? 1 : 0 }
        });
    }


    public void MusicClick()
    {
        bool musicActive = PlayerPrefs.GetInt("MusicToggle", 1) == 1; //default is true
        PlayerPrefsManager.SetInt("MusicToggle", musicActive ? 0 : 1);
        RefreshUI();
        applyPrefs();
        
        Analytics.CustomEvent("OptionChanged", new Dictionary<string, object>
        {
            { "isMusicActive", musicActive? 1 : 0 }
        });
    }


    /// <summary>
    /// Saves and applies the slider value but skips RefreshUI, since the slider is already showing
    /// that value.
    /// </summary>
    public void OnSensitivityChanged(float value)
    {
        PlayerPrefsManager.SetFloat("GyroSensitivity", value);
        applyPrefs();
    }

    /// <summary>
    /// Unlike the click handlers this receives the new value from the toggle and logs that new
    /// value, not the old one.
    /// </summary>
    public void OnPushToggleValueChanged(bool value)
    {
        Debug.Log("Onesignal - Setting push notifications to " + value);
        PlayerPrefsManager.SetInt("PushNotifications", value ? 1 : 0);
        // RefreshUI sets the toggle to the value just saved, so it does not fire this handler a
        // second time.
        RefreshUI();
        applyPrefs();

        Analytics.CustomEvent("OptionChanged", new Dictionary<string, object>
        {
            { "isPushActive", value }
        });
    }

    public void BloomClick()
    {
        // Cycle order: High goes to Medium, Medium to Low, Low to xLow, xLow to Off, and anything
        // else to High.
        BloomManager.BloomQualities bloomQuality = (BloomManager.BloomQualities)PlayerPrefs.GetInt("BloomQuality", (int)BloomManager.BloomQualities.High); //default is High
        BloomManager.BloomQualities newQuality;
        if (bloomQuality == BloomManager.BloomQualities.High)
        {
            newQuality = BloomManager.BloomQualities.Medium;
        }
        else if (bloomQuality == BloomManager.BloomQualities.Medium)
        {
            newQuality = BloomManager.BloomQualities.Low;
        }
        else if (bloomQuality == BloomManager.BloomQualities.Low)
        {
            newQuality = BloomManager.BloomQualities.xLow;
        }
        else if (bloomQuality == BloomManager.BloomQualities.xLow)
        {
            newQuality = BloomManager.BloomQualities.Off;
        }
        else
        {
            newQuality = BloomManager.BloomQualities.High;
        }

        // Stored as the enum's int, e.g. a stored Medium reads as Medium, Low is written, and both
        // RefreshUI and the event then use Low.
        PlayerPrefsManager.SetInt("BloomQuality", (int)newQuality);        
        RefreshUI();
        applyPrefs();

        Analytics.CustomEvent("OptionChanged", new Dictionary<string, object>
        {
            { "BloomQuality", (int)newQuality }
        });
    }

    /// <summary>
    /// Writes Off directly. The event marks that the change came from the lag menu.
    /// </summary>
    public void TurnOffBloom()
    {  
        // No read of the current value happens here, so calling it when bloom is already Off still
        // writes, reapplies and logs an event.
        PlayerPrefsManager.SetInt("BloomQuality", (int)BloomManager.BloomQualities.Off);
        RefreshUI();
        applyPrefs();

        Analytics.CustomEvent("OptionChanged", new Dictionary<string, object>
        {
            { "BloomQuality", (int)BloomManager.BloomQualities.Off },
            { "FromLagMenu", true }
        });
    }
    

    public void RenderDistanceClick()
    {
        bool viewHigh = PlayerPrefs.GetInt("ViewDistance", 1) == 1; //default is true
        // Stored as 1 for high and 0 for low; the next click flips it back.
        PlayerPrefsManager.SetInt("ViewDistance", viewHigh ? 0 : 1);
        RefreshUI();
        applyPrefs();

        Analytics.CustomEvent("OptionChanged", new Dictionary<string, object>
        {
            { "isRenderDistanceHigh", viewHigh? 1 : 0 }
        });
    }

    public void DeathRecorderClick()
    {
        bool deathRecording = PlayerPrefs.GetInt("DeathRecording", 1) == 1; //default is true
        PlayerPrefsManager.SetInt("DeathRecording", deathRecording ? 0 : 1);
        RefreshUI();
        applyPrefs();

        Analytics.CustomEvent("OptionChanged", new Dictionary<string, object>
        {
            { "isDeathRecorderActive", deathRecording? 1 : 0 }
        });
    }
    #endregion

    public void DisplayCredits()
    {
        creditsPanel.SetActive(true);
        Analytics.CustomEvent("CreditsOpened");
    }

    public void RateGame()
    {        
        // The market: scheme is handed to the device's store app.
        Application.OpenURL("market://details?id=com.SolverioStudio.SpaceTunnel");
    }
}
