/*
 * Static device and platform queries. Initialize caches Unity's current Android activity, which
 * currentLanguage, deviceModelName and BundleVersion call into, so Initialize must run before any
 * of those.
 */
using UnityEngine;

public class NativeManager : MonoBehaviour
{
	static AndroidJavaObject curActivity;


	public static void Initialize()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	//Go Market
	public static void goMarket()
	{
		Application.OpenURL("market://details?id=com.example.game");
	}

	/// <summary>
	/// Returns the stored country code, or "kr" when none is saved.
	/// </summary>
	public static string currentLocale()
	{
		string returnValue = PlayerPrefs.GetString("CountryCode", string.Empty);

		if (string.IsNullOrEmpty(returnValue))
		{
			returnValue = "kr";
		}
		return returnValue;
	}

	public static string currentLanguage()
	{
		return curActivity.Call<string>("GetAndroidCurrentLanguage");
	}

	/// <summary>
	/// Uses Unity's SystemInfo rather than the activity, so it does not depend on Initialize.
	/// </summary>
	public static string deviceOSVersion()
	{
		return SystemInfo.operatingSystem;
	}

	public static string deviceModelName()
	{
		return curActivity.Call<string>("GetAndroidModelName");
	}

	public static string BundleVersion()
	{
		return curActivity.Call<string>("GetBuildVersion");
	}

	public static string devicePushKey()
	{
		string returnValue = string.Empty;
		return returnValue;
	}


	public static int deviceScaleFactor()
	{
		int returnValue = 1;
		return returnValue;
	}
}
