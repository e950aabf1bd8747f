/*
 * On Start, if autoInit is set, starts OneSignal push notifications with the stored app id and an
 * empty handler for opened notifications. The setup is skipped when Toolbox reports an Android TV
 * device.
 */
using UnityEngine;

public class OneSignalManager : MonoBehaviour {

	[SerializeField]
	private bool autoInit=true;

	private string appId = "YOUR_ONESIGNAL_APP_ID";

	private void Start () {
		if (autoInit) {
			InitOneSignal (appId);
		}
	}

	private void InitOneSignal(string _appId){
		if (Toolbox.isAndroidTV()) {
			return;
		}

		OneSignal.StartInit(_appId)
			.HandleNotificationOpened(HandleNotificationOpened)
			.EndInit();
	}

	private static OneSignal.NotificationOpened notificationOpened;

	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
	}
}
