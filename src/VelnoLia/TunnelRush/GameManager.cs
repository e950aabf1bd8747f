/// <summary>
/// Game manager.
/// </summary>
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AmplifyBloom;
using VelnoLia.SimpleTween;
using Facebook.Unity;

namespace VelnoLia.TunnelRush
{
  public class GameManager : MonoBehaviour
  {
    /// <summary>
    /// Update sets this effect's LensStarburstStrength on every frame that is not Paused, following
    /// the eased starburst value.
    /// </summary>
    [SerializeField] private AmplifyBloomEffect bloom;
    
    public enum GameState : int
    {
      InMenus = 0,
      Playing = 1,
      Paused = 2,
      Dead   = 3,
    }
    
    GameState m_state;
    /// <summary>
    /// Every state change goes through this setter, so the device screen is kept awake only while a
    /// run is Playing; every other state hands sleep back to the system setting.
    /// </summary>
    private GameState state
    {
      get {
        return m_state;
      }
      set {
        m_state = value;
        Screen.sleepTimeout = m_state == GameState.Playing ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
      }
    }
    
    private PlayerControl player;
    private LevelManager levelManager;
    private MenuSystem menuSystem;
    private MenuScreen mainMenu;
    private MenuScreen pauseMenu;
    private MenuScreen noLifesMenu;
    private MenuScreen noMoneyMenu;
    private MenuScreen shopMenu;
    private MenuScreen startMenu;
    private MenuScreen lagMenu;
    private MenuScreen optionsMenu;
    private MenuScreen NicknameMenu;
    private MenuScreen restartMenu;
    private InfoPopup infoPopup;
    private CanvasGroup screenFade;
    /// <summary>
    /// ScreenFaderFadeIn removes this tween before starting a new one, so an older fade stops
    /// driving the overlay alpha.
    /// </summary>
    private Tween fadeTween;
    
    /// <summary>
    /// Counts paid continues in the current run. StartGame resets it and continueRun increments it.
    /// GameOver uses it to price the continue and to decide whether the continue button is shown.
    /// </summary>
    private int continueCounter =  0;
    
    /// <summary>
    /// The distance at which the last game over occured.
    /// It is used to subtract it from the currently reached one.
    /// </summary>
    [HideInInspector] public float previousCrashAtDistance = 0f;
    
    private PaymentButton ContinuePaymentButton;
    
    private PaymentButton btn5Lifes;
    
    private PaymentButton btnRefillLifes;
    
    /// <summary>
    /// Update eases toward these targets. Slow motion runs time and music at 0.6 of normal.
    /// </summary>
    float basePitch = 1f;
    float baseTimeScale = 1f;
    float slowPitch = 0.6f;
    float slowTimeScale = 0.6f;
    float slowStarburst = 16f; 

    float m_baseStarburst;
    [HideInInspector]
    public float baseStarburst
    {
      get { return m_baseStarburst ; }
      // The slow-motion starburst target is always four times the base. Setting the base, for
      // example to 2, also sets slowStarburst to 8.
      set { m_baseStarburst = value; slowStarburst = m_baseStarburst*4; }
    }

    /// <summary>
    /// Update moves these smoothed values toward the base or slow targets each frame. It then
    /// applies them, scaled by fast-forward, to Time.timeScale, the music pitch and the bloom
    /// starburst.
    /// </summary>
    float m_TargetTimeScale;
    float m_TargetMusicPitch;
    float m_TargetStarburst;

    [HideInInspector]
    public bool FFButtonPressed = false;
    [HideInInspector]
    public bool isSlowMotion = false;
    [HideInInspector]
    public bool isFastMotion = false;

    /// <summary>
    /// These accessors return null when no GameManager has run Awake. CurrentState and MusicAS read
    /// instance directly.
    /// </summary>
    public static PlayerControl Player { get { return instance ? instance.player : null; } }
    public static LevelManager LevelManager { get { return instance ? instance.levelManager : null; } }
    public static MenuSystem MenuSystem { get { return instance ? instance.menuSystem : null; } }
    
    public static GameState CurrentState { get { return instance.state; } }
    
