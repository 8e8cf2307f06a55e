public enum UIType
{
    None,
    MainMenu,
    Field,
    Result,
    CommonPopup,
    JewelShop,
    BubbleList,
    ChallengeList,
    RewardResult,
    Indicator,
    Option,
    ScrollPopup,
}

public enum GameState
{
    Ready,
    Play,
    Pause,
    End,
    LobbyMove,
}

public enum API_ID
{
    API_GET_IP_ADDRESS,
    API_CHECK_APP_VERSION,
    API_JOIN_MEMBER,
    API_USER_LOGIN,
    API_GUEST_SYNC,
    API_FINISH_PLAY,
    API_PURCHASE,
    API_PURCHASE_BUBBLE,
    API_DAILY_REWARD,
    API_ACV_REWARD,
    API_REWARDBOXINFO,
    API_AD_REWARD,
    API_AD_REWARD_RESULT,
}

/// <summary>
/// Server answer codes. Besides success and server check-up, each one is a text table code that a
/// popup shows.
/// </summary>
public enum API_ERROR
{
    ERR_SUCCESS = 0,
    ERR_CHECKUP = 2001,
    ERR_NETWORK_ERROR = 2002,
    ERR_USERNOTFOUND = 2003,
    ERR_DBERROR = 2004,
    ERR_MACCONFLICT = 2005,
}

public enum enumReturnCode
{
    S_OK = 0,
    S_USER_EXIST = 1,
}

public enum enumPopups
{
    OK,
}

public enum enumMessage
{
    login_Fail,
}

// Text table codes of popups
public enum PopupType
{
    ExitGame = 6,
}

public enum enumTimeChecker
{
    DailyReward,
    AdsReward,
}

// Sound file names under Resources/Sound
public enum enumBGSource
{
    None,
    main_1,
}

public enum enumSoundSource
{
    None,
    popup_1,
    obtain_Jewel,
    obtain_Capsule,
}

// Same order as ResourceManager._paths
public enum enumPathType
{
    Bubble,
    DataTable,
    Objects,
    UI,
    CellPrefab,
    Effects,
}

public enum enumParticleType
{
    touchEffect,
    EffectUI,
}

public enum ObjectType
{
    None,
    Jewel,
    Item,
}

public enum JewelType
{
    Jewel,
}

// Compared with the achievement table's Category
public enum enumAchieveTypes
{
    PlayGames = 1,
    GetPoints = 2,
    GetJewels = 3,
    GetBubbles = 4,
}

// The bubble table's LimitType
public enum enumBubbleUnlockType
{
    None,
    Daily,
    Challenge,
}

public enum enumAdType
{
    Admob,
    UnityAds_Reward,
    Vungle_RewardCount,
    Admob_Banner,
}
