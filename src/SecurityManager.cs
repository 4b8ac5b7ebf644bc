/*
 * At startup, compares the running app's identifier with the appIdentifier set in the inspector.
 * If they differ, it destroys scriptsGameObject and requests quit. It then starts OneSignal with a
 * handler for opened notifications. Notifications that arrive while the app is in focus are shown
 * as normal notifications.
 */
using UnityEngine;

public class SecurityManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (appIdentifier != Application.identifier)
        {
            Destroy(scriptsGameObject);
            // Quit has no effect in the editor.
            Application.Quit();
        }

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
                 .HandleNotificationOpened(HandleNotificationOpened)
                 .EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;        
    }


    // Gets called when the player opens the notification.
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
    public GameObject scriptsGameObject;
    public string appIdentifier;
}