    public Camera UICamera;

    public static GameManager instance;
    
    AudioSource musicAS;
    /// <summary>
    /// Update writes this source's pitch on every frame that is not Paused.
    /// </summary>
    public static AudioSource MusicAS
    {
      get { return instance.musicAS; }
      set { instance.musicAS = value; }
    }

    /// <summary>
    /// Holds the current mode's record, read at run start. Once TotalDistance passes it, Update
    /// shows the new-record popup and sets brokenRecord, which also tells GameOver to save the new
    /// record.
    /// </summary>
    private float targetDistance;
    private bool brokenRecord = false;


    [SerializeField] private Sprite imgTouchMode;
    [SerializeField] private Sprite imgGyroMode;
    [SerializeField] private Sprite imgLeftMode;
    [SerializeField] private Sprite imgRightMode;
    [SerializeField] private Sprite imgSwitchMode;
    [SerializeField] private Sprite imgReverseMode;
    [SerializeField] private Sprite imgHardMode;
    
    //The current mode, used to figure out which record to break.
    public static GameMode CurrentMode = TouchMode; //Default untill someone tries another mode for the first time.
    
    public static GameMode TouchMode;
    public static GameMode Gyromode;
    public static GameMode LeftMode;
    public static GameMode RightMode;
    public static GameMode SwitchMode;
    public static GameMode ReverseMode;
    public static GameMode HardMode;

    //Stores a value for the record distance for a mode,
    //An icon used in the UI, a description, and a distance required to unlock,
    //as well as indications on how the mode modifies the game.
    public class GameMode
    {
      public PlayerControl.MobileInputMode inputMode;
      public string modeName;
      public string PlayfabStatName;
      public Sprite image;
      public string description;
      string recordDistancePrefsName;
      float unlockRequiredDistance;
      
      public GameMode (PlayerControl.MobileInputMode inputMode,    //Available modes: Touch, Accelerometer.
                  string modeName,                                 //the name of the mode that will appear in lists.
                  string PlayfabStatName,
                  string recordDistancePrefsName,                  //the PlayerPrefs key for this mode's record distance.
                  Sprite image,                                    //the image used to represent this mode in the UI.
                  string description,                              //A short description of what makes that mode unique and interesting.
                  float unlockRequiredDistance)                    //The total distance required to unlock this mode.
      {
        this.inputMode = inputMode;
        this.modeName = modeName;
        this.PlayfabStatName = PlayfabStatName;
        this.recordDistancePrefsName = recordDistancePrefsName;
        this.image = image;
        this.description = description;
        this.unlockRequiredDistance = unlockRequiredDistance;
      }
      
      /// <summary>
      /// Reads the saved record, which is 0 when nothing is stored, and writes through
      /// PlayerPrefsManager. OnEnterStateGame treats 0 as no record yet.
      /// </summary>
      public float RecordDistance
      {
        get { return PlayerPrefs.GetFloat(recordDistancePrefsName, 0f); }
        set { PlayerPrefsManager.SetFloat(recordDistancePrefsName, value); }
      }
      
      /// <summary>
      /// Positive while the mode is locked. For example, 15000 required with 6200 travelled gives
      /// 8800. The value turns negative once the saved total passes the threshold.
      /// </summary>
      public float unlockDistanceRemaining
      {
        get { return unlockRequiredDistance - PlayerPrefs.GetInt("AllTimeTotalDistance"); }
      }
    }

    [SerializeField] private RectTransform variablesPanel;

