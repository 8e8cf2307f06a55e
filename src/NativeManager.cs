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

	public static string currentLocale()
	{
		string returnValue = string.Empty;
		returnValue = PlayerPrefs.GetString("CountryCode", string.Empty);

		if (string.IsNullOrEmpty(returnValue))
		{
			returnValue = "kr";
		}
		return returnValue;
	}

	public static string currentLanguage()
	{
		string returnValue = string.Empty;
		returnValue = curActivity.Call<string>("GetAndroidCurrentLanguage");
		return returnValue;
	}

	public static string deviceOSVersion()
	{
		string returnValue = string.Empty;
		returnValue = SystemInfo.operatingSystem;
		return returnValue;
	}

	public static string deviceModelName()
	{
		string returnValue = string.Empty;
		returnValue = curActivity.Call<string>("GetAndroidModelName");
		return returnValue;
	}

	public static string BundleVersion()
	{
		string returnValue = string.Empty;
		returnValue = curActivity.Call<string>("GetBuildVersion");
		return returnValue;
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
