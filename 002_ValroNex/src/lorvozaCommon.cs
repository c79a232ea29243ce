/*
 * Collects SDK event names as string constants and provides static methods that call a Java
 * wrapper class on Android to schedule and cancel local notifications. Each call opens its own
 * reference to the Java class and disposes it before returning, so no state is shared between
 * calls. Scheduling returns a long, the same type that cancelling takes.
 */
using UnityEngine;

/// <summary>
/// Listeners that receive one of these event names can compare it against these constants with
/// plain string equality.
/// </summary>
public class lorvozaCommon
{
	public const string UNITY_WRAPPER_VERSION = "6.7.1";
	public const string BFGBRANDING_NOTIFICATION_COMPLETED = "BFGBRANDING_NOTIFICATION_COMPLETED";
	public const string BFGPROMODASHBOARD_NOTIFICATION_COLDSTART = "BFGPROMODASHBOARD_NOTIFICATION_CONTINUE";
	public const string BFGPROMODASHBOARD_NOTIFICATION_WARMSTART = "BFGPROMODASHBOARD_NOTIFICATION_APPLICATION_RESUMED";
	public const string NOTIFICATION_PURCHASE_PRODUCTINFORMATION = "NOTIFICATION_PURCHASE_PRODUCTINFORMATION";
	public const string NOTIFICATION_PURCHASE_SUCCEEDED = "NOTIFICATION_PURCHASE_SUCCEEDED";
	public const string NOTIFICATION_PURCHASE_FAILED = "NOTIFICATION_PURCHASE_FAILED";
	public const string NOTIFICATION_RESTORE_SUCCEEDED = "NOTIFICATION_RESTORE_SUCCEEDED";
	public const string NOTIFICATION_RESTORE_FAILED = "NOTIFICATION_RESTORE_FAILED";
	public const string RAVE_ADK_DELEGATE_ADK_DID_CHANGE = "RAVE_ADK_DELEGATE_ADK_DID_CHANGE";
	public const string RAVE_ADK_DELEGATE_ADK_UNRESOLVED_KEYS = "RAVE_ADK_DELEGATE_ADK_UNRESOLVED_KEYS";
	public const string RAVE_ADK_DELEGATE_FETCH_CURRENT_SUCCEEDED = "RAVE_ADK_DELEGATE_FETCH_CURRENT_SUCCEEDED";
	public const string RAVE_ADK_DELEGATE_FETCH_CURRENT_FAILED = "RAVE_ADK_DELEGATE_FETCH_CURRENT_FAILED";
	public const string RAVE_ADK_DELEGATE_ADK_SELECT_SUCCEEDED = "RAVE_ADK_DELEGATE_ADK_SELECT_SUCCEEDED";
	public const string RAVE_ADK_DELEGATE_ADK_SELECT_FAILED = "RAVE_ADK_DELEGATE_ADK_SELECT_FAILED";
	public const string NOTIFICATION_DEFERREDDEEPLINK_DIDRECEIVEDEFERREDDEEPLINK = "NOTIFICATION_DEFERREDDEEPLINK_DIDRECEIVEDEFERREDDEEPLINK";
	public const string THIRDPARTYTARGETEDADVERTISING = "THIRDPARTYTARGETEDADVERTISING";
	
	public const string LORVOZA_RAVE_PROFILE_FAILED_WITH_ERROR = "LORVOZA_RAVE_PROFILE_FAILED_WITH_ERROR";
	public const string LORVOZA_RAVE_PROFILE_SUCCEEDED = "LORVOZA_RAVE_PROFILE_SUCCEEDED";
	public const string LORVOZA_RAVE_PROFILE_CANCELLED = "LORVOZA_RAVE_PROFILE_CANCELLED";
	
	public const string LORVOZA_RAVE_SIGN_IN_COPPA_TRUE = "LORVOZA_RAVE_SIGN_IN_COPPA_TRUE";
	public const string LORVOZA_RAVE_SIGN_IN_COPPA_FALSE = "LORVOZA_RAVE_SIGN_IN_COPPA_FALSE";
	public const string LORVOZA_RAVE_SIGN_IN_CANCELLED = "LORVOZA_RAVE_SIGN_IN_CANCELLED";
	public const string LORVOZA_RAVE_SIGN_IN_SUCCEEDED = "LORVOZA_RAVE_SIGN_IN_SUCCEEDED";
	public const string LORVOZA_RAVE_SIGN_IN_FAILED_WITH_ERROR = "LORVOZA_RAVE_SIGN_IN_FAILED_WITH_ERROR";
	public const string LORVOZA_RAVE_USER_DID_LOGIN = "LORVOZA_RAVE_USER_DID_LOGIN";
	public const string LORVOZA_RAVE_USER_DID_LOGOUT = "LORVOZA_RAVE_USER_DID_LOGOUT";
	public const string LORVOZA_RAVE_USER_LOGIN_ERROR = "LORVOZA_RAVE_USER_LOGIN_ERROR";
	