    /// <summary>
    /// Publishes the singleton that the static accessors use and builds the static GameMode objects
    /// with this scene's sprites. The smoothing targets start at the base values, so Update begins
    /// without a slow-motion ramp.
    /// </summary>
    void Awake ()
    {
      instance = this;

      player = FindObjectOfType<PlayerControl> ();
      levelManager = FindObjectOfType<LevelManager> ();
      TouchMode = new GameMode (PlayerControl.MobileInputMode.Touch,          //Touch mode. Movements on the screen, up down, left & right will move the ship.
              "Touch Mode",
              "TouchMode",
              "TouchModeRecordDistance",
              imgTouchMode,
              "Press your screen to control the ship.",
              0f);
      Gyromode = new GameMode (PlayerControl.MobileInputMode.Accelerometer,   //Gyro mode. Tilting the phone (up/down right/left) will make the ship go in that direction.
              "Gyro Mode",
              "GyroMode",
              "GyroModeRecordDistance",
              imgGyroMode,
              "Tilt your phone to control the ship.",
              0f);
      LeftMode = new GameMode (PlayerControl.MobileInputMode.Touch,           //Left mode. Tapping on the screen will only make the ship turn left. See the script.
              "Left Only Mode",
              "LeftMode",
              "LeftModeRecordDistance",
              imgLeftMode,
              "Broken engine! You can only turn left.",
              5000f);
      RightMode = new GameMode (PlayerControl.MobileInputMode.Touch,          //Right mode. Tapping on the screen will only make the ship turn right. See the script.
              "Right Only Mode",
              "RightMode",
              "RightModeRecordDistance",
              imgRightMode,
              "Broken engine! You can only turn right.",
              5000f);
      SwitchMode = new GameMode (PlayerControl.MobileInputMode.Touch, 
         "Switch Mode",
         "SwitchMode",
         "SwitchModeRecordDistance",
         imgSwitchMode,
         "Left is right, right is left. Switch your mind.",
         15000f);
      ReverseMode = new GameMode (PlayerControl.MobileInputMode.Touch, 
         "Reverse Mode",
         "ReverseMode",
         "ReverseModeRecordDistance",
         imgReverseMode,
         "Go backward they said. It's gonna be fun they said.",
         20000f);
      HardMode = new GameMode (PlayerControl.MobileInputMode.Touch,
         "Hard Mode",
         "HardMode",
         "HardModeRecordDistance",
         imgHardMode,
         "More turns. Tighter turns. Did you see this one coming?",
         25000f);

      // Static initialization runs before Awake has built TouchMode, so CurrentMode starts null.
      // It is filled here only when no mode is set, which keeps a mode chosen earlier.
      if (CurrentMode == null)
        CurrentMode = TouchMode;

      m_TargetTimeScale = baseTimeScale;
      m_TargetMusicPitch = basePitch;
      m_TargetStarburst = baseStarburst;
    }
    
    /// <summary>
    /// Start runs after every object's Awake. The menu screens are fetched by name through
    /// MenuSystem, and the payment buttons get their prices and paid handlers here.
    /// </summary>
    void Start ()
    {
      // At 30 fps, Update's ease factors come to about 0.67 per frame in slow motion and about
      // 0.10 otherwise.
      Application.targetFrameRate = 30;
      menuSystem = FindObjectOfType<MenuSystem> ();
      mainMenu = menuSystem.GetScreen ("MainMenu");
      pauseMenu = menuSystem.GetScreen ("PauseMenu");
      noLifesMenu = menuSystem.GetScreen ("NoLifesMenu");
      noMoneyMenu = menuSystem.GetScreen("NoMoneyMenu");
      shopMenu = menuSystem.GetScreen("ShopMenu");
      startMenu = menuSystem.GetScreen("StartMenu");
      lagMenu = menuSystem.GetScreen("LagMenu");
      optionsMenu = menuSystem.GetScreen("OptionsMenu");
      NicknameMenu = menuSystem.GetScreen("NicknameMenu");
      restartMenu = menuSystem.GetScreen ("RestartMenu");
      screenFade = GameObject.Find ("ScreenFade").GetComponent<CanvasGroup> (); 
      infoPopup = FindObjectOfType<InfoPopup> ();
      
      // The continue button is the PaymentButton under the restart screen, and paying it runs
      // continueRun.
      ContinuePaymentButton = restartMenu.GetComponentInChildren<PaymentButton>();
      ContinuePaymentButton.OnPaid += continueRun;
      
      // Found by object name. This button gets price 5 and grants five lives through
      // FiveLifesPaid.
      btn5Lifes = GameObject.Find("PaymentButton_2Lifes").GetComponent<PaymentButton>();
      btn5Lifes.Price = 5;
      btn5Lifes.OnPaid += FiveLifesPaid;
      
      btnRefillLifes = GameObject.Find("PaymentButton_Refill").GetComponent<PaymentButton>();
      btnRefillLifes.Price = 10;
      btnRefillLifes.OnPaid += RefillLifesPaid;
      
      // Starting fully opaque lets OnEnterStateMenus reveal the main menu with a one-second
      // fade-out.
      screenFade.alpha = 1f;      
      OnEnterStateMenus ();
      
      MyAdsManager.MyStart ();

      optionsMenu.GetComponent<OptionsMenu>().applyPrefs();
    }
    
