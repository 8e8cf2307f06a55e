/*
 * Applies an in-app purchase reply. NoAds and Jewel default to -1, and any field still at -1
 * leaves its UserInfo value unchanged; the open UI, if any, is then refreshed.
 */
using System;

public class ProtocolData_InAppPurchase : ProtocolManager.ProtocolRecvDataBase
{
    public InAppPurchaseResult Result;

    [Serializable]
    public class InAppPurchaseResult
    {
        public int NoAds = -1;
        public int Jewel = -1;
    }

    public override void Process()
    {
        if (Result.NoAds != -1)
        {
            UserInfo.NoAds = Result.NoAds;
        }

        if (Result.Jewel != -1)
        {
            UserInfo.TotalJewel = Result.Jewel;
        }

        UIBase ui = SingletonGameObject<UIManager>.Instance.GetCurUI();
        if (ui != null)
        {
            ui.Refresh();
        }
    }
}
