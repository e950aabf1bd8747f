/*
 * Runs three one-time tutorials: leaderboards, game modes and power-ups. Each tutorial whose
 * PlayerPrefs flag is not 1 listens for a start event. Its start handler shows the panel, adds a
 * completion listener where there is one, and unhooks itself. Completion hides the panel and
 * stores the flag as 1, so later sessions skip that tutorial.
 */
using VelnoLia.TunnelRush;
using UnityEngine;
using UnityEngine.Events;

public class TutoManager : MonoBehaviour {

    /// <summary>
    /// Counts ShowingMainMenu events. It is not reset in OnEnable, so the count carries over if
    /// this object is disabled and enabled again.
    /// </summary>
    private int mainMenuDisplayCount = 0;
    private float defaultTimeScale;
    [SerializeField] private GameObject panel_TutoLeaderboards;
    [SerializeField] private GameObject panel_TutoGameModes;
    [SerializeField] private GameObject panel_TutoPowerUps;

    private void OnEnable()
    {
        panel_TutoLeaderboards.SetActive(false);
        panel_TutoGameModes.SetActive(false);
        panel_TutoPowerUps.SetActive(false);

        // A missing key reads as 0, so a fresh install registers all three listeners. These keys
        // must match the ones written on completion.
        var tutoLeaderboards = PlayerPrefs.GetInt("TutoLeaderboards") == 1;
        if (!tutoLeaderboards)
        {
            EventsManager.AddListner(EventsManager.Events.ShowingMainMenu, enableTutoLeaderboards);
        }

        var tutoGameModes = PlayerPrefs.GetInt("TutoGameModes") == 1;
        if (!tutoGameModes)
        {
            EventsManager.AddListner(EventsManager.Events.GameModeUnlocked, enableTutoGameModes);
        }

        var tutoPowerUps = PlayerPrefs.GetInt("TutoPowerUps") == 1;
        if (!tutoPowerUps)
        {
            EventsManager.AddListner(EventsManager.Events.EnterStateGame, enableTutoPowerUps);
        }
    }

    /// <summary>
    /// Removes all five handlers whether or not they were added. A tutorial panel left open gets no
    /// completion event until OnEnable hides it and re-registers its start listener.
    /// </summary>
    private void OnDisable()
    {
        EventsManager.RemoveListner(EventsManager.Events.ShowingMainMenu, enableTutoLeaderboards);
        EventsManager.RemoveListner(EventsManager.Events.LeaderboardTypeChanged, completeTutoLeaderboards);
        EventsManager.RemoveListner(EventsManager.Events.GameModeUnlocked, enableTutoGameModes);
        EventsManager.RemoveListner(EventsManager.Events.GameModeChanged, completeTutoGameModes);
        EventsManager.RemoveListner(EventsManager.Events.EnterStateGame, enableTutoPowerUps);
    }

    void enableTutoLeaderboards()
    {
        mainMenuDisplayCount++;
        // The panel appears on the second main menu display, not the first. After that the
        // listener is removed, so the count stops at 2.
        if (mainMenuDisplayCount == 2)
        {
            panel_TutoLeaderboards.SetActive(true);
            EventsManager.AddListner(EventsManager.Events.LeaderboardTypeChanged, completeTutoLeaderboards);
            EventsManager.RemoveListner(EventsManager.Events.ShowingMainMenu, enableTutoLeaderboards);
        }
    }

    void completeTutoLeaderboards()
    {
        panel_TutoLeaderboards.SetActive(false);
        EventsManager.RemoveListner(EventsManager.Events.LeaderboardTypeChanged, completeTutoLeaderboards);
        PlayerPrefsManager.SetInt("TutoLeaderboards", 1);
    }

    void enableTutoGameModes()
    {
        panel_TutoGameModes.SetActive(true);
        EventsManager.AddListner(EventsManager.Events.GameModeChanged, completeTutoGameModes);
        EventsManager.RemoveListner(EventsManager.Events.GameModeUnlocked, enableTutoGameModes);
    }

    void completeTutoGameModes()
    {
        // Switching to TouchMode or Gyromode does not count; the panel stays up until some other
        // mode is chosen.
        if (GameManager.CurrentMode == GameManager.TouchMode || GameManager.CurrentMode == GameManager.Gyromode)
            return;
        panel_TutoGameModes.SetActive(false);
        EventsManager.RemoveListner(EventsManager.Events.GameModeChanged, completeTutoGameModes);
        PlayerPrefsManager.SetInt("TutoGameModes", 1);
    }

    void enableTutoPowerUps()
    {
        // The listener is unhooked first, so only the first game entered schedules the panel.
        // Invoke's 4.5 s delay runs on scaled time.
        EventsManager.RemoveListner(EventsManager.Events.EnterStateGame, enableTutoPowerUps);
        Invoke("startTutoPowerUps", 4.5f);
    }

    void startTutoPowerUps()
    {
        panel_TutoPowerUps.SetActive(true);
        GameManager.instance.PauseGame(false);
    }

    public void completeTutoPowerUps()
    {
        GameManager.instance.ResumeGame();
        GameManager.Player.acceleration = .05f;
        panel_TutoPowerUps.SetActive(false);
        PlayerPrefsManager.SetInt("TutoPowerUps", 1);
    }
}