    /// <summary>
    /// Returns to the main menu: shows it, resets the level and the player, plays menu track 0 and
    /// fades the overlay away. It is reached from Start, and from the home button after a fade-in.
    /// </summary>
    private void OnEnterStateMenus()
    {
      RateApp.instance.Display();
      menuSystem.ShowScreen (mainMenu, 0.5f);

      EventsManager.TriggerEvent(EventsManager.Events.ShowingMainMenu);
      
      state = GameState.InMenus;
    
      
      levelManager.Reset ();
      player.Reset();
      
      ShowCurrencies();
      
      SoundManager.PlayMusic(0);
      
      ScreenFaderFadeOut (1);    
    }
    
    /// <summary>
    /// Runs when StartGame's fade-in completes, while the screen is fully covered. The player reset
    /// and level start therefore happen out of sight before the 0.4 s fade-out.
    /// </summary>
    private void OnEnterStateGame()
    {
      menuSystem.HUD.Show ();
      PowerUpsUI.instance.Restart();
      player.Reset();
      
      targetDistance = CurrentMode.RecordDistance;
      brokenRecord = false;

      // A mode with no saved record counts as already broken. No NEW RECORD popup appears, and
      // GameOver saves this run's distance as the first record.
      if (targetDistance == 0)
        brokenRecord = true;
      
      state = GameState.Playing;
      levelManager.StartGame ();
      AppAdvisory.VSGIF.Record.DOReset();
      AppAdvisory.VSGIF.Record.DORec();

      // Integer Random.Range excludes its upper bound, so this picks a track from 1 to SongsCount
      // minus 1 and leaves track 0 to the menus.
      SoundManager.PlayMusic(Random.Range(1, SoundManager.SongsCount()));
      
      ScreenFaderFadeOut (0.4f);

      EventsManager.TriggerEvent(EventsManager.Events.EnterStateGame);
    }
    
    /// <summary>
    /// The callers use these action codes: 0 restart, 1 paid continue, 2 home, 3 try another mode.
    /// </summary>
    private void reportRestartActionAnalytic(int action) {
      //Record and log what the player did after a crash.
      Analytics.CustomEvent ("RestartAction",
                  new Dictionary<string, object> {
          { "counter", continueCounter },
          { "distance", (int) levelManager.TotalDistance },
          { "previousCrashDistance", (int) previousCrashAtDistance },
          { "action", action }
        });
    }

    /// <summary>
    /// The continue price doubles from 5 and is capped at 30. Counter 0 gives 5, 1 gives 10, 2
    /// gives 20, and 3 gives 40, which is capped to 30. GameOver sets the price before continueRun
    /// increments the counter.
    /// </summary>
    private int getContinueWithSpacegemsQte()
    {
      return Mathf.Min(5 * (1 << (continueCounter)), 30);
    }
    
    /// <summary>
    /// Handles a paid continue. It adds a life, mirroring the RemoveLife in GameOver, and resumes
    /// the same run without resetting the level or the distance.
    /// </summary>
    private void continueRun()
    {
      reportRestartActionAnalytic (1);
      LifesManager.AddLife();
      
      player.Revive();
      menuSystem.ExitAll(0.5f);
      menuSystem.HUD.Show();
      PowerUpsUI.instance.Restart();
      
      SoundManager.UnpauseMusic();
      
      state = GameState.Playing;
      AppAdvisory.VSGIF.Record.DOReset();
      AppAdvisory.VSGIF.Record.DORec();

      // Recording the crash distance here means GameOver later adds only the distance covered
      // since this continue to AllTimeTotalDistance.
      continueCounter++;
      previousCrashAtDistance = LevelManager.TotalDistance;
    }

