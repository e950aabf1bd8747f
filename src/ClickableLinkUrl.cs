/*
 * Opens the inspector-set url through Application.OpenURL whenever OnClick runs.
 */
using UnityEngine;

public class ClickableLinkUrl : MonoBehaviour {
    public string url;

    public void OnClick()
    {
        Application.OpenURL(url);
    }


}
