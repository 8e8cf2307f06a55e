/*
 * Join request that also records UserInfo.UserType as Guest or Android, which later login requests
 * send again. Its fields include osid, device, store and locale country.
 */
using System;
using UnityEngine;

public class Protocol_MemberJoin : ProtocolManager.ProtocolDataBase
{    
    public Protocol_MemberJoin(bool isGuest, string osid = "", bool isLoading=true) : base(isLoading)
    {
        if (isGuest == true)
        {
            UserInfo.UserType = "Guest";            
        }
        else
        {
            UserInfo.UserType = "Android";

            // A non-guest with a blank osid falls back to the one saved in PlayerPrefs. Guest
            // joins send osid as given, which is empty by default.
            if (string.IsNullOrEmpty(osid.Trim()))
            {
                osid = PlayerPrefs.GetString(UserInfo.PrefKey_UserOSID);
            }
        }

        // The store is always reported as Android.
        string store = "Android";
        
        AddData("usertype", UserInfo.UserType);
        AddData("osid", osid);
        AddData("os", SingletonGameObject<ProtocolManager>.Instance.GetOSType());
        AddData("osver", NativeManager.deviceOSVersion());
        AddData("appver", Application.version);
        AddData("device", SystemInfo.deviceModel);
        AddData("store", store);
        AddData("country", NativeManager.currentLocale());
    }

    public override void SendData()
    {
        base.SendData();
        ProtocolManager.helper.post(API_ID.API_JOIN_MEMBER, ProtocolManager.BaseServerURL + "/user/joinuser", _pData);
    }

   
}