    public void FacebookLogout()
    {
      FB.LogOut();
      StartCoroutine(LogoutCheck());
    }

    /// <summary>
    /// Polls the login state every 0.5 s for at most 15 checks, about 7.5 s. It raises FBLoggedOut
    /// on the first check that finds no login; if the login persists, nothing is raised.
    /// </summary>
    IEnumerator LogoutCheck()
    {
      for (int i = 0; i < 15; i++)
      {
        yield return new WaitForSeconds(0.5f);
        if (!FB.IsLoggedIn)
        {
          Debug.Log("Facebook logged out");
          EventsManager.TriggerEvent(EventsManager.Events.FBLoggedOut);
          break;
        }
      }
    }
    
    /// <summary>
    /// Paid handler for the price-5 button. It grants five lives, one AddLife call each, logs the
    /// quantity and closes the no-lives panel.
    /// </summary>
    void FiveLifesPaid()
    {
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();

      Analytics.CustomEvent ("GetMoreLifes",
                             new Dictionary<string, object> {
        {"Qte", 5 }
      });

      CloseLifesPanel();
    }
    
    /// <summary>
    /// Paid handler for the price-10 button. It grants ten lives the same way, one call per life.
    /// </summary>
    void RefillLifesPaid ()
    {
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();
      LifesManager.AddLife();

      Analytics.CustomEvent ("GetMoreLifes",
                            new Dictionary<string, object> {
        {"Qte", 10 }
      });

      CloseLifesPanel();
    }

    /// <summary>
    /// Like the other Show methods, this returns early when Start found no such screen.
    /// </summary>
    public void ShowLifesPanel ()
    {
      if (noLifesMenu == null)
        return;
      SoundManager.PlaySfx ("ButtonInvalid");
      
      noLifesMenu.Show (0.3f);

      Analytics.CustomEvent ("GetMoreLifes");
    }
    
    public void CloseLifesPanel ()
    {
      SoundManager.PlaySfx ("ButtonPress");
      
      noLifesMenu.Hide (0.3f);
    }

    public void ShowStartMenu()
    {
      if (startMenu == null)
        return;
      SoundManager.PlaySfx("ButtonPress");
      
      startMenu.Show(0.3f);
    }

    public void CloseStartPanel()
    {
      SoundManager.PlaySfx("ButtonPress");

      startMenu.Hide(0.3f);
    }

    public void ShowLagMenu()
    {
      if (lagMenu == null)
        return;
      SoundManager.PlaySfx("ButtonPress");

      lagMenu.Show(0.3f);
    }

    public void CloseLagMenu()
    {
      SoundManager.PlaySfx("ButtonPress");

      lagMenu.Hide(0.3f);
    }

    public void ShowNoMoneyMenu()
    {
      if (noMoneyMenu == null)
        return;
      SoundManager.PlaySfx("ButtonPress");

      noMoneyMenu.Show(0.3f);
    }

    public void CloseNoMoneyMenu()
    {
      SoundManager.PlaySfx("ButtonPress");

      noMoneyMenu.Hide(0.3f);
    }

    /// <summary>
    /// The getter always returns the off-screen point, so each call slides the panel from y 60 to y
    /// 0 over 0.5 s, wherever it was before.
    /// </summary>
    public void ShowCurrencies ()
    {
      variablesPanel.gameObject.SetActive(true);

      SimpleTweener.AddTween(
        () => { return new Vector2(20f, 60f); }, 
        x => { variablesPanel.anchoredPosition = x; }, 
        new Vector2(20f, 0f), 
        0.5f);
    }

    /// <summary>
    /// Slides the panel back up to y 60 with ease-in. The panel is left active.
    /// </summary>
    public void HideCurrencies ()
    {
      SimpleTweener.AddTween(
          () => { return new Vector2(20f, 0f); }, 
          x => { variablesPanel.anchoredPosition = x; }, 
          new Vector2(20f, 60f), 
          0.5f)
          .Ease(Easing.EaseIn);
    }

