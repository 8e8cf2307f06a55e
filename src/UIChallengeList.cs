/*
 * Builds a challenge screen with four fixed achievement slots, each showing a description, a
 * reward amount, progress and a claim button, plus the jewel total and either a daily-prize button
 * or a countdown. Initialize binds child widgets by hierarchy path, wires the click handlers, then
 * calls Refresh. Refresh collects the keys of achievements flagged CurAcv into curAcvKey, and
 * slots 1 to 4 read entries 0 to 3 of that list, so it expects at least four flagged achievements.
 * The claim handlers read the same list, so they rely on the list from the latest Refresh. Update
 * rewrites the countdown text every frame, and the back button leaves for the main scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;

public class UIChallengeList : UIBase
{
    private UILabel _txtJewel;
    private UIButton _imgDailyPrize;
    /// <summary>
    /// Bound to the time_Remaining node, while _timeRemaining is bound to its child _txtTime, which
    /// is the label Update writes the countdown into; both are shown or hidden together.
    /// </summary>
    private UILabel _txtTime;
    private UILabel _timeRemaining;
    private UIButton _backBtn;
    private UILabel _descSlot1;
    private UILabel _descSlot2;
    private UILabel _descSlot3;
    private UILabel _descSlot4;
    private UIButton _rewardBtn1;
    private UIButton _rewardBtn2;
    private UIButton _rewardBtn3;
    private UIButton _rewardBtn4;
    private UISprite _imgReward1;
    private UISprite _imgReward2;
    private UISprite _imgReward3;
    private UISprite _imgReward4;
    private UISprite _imgDisabled1;
    private UISprite _imgDisabled2;
    private UISprite _imgDisabled3;
    private UISprite _imgDisabled4;
    private UILabel _txtPrice1;
    private UILabel _txtPrice2;
    private UILabel _txtPrice3;
    private UILabel _txtPrice4;
    private UIProgressBar progressBar1;
    private UIProgressBar progressBar2;
    private UIProgressBar progressBar3;
    private UIProgressBar progressBar4;
    private UISprite slotEnabled1;
    private UISprite slotEnabled2;
    private UISprite slotEnabled3;
    private UISprite slotEnabled4;
    /// <summary>
    /// Only slots 1 and 4 get a numeric status label; slots 2 and 3 show progress through their bar
    /// alone.
    /// </summary>
    private UILabel _txtStatus1;
    private UILabel _txtStatus4;


    public override void Initialize()
    {
        uiType = UIType.ChallengeList;
        base.Initialize();

        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtJewel, "Jewel/_txtJewel");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtTime, "frame/prize_frame/time_Remaining");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _timeRemaining, "frame/prize_frame/time_Remaining/_txtTime");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _imgDailyPrize, "frame/prize_frame/imgPrize", onClickDailyPrize);
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _backBtn, "_backBtn", OnBackButtonEvent);
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _descSlot1, "frame/challengeTitle/listFrame_1/Label");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgReward1, "frame/challengeTitle/listFrame_1/rewardBtn/rewardObj");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtPrice1, "frame/challengeTitle/listFrame_1/rewardBtn/price");
        // The progress bars are found with GameObject.Find over the whole scene rather than under
        // this transform, and GameObject.Find only returns active objects, so these paths must
        // match active objects when Initialize runs.
        progressBar1 = GameObject.Find("frame/challengeTitle/listFrame_1/gauge_base/bar").GetComponent<UIProgressBar>();
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtStatus1, "frame/challengeTitle/listFrame_1/gauge_base/Label");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgDisabled1, "frame/challengeTitle/listFrame_1/rewardBtn/disabled");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _rewardBtn1, "frame/challengeTitle/listFrame_1/rewardBtn", onClickCallengePrize1);
        ComponentUtil.SetChildComponent<UISprite>(transform, ref slotEnabled1, "frame/challengeTitle/listFrame_1/slotEnabled1");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _descSlot2, "frame/challengeTitle/listFrame_2/Label");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgReward2, "frame/challengeTitle/listFrame_2/rewardBtn/rewardObj");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtPrice2, "frame/challengeTitle/listFrame_2/rewardBtn/price");
        progressBar2 = GameObject.Find("frame/challengeTitle/listFrame_2/gauge_base/bar").GetComponent<UIProgressBar>();
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgDisabled2, "frame/challengeTitle/listFrame_2/rewardBtn/disabled");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _rewardBtn2, "frame/challengeTitle/listFrame_2/rewardBtn", onClickCallengePrize2);
        ComponentUtil.SetChildComponent<UISprite>(transform, ref slotEnabled2, "frame/challengeTitle/listFrame_2/slotEnabled2");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _descSlot3, "frame/challengeTitle/listFrame_3/Label");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgReward3, "frame/challengeTitle/listFrame_3/rewardBtn/rewardObj");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtPrice3, "frame/challengeTitle/listFrame_3/rewardBtn/price");
        progressBar3 = GameObject.Find("frame/challengeTitle/listFrame_3/gauge_base/bar").GetComponent<UIProgressBar>();
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgDisabled3, "frame/challengeTitle/listFrame_3/rewardBtn/disabled");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _rewardBtn3, "frame/challengeTitle/listFrame_3/rewardBtn", onClickCallengePrize3);
        ComponentUtil.SetChildComponent<UISprite>(transform, ref slotEnabled3, "frame/challengeTitle/listFrame_3/slotEnabled3");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _descSlot4, "frame/challengeTitle/listFrame_4/Label");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgReward4, "frame/challengeTitle/listFrame_4/rewardBtn/rewardObj");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtPrice4, "frame/challengeTitle/listFrame_4/rewardBtn/price");
        progressBar4 = GameObject.Find("frame/challengeTitle/listFrame_4/gauge_base/bar").GetComponent<UIProgressBar>();
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtStatus4, "frame/challengeTitle/listFrame_4/gauge_base/Label");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgDisabled4, "frame/challengeTitle/listFrame_4/rewardBtn/disabled");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _rewardBtn4, "frame/challengeTitle/listFrame_4/rewardBtn", onClickCallengePrize4);
        ComponentUtil.SetChildComponent<UISprite>(transform, ref slotEnabled4, "frame/challengeTitle/listFrame_4/slotEnabled4");
        // Runs last so every widget field is bound before Refresh writes to it.
        Refresh();

    }

    /// <summary>
    /// Achievement dictionary keys whose CurAcv is set, in ascending key order; slot n shows entry
    /// n-1. Rebuilt on every Refresh and read by the claim handlers to find which achievement a
    /// slot shows.
    /// </summary>
    private List<int> curAcvKey = new List<int>();
    public override void Refresh()
    {
        base.Refresh();
        // jewel icon
        _txtJewel.text = UserInfo.TotalJewel.ToString();
        // A single DailyRewardTime value picks the view: at 0 or below only the prize button
        // shows, above 0 only the countdown labels show, so the two are never visible together.
        _imgDailyPrize.gameObject.SetActive(UserInfo.DailyRewardTime <= 0 ? true : false);
        _txtTime.gameObject.SetActive(UserInfo.DailyRewardTime > 0 ? true : false);
        _timeRemaining.gameObject.SetActive(UserInfo.DailyRewardTime > 0 ? true : false);
        // watching all true, if activate -> add key
        curAcvKey.Clear();
        // The loop reads keys 1 through Count, so it expects the achievement keys to run without
        // gaps from 1. For example, with six entries where keys 2, 3, 5 and 6 are flagged,
        // curAcvKey becomes [2, 3, 5, 6] and slot 1 shows key 2.
        for (int i = 1; i <= UserInfo.Achievemets.Count; i++) // Dictionary start, so i = 1
        {
            if (UserInfo.Achievemets[i].CurAcv)
            {
                curAcvKey.Add(i);
            }
        }

        // slot 1
        _descSlot1.text = DataLoader.t_textList[DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[0]].AcvKey].DesTextKey]; // 도전 미션별의 설명
        // The reward label text set here is reused by onClickCallengePrize1 to build the popup
        // message.
        _txtPrice1.text = DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[0]].AcvKey].RewardValue.ToString(); // 도전 미션별의 보상 가격
        int curCount = UserInfo.Achievemets[curAcvKey[0]].Progress; // 유저의 미션 진행도
        // Shows "progress/required", for example "3/10".
        _txtStatus1.text = UserInfo.Achievemets[curAcvKey[0]].Progress.ToString() + "/" + DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[0]].AcvKey].RequireCount.ToString();
        // Caps the label when progress overshoots: progress 12 with RequireCount 10 becomes
        // "10/10". Equal values already read "10/10" and are left as written.
        if (UserInfo.Achievemets[curAcvKey[0]].Progress > DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[0]].AcvKey].RequireCount)
        {
            _txtStatus1.text = DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[0]].AcvKey].RequireCount.ToString() + "/" +
                DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[0]].AcvKey].RequireCount.ToString();
        }
        // Both sides are converted to float so the division is not integer division: progress 3 of
        // 10 gives 0.3 instead of 0. The claimed branch below overrides this with 1.
        progressBar1.value = System.Convert.ToSingle(UserInfo.Achievemets[curAcvKey[0]].Progress) / System.Convert.ToSingle(DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[0]].AcvKey].RequireCount); // 0.0~1.0
        // 해금, 잠금 확인
        slotEnabled1.gameObject.SetActive(false);
        // Status 1 makes the reward claimable, 0 keeps it locked behind the disabled overlay, and
        // any other value is treated as already claimed. The claimed branch forces the bar full
        // and shows slotEnabled1 but leaves _imgDisabled1 in whatever state it already had.
        if (UserInfo.Achievemets[curAcvKey[0]].Status == 1) // 잠금 해제
        {
            _rewardBtn1.enabled = true;
            _imgDisabled1.gameObject.SetActive(false);
        }
        else if (UserInfo.Achievemets[curAcvKey[0]].Status == 0) // 잠김
        {
            _rewardBtn1.enabled = false;
            _imgDisabled1.gameObject.SetActive(true);
        }
        else // 수령 완료
        {
            progressBar1.value = 1f;
            _rewardBtn1.enabled = false;
            slotEnabled1.gameObject.SetActive(true);
        }


        // slot 2
        _descSlot2.text = DataLoader.t_textList[DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[1]].AcvKey].DesTextKey]; // 도전 미션별의 설명
        // Unlike slot 1, slots 2 and 3 never read Progress: their bar is 1 when claimable or
        // claimed and 0 when locked, so it only ever shows empty or full.
        _txtPrice2.text = DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[1]].AcvKey].RewardValue.ToString(); // 도전 미션별의 보상 가격
        // 해금, 잠금 확인
        slotEnabled2.gameObject.SetActive(false);
        if (UserInfo.Achievemets[curAcvKey[1]].Status == 1) // 잠금 해제
        {
            _rewardBtn2.enabled = true;
            _imgDisabled2.gameObject.SetActive(false);
            progressBar2.value = 1f;
        }
        else if (UserInfo.Achievemets[curAcvKey[1]].Status == 0) // 잠김
        {
            _rewardBtn2.enabled = false;
            _imgDisabled2.gameObject.SetActive(true);
            progressBar2.value = 0f;
        }
        else // 수령 완료
        {
            progressBar2.value = 1f;
            _rewardBtn2.enabled = false;
            slotEnabled2.gameObject.SetActive(true);
        }

        // slot 3
        _descSlot3.text = DataLoader.t_textList[DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[2]].AcvKey].DesTextKey]; // 도전 미션별의 설명
        _txtPrice3.text = DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[2]].AcvKey].RewardValue.ToString(); // 도전 미션별의 보상 가격
        // 해금, 잠금 확인
        slotEnabled3.gameObject.SetActive(false);
        if (UserInfo.Achievemets[curAcvKey[2]].Status == 1) // 잠금 해제
        {
            _rewardBtn3.enabled = true;
            _imgDisabled3.gameObject.SetActive(false);
            progressBar3.value = 1f;
        }
        else if (UserInfo.Achievemets[curAcvKey[2]].Status == 0) // 잠김
        {
            _rewardBtn3.enabled = false;
            _imgDisabled3.gameObject.SetActive(true);
            progressBar3.value = 0f;
        }
        else // 수령 완료
        {
            progressBar3.value = 1f;
            _rewardBtn3.enabled = false;
            slotEnabled3.gameObject.SetActive(true);
        }

        // slot 4
        _descSlot4.text = DataLoader.t_textList[DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[3]].AcvKey].DesTextKey]; // 도전 미션별의 설명
        _txtPrice4.text = DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[3]].AcvKey].RewardValue.ToString(); // 도전 미션별의 보상 가격
        // Same float fraction as slot 1, but the status label below has no cap, so progress 12 of
        // 10 shows "12/10".
        progressBar4.value = System.Convert.ToSingle(UserInfo.Achievemets[curAcvKey[3]].Progress) / System.Convert.ToSingle(DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[3]].AcvKey].RequireCount);
        _txtStatus4.text = UserInfo.Achievemets[curAcvKey[3]].Progress.ToString() + "/" + DataLoader.t_achievement[UserInfo.Achievemets[curAcvKey[3]].AcvKey].RequireCount.ToString();
        // 해금, 잠금 확인
        slotEnabled4.gameObject.SetActive(false);
        // Same three-way Status handling as slot 1; only the claimed case overrides the computed
        // bar value.
        if (UserInfo.Achievemets[curAcvKey[3]].Status == 1) // 잠금 해제
        {
            _rewardBtn4.enabled = true;
            _imgDisabled4.gameObject.SetActive(false);
        }
        else if (UserInfo.Achievemets[curAcvKey[3]].Status == 0) // 잠김
        {
            _rewardBtn4.enabled = false;
            _imgDisabled4.gameObject.SetActive(true);
        }
        else // 수령 완료
        {
            progressBar4.value = 1f;
            _rewardBtn4.enabled = false;
            slotEnabled4.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs every frame even while the countdown label is hidden, as long as the label was bound.
    /// </summary>
    public void Update()
    {
        // daily 시간
        if (_timeRemaining != null)
        {
            // DailyRewardTime is treated as seconds. The parts are not zero-padded and Hours
            // excludes whole days: 3725 seconds shows "1:2:5", and 90000 seconds (25 hours) shows
            // "1:0:0".
            TimeSpan _tsTemp = TimeSpan.FromSeconds(UserInfo.DailyRewardTime);
            _timeRemaining.text = _tsTemp.Hours + ":" + _tsTemp.Minutes + ":" + _tsTemp.Seconds;
        }
    }

    /// <summary>
    /// Clears the UI stack before loading the "mainGame" scene, then sets MapManager.updateRoutine
    /// to true on the singleton.
    /// </summary>
    public override void OnBackButtonEvent()
    {
        base.OnBackButtonEvent();
        SingletonGameObject<UIManager>.Instance.ClearUIStack();
        SceneManager.LoadScene("mainGame");
        SingletonGameObject<MapManager>.Instance.updateRoutine = true;
    }

    /// <summary>
    /// Only sends the request through ProtocolManager; this screen changes no local state here.
    /// </summary>
    public void onClickDailyPrize()
    {
        SingletonGameObject<ProtocolManager>.Instance.ReqDailyReward();
    }
    /// <summary>
    /// Claims the achievement shown in slot 1. CurAcv is cleared locally before the request, so the
    /// next Refresh drops this achievement from curAcvKey and the later active achievements move up
    /// one slot.
    /// </summary>
    public void onClickCallengePrize1()
    {
        int AcvId = UserInfo.Achievemets[curAcvKey[0]].AcvKey; // 리스트 슬롯을 지정해준다.
        UserInfo.Achievemets[curAcvKey[0]].CurAcv = false;
        SingletonGameObject<ProtocolManager>.Instance.ReqChallengeReward(AcvId); //서버에 수령완료를 알려준다.
        // The reward popup's message is text entry 10 formatted with the price label's current
        // text, and its callback closes the top UI when invoked.
        UIRewardResult reward = SingletonGameObject<UIManager>.Instance.OpenUI(UIType.RewardResult) as UIRewardResult;

        reward.Initialize(string.Format(DataLoader.t_textList[10], _txtPrice1.text), 1, 0, () => {
            SingletonGameObject<UIManager>.Instance.CloseUI();
        });
    }
    /// <summary>
    /// Same flow as onClickCallengePrize1 for slot 2, using curAcvKey entry 1 and _txtPrice2.
    /// </summary>
    public void onClickCallengePrize2()
    {
        int AcvId = UserInfo.Achievemets[curAcvKey[1]].AcvKey; // 리스트 슬롯을 지정해준다.
        UserInfo.Achievemets[curAcvKey[1]].CurAcv = false;
        SingletonGameObject<ProtocolManager>.Instance.ReqChallengeReward(AcvId); //서버에 수령완료를 알려준다.
        UIRewardResult reward = SingletonGameObject<UIManager>.Instance.OpenUI(UIType.RewardResult) as UIRewardResult;

        reward.Initialize(string.Format(DataLoader.t_textList[10], _txtPrice2.text), 1, 0, () => {
            SingletonGameObject<UIManager>.Instance.CloseUI();
        });
    }
    /// <summary>
    /// Same flow as onClickCallengePrize1 for slot 3, using curAcvKey entry 2 and _txtPrice3.
    /// </summary>
    public void onClickCallengePrize3()
    {
        int AcvId = UserInfo.Achievemets[curAcvKey[2]].AcvKey; // 리스트 슬롯을 지정해준다.
        UserInfo.Achievemets[curAcvKey[2]].CurAcv = false;
        SingletonGameObject<ProtocolManager>.Instance.ReqChallengeReward(AcvId); //서버에 수령완료를 알려준다.
        UIRewardResult reward = SingletonGameObject<UIManager>.Instance.OpenUI(UIType.RewardResult) as UIRewardResult;

        reward.Initialize(string.Format(DataLoader.t_textList[10], _txtPrice3.text), 1, 0, () => {
            SingletonGameObject<UIManager>.Instance.CloseUI();
        });
    }
    /// <summary>
    /// Same flow as onClickCallengePrize1 for slot 4, using curAcvKey entry 3 and _txtPrice4.
    /// </summary>
    public void onClickCallengePrize4()
    {
        int AcvId = UserInfo.Achievemets[curAcvKey[3]].AcvKey; // 리스트 슬롯을 지정해준다.
        UserInfo.Achievemets[curAcvKey[3]].CurAcv = false;
        SingletonGameObject<ProtocolManager>.Instance.ReqChallengeReward(AcvId); //서버에 수령완료를 알려준다.
        UIRewardResult reward = SingletonGameObject<UIManager>.Instance.OpenUI(UIType.RewardResult) as UIRewardResult;

        reward.Initialize(string.Format(DataLoader.t_textList[10], _txtPrice4.text), 1, 0, () => {
            SingletonGameObject<UIManager>.Instance.CloseUI();
        });
    }

    /// <summary>
    /// Adds a call to the named method on target to btn.onClick, with value passed as its first
    /// argument. The argument is typed by expectedType, and the method must take at least one
    /// parameter because parameters[0] is assigned directly.
    /// </summary>
    public void onClickTest(MonoBehaviour target, UIButton btn, string method, object value, Type type)
    {
        EventDelegate _EventDelegate = new EventDelegate(target, method);
        EventDelegate.Parameter temp = new EventDelegate.Parameter();
        temp.value = value;
        temp.expectedType = type;
        _EventDelegate.parameters[0] = temp;
        EventDelegate.Add(btn.onClick, _EventDelegate);
    }

}
