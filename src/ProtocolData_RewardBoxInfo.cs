/*
 * Applies a reward box sync reply: only the Adv value is kept, as UserInfo.SkipAdsKey, and then
 * every UI is refreshed.
 */
using System;

public class ProtocolData_RewardBoxInfo : ProtocolManager.ProtocolRecvDataBase
{
    public RewardBoxInfoResult Result;

    [Serializable]
    public class RewardBoxInfoResult
    {
        public int RewardBox;
        public int RewardBoxTime;
        public int Adv;
        public int AdvTime; 
    }

    public override void Process()
    {
        UserInfo.SkipAdsKey = Result.Adv;
        SingletonGameObject<UIManager>.Instance.RefreshAllUI();
    }
}