    public void ShowShopMenu()
    {
      if (shopMenu == null)
        return;
      SoundManager.PlaySfx("ButtonPress");
      
      shopMenu.Show(0.3f);
    }

    public void CloseShopMenu()
    {
      SoundManager.PlaySfx("ButtonPress");
      
      shopMenu.Hide(0.3f);
    }

    public void ShowOptionsMenu ()
    {
      if (optionsMenu == null)
        return;
      SoundManager.PlaySfx("ButtonPress");
      
      optionsMenu.Show (0.3f);
    }
    
    public void CloseOptionsPanel ()
    {
      SoundManager.PlaySfx("ButtonPress");
      
      optionsMenu.Hide (0.3f);
    }

    public void ShowNicknameMenu()
    {
      if (NicknameMenu == null)
        return;
      SoundManager.PlaySfx("ButtonPress");

      NicknameMenu.Show(0.3f);
    }

    public void CloseNicknamePanel()
    {
      SoundManager.PlaySfx("ButtonPress");

      NicknameMenu.Hide(0.3f);
    }

    /// <summary>
    /// GameOver invokes this by name after 1.5 s. It stops the recording and shows the restart
    /// screen along with the currencies.
    /// </summary>
    private void OnEnterStateDeath ()
    {
      AppAdvisory.VSGIF.Record.DOStop();
      menuSystem.ShowScreen (restartMenu, 0.5f);
      ShowCurrencies();
    }
    
    /// <summary>
    /// The 0.8 s fade-in covers the screen before OnEnterStateMenus resets everything, so the reset
    /// is hidden.
    /// </summary>
    public void OnHomeButtonClick ()
    {   
      reportRestartActionAnalytic (2);

      MyAdsManager.ShowAd();
      SoundManager.PlaySfx ("ButtonPress");
      
      menuSystem.ExitAll (0.5f);
      ScreenFaderFadeIn (0.8f, () => {
        OnEnterStateMenus();
      });
    }

    public void OnRestartButtonClick()
    {
      reportRestartActionAnalytic (0);

      // The ad plays only when a run can start. StartGame itself handles the case of no lives.
      if (LifesManager.GetQte () > 0)
        MyAdsManager.ShowAd ();


      SoundManager.PlaySfx ("ButtonPress");
      StartGame ();
    }

    /// <summary>
    /// The mode is switched before StartGame, so OnEnterStateGame reads the new mode's record as
    /// the target.
    /// </summary>
    public void TryMode (GameMode mode)
    {
      CurrentMode = mode;
      
      EventsManager.TriggerEvent (EventsManager.Events.GameModeChanged);
      reportRestartActionAnalytic (3);

      if (LifesManager.GetQte () > 0)
        MyAdsManager.ShowAd ();
      
      SoundManager.PlaySfx ("ButtonPress");
      StartGame ();
    }

    public void OnPlayButtonClick()
    {
      // With zero lives the purchase panel opens instead of the start screen.
      if (LifesManager.GetQte() == 0)
      {
        Debug.Log("Not enough lifes");
        ShowLifesPanel();
      }
      else {
        ShowStartMenu();
      }
    }

    /// <summary>
    /// The counters reset immediately, while OnEnterStateGame waits for the 0.8 s fade. The start
    /// panel closes in both branches.
    /// </summary>
    public void StartGame()
    {
      if (LifesManager.GetQte() > 0)
      {
        menuSystem.ExitAll(0.5f);
        ScreenFaderFadeIn(0.8f, () => {
          OnEnterStateGame();
        });    
      
        continueCounter = 0;
        previousCrashAtDistance = 0f;
      } 
      else {
        Debug.Log("Not enough lifes");
        ShowLifesPanel();
      }
      CloseStartPanel();
    }
    
