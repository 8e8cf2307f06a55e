using UnityEngine;
using System.Collections.Generic;

public static class UserInfo
{
    public static string UserType;
    public static int UserKey;
    public static string UserToken;
    public static string GuestOSID;
    public static string AccountOSID;

    public static string PrefKey_IsGuest = "IsGuest";
    public static string PrefKey_UserOSID = "UserOSID";
    public static string PrefKey_SoundOnOff = "SoundOnOff";
    public static string PrefKey_Language = "Language";

    public static int BestScore;
    public static int TotalCoin;
    public static int LastCharKey;
    public static int SkipAdsKey;
    public static int PushYN;

    public static int NoAds = -1;
    public static string UserAdvKey;

    public static int newAcvPopup = 0; //0 이면 새로 업적이 획득 했는가 체크 전, 1이면 업적을 보지 않고 새로운 업적 획득 / 2 면 이미 업적 창을 본 상태
    public static int newBubblePopup = 0; //0 이면 새로 획득한 버블이 없음, 1이면 버블 안보고 새로운 버블 획득 / 2 면 이미 버블 창을 본 상태
    public static int RewardBoxAdPass = 0;

    public static int CurScore;
    public static int TotalJewel;
    public static int CurGainJewel;
    public static int CurGainScore = 0;     // 플레이 결과 점수 (Time Attack 랭킹용으로 사용중)
    public static bool BestGole = false;    // Challenge 모드 시 목표점수 달성을 했는가 여부 (한번이라도 달성시 true)
    public static int CurAdsRewardKey;
    public static int LastBubbleKey;
    public static int SoundYN = 1;

    public static bool ServerChecking = false;

    public static int DailyRewardKey;
    public static int ChallengeGole = 0; // 한번이라도 플레이한 캐릭터는 목표 점수 저장.
    public static int AcvKey = 0; // 현재 업적 진행도

	public static int admobCnt = 3; // 어드몹 보상형 광고 보기 횟수
	public static float rewardPrizeTime = 0f;
	public static float adsRewardTime = 0f;

	public static readonly Dictionary<int, BubbleInvenInfo> BubbleInfos = new Dictionary<int, BubbleInvenInfo>(); //key:BubbleKey
	public static readonly Dictionary<int, Achievemet> Achievemets = new Dictionary<int, Achievemet>(); //key:AchievementKey
	public static readonly Dictionary<int, PlayBalance> PlayBalance = new Dictionary<int, PlayBalance>(); //key:Seq

	public static readonly DailyPrize dailyPrize = new DailyPrize();

    public static bool IsAdsCancel = false;

	public static float DailyRewardTime
	{
		get => rewardPrizeTime;
		set
		{
			rewardPrizeTime = value;
			if(value>0)
				SingletonGameObject<GameManager>.Instance.AddTimeChecker(enumTimeChecker.DailyReward);
		}
	}
	public static float AdsRewardTime
	{
		get => adsRewardTime;
		set
		{
			adsRewardTime = value;
			if(value>0)
				SingletonGameObject<GameManager>.Instance.AddTimeChecker(enumTimeChecker.AdsReward);
		}
	}

    public static int CurrentPlayKey = 0; // 플레이 중인 레벨키
    public static bool CanRelay = false; // 이어하기가 가능한 상태인지 여부
    public static bool IsRelayDone = false; // 이어하기를 이미 했는지 여부
    public static bool RequireShowAdsForRelayPlay = false; // 이어서 하기 광고를 보는지 여부

	public static int AdvCnt = 0; // 남은 어드밴스티켓 개수

	public static void LoadPrefData()
    {
        SoundYN = PlayerPrefs.GetInt(PrefKey_SoundOnOff, 1);
    }

    /// <summary>
    /// 다음 광고보여줄 시간
    /// </summary>
    public static System.DateTime getNextShowADTime(System.DateTime defaultValue)
    {
        return GetDateTime("NextShowADTime", defaultValue);
    }

    public static void setNextShowADTime(System.DateTime lastTime)
    {
        SetDateTime("NextShowADTime", lastTime);
    }

    private static void SetDateTime(string key, System.DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToString());
    }
    private static System.DateTime GetDateTime(string key, System.DateTime defaultValue)
    {
        string temp_str = PlayerPrefs.GetString(key, string.Empty);
        if (temp_str.Length > 0)
        {
            System.DateTime temp_dateTime = defaultValue;
            bool isValid = System.DateTime.TryParse(temp_str, out temp_dateTime);
            if (isValid == true)    // Date time type
            {
                return temp_dateTime;
            }
            return defaultValue;
        }
        else
        {
            return defaultValue;
        }
    }

    private static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    private static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void Release()
    {
        BubbleInfos.Clear();
        Achievemets.Clear();
        PlayBalance.Clear();
    }
}