	public const string LORVOZA_RAVE_CHANGE_DISPLAY_NAME_DID_SUCCEED = "LORVOZA_RAVE_CHANGE_DISPLAY_NAME_DID_SUCCEED";
	public const string LORVOZA_RAVE_CHANGE_DISPLAY_NAME_DID_FAIL_WITH_ERROR = "LORVOZA_RAVE_CHANGE_DISPLAY_NAME_DID_FAIL_WITH_ERROR";
	
	public const string LORVOZA_RAVE_EXTERNALCALLBACK_LOGGEDIN = "LORVOZA_RAVE_EXTERNALCALLBACK_LOGGEDIN";
	public const string LORVOZA_RAVE_EXTERNALCALLBACK_LOGGEDOUT = "LORVOZA_RAVE_EXTERNALCALLBACK_LOGGEDOUT";
	public const string LORVOZA_RAVE_EXTERNALCALLBACK_LOGINERROR = "LORVOZA_RAVE_EXTERNALCALLBACK_LOGINERROR";
	
	public const string LORVOZA_POLICY_LISTENER_WILLSHOWPOLICIES = "LORVOZA_POLICY_LISTENER_WILLSHOWPOLICIES";
	public const string LORVOZA_POLICY_LISTENER_ONPOLICIESCOMPLETED = "LORVOZA_POLICY_LISTENER_ONPOLICIESCOMPLETED";

	public const string LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_OPENED = "LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_OPENED";
	public const string LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_CLOSED = "LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_CLOSED";
	public const string BFGPROMODASHBOARD_NOTIFICATION_MAINMENU = "BFGPROMODASHBOARD_NOTIFICATION_MAINMENU";
	public const string BFGPROMODASHBOARD_POST_CURRENT_INVENTORY_SUCCEEDED = "BFGPROMODASHBOARD_POST_CURRENT_INVENTORY_SUCCEEDED";
	public const string NOTIFICATION_POST_CURRENT_INVENTORY_SUCCEEDED = "NOTIFICATION_POST_CURRENT_INVENTORY_SUCCEEDED";
	public const string LORVOZA_NOTIFICATION_PLACEMENT_PAYLOAD = "LORVOZA_NOTIFICATION_PLACEMENT_PAYLOAD";

	public const string LISTEN_FOR_STATE_CHANGE = "LISTEN_FOR_STATE_CHANGE";
	public const string SELECT_RAVE_APP_DATA_KEY = "SELECT_RAVE_APP_DATA_KEY";
	public const string FETCH_CURRENT_APP_DATA_KEY = "FETCH_CURRENT_APP_DATA_KEY";
}

public class lorvozaLegacyDeviceManager
{
}

/// <summary>
/// Stateless static bridge. Every method only does its work on an Android runtime where the wrapper
/// Java class exists.
/// </summary>
public class lorvozaLocalNotificationManager
{
	public static void cancelNotification (long notificationId)
	{
		// The using block releases the Java class reference when the call ends, even if the call
		// throws.
		using (AndroidJavaClass jc =
		       new AndroidJavaClass ("com.bigfishgames.bfgunityandroid.lorvozaLocalNotificationManagerUnityWrapper")) {
			// The id is boxed as a long, so the Java method that is called must take a long.
			jc.CallStatic ("cancelNotification", new object[]{notificationId});
		}
	}

	/// <summary>
	/// Overload that also passes an id of a notification to replace, before the time. The Java
	/// method is matched by argument types in order: two strings, an int, two longs and a boolean.
	/// </summary>
	public static long scheduleNotification (string title, string content,
	                                        int iconResourceId, long replaceNotificationId, long epochTimeInMilliseconds,
	                                        bool autoDismiss)
	{
		// Declared outside the using block so the result can be returned after the Java reference
		// is disposed.
		long retVal;
		using (AndroidJavaClass jc = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaLocalNotificationManagerUnityWrapper")) {
			// The array order must match the Java parameter order. Both ids and the time are
			// longs, so swapping them still compiles but sends the wrong values. The time is in
			// milliseconds since the Unix epoch, so passing now plus 60000 asks for a notification
			// one minute later.
			retVal = jc.CallStatic<long> ("scheduleNotification", new object[]{title, content, 
				iconResourceId, replaceNotificationId, epochTimeInMilliseconds, autoDismiss});
		}
		return retVal;
	}

	/// <summary>
	/// Overload without a replacement id. It sends five arguments, so it calls a different Java
	/// signature from the six-argument form.
	/// </summary>
	public static long scheduleNotification (string title, string content,
	                                        int iconResourceId, long epochTimeInMilliseconds,
	                                        bool autoDismiss)
	{
		long retVal;
		using (AndroidJavaClass jc = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaLocalNotificationManagerUnityWrapper")) {
			// Same call shape as above, but only the time follows the icon id.
			retVal = jc.CallStatic<long> ("scheduleNotification",
			                              new object[]{title, content, iconResourceId,
				epochTimeInMilliseconds, autoDismiss});
		}
		return retVal;
	}
}
