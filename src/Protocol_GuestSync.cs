/*
 * Builds the request that links the guest identity to an account. It sends the account and guest
 * OS ids with the session key and token, plus device, OS and app version details.
 */
using UnityEngine;
using LitJson;

public class Protocol_GuestSync : ProtocolManager.ProtocolDataBase
{
    public Protocol_GuestSync(bool isLoading = true) : base(isLoading)
    {
        // UserType is set to "Android" on every platform before sending, and it stays set in
        // UserInfo afterwards.
        UserInfo.UserType = "Android";

        AddData("usertype", UserInfo.UserType);

        AddData("osid", UserInfo.AccountOSID);

        AddData("gid", UserInfo.GuestOSID);

        AddData("userkey", UserInfo.UserKey);

        AddData("token", UserInfo.UserToken);

        AddData("os", SingletonGameObject<ProtocolManager>.Instance.GetOSType());

        AddData("osver", NativeManager.deviceOSVersion());

        AddData("appver", Application.version);

        AddData("device", SystemInfo.deviceModel);
    }

    public override void SendData()
    {
        base.SendData();

        ProtocolManager.helper.post(API_ID.API_GUEST_SYNC, ProtocolManager.BaseServerURL + "/user/syncaccount", _pData);
    }
}