    /// <summary>
    /// Reached through OnGameOver. A life is removed, and the continue button is shown or hidden
    /// and priced from the current continueCounter, before the distance and record are saved and
    /// the stats reported.
    /// </summary>
    public void GameOver ()
    {
      state = GameState.Dead;
      
      menuSystem.HUD.Hide ();
      PowerUpsUI.instance.Stop();
      
      SoundManager.PauseMusic (0.2f);

      // A stored LifesCheat value of 1 skips the life cost.
      if (PlayerPrefs.GetInt("LifesCheat") != 1)
      {
        LifesManager.RemoveLife();
      }
      
      // The button shows for counters 0 to 4, so a run offers at most five continues.
      ContinuePaymentButton.gameObject.SetActive(continueCounter <= 4);
      ContinuePaymentButton.Price = getContinueWithSpacegemsQte ();
      
      // Adds only the distance since the last continue. For example, crashing at 1200, continuing
      // and crashing at 1800 adds 1200 and then 600.
      PlayerPrefsManager.AddInt ("AllTimeTotalDistance", (int) (LevelManager.TotalDistance - previousCrashAtDistance));
      
      if (brokenRecord) {
        CurrentMode.RecordDistance = levelManager.TotalDistance;
      }

      PlayFabManager.UpdatePlayerStatistics();
      LeaderboardsManager.ReportRecordDistance ();
      AchievementsManager.ReportRecordDistance ();
      
      Analytics.CustomEvent ("GameOver",
                             new Dictionary<string, object> {
                               { "counter", continueCounter },
                               { "distance", levelManager.TotalDistance },
                               { "previousCrashDistance", previousCrashAtDistance },
                               { "gameMode", CurrentMode.modeName },
                               { "SloMoUsed", PowerUpsUI.instance.SloMoUsed},
                               { "ShieldsUsed", PowerUpsUI.instance.ShieldsUsed}
                             });
      
      
      // Invoke finds the method by its name string, so renaming OnEnterStateDeath breaks this call
      // without a compile error.
      Invoke ("OnEnterStateDeath", 1.5f);
    }
    
    /// <summary>
    /// Does nothing unless the state is Playing. Passing showMenu as false pauses without showing
    /// the pause screen.
    /// </summary>
    public void PauseGame (bool showMenu = true)
    {
      if (state != GameState.Playing)
        return;

      AppAdvisory.VSGIF.Record.DOStop();
      // Update skips its smoothing while Paused, so nothing overwrites this zero timeScale.
      Time.timeScale = 0f;
      state = GameState.Paused;
      SoundManager.PlaySfx ("ButtonInvalid");
      SoundManager.PauseMusic (0.5f);
      
      if (showMenu)
        pauseMenu.Show (0.3f);
    }
    
    /// <summary>
    /// timeScale is set straight to 1. From the next frame Update applies the smoothed target
    /// again, along with any fast-forward.
    /// </summary>
    public void ResumeGame ()
    {   
      AppAdvisory.VSGIF.Record.DORec();
      Time.timeScale = 1f;
      state = GameState.Playing;
      SoundManager.PlaySfx ("ButtonInvalid");
      SoundManager.UnpauseMusic();
      pauseMenu.Hide (0.3f);
    }
    
    /// <summary>
    /// Static entry point for the end of a run; it needs the instance that Awake sets.
    /// </summary>
    public static void OnGameOver ()
    {
      instance.GameOver ();
    }
    
    public static void ShowInfo (string msg)
    {
      if (instance == null)
        return;
      
      instance.infoPopup.ShowMessage (msg, 2, 0.3f);
    }

    /// <summary>
    /// Fades the overlay from 0 to 1 over the given time, replacing any earlier fade tween. The
    /// callback runs only once the screen is fully covered.
    /// </summary>
    private void ScreenFaderFadeIn (float time, Callback onCompletedCB)
    {
      if (fadeTween != null)
      {
        SimpleTweener.RemoveTween (fadeTween);
      }
      
      screenFade.gameObject.SetActive (true);
      screenFade.alpha = 0;
      
      fadeTween = SimpleTweener.AddTween (
        () => { return screenFade.alpha; },
        x => { screenFade.alpha = x; },
        1, time)
        .OnCompleted (onCompletedCB);
    }
    
