/*
 * Sends API requests and dispatches their responses. Each Req method builds a Protocol_* request,
 * whose bool argument sets the loading-indicator flag, and calls SendData. Awake hooks
 * OnHttpRequest into HTTPHelper, so responses arrive tagged with their API_ID. OnHttpRequest
 * parses the JSON into the matching ProtocolData_* type and records the server-maintenance flag in
 * UserInfo. It shows restart popups for user-not-found, database-error and MAC-conflict codes, and
 * otherwise calls the container's Process. A null or empty response opens a network-error popup
 * with Application.Quit as its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProtocolManager : SingletonGameObject<ProtocolManager>
{
    public static string BaseServerURL = "https://api.gamestudio.example/apple";
    public const string getRESVerAPIURL = "http://api.resourcehost.example/";

    public delegate void APIManagerDelegate(string json);
    public APIManagerDelegate OnAPIManagerDelegate;
    
    private RuntimePlatform platform;

    public static HTTPHelper helper;

    /// <summary>
    /// Must run before any response arrives, because it is what routes HTTPHelper results into
    /// OnHttpRequest.
    /// </summary>
    protected void Awake()
    {
        helper = HTTPHelper.Instance;
        helper.OnHttpRequest = OnHttpRequest;
        platform = Application.platform;
    }

    /// <summary>
    /// Editors report "Android"; any platform besides the editors, iPhone and Android throws.
    /// </summary>
    public string GetOSType()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                return "Android";
        
            case RuntimePlatform.IPhonePlayer:
                return "IOS";
            
            case RuntimePlatform.Android:
                return "Android";
            
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnHttpRequest(API_ID id, WWW www)
    {
        if (www == null)
        {
            SingletonGameObject<UIManager>.Instance.OpenPopup((int)API_ERROR.ERR_NETWORK_ERROR, 0, Application.Quit); 
            return;
        }
        
        if (string.IsNullOrEmpty(www.text))
        {
            SingletonGameObject<UIManager>.Instance.OpenPopup((int)API_ERROR.ERR_NETWORK_ERROR, 0, Application.Quit); 
            return;
        }

        ProtocolRecvDataBase container = null;
        switch (id)
        {
            // IP address responses are not parsed; nothing further happens for them.
            case API_ID.API_GET_IP_ADDRESS:
                return;
            case API_ID.API_CHECK_APP_VERSION:
                container = JsonUtility.FromJson<ProtocolData_AppVerCheck>(www.text);
                break;
            case API_ID.API_JOIN_MEMBER:
                container = JsonUtility.FromJson<ProtocolData_MemberJoin>(www.text);
                break;
            case API_ID.API_USER_LOGIN:
                container = JsonUtility.FromJson<ProtocolData_Login>(www.text);
                break;
            case API_ID.API_GUEST_SYNC:
                container = JsonUtility.FromJson<ProtocolData_GuestSync>(www.text);
                break;
            case API_ID.API_FINISH_PLAY:
                container = JsonUtility.FromJson<ProtocolData_FinishPlay>(www.text);
                break;
            case API_ID.API_PURCHASE:
                container = JsonUtility.FromJson<ProtocolData_InAppPurchase>(www.text);
                break;
            case API_ID.API_PURCHASE_BUBBLE:
                container = JsonUtility.FromJson<ProtocolData_ItemPurchase>(www.text);
                break;
            case API_ID.API_DAILY_REWARD:
                container = JsonUtility.FromJson<ProtocolData_DailyReward>(www.text);
                break;
            case API_ID.API_ACV_REWARD:
                container = JsonUtility.FromJson<ProtocolData_ChallengeReward>(www.text);
                break;
            case API_ID.API_REWARDBOXINFO:
                container = JsonUtility.FromJson<ProtocolData_RewardBoxInfo>(www.text);
                break;
            case API_ID.API_AD_REWARD:
                container = JsonUtility.FromJson<ProtocolData_AdsReward>(www.text);
                break;
            case API_ID.API_AD_REWARD_RESULT:
                container = JsonUtility.FromJson<ProtocolData_AdsRewardResult>(www.text);
                break;
            // An API_ID without a response type here throws instead of being ignored.
            default:
                throw new ArgumentOutOfRangeException("id", id, null);
        }
        
        // Recomputed on every parsed response. ERR_CHECKUP also counts as success in IsSuccess, so
        // a maintenance reply skips the failure branch below.
        UserInfo.ServerChecking = container.Code == (int)API_ERROR.ERR_CHECKUP;
        // Only user-not-found and database-error failures stop here: they show a popup, restart
        // the game and skip Process. Other failed codes continue below.
        if (!UserInfo.ServerChecking && !container.IsSuccess)
        {
            if (container.Code == (int) API_ERROR.ERR_USERNOTFOUND ||
                container.Code == (int) API_ERROR.ERR_DBERROR)
            {
                // Uses the text-table entry for the code when one exists; otherwise the raw code
                // number is shown as text.
                if (DataLoader.t_textList.AllKeys.Contains(container.Code))
                {
                    SingletonGameObject<UIManager>.Instance.OpenPopup(container.Code, 0, SingletonGameObject<GameManager>.Instance.RestartGame);
                }
                else
                {
                    SingletonGameObject<UIManager>.Instance.OpenPopup(container.Code.ToString(), 0, SingletonGameObject<GameManager>.Instance.RestartGame);
                }
                return;
            }
        }

        // Checked whatever IsSuccess says. A MAC conflict restarts the game, deletes every
        // PlayerPrefs key and never calls Process.
        if (container.Code == (int)API_ERROR.ERR_MACCONFLICT)
        {
            if (DataLoader.t_textList.AllKeys.Contains(container.Code))
            {
                SingletonGameObject<UIManager>.Instance.OpenPopup(container.Code, 0, SingletonGameObject<GameManager>.Instance.RestartGame);
            }
            else
            {
                SingletonGameObject<UIManager>.Instance.OpenPopup(container.Code.ToString(), 0, SingletonGameObject<GameManager>.Instance.RestartGame);
            }
            PlayerPrefs.DeleteAll();
        }
        else
        {
            container.Process();    
        }
    }

    /// <summary>
    /// True only on carrier or local-network reachability; any other state opens the quit popup and
    /// returns false.
    /// </summary>
    public bool NetworkCheck()
    {
        if (Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork &&
            Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            SingletonGameObject<UIManager>.Instance.OpenPopup((int)API_ERROR.ERR_NETWORK_ERROR, 0, Application.Quit);
            return false;
        }
        return true;
    }

    public void ReqAppVersionCheck()
    {
        var protocolVersion = new Protocol_AppVerCheck(true);
        protocolVersion.SendData();
    } 

    public void ReqMemberJoin(bool IsGuest, string osid = "")
    {
        var protocolMemberJoin = new Protocol_MemberJoin(IsGuest, osid, true);
        protocolMemberJoin.SendData();
    }

    public void ReqUserLogin(string osid)
    {
        var protocolUserLogin = new Protocol_Login(osid, true);
        protocolUserLogin.SendData();
    }

    public void ReqGuestSync()
    {
        var protocolGuestSync = new Protocol_GuestSync(true);
        protocolGuestSync.SendData();
    }

    public void ReqFinishPlay()
    {
        // The only request here that passes false, so it is built without the loading-indicator
        // flag.
        var protocolFinishPlay = new Protocol_FinishPlay(false);
        protocolFinishPlay.SendData();
    }

    public void ReqInAppPurchase(int itemKey, string reciept)
    {
        var protocolPurchase = new Protocol_InAppPurchase(itemKey, reciept, true);
        protocolPurchase.SendData();
    }

    public void ReqItemPurchase(int itemKey)
    {
        var protocolItemPurchase = new Protocol_ItemPurchase(itemKey, true);
        protocolItemPurchase.SendData();
    }

    public void ReqDailyReward()
    {
        var protocolDailyReward = new Protocol_DailyReward(true);
        protocolDailyReward.SendData();
    }

    public void ReqChallengeReward(int acvKey)
    {
        var protocolChailRwd = new Protocol_ChallengeReward(acvKey, true);
       protocolChailRwd.SendData();
    }

    public void ReqAdsReward(int adKey)
    {
        var protocolAdsRwd = new Protocol_AdsReward(adKey, true);
        protocolAdsRwd.SendData();
    }

    public void ReqAdsRewardResult()
    {
        var protocolAdsRewardResult = new Protocol_AdsRewardResult(true);
        protocolAdsRewardResult.SendData();
    }

    /// <summary>
    /// Request payload builder. AddData uses Dictionary.Add, so adding the same key twice throws.
    /// The base SendData does nothing.
    /// </summary>
    public class ProtocolDataBase
    {
        protected Dictionary<string, object> _pData = new Dictionary<string, object>();
        protected bool isLoadingIndicator = false;

        public ProtocolDataBase(bool loadIndicator)
        {
            isLoadingIndicator = loadIndicator;
        }
        
        public void AddData(string key, object value)
        {
            _pData.Add(key, value);
        }

        public virtual void SendData()
        {
        }
    }
    
    [Serializable]
    public class ProtocolRecvDataBase
    {
        public int Code = -1;
        public string Msg = string.Empty;

        public virtual bool IsSuccess
        {
            // Both plain success and server maintenance count as success.
            get { return Code == (int)API_ERROR.ERR_SUCCESS || Code == (int)API_ERROR.ERR_CHECKUP; }
        }

        public virtual void Process()
        {
        }
    }

}
