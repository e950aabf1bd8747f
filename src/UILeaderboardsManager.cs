/*
 * Shows PlayFab leaderboards for the current game mode, switching between friends and world views
 * and between weekly and all-time statistics. Refresh is the single entry point: it clears the
 * list, shows the controls that match the login state, and then either fetches missing data or
 * draws cached rows. Each fetch stores its result in dataDictionnary and calls Refresh again, so
 * the world view takes two round trips, top 10 and then around the player, before it draws. Login,
 * linking and mode events either re-run Refresh or empty the cache first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelnoLia.TunnelRush;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardsManager : MonoBehaviour {

    [SerializeField] private GameObject playfabLoginButton;
    [SerializeField] private GameObject facebookLoginButton;
    [SerializeField] private GameObject inviteFriendsButton;
    [SerializeField] private Button friendsButton;
    [SerializeField] private Button worldButton;
    [SerializeField] private Button allTimeButton;
    [SerializeField] private Button weeklyButton;
    /// <summary>
    /// The view starts as world and weekly.
    /// </summary>
    private bool isFriendsOnly = false;
    private bool isWeekly = true;
    [SerializeField] private ScrollRect listScrollRect;
    [SerializeField] private GameObject prefabFriendElement;
    [SerializeField] private GameObject prefabWorldElement;
    [SerializeField] private GameObject prefabLeaderboardSeparator;

    [SerializeField] private Text txtGameMode;
    [SerializeField] private GameObject imgLoading;

    /// <summary>
    /// Caches fetched entries by statistic name. With a stat named Stat in weekly mode, the world
    /// keys are Stat_Weekly and Stat_Weekly_Arround, and the friends key is Stat_Weekly_Friends.
    /// </summary>
    private Dictionary<string, List<PlayerLeaderboardEntry>> dataDictionnary;
    private string targetLeaderboard;

    void Awake()
    {
        // Created here so that ClearData, called from OnEnable, finds it, since Awake runs before
        // OnEnable.
        imgLoading.SetActive(false);
        this.dataDictionnary = new Dictionary<string, List<PlayerLeaderboardEntry>>();
    }

    private void OnEnable()
    {
        EventsManager.AddListner(EventsManager.Events.PlayFabLoggedIn, Refresh);
        // Events that change who the player is, or whose friends are known, go to ClearData, which
        // empties the cache before refreshing. The others only redraw and reuse cached entries.
        EventsManager.AddListner(EventsManager.Events.FBLoginCompleted, ClearData);

        EventsManager.AddListner(EventsManager.Events.PlayFabFBLinked, Refresh);
        EventsManager.AddListner(EventsManager.Events.FBLoggedOut, ClearData);

        EventsManager.AddListner(EventsManager.Events.FBFriendsLoaded, Refresh);
        EventsManager.AddListner(EventsManager.Events.PlayFabFriendsLoaded, ClearData);

        EventsManager.AddListner(EventsManager.Events.FBPlayerLoaded, Refresh);
        EventsManager.AddListner(EventsManager.Events.GameModeChanged, Refresh);

        EventsManager.AddListner(EventsManager.Events.PlayFabNicknameChanged, Refresh);
        
        ClearData();
        // A display name of User followed by the PlayFab id opens the nickname menu; Start runs
        // the same test.
        if (PlayFabManager.IsLoggedIn() && PlayFabManager.accountInfo.TitleInfo.DisplayName == "User" + PlayFabManager.accountInfo.PlayFabId)
        {
            GameManager.instance.ShowNicknameMenu();
        }
    }

    private void Start()
    {
        if (PlayFabManager.IsLoggedIn() && PlayFabManager.accountInfo.TitleInfo.DisplayName == "User" + PlayFabManager.accountInfo.PlayFabId)
        {
            GameManager.instance.ShowNicknameMenu();
        }
    }

    private void OnDisable()
    {
        EventsManager.RemoveListner(EventsManager.Events.PlayFabLoggedIn, Refresh);
        EventsManager.RemoveListner(EventsManager.Events.FBLoginCompleted, ClearData);

        EventsManager.RemoveListner(EventsManager.Events.PlayFabFBLinked, Refresh);
        EventsManager.RemoveListner(EventsManager.Events.FBLoggedOut, ClearData);

        EventsManager.RemoveListner(EventsManager.Events.FBFriendsLoaded, Refresh);
        EventsManager.RemoveListner(EventsManager.Events.PlayFabFriendsLoaded, ClearData);

        EventsManager.RemoveListner(EventsManager.Events.FBPlayerLoaded, Refresh);
        EventsManager.RemoveListner(EventsManager.Events.GameModeChanged, Refresh);

        EventsManager.RemoveListner(EventsManager.Events.PlayFabNicknameChanged, Refresh);
    }

    private void ClearData()
    {
        // Empties each cached list before dropping the keys, then redraws. With no keys left,
        // Refresh fetches everything again.
        foreach (List<PlayerLeaderboardEntry> item in dataDictionnary.Values)
        {
            item.Clear();
        }
        dataDictionnary.Clear();
        Refresh();
    }

    public void PlayfabLogin()
    {
        PlayFabManager.Login(true);
    }
    
    private void Refresh()
    {
        // Destroy takes effect at the end of the frame, so old rows stay in the hierarchy this
        // frame while new ones are added beside them.
        LeaderboardFriendUI[] friendElements = listScrollRect.GetComponentsInChildren<LeaderboardFriendUI>();
        foreach (LeaderboardFriendUI friendElement in friendElements)
        {
            Destroy(friendElement.gameObject);
        }
        LeaderboardWorldUI[] worldElements = listScrollRect.GetComponentsInChildren<LeaderboardWorldUI>();
        foreach (LeaderboardWorldUI worldElement in worldElements)
        {
            Destroy(worldElement.gameObject);
        }
        LeaderboardSeparator[] separators = listScrollRect.GetComponentsInChildren<LeaderboardSeparator>();
        foreach (LeaderboardSeparator separator in separators)
        {
            Destroy(separator.gameObject);
        }
        // Shows friendsButton and weeklyButton when their flag is true, and the opposite buttons
        // otherwise.
        friendsButton.gameObject.SetActive(isFriendsOnly);
        worldButton.gameObject.SetActive(!isFriendsOnly);
        allTimeButton.gameObject.SetActive(!isWeekly);
        weeklyButton.gameObject.SetActive(isWeekly);

        facebookLoginButton.SetActive(!FB.IsLoggedIn);
        inviteFriendsButton.SetActive(FB.IsLoggedIn);
        playfabLoginButton.SetActive(false);
        // Hidden until a load started below shows it, so a view that makes no request has no spinner.
        imgLoading.SetActive(false);
        // Without a mode nothing is drawn, and the title keeps its old text.
        if (GameManager.CurrentMode == null) { return; }
        txtGameMode.text = GameManager.CurrentMode.modeName;

        // Every view needs a PlayFab login, and the friends view also needs Facebook. Each missing
        // login leaves its button as the only content.
        if (!PlayFabManager.IsLoggedIn())
        {
            playfabLoginButton.SetActive(true);
            return;
        }
        if (isFriendsOnly && !FB.IsLoggedIn)
        {
            facebookLoginButton.SetActive(true);
            return;
        }
        
        // Weekly mode appends _Weekly, so Stat becomes Stat_Weekly, and weekly and all-time data
        // are cached apart.
        targetLeaderboard = GameManager.CurrentMode.PlayfabStatName;
        
        if (isWeekly)
        {
            targetLeaderboard += "_Weekly";
        }

        if (isFriendsOnly)
        {
            if (!dataDictionnary.ContainsKey(targetLeaderboard+"_Friends"))
            {
                loadFriendsData();
            }
            else
            {
                displayFriendsData();
            }
                
        }
        else
        {
            // The world view needs both keys. The first Refresh loads the top 10, its callback's
            // Refresh loads the around list, and the third Refresh draws.
            if (!dataDictionnary.ContainsKey(targetLeaderboard))
            {
                loadWorldData();
            }
            else if (!dataDictionnary.ContainsKey(targetLeaderboard + "_Arround"))
            {
                loadWorldDataArround();
            }
            else {
                displayWorldData();
            }
        }
    }

    public void setIsWeekly(bool value)
    {
        isWeekly = value;
        Refresh();
        // Sent after redrawing; TutoManager completes its leaderboard tutorial on this event.
        EventsManager.TriggerEvent(EventsManager.Events.LeaderboardTypeChanged);
    }

    public void setIsFriends(bool value)
    {
        isFriendsOnly = value;
        Refresh();
        EventsManager.TriggerEvent(EventsManager.Events.LeaderboardTypeChanged);
    }

    private void loadFriendsData()
    {
        // Each of these early returns writes no key and shows nothing, so the next Refresh tries
        // again.
        if (!PlayFabManager.linkedToFB) { return; }
        if (FacebookManager.PlayingFriends == null || FacebookManager.PlayingFriends.Count <= 0) { return; }
        if (PlayFabManager.friends == null || PlayFabManager.friends.Count <= 0) { return; }

        imgLoading.SetActive(true);

        var request = new GetFriendLeaderboardRequest
        {
            StatisticName = targetLeaderboard,
            StartPosition = 0,
            MaxResultsCount = 100,
            IncludeFacebookFriends = true
        };
        PlayFabClientAPI.GetFriendLeaderboard(request, (result) =>
        {
            Debug.Log("Retrieved friends leaderboard: " + result.Leaderboard.Count);
            // Keys on the request's statistic name rather than targetLeaderboard, so a reply that
            // arrives after the view has changed is filed under the statistic it was asked for.
            this.dataDictionnary[request.StatisticName + "_Friends"] = result.Leaderboard;
            Refresh();
        }, (error) =>
        {
            Debug.Log("Error retreiving friends leaderboard:");
            GameManager.ShowInfo("Leaderboard error 1");
            imgLoading.SetActive(false);
            Debug.Log(error.ErrorMessage);
        });
    }

    private void displayFriendsData()
    {
        Debug.Log("displayFriendsData");

        foreach (PlayerLeaderboardEntry data in dataDictionnary[targetLeaderboard + "_Friends"])
        {
            // Skips entries with a zero score, and entries that are neither the player nor in
            // PlayFabManager.friends.
            if (data.StatValue == 0) { continue; }

            var isSelf = data.PlayFabId == PlayFabManager.accountInfo.PlayFabId;
            var playfabFriend = PlayFabManager.friends.Where((t) => t.FriendPlayFabId == data.PlayFabId).FirstOrDefault();
            if (!isSelf && playfabFriend == null) { continue; }
            object FBfriend = null;

            if (playfabFriend != null)
            {
                // Matches the Facebook friend by its id field against the PlayFab friend's
                // Facebook id. With no match, FBfriend stays null, and the player's own row never
                // gets one.
                FBfriend = FacebookManager.PlayingFriends.Where(t => ((t as Dictionary<string, object>)["id"] as string) == playfabFriend.FacebookInfo.FacebookId).FirstOrDefault();
            }

            GameObject go = Instantiate(prefabFriendElement);
            LeaderboardFriendUI leaderboardFriendUI = go.GetComponent<LeaderboardFriendUI>();
            leaderboardFriendUI.isSelf = isSelf;
            leaderboardFriendUI.friendData = data;
            leaderboardFriendUI.FBFriend = FBfriend as Dictionary<string, object>;
            // Passing false keeps the row's local layout values instead of its world position.
            leaderboardFriendUI.transform.SetParent(listScrollRect.content,false);
        }
        imgLoading.SetActive(false);
        // A value of 1 scrolls the list back to the top.
        listScrollRect.verticalNormalizedPosition = 1;
    }

    private void loadWorldData()
    {
        imgLoading.SetActive(true);

        // Asks for the top of the board from rank 0, at most 10 entries.
        var request = new GetLeaderboardRequest
        {
            StatisticName = targetLeaderboard,
            StartPosition = 0,
            MaxResultsCount = 10
        };
        PlayFabClientAPI.GetLeaderboard(request, (result) =>
        {
            Debug.Log("Retrieved world top 10 leaderboard: " + result.Leaderboard.Count);
            this.dataDictionnary[request.StatisticName] = result.Leaderboard;
            Refresh();
        }, (error) =>
        {
            Debug.Log("Error retreiving world top 10 leaderboard:");
            imgLoading.SetActive(false);
            GameManager.ShowInfo("Leaderboard error 2");
            Debug.Log(error.ErrorMessage);
        });
    }

    private void loadWorldDataArround()
    {
        imgLoading.SetActive(true);

        // Asks for up to 30 entries around the player, which may repeat rows already shown in the
        // top 10.
        var request = new GetLeaderboardAroundPlayerRequest
        {
            StatisticName = targetLeaderboard,
            MaxResultsCount = 30
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, (result) =>
        {
            Debug.Log("Retrieved world arround leaderboard: " + result.Leaderboard.Count);
            this.dataDictionnary[request.StatisticName + "_Arround"] = result.Leaderboard;
            Refresh();
        }, (error) =>
        {
            Debug.Log("Error retreiving world arround leaderboard:");
            imgLoading.SetActive(false);
            GameManager.ShowInfo("Leaderboard error 3");
            Debug.Log(error.ErrorMessage);
        });
    }

    private void displayWorldData()
    {
        GameObject separator = Instantiate(prefabLeaderboardSeparator);
        separator.GetComponentInChildren<Text>().text = "Top 10";
        separator.transform.SetParent(listScrollRect.content,false);

        foreach (PlayerLeaderboardEntry data in dataDictionnary[targetLeaderboard])
        {
            if (data.StatValue == 0) { continue; }
            GameObject go = Instantiate(prefabWorldElement);
            LeaderboardWorldUI leaderboardWorldUI = go.GetComponent<LeaderboardWorldUI>();
            leaderboardWorldUI.isSelf = data.PlayFabId == PlayFabManager.accountInfo.PlayFabId;
            leaderboardWorldUI.friendData = data;

            leaderboardWorldUI.transform.SetParent(listScrollRect.content, false);
        }

        GameObject separator2 = Instantiate(prefabLeaderboardSeparator);
        // The middle separator becomes a blank 8-unit gap with its first child hidden.
        separator2.GetComponent<LayoutElement>().preferredHeight = 8;
        separator2.transform.GetChild(0).gameObject.SetActive(false);
        separator2.transform.SetParent(listScrollRect.content, false);

        GameObject separator3 = Instantiate(prefabLeaderboardSeparator);
        separator3.GetComponentInChildren<Text>().text = "Near you";
        separator3.transform.SetParent(listScrollRect.content, false);

        // The around list uses the same zero-score filter and row setup as the top 10.
        foreach (PlayerLeaderboardEntry data in dataDictionnary[targetLeaderboard + "_Arround"])
        {
            if (data.StatValue == 0) { continue; }
            GameObject go = Instantiate(prefabWorldElement);
            LeaderboardWorldUI leaderboardWorldUI = go.GetComponent<LeaderboardWorldUI>();
            leaderboardWorldUI.isSelf = data.PlayFabId == PlayFabManager.accountInfo.PlayFabId;
            leaderboardWorldUI.friendData = data;

            leaderboardWorldUI.transform.SetParent(listScrollRect.content, false);
        }
        imgLoading.SetActive(false);
        listScrollRect.verticalNormalizedPosition = 1;
    }
}
