/*
 * Opens a Facebook page given by PageId, in the Facebook app if it is installed or in the browser
 * otherwise, then reports payment to OnPaid listeners two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;

public class PaymentButtonFacebookLike : MonoBehaviour
{
    public delegate void PaidAction();

    public event PaidAction OnPaid;

    private string pageId;

    public string PageId
    {
        get { return pageId; }
        set { pageId = value; refreshUI(); }
    }

    void Awake()
    {        
        
    }

    void OnEnable()
    {
        EventsManager.AddListner(EventsManager.Events.FBLoginCompleted, refreshUI);
        EventsManager.AddListner(EventsManager.Events.FBLoggedOut, refreshUI);
    }

    void OnDisable()
    {
        EventsManager.RemoveListner(EventsManager.Events.FBLoginCompleted, refreshUI);
        EventsManager.RemoveListner(EventsManager.Events.FBLoggedOut, refreshUI);
    }

    private void refreshUI()
    {
        
    }

    public void OnShowPageClick()
    {
        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/" + PageId);
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/" + PageId);
        }

        // Invoke looks up the method by name, so renaming OnPaymentSuccess stops the payment with
        // no compile error. Pressing the button again replaces the queued payment.
        CancelInvoke("OnPaymentSuccess");
        // Invoke runs on scaled time, so with Time.timeScale at 0 the payment waits until time
        // runs again.
        Invoke("OnPaymentSuccess", 2f);
    }

    private void OnPaymentSuccess()
    {
        SoundManager.PlaySfx("PaymentSuccess");
        OnPaid();
    }

    /// <summary>
    /// Searches the installed Android packages through the Unity Java bridge, returning true at the
    /// first matching package name.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {
        var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var ca = up.GetStatic<AndroidJavaObject>("currentActivity");

        var packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        var appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int num = appList.Call<int>("size");
        for (int i = 0; i < num; i++)
        {
            var appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageNew = appInfo.Get<string>("packageName");
            if (packageNew.CompareTo(package) == 0)
            {
                return true;
            }
        }

        return false;
    }
}
