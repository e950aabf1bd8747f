/*
 * Displays one friend's name and picture and tracks that friend's checked state. Every change is
 * reported to the parent FacebookFriendSelector, which keeps the shared selection set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;
using Facebook.Unity;

public class FacebookFriendSelectorButton : MonoBehaviour {
    [HideInInspector]
    public Dictionary<string, object> friend;
    [HideInInspector]
    public bool isSelected;

    GameObject check;
    
    void Awake(){
        // Cached in Awake so setSelected can toggle the check mark from Start onward.
        check = transform.Find("Check").gameObject;
    }

    void Start () {
        if (friend == null)
            return;
        
        string firstName, lastName;
        Utilities.TryGetValue(friend, "first_name", out firstName);
        Utilities.TryGetValue(friend, "last_name", out lastName);
        transform.Find ("Name").GetComponent<Text> ().text = string.Format ("{0} {1}", firstName, lastName);
        
        // The callback runs immediately on a cached picture, or later after a download; a null
        // texture leaves the image unchanged.
        FacebookManager.GetFriendPicture (friend, pictureTexture => {
            if (pictureTexture != null) {
                transform.Find ("Picture").GetComponent<RawImage> ().texture = pictureTexture;
            }
        });
        
        // New buttons start selected, so a freshly built grid has every friend selected.
        setSelected(true);
    }

    public void toggleSelected(){
        setSelected(!isSelected);
    }

    /// <summary>
    /// GetComponentInParent requires this button to sit under the selector in the hierarchy, which
    /// addFriendsList arranges by parenting it into the grid content.
    /// </summary>
    public void setSelected(bool value){
        isSelected = value;
        check.SetActive(isSelected);
        if (value)
        {
            GetComponentInParent<FacebookFriendSelector>().addSelectedFriend(friend);
        }
        else
        {
            GetComponentInParent<FacebookFriendSelector>().removeSelectedFriend(friend);
        }
    }
}
