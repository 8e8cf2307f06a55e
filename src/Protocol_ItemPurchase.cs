/// <summary>
/// Request that posts the user key, token and bubble key to /shop/gameitem under
/// API_PURCHASE_BUBBLE, after the base send step.
/// </summary>
public class Protocol_ItemPurchase : ProtocolManager.ProtocolDataBase
{
    public Protocol_ItemPurchase(int itemKey, bool isLoading = true) : base(isLoading)
    {
        AddData("userkey", UserInfo.UserKey);
        AddData("token", UserInfo.UserToken);
        AddData("bubblekey", itemKey);
    }

    public override void SendData()
    {
        base.SendData();
        ProtocolManager.helper.post(API_ID.API_PURCHASE_BUBBLE, ProtocolManager.BaseServerURL + "/shop/gameitem", _pData);
    }
}
