/*
 * Request for an in-app purchase, carrying the user key and token, the shop item key, the store
 * receipt as paytoken, and the OS and app versions. SendData runs the base step first, then posts
 * to /shop/shopitem tagged API_PURCHASE.
 */
using UnityEngine;

public class Protocol_InAppPurchase : ProtocolManager.ProtocolDataBase
{
    public Protocol_InAppPurchase(int itemKey, string reciept, bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);
        AddData("token", UserInfo.UserToken);
        AddData("shopkey", itemKey);
        AddData("paytoken", reciept);
        AddData("os", SingletonGameObject<ProtocolManager>.Instance.GetOSType());
        AddData("osver", NativeManager.deviceOSVersion());
        AddData("appver", Application.version);
    }

    public override void SendData()
    {
        base.SendData();
        ProtocolManager.helper.post(API_ID.API_PURCHASE, ProtocolManager.BaseServerURL + "/shop/shopitem", _pData);
    }

    
}
