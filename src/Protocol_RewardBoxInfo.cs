/*
 * Request for reward box info, which posts the user key and token to /reward/syncuserdtm under
 * API_REWARDBOXINFO after the base send step.
 */
using UnityEngine;

public class Protocol_RewardBoxInfo : ProtocolManager.ProtocolDataBase
{
    public Protocol_RewardBoxInfo(bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);
        AddData("token", UserInfo.UserToken);
    }

    public override void SendData()
    {
        base.SendData();

        ProtocolManager.helper.post(API_ID.API_REWARDBOXINFO, 
            ProtocolManager.BaseServerURL + "/reward/syncuserdtm", _pData);
    }
}
