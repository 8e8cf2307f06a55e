/*
 * After a join, picks the login key and chains straight into login. If the guest flag is in
 * PlayerPrefs, the server's OSID becomes GuestOSID; otherwise the social platform's local user id
 * becomes AccountOSID. The key is saved under PrefKey_UserOSID before ReqUserLogin is called with
 * that same key.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class ProtocolData_MemberJoin : ProtocolManager.ProtocolRecvDataBase
{
    public override bool IsSuccess { get { return (Code == (int)enumReturnCode.S_OK || Code == (int)enumReturnCode.S_USER_EXIST); } }

    public MemberJoinResult Result;

    

    [Serializable]
    public class MemberJoinResult
    {
        public int UserKey;
        public string OSID;
        public string Token;        
        public int Jewel;
        public int BestScore;
        public int LastBubbleKey;
        public int NoADS;
        public BubbleInvenInfo[] Character;
    }

    public override void Process()
    {
        string key = string.Empty;

        if (PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest))
        {
            UserInfo.GuestOSID = Result.OSID;
            key = Result.OSID;
        }
        else
        {
            UserInfo.AccountOSID = Social.localUser.id;
            key = Social.localUser.id;
        }

        PlayerPrefs.SetString(UserInfo.PrefKey_UserOSID, key);

        SingletonGameObject<ProtocolManager>.Instance.ReqUserLogin(key);
    }
}
