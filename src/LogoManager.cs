using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using static UnityEngine.PlayerPrefs;
using UnityEngine;
using UnityEngine.Networking;
using GooglePlayGames.BasicApi;

#if ENABLE_LUNA_SDK
using Luna.Unity;
#endif

public class LogoManager : SingletonGameObject<LogoManager>
{
    public int CurrentCharacterKey;
    public GameObject PlayerObject;

    public void Awake()
    {
        string countrycode = GetString("CountryCode", string.Empty);

        if(string.IsNullOrEmpty(countrycode))
        {
            WWW www = new WWW("https://api.ipify.org/?format=json");
            StartCoroutine(WaitForGetIPRequest(www));
        }
        else
        {
            Initialize();
        }
    }

    IEnumerator WaitForGetIPRequest(WWW www)
    {
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            ipaddress ip = JsonUtility.FromJson<ipaddress>(www.text);
            www.Dispose();
            www = new WWW("https://ipinfo.io/" + ip.ip + "/country");
            StartCoroutine(WaitForGetCountryCodeRequest(www));
        }
        else
        {
            www.Dispose();
            Initialize();
        }
    }

    IEnumerator WaitForGetCountryCodeRequest(WWW www)
    {
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            SetString("CountryCode", www.text);
        }

        www.Dispose();
        Initialize();
    }

    void Initialize()
    {
        SingletonGameObject<GamePlatformManager>.Instance.Initialize();
        SingletonGameObject<ProtocolManager>.Instance.ReqAppVersionCheck();
        SingletonGameObject<GameManager>.Instance.Initialize();
    }

    public void LoginProcess()
    {
        if (HasKey(UserInfo.PrefKey_IsGuest))
        {
            UserInfo.UserType = "Guest";
            UserInfo.GuestOSID = GetString(UserInfo.PrefKey_UserOSID);
            if (!string.IsNullOrEmpty(UserInfo.GuestOSID))
                SingletonGameObject<ProtocolManager>.Instance.ReqUserLogin(UserInfo.GuestOSID);
            else
                SingletonGameObject<ProtocolManager>.Instance.ReqMemberJoin(true, string.Empty);
        }
        else
        {
            SingletonGameObject<GamePlatformManager>.Instance.CheckAccountProcess();
        }
    }

    public class ipaddress
    {
        public string ip;
    }
}
