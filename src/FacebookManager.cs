/*
 * Wraps the Facebook SDK in static methods for initialization, login, sharing, app invites, app
 * requests and Graph queries. After login, OnLoginComplete fires FBLoginCompleted right away and
 * starts two Graph requests. Their callbacks later fill FullName, UserTexture and PlayingFriends
 * and fire FBPlayerLoaded and FBFriendsLoaded through EventsManager. The player callback also
 * passes the access token to PlayFabManager. Friend pictures are cached by id in FriendImages, and
 * LogOut resets all of this cached data.
 */
using UnityEngine;
using Facebook.Unity;
using Assets.Scripts.Facebook;
using System.Collections.Generic;
using System;
using UnityEngine.Analytics;
using System.Runtime.InteropServices;
using UnityEngine.SocialPlatforms;

public class FacebookManager : MonoBehaviour {

    /// <summary>
    /// PromptForLogin asks for these; the publish permission is requested separately through
    /// PromptForPublish.
    /// </summary>
    private static readonly List<string> readPermissions = new List<string> {
        "public_profile",
        "user_friends",
    };

    private static readonly List<string> publishPermissions = new List<string> {
        "publish_actions"
    };

    /// <summary>
    /// AppInvite sends this link, and DeepLinkCallback compares incoming deferred link URLs against
    /// it.
    /// </summary>
    private static Uri AppInviteUri = new Uri("https://fb.me/YOUR_APP_LINK_ID");

    // Templates for fetched data
    public static string FullName;
    public static Texture UserTexture;
    /// <summary>
    /// Maps friend id to downloaded picture. Only GetFriendPicture fills it; LogOut replaces it
    /// with an empty dictionary.
    /// </summary>
    public static Dictionary<string, Texture> FriendImages = new Dictionary<string, Texture>();
    /// <summary>
    /// Null until the friends request returns a "data" list of friend dictionaries, and null again
    /// after LogOut.
    /// </summary>
    public static List<object> PlayingFriends;

    // Methods ------------------------------------------------------------

