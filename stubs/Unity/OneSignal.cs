// Stand-in for the OneSignal push SDK (a push service, not rebuilt): set up, but with no push server
// no notification ever arrives.
public class OneSignal
{
	public enum OSInFocusDisplayOption { None, Notification }
	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public static OSInFocusDisplayOption inFocusDisplayType;

	public static OneSignal StartInit(string appId) => new OneSignal();
	public OneSignal HandleNotificationOpened(NotificationOpened handler) => this;
	public void EndInit() { }
}

public class OSNotificationOpenedResult { }
