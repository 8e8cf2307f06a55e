/*
 * Runs game setup and the main loop. DataInitialize loads localisation, data tables and saved
 * prefs, builds one bubble entry and one achievement record per table row, then starts the other
 * managers. Every frame, Update forwards the back key to the UI and calls each non-null slot of
 * _delegateTimeUpdater, which holds the daily-reward and ads-reward countdowns. A countdown clears
 * its own slot when it reaches zero, and AddTimeChecker puts it back. PlayGame and Reset start and
 * rebuild a run, and RestartGame releases every manager and the data before returning to the Logo
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using static UnityEngine.PlayerPrefs;

public class GameManager : SingletonGameObject<GameManager>
{
    public GameState gs;
    /// <summary>
    /// Slot 0 is the daily-reward countdown and slot 1 the ads-reward countdown; Update skips a
    /// null slot.
    /// </summary>
    public UpdateTimer[] _delegateTimeUpdater = new UpdateTimer[2];

    public bool gameStart;

    public delegate void UpdateTimer();

    public void Initialize()
    {
        gs = GameState.Ready;
        gameStart = false;
        DataInitialize();
    }

    public void DataInitialize()
    {
        // A saved language wins; otherwise Korean devices get Localize_ko and all others get
        // Localize_en.
        DataLoader.CurrentLanguage = GetString(UserInfo.PrefKey_Language,
            Application.systemLanguage == SystemLanguage.Korean ? "Localize_ko" : "Localize_en");

        // LOAD TABLE
        DataLoader.LoadAllTables();
        UserInfo.LoadPrefData();
        // ADD BUBBLE LIST
        using (var it = DataLoader.t_bubbleData.Data.GetEnumerator())
        {
            // The tables must be loaded first because both loops read their keys. Each new entry
            // holds only its key, with its other fields at defaults.
            while (it.MoveNext())
            {
                var newData = new BubbleInvenInfo()
                {
                    BubbleKey = it.Current.Key
                };
                UserInfo.BubbleInfos.Add(it.Current.Key, newData);
            }
        }
        // ADD ACHIEVEMENTS DICTIONARY
        using (var it = DataLoader.t_achievement.Data.GetEnumerator())
        {
            while (it.MoveNext())
            {
                var newData = new Achievemet()
                {
                    AcvKey = it.Current.Key
                };
                UserInfo.Achievemets.Add(it.Current.Key, newData);
            }
        }

        SingletonGameObject<AchievementManager>.Instance.Initialize();
        SingletonGameObject<AdvertiseManager>.Instance.Initialize();
        SingletonGameObject<UnityIAPManager>.Instance.Initialize();
        NativeManager.Initialize();

        // Both countdowns are armed at startup and count down the current UserInfo times.
        _delegateTimeUpdater[0] = UpdateDailyRewardTimer;
        _delegateTimeUpdater[1] = UpdateAdsRewardTimer;
    }

    public void ComponentInitialize()
    {
        SingletonGameObject<MapManager>.Instance.Initialize();
        SingletonGameObject<UIManager>.Instance.Initialize();
        SingletonGameObject<SoundManager>.Instance.Initialize();
    }

    public void GameQuit()
    {
        SingletonGameObject<ProtocolManager>.Instance.ReqFinishPlay();
        SingletonGameObject<UIManager>.Instance.OpenUI(UIType.Result);
    }

    public void PlayGame()
    {
        BGChanger.isGaming = true;
        gameStart = true;
        SingletonGameObject<UIManager>.Instance.OpenUI(UIType.Field);
        UserInfo.CurScore = 0;
        UserInfo.CurGainJewel = 0;
        SingletonGameObject<SoundManager>.Instance.PlayBGM(enumBGSource.main_1);
        gs = GameState.Play;
    }

    void Update()
    {
        // Unity reports the Android back button as KeyCode.Escape, so the back button also goes to
        // the UI.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SingletonGameObject<UIManager>.Instance.OnClickBackButton();
        }

        for (int i = 0; i < _delegateTimeUpdater.Length; i++)
            if (_delegateTimeUpdater[i] != null) _delegateTimeUpdater[i]();
    }

    public void AddTimeChecker(enumTimeChecker type)
    {
        switch (type)
        {
            case enumTimeChecker.DailyReward:
                _delegateTimeUpdater[0] = UpdateDailyRewardTimer;
                break;
            case enumTimeChecker.AdsReward:
                _delegateTimeUpdater[1] = UpdateAdsRewardTimer;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void UpdateDailyRewardTimer()
    {
        // Example: with 0.01 s left and a 0.016 s frame the time becomes -0.006, so it is clamped
        // to 0, slot 0 is cleared and an open challenge list refreshes. A time of exactly 0 waits
        // one more frame.
        UserInfo.DailyRewardTime = UserInfo.DailyRewardTime - Time.deltaTime;
        if (UserInfo.DailyRewardTime < 0)
        {
            UserInfo.DailyRewardTime = 0;
            if (_delegateTimeUpdater != null)
                _delegateTimeUpdater[0] = null;

            var ui = SingletonGameObject<UIManager>.Instance.GetCurUI() as UIChallengeList;
            if (ui != null)
            {
                ui.Refresh();
            }
        }
    }

    public void UpdateAdsRewardTimer()
    {
        // Same countdown as the daily timer, acting on slot 1.
        UserInfo.AdsRewardTime = UserInfo.AdsRewardTime - Time.deltaTime;
        if (UserInfo.AdsRewardTime < 0)
        {
            UserInfo.AdsRewardTime = 0;
            if (_delegateTimeUpdater != null)
                _delegateTimeUpdater[1] = null;

            var ui = SingletonGameObject<UIManager>.Instance.GetCurUI() as UIChallengeList;
            if (ui != null)
            {
                ui.Refresh();
            }
        }
    }

    public void Reset()
    {
        Destroy(GameObject.Find("Player"));
        Destroy(FindObjectOfType<CamMove>());
        // Subtracting the x offset returns the camera to x = 0 while keeping y and z, before a
        // fresh CamMove is attached.
        float _x = FindObjectOfType<Camera>().transform.position.x;
        gs = GameState.Ready;
        FindObjectOfType<Camera>().transform.position -= new Vector3(_x, 0, 0);

        FindObjectOfType<Camera>().gameObject.AddComponent<CamMove>();

        GameObject Map =
            Instantiate(Resources.Load("Objects/Prefab/MapManager"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

        GameObject Player =
            Instantiate(Resources.Load("Player/Prefab/Player"), new Vector3(0, 0, -5), Quaternion.identity) as GameObject;
    }

    public void RestartGame()
    {
        // Every manager and the shared data are released before the Logo scene loads. GameManager
        // releases itself last, which works because the scene change takes effect on the next
        // frame.
        SingletonGameObject<AdvertiseManager>.Instance.Release();
        SingletonGameObject<AchievementManager>.Instance.Release();
        SingletonGameObject<UIManager>.Instance.Release();
        SingletonGameObject<GamePlatformManager>.Instance.Release();
        SingletonGameObject<MapManager>.Instance.Release();
        SingletonGameObject<UnityIAPManager>.Instance.Release();
        SingletonGameObject<ProtocolManager>.Instance.Release();
        SingletonGameObject<SoundManager>.Instance.Release();
        SingletonGameObject<ObjectController>.Instance.Release();
        DataLoader.Release();
        UserInfo.Release();
        SceneManager.LoadScene("Logo");
        Release();
    }
}