    /// <summary>
    /// Does nothing while the overlay is inactive. Otherwise it fades to 0 and then deactivates the
    /// overlay so it stops covering the UI.
    /// </summary>
    private void ScreenFaderFadeOut (float time)
    {
      if (screenFade.gameObject.activeSelf) {
        fadeTween = SimpleTweener.AddTween (
          () => { return screenFade.alpha; },
          x => { screenFade.alpha = x; },
          0, time)
          .OnCompleted (() => {
            screenFade.gameObject.SetActive (false);
          });
      }
    }
    
    /// <summary>
    /// Forcing the overlay active and opaque gives the fade-out something to fade, which produces a
    /// brief flash.
    /// </summary>
    public static void FlashScreen (float fadeTime = 0.5f)
    {
      instance.screenFade.gameObject.SetActive (true);
      instance.screenFade.alpha = 1;
      instance.ScreenFaderFadeOut (fadeTime);
    }
    
    #region Update
    void Update ()
    {
      if (state == GameState.Playing) {
        // brokenRecord makes this fire once per run. With a record of 3000, the popup appears on
        // the first frame past 3000.
        if (levelManager.TotalDistance > targetDistance && !brokenRecord) {
          ShowInfo ("NEW RECORD!");
          MenuSystem.HUD.OnNewRecord();
          brokenRecord = true;
        }
        
        // Cancel pauses only while the pause screen is not already active.
        if (Input.GetButtonDown ("Cancel") && !pauseMenu.isActiveAndEnabled) 
          PauseGame ();
      }
      
      // Skipped while Paused so that the zero timeScale set by PauseGame stays in place.
      if (state != GameState.Paused) {
        //Lerp the current Time and Music values to their respective targets.
        if (isSlowMotion) {
          // Unscaled time keeps the easing rate independent of the timeScale being changed.
          // Mathf.Lerp clamps its factor at 1, and at 30 fps slow motion closes about 0.033/0.05 ≈
          // 0.67 of the gap per frame.
          m_TargetTimeScale = Mathf.Lerp (m_TargetTimeScale, slowTimeScale, Time.unscaledDeltaTime / 0.05f);
          m_TargetMusicPitch = Mathf.Lerp (m_TargetMusicPitch, slowPitch, Time.unscaledDeltaTime / 0.05f);
          m_TargetStarburst = Mathf.Lerp (m_TargetStarburst, slowStarburst, Time.unscaledDeltaTime / 0.05f);
        } else {
          // The return to normal is gentler: about 0.033/0.32 ≈ 0.10 of the gap per frame at 30
          // fps.
          m_TargetTimeScale = Mathf.Lerp (m_TargetTimeScale, baseTimeScale, Time.unscaledDeltaTime / 0.32f);
          m_TargetMusicPitch = Mathf.Lerp (m_TargetMusicPitch, basePitch, Time.unscaledDeltaTime / 0.32f);
          m_TargetStarburst = Mathf.Lerp (m_TargetStarburst, m_baseStarburst, Time.unscaledDeltaTime / 0.32f);
        }

        // Fast-forward applies only while Playing. It doubles the eased timeScale and multiplies
        // pitch by 1.2, so 1.0 becomes 2.0 and 1.2, and in slow motion 0.6 becomes 1.2 and 0.72.
        bool fastForwarding = CurrentState == GameState.Playing && FFButtonPressed;

        Time.timeScale = m_TargetTimeScale * (fastForwarding ? 2 : 1);
        musicAS.pitch = m_TargetMusicPitch * (fastForwarding ? 1.2f : 1);
        bloom.LensStarburstStrength = m_TargetStarburst;
      }
    }
    #endregion

    #region Miscelaneous
    /// <summary>
    /// Button handler that forwards to the leaderboard manager.
    /// </summary>
    public void showLeaderboard ()
    {
      LeaderboardsManager.ShowLeaderboards ();
    }

    public void showAchievements ()
    {
      AchievementsManager.ShowAchievements ();
    }

    /// <summary>
    /// Logs the click as an analytics event, then opens a store search through a market link.
    /// </summary>
    public void btn_MoreGames ()
    {
      Analytics.CustomEvent("MoreAppsClick");
      Application.OpenURL ("market://search?q=pub:Example Publisher");
    }
    #endregion
    
  }
}
