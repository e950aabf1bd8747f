using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class FacebookFriendSelectorButton : MonoBehaviour {
    [HideInInspector]
    public Dictionary<string, object> friend;
    [HideInInspector]
    public bool isSelected;

    GameObject check;
    
    void Awake(){
        check = transform.Find("Check").gameObject;
    }

    /// <summary>
    /// friend is assigned by the selector after Instantiate, so it is only available here, not in
    /// Awake.
    /// </summary>
    void Start () {
        if (friend == null)
            return;
        
        // A missing name yields null, which string.Format renders as empty text.
        transform.Find ("Name").GetComponent<Text> ().text = string.Format ("{0} {1}", (friend ["first_name"] as string), (friend ["last_name"] as string));
        
        FacebookManager.GetFriendPicture (friend, pictureTexture => {
            if (pictureTexture != null) {
                transform.Find ("Picture").GetComponent<RawImage> ().texture = pictureTexture;
            }
        });
        
        // New buttons start selected and register with the parent selector. This requires being
        // parented under a FacebookFriendSelector by now.
        setSelected(true);
    }

    public void toggleSelected(){
        setSelected(!isSelected);
    }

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
