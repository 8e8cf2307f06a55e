/*
 * Reports the platform name and app version to the version endpoint. On the response it switches
 * the base server URL to the one returned and continues to login unless an update is required. The
 * editor platforms report "Android", so editor runs follow the Android path.
 */
using System;
using UnityEngine;
using LitJson;

public class Protocol_AppVerCheck : ProtocolManager.ProtocolDataBase
{
    public Protocol_AppVerCheck(bool isLoading = true) : base(isLoading)
    {
        // Any other platform sends an empty os string.
        var osStr = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                osStr = "IOS";
                break;
            case RuntimePlatform.Android:
                osStr = "Android";
                break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                osStr = "Android";
                break;
        }

        AddData("os", osStr);

        AddData("version", Application.version);
    }

    public override void SendData()
    {
        base.SendData();
        ProtocolManager.helper.post(API_ID.API_CHECK_APP_VERSION, ProtocolManager.BaseServerURL + "/version/appver", _pData);
    }
}

public class ProtocolData_AppVerCheck : ProtocolManager.ProtocolRecvDataBase
{
    [Serializable]
    public class AppVerCheckResult
    {
        public bool Required;
        public string BaseUrl;
        public string Version;
        public bool Check;
    }

    public AppVerCheckResult Result;

    public override bool IsSuccess
    {
        get
        {
            // Reading IsSuccess sets the server-checking flag as a side effect when the code is
            // ERR_CHECKUP, while success itself is still decided by the base rule.
            if (Code == (int)API_ERROR.ERR_CHECKUP)
            {
                UserInfo.ServerChecking = true;
            }

            return base.IsSuccess;
        }
    }

    public override void Process()
    {
        // Later requests build their URLs from BaseServerURL, so it is replaced before login
        // starts.
        ProtocolManager.BaseServerURL = Result.BaseUrl;

        if (Result.Required)
        {
            // When an update is required, login is not started from here.
            return;
        }
        SingletonGameObject<LogoManager>.Instance.LoginProcess();
    }
}
