/*
 * Forwards each static call, under the same method name, to a static method on an Android Java
 * wrapper class. Each call opens its own class handle and disposes it afterwards. Nothing is
 * returned to C#.
 */
using UnityEngine;

public class lorvozaRaveAppDataKeys
{
	public lorvozaRaveAppDataKeys()
	{
	}

	public static void fetchCurrentAppDataKey()
	{
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaRaveAppDataKeysUnityWrapper"))
		{
			pluginClass.CallStatic("fetchCurrentAppDataKey");
		}
	}

	public static void selectRaveAppDataKey(string key)
	{
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaRaveAppDataKeysUnityWrapper"))
		{
			// The key is passed unchanged as the only Java argument.
			pluginClass.CallStatic("selectRaveAppDataKey", key);
		}
	}

	public static void listenForStateChange()
	{
		using (var pluginClass = new AndroidJavaClass("com.bigfishgames.bfgunityandroid.lorvozaRaveAppDataKeysUnityWrapper"))
		{
			pluginClass.CallStatic("listenForStateChange");
		}
	}
}