    // Awake function from Unity's MonoBehavior
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Can be called again after initialization; it then repeats only the activation and deferred
    /// link fetch that InitCallback runs after a first init.
    /// </summary>
    public static void Init()
    {
        if (!FB.IsInitialized) {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);

        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();

            FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
        }
    }

    private static void InitCallback ()
    {
        Debug.Log ("InitCallback");

        FB.ActivateApp();

        FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);

        // Restores an existing session without a prompt, so player and friend data load at
        // startup.
        if (FB.IsLoggedIn) {
            Debug.Log ("Already logged in");
            OnLoginComplete ();
        }
    }

    /// <summary>
    /// Time.timeScale of 0 freezes scaled game time while the SDK's UI hides the game; 1 resumes
    /// it.
    /// </summary>
    private static void OnHideUnity (bool isGameShown)
    {
        if (!isGameShown) {
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }

    public static void PromptForLogin(Action callback = null)
    {
        FB.LogInWithReadPermissions(readPermissions, result =>
        {
            Debug.Log("LoginCallback");
            if (FB.IsLoggedIn) {
                Debug.Log("Logged in with ID: " + AccessToken.CurrentAccessToken.UserId);
                Debug.Log("Granted Permissions: " + Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions));
            } else {
                Debug.Log("Not Logged In");
                if (result.Error != null)
                {
                    Debug.LogError(result.Error);
                }
            }

            // Runs even on cancel or error, so FBLoginCompleted fires either way. Listeners must
            // re-check FB.IsLoggedIn.
            OnLoginComplete ();

            if (callback != null) {
                callback ();
            }
        });
    }

    /// <summary>
    /// Unlike PromptForLogin, this does not call OnLoginComplete, so no data is refetched and no
    /// event fires.
    /// </summary>
    public static void PromptForPublish (Action callback = null)
    {
        FB.LogInWithPublishPermissions(publishPermissions, result =>
        {
            Debug.Log("LoginCallback");
            if (FB.IsLoggedIn) {
                Debug.Log("Logged in with ID: " + AccessToken.CurrentAccessToken.UserId + "\nGranted Permissions: " + Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions));
            } else {
                Debug.Log("Not Logged In");
                if (result.Error != null)
                {
                    Debug.LogError(result.Error);
                }
            }

            if (callback != null) {
                callback ();
            }
        });
    }

    /// <summary>
    /// FBLoginCompleted fires before either Graph request returns. Data-dependent UI should wait
    /// for FBPlayerLoaded or FBFriendsLoaded.
    /// </summary>
    public static void OnLoginComplete()
    {
        Debug.Log("OnLoginComplete");

        if (FB.IsLoggedIn)
        {
            GetPlayerInfo();
            GetPlayingFriends();
        }

        EventsManager.TriggerEvent(EventsManager.Events.FBLoginCompleted);
    }

    public static void LogOut()
    {
        FullName = null;
        UserTexture = null;
        // A new dictionary is assigned rather than clearing, so any reference held to the old
        // cache keeps its entries.
        FriendImages = new Dictionary<string, Texture>();
        PlayingFriends = null;

        VelnoLia.TunnelRush.GameManager.instance.FacebookLogout();
    }

    public static bool HavePublishActions
    {
        get
        {
            // The && ensures AccessToken is only read while logged in.
            if (FB.IsLoggedIn && (AccessToken.CurrentAccessToken.Permissions as List<string>).Contains("publish_actions"))
            {
                return true;
            }
            return false;
        }
        private set
        {
        }
    }

    public static void ShareGif(string url)
    {
        // new Uri throws UriFormatException if url is not a well-formed absolute URI.
        FB.ShareLink(
           new Uri(url),
           string.Empty,
           string.Empty,
           null,
           HandleResult);
    }
    /// <summary>
    /// Checks run in order: null, error, cancelled, non-empty raw result, then empty. An error
    /// therefore wins over a cancel flag.
    /// </summary>
    static void HandleResult(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response");
            return;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error Response: " + result.Error);
        }
        else if (result.Cancelled)
        {
            Debug.Log("Cancelled Response: " + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success Response:\n" + result.RawResult);
        }
        else
        {
            Debug.Log("Empty Response");
        }
    }

    public static void PostScore()
    {
    }

    public static void AppInvite()
    {
        FB.Mobile.AppInvite(
          AppInviteUri,
          null,
          HandleResult);
    }

    public static void SendSpacegems()
    {
        string title = "Take these 5 free Spacegems! :)";
        List<object> filters = new List<object>();
        // The "app_users" filter limits the dialog's recipients to friends who use the app.
        filters.Add("app_users");
     
        FB.AppRequest(
          title,
          null,
          filters,
          null,
          null,
          "SpacegemsGift",
          "Send Spacegems",
          delegate (IAppRequestResult result) {
            Debug.Log(result.RawResult);
          }
        );
    }

    public static void AskForSpacegems(string[] requestTo = null)
    {
        // An empty array becomes null, so the dialog receives no recipient list at all.
        // RequestSpacegemsUI passes an empty array when nothing is selected.
        if (requestTo != null && requestTo.Length == 0) {
            requestTo = null;
        }
        FB.AppRequest(
          "Could you send me some Spacegems?",
          requestTo,
          null,
          null,
          null,
          "SpacegemsRequest",
          "Ask for Spacegems",
          delegate (IAppRequestResult result) {
              Debug.Log(result.RawResult);
          }
        );
    }

    static void DeepLinkCallback(IAppLinkResult result)
    {
        Debug.Log("DeepLinkCallback Begin *******************");

        Debug.Log(result.RawResult);

        if (!String.IsNullOrEmpty(result.Url))
        {
            Debug.Log(result.Url);
            if (result.Url == AppInviteUri.ToString()) {
            }
        }

        Debug.Log("DeepLinkCallback End *********************");
    }

    // Login stuff --------------------------------------------------------
    static void GetPlayerInfo()
    {
        // Requesting a 64x64 picture inline returns the name and picture URL in one call.
        string query = "/me?fields=id,first_name,last_name,picture.width(64).height(64)";
        FB.API(query, HttpMethod.GET, GetPlayerInfoCallback);
    }
    static void GetPlayerInfoCallback(IGraphResult result)
    {
        Debug.Log("GetPlayerInfoCallback");

        // On error, the method returns before the PlayFab link, so no link attempt is made and no
        // FBPlayerLoaded fires.
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }

        Debug.Log(result.RawResult);

        PlayFabManager.FBAccessToken = AccessToken.CurrentAccessToken.TokenString;
        PlayFabManager.LinkToFacebook();

        string firstName;
        Utilities.TryGetValue(result.ResultDictionary, "first_name", out firstName);

        string lastName;
        Utilities.TryGetValue(result.ResultDictionary, "last_name", out lastName);

        // For example, "Ann" and "Lee" become "Ann Lee".
        FullName = string.Format("{0} {1}", firstName, lastName);
        string pictureUrl = GraphUtil.DeserializePictureURL (result.ResultDictionary);

        GraphUtil.LoadImgFromURL(pictureUrl, pictureTexture =>
        {
            if (pictureTexture != null) {
                UserTexture = pictureTexture;
            }

            // Fires even when the picture failed to load; UserTexture then keeps its previous
            // value.
            EventsManager.TriggerEvent(EventsManager.Events.FBPlayerLoaded);
        });
    }

    static void GetPlayingFriends()
    {
        // Only this first page of up to 100 friends is read; the callback looks only at "data".
        string query = "/me/friends?fields=id,first_name,last_name,picture.width(64).height(64)&limit=100";
        FB.API(query, HttpMethod.GET, GetPlayingFriendsCallback);
    }
    static void GetPlayingFriendsCallback(IGraphResult result)
    {
        Debug.Log("GetPlayingFriendsCallback");

        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }

        Debug.Log(result.RawResult);

        object resultValue;
        // If "data" is absent, PlayingFriends keeps its previous value, yet FBFriendsLoaded still
        // fires.
        if (result.ResultDictionary.TryGetValue("data", out resultValue))
        {
            PlayingFriends = (List<object>)resultValue;
        }

        Debug.Log("FB Friends loaded");
        EventsManager.TriggerEvent(EventsManager.Events.FBFriendsLoaded);
    }

    /// <summary>
    /// The friend must have an "id" entry; the indexer throws KeyNotFoundException otherwise. A
    /// cache hit calls back synchronously. A miss downloads the picture, caches only non-null
    /// textures, and passes null to the callback on failure.
    /// </summary>
    public static void GetFriendPicture(Dictionary<string, object> friend, System.Action<Texture> callback)
    {
        string friendId = friend["id"] as string;

        if (FriendImages.ContainsKey (friendId)) {
            callback (FriendImages [friendId]);
        } else {
            string pictureUrl = GraphUtil.DeserializePictureURL (friend);
            GraphUtil.LoadImgFromURL(pictureUrl, pictureTexture =>
            {
                if (pictureTexture != null) {
                    FriendImages[friendId] = pictureTexture;
                }
                callback (pictureTexture);
            });
        }
    }
}
