/*
 * Shows a grid of the player's Facebook friends with per-friend selection and a select-all toggle.
 * RefreshUI runs on enable and on the FBLoginCompleted, FBLoggedOut and FBFriendsLoaded events.
 * When logged in, it rebuilds the grid from FacebookManager.PlayingFriends. Each spawned button
 * selects itself in Start and reports back through addSelectedFriend and removeSelectedFriend.
 * Other UI reads the selection through getSelectedFriend.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;
using Facebook.Unity;

public class FacebookFriendSelector : MonoBehaviour
{
    /// <summary>
    /// The prefab needs a FacebookFriendSelectorButton component; addFriendsList reads it straight
    /// after instantiating.
    /// </summary>
    [SerializeField] GameObject prefab_FriendButton;

    Transform Panel_FacebookLogin;
    ScrollRect Grid;
    GameObject Img_Loading;
    GameObject allSelectedCheck;
    List<FacebookFriendSelectorButton> friendButtons;
    /// <summary>
    /// Membership compares dictionary references, not friend ids. Entries leave through
    /// removeSelectedFriend, and all of them when feedGrid rebuilds the grid.
    /// </summary>
    HashSet<Dictionary<string, object>> selectedFriends = new HashSet<Dictionary<string, object>>();


    /// <summary>
    /// These child names must exist under this object; Transform.Find returns null otherwise, and
    /// the following calls would fail.
    /// </summary>
    void Awake()
    {
        Panel_FacebookLogin = transform.Find("Panel_FacebookLogin");
        Grid = transform.Find("GridMask").GetComponentInChildren<ScrollRect>();
        Img_Loading = transform.Find("Img_Loading").gameObject;
        allSelectedCheck = transform.Find("BtnSelectAll").Find("Check").gameObject;
    }

    void OnEnable()
    {
        EventsManager.AddListner(EventsManager.Events.FBLoginCompleted, RefreshUI);
        EventsManager.AddListner(EventsManager.Events.FBLoggedOut, RefreshUI);
        EventsManager.AddListner(EventsManager.Events.FBFriendsLoaded, RefreshUI);

        RefreshUI();
    }

    void OnDisable()
    {
        // RefreshUI as a method group makes a delegate equal to the one added in OnEnable, so
        // these removals match.
        EventsManager.RemoveListner(EventsManager.Events.FBLoginCompleted, RefreshUI);
        EventsManager.RemoveListner(EventsManager.Events.FBLoggedOut, RefreshUI);
        EventsManager.RemoveListner(EventsManager.Events.FBFriendsLoaded, RefreshUI);
    }

    void RefreshUI()
    {
        Panel_FacebookLogin.gameObject.SetActive(!FB.IsLoggedIn);
        Grid.gameObject.SetActive(FB.IsLoggedIn);
        // The loading image stays visible until addFriendsList finishes. If PlayingFriends is
        // still null, it stays until FBFriendsLoaded triggers another refresh.
        Img_Loading.SetActive( FB.IsLoggedIn );

        if (FB.IsLoggedIn){ 
            feedGrid();
        }

    }

    /// <summary>
    /// Rebuilds from scratch on every refresh. The selection is cleared because each new button
    /// re-adds its friend from its own Start.
    /// </summary>
    void feedGrid(){
        // Remove all children
        FacebookFriendSelectorButton[] previousButtons = Grid.GetComponentsInChildren<FacebookFriendSelectorButton>();
        foreach (FacebookFriendSelectorButton child in previousButtons)
        {
            Destroy(child.gameObject);
        }
        selectedFriends.Clear();

        addFriendsList(FacebookManager.PlayingFriends);

    }


    void addFriendsList(List<object> list)
    {
        if (list != null)
        {
            if (friendButtons != null)
                friendButtons.Clear();
            friendButtons = new List<FacebookFriendSelectorButton>();

            // Every entry must be a Dictionary<string, object>, as produced by the Graph friends
            // response.
            foreach (Dictionary<string, object> friend in list)
            {
                GameObject friendButton = Instantiate(prefab_FriendButton);
                FacebookFriendSelectorButton buttonScript = friendButton.GetComponent<FacebookFriendSelectorButton>();
                // The friend is set here, before the button's Start runs, so Start can read it.
                buttonScript.friend = friend;

                buttonScript.transform.SetParent(Grid.content, false);
                friendButtons.Add(buttonScript);
            }
            Img_Loading.SetActive( false );
            // A value of 1 scrolls the grid back to the top.
            Grid.verticalNormalizedPosition = 1;
        }
        else
        {
            Debug.Log("addFriendsList list parameter is null");
        }
    }

    /// <summary>
    /// The check appears once the selection count matches the button count. For example, with 3
    /// buttons it turns on when the third button's Start adds its friend.
    /// </summary>
    public void addSelectedFriend(Dictionary<string, object> friend){
        selectedFriends.Add(friend);
        if (friendButtons.Count == selectedFriends.Count){
            allSelectedCheck.SetActive(true);
        }
    }

    /// <summary>
    /// Removing any friend means not all are selected, so the check is cleared unconditionally.
    /// </summary>
    public void removeSelectedFriend(Dictionary<string, object> friend){
        selectedFriends.Remove(friend);
        allSelectedCheck.SetActive(false);
    }

    /// <summary>
    /// Returns the live set, so later selection changes show through it.
    /// </summary>
    public HashSet<Dictionary<string, object>> getSelectedFriend(){
        return selectedFriends;
    }

    /// <summary>
    /// Acts as a toggle. If every friend is selected, each one is deselected; otherwise only the
    /// unselected ones are selected. For example, with 2 of 3 selected, only the third flips, and
    /// its addSelectedFriend turns the check back on.
    /// </summary>
    public void SelectAllClicked(){
        bool allSelected = friendButtons.Count == selectedFriends.Count;
        allSelectedCheck.SetActive(!allSelected);
        foreach (FacebookFriendSelectorButton button in friendButtons)
        {
            if (button.isSelected == allSelected) {
                button.setSelected(!allSelected);
            }
        }
    }
}
