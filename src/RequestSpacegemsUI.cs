/*
 * Sends a Spacegems request to the friends chosen in the child FacebookFriendSelector, then hides
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class RequestSpacegemsUI : MonoBehaviour {

    public void SendClicked(){
        FacebookFriendSelector selector = GetComponentInChildren<FacebookFriendSelector>();
        List<string> friendsIds = new List<string>();
        // Collects ids from the live selection set; each dictionary needs an "id" entry, or the
        // indexer throws.
        foreach (Dictionary<string, object> friend in selector.getSelectedFriend())
        {
            string friendId = friend ["id"] as string;
            friendsIds.Add(friendId);
        }
        FacebookManager.AskForSpacegems(friendsIds.ToArray());
        Hide();
    }

    public void Show(){
        this.gameObject.SetActive(true);
    }

    public void Hide(){
        this.gameObject.SetActive(false);
    }
}
