/*
 * Reads typed settings values through an Android Java wrapper. Each getter passes the key and
 * fallback to the Java static method with the same name and returns its result. Every call opens
 * and disposes its own class handle, so calls share no state.
 */
using UnityEngine;

public class lorvozaSettings
{
	public lorvozaSettings()
	{
	}

	public static bool getBoolean(string key, bool withDefault)
	{
		bool result = false;
		// If the Java call throws, the using block disposes the handle and the exception
		// propagates. The initial false is then never returned.
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper"))
		{
			// withDefault is used only as an argument to the Java call; this method never applies
			// it itself.
			result = pluginClass.CallStatic<bool>("getBoolean", key, withDefault);
		}
		return result;
	}

	public static double getDouble(string key, double withDefault)
	{
		double result = 0;
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper"))
		{
			result = pluginClass.CallStatic<double>("getDouble", key, withDefault);
		}
		return result;
	}

	public static int getInteger(string key, int withDefault)
	{
		int result = 0;
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper"))
		{
			result = pluginClass.CallStatic<int>("getInteger", key, withDefault);
		}
		return result;
	}

	public static long getLong(string key, long withDefault)
	{
		long result = 0;
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper"))
		{
			result = pluginClass.CallStatic<long>("getLong", key, withDefault);
		}
		return result;
	}

	public static string getString(string key, string withDefault)
	{
		string result = "";
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper"))
		{
			result = pluginClass.CallStatic<string>("getString", key, withDefault);
		}
		return result;
	}
}
