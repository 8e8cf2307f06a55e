/*
 * Covers the options screen, Escape handling, error popups and restarts, sounds during play,
 * achievement reporting and several standalone scene components. The booted tests click through
 * the Game helpers. The component tests reset the engine, build bare objects with Point and Make,
 * wire fields by hand and step frames. Game.Start with sameData restarts on the saved prefs and
 * server file, as a relaunch would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Spine.Unity.Examples;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Lets a round run without input until the result screen appears, giving up after 3600 frames,
    /// then runs half a second more.
    /// </summary>
    static void PlayRound()
    {
        Game.Click("TouchStartBtn");
        for (int i = 0; i < 3600 && Game.Top<UIGameResult>() == null; i++)
        {
            EngineHost.Step();
        }
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// This stays -1 unless LoadAchievements calls back before returning; First throws if the id is
    /// not among the achievements.
    /// </summary>
    static double Progress(string id)
    {
        double progress = -1;
        Social.Active.LoadAchievements(all => progress = all.First(a => a.id == id).percentCompleted);
        return progress;
    }

    static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        EngineHost.Step();
    }

    /// <summary>
    /// A bare object at the given position, used as a target or an anchor point.
    /// </summary>
    static Transform Point(string name, Vector3 position = default)
    {
        var t = new GameObject(name).transform;
        t.position = position;
        return t;
    }

    static T Make<T>(string name, Vector3 position = default) where T : Component
    {
        return Point(name, position).gameObject.AddComponent<T>();
    }

    [Fact]
    public void LanguageButtonsRelabelAtOnceAndTheChoiceIsKept()
    {
        Game.Start();
        Game.Click("Icons/Settings");
        // Each language button relabels the open screen at once, without reopening it.
        Game.Click("_frameLanguage/enBtn");
        Assert.Equal("Terms of Service", Game.Label("_btnTerms/_txt"));
        Game.Click("_frameLanguage/korBtn");
        Assert.Equal("이용약관", Game.Label("_btnTerms/_txt"));
        Assert.Equal("유저 코드", Game.Label("_txtUserCodeTitle"));

        // The chosen language survives a restart, and the loaded text table follows it.
        Game.Start(sameData: true);
        Assert.Equal("Localize_ko", DataLoader.CurrentLanguage);
        Assert.Equal("게임을 종료하시겠습니까?", DataLoader.t_textList[6]);
    }

    [Fact]
    public void SoundSwitchIsSavedAndSilencesPlayAndPushSwapsItsIcon()
    {
        Game.Start();
        Game.Click("Icons/Settings");
        Game.Click("_frameSetup/_btnSound");
        Assert.Equal("icon_sound_off", Game.Find<UISprite>("_btnSound/onoff").spriteName);
        // Sound off is stored as 0 under the sound pref, read here with a default of 1.
        Assert.Equal(0, PlayerPrefs.GetInt(UserInfo.PrefKey_SoundOnOff, 1));
        Game.Click("_frameSetup/_btnPush");
        Assert.Equal("icon_push_on", Game.Find<UISprite>("_btnPush/onoff").spriteName);
        Game.Click("_frameSetup/_btnPush");
        Assert.Equal("icon_push_off", Game.Find<UISprite>("_btnPush/onoff").spriteName);

        // After the restart the saved setting means no clip is playing one frame into the round.
        Game.Start(sameData: true);
        Game.Click("TouchStartBtn");
        EngineHost.Step();
        Assert.False(Game.Playing());
    }

    [Fact]
    public void AccountClickSyncsAGuestFailsWithoutSignInAndOpensThePageWhenSignedIn()
    {
        Game.Start();
        var jewels = UserInfo.TotalJewel;
        Game.Click("Icons/Settings");
        // A guest with no player id gets text 2010 instead of signing in.
        Game.Click("_frameSetup/_btnAccount");
        Assert.Equal(DataLoader.t_textList[2010], Game.Label("_txtDesc"));
        Game.Click("_btnOK");

        // Setting the player id mid-run lets the next account click sign in; syncing clears the
        // guest flag, stores the id and keeps the jewels.
        Environment.SetEnvironmentVariable("BUBBLEPOP_PLAYER_ID", "acc1");
        Game.Click("_frameSetup/_btnAccount");
        EngineHost.Run(0.5f);
        Assert.False(PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest));
        Assert.Equal("acc1", PlayerPrefs.GetString(UserInfo.PrefKey_UserOSID));
        Assert.Equal(jewels, UserInfo.TotalJewel);
        Assert.Equal("icon_facebook", Game.Find<UISprite>("_btnAccount/account").spriteName);

        // Once signed in, the same button opens the account page, seen as a printed OpenURL line.
        Assert.Contains("OpenURL: https://www.facebook.com/", Game.Printed(() => Game.Click("_frameSetup/_btnAccount")));
        Game.Click("_backBtn");
        EngineHost.Step();
        Assert.Null(Game.Find<UISprite>("guestIcon"));
    }

    [Fact]
    public void PolicyRestoreMarketUserCodeAndBackButtons()
    {
        Game.Start();
        Game.Click("Icons/Settings");
        // The user code is a fixed prefix followed by UserKey.
        Assert.Equal("#und04bp" + UserInfo.UserKey, Game.Label("_txtUserCodeTitle/_txtValue"));
        Game.Click("_framePolicy/_btnTerms");
        Assert.Equal(DataLoader.t_textList[42], Game.Label("_scroll/_txtDesc"));
        Game.Click("_btnOK");
        Game.Click("_framePolicy/_btnPrivacy");
        Assert.Equal(DataLoader.t_textList[43], Game.Label("_scroll/_txtDesc"));
        Game.Click("_btnOK");
        Assert.NotNull(Game.Top<UIOption>());

        // Restore leaves the options screen on top; the market button only prints an OpenURL line.
        Game.Click("_framePolicy/_btnRestore");
        Assert.NotNull(Game.Top<UIOption>());
        Assert.Contains("OpenURL: market://details?id=com.examplestudio.BubblePop", Game.Printed(() => Game.Click("_btnMarket")));
        Game.Click("_backBtn");
        EngineHost.Step();
        Assert.NotNull(Game.Top<UIMain>());
    }

    [Fact]
    public void EscapeClosesTheTopAndAsksToExitOnMainMenuAndResult()
    {
        Game.Start();
        // On the main menu Escape asks to exit with text 6, and a second Escape closes that
        // question; with Settings open, Escape closes it after one more frame.
        Escape();
        Assert.Equal(DataLoader.t_textList[6], Game.Label("_txtDesc"));
        Escape();
        Assert.NotNull(Game.Top<UIMain>());
        Escape();
        Game.Click("_btnNO");
        Assert.NotNull(Game.Top<UIMain>());
        Game.Click("Icons/Settings");
        Escape();
        EngineHost.Step();
        Assert.NotNull(Game.Top<UIMain>());

        // On the result screen Escape also asks to exit, and OK sets QuitRequested.
        PlayRound();
        Escape();
        Assert.Equal(DataLoader.t_textList[6], Game.Label("_txtDesc"));
        Game.Click("_btnOK");
        Assert.True(EngineHost.QuitRequested);

        Assert.Null(SingletonGameObject<UIManager>.Instance.OpenUI(UIType.None));
        Assert.Null(Game.Top<UIBase>());
    }

    [Fact]
    public void FailedRequestOpensTheNetworkPopupWhoseOkQuits()
    {
        Game.Start();
        // With the server stopped the request fails with text 2002, and its OK quits.
        Game.Server.Stop();
        Game.Click("Icons/rewardAds");
        EngineHost.Step();
        Assert.Equal(DataLoader.t_textList[2002], Game.Label("_txtDesc"));
        Game.Click("_btnOK");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ServerErrorPopupsRestartTheGameAndMacConflictWipesPrefs()
    {
        Game.Start();
        Assert.DoesNotContain("Exception", Game.Printed(() =>
        {
            // Posts to the version URL under API_GET_IP_ADDRESS; handling the answer must print no
            // exception and leave the main menu on top.
            ProtocolManager.helper.post(API_ID.API_GET_IP_ADDRESS, ProtocolManager.BaseServerURL + "/version/appver", new Dictionary<string, object>());
            EngineHost.Run(0.1f);
        }));
        Assert.NotNull(Game.Top<UIMain>());

        Game.Start();
        // NextError makes the server answer the next request with that code; a MAC conflict shows
        // text 2005 and deletes the stored UserOSID.
        Game.Server.NextError = (int)API_ERROR.ERR_MACCONFLICT;
        Game.Click("Icons/rewardAds");
        EngineHost.Step();
        Assert.Equal(DataLoader.t_textList[2005], Game.Label("_txtDesc"));
        Assert.False(PlayerPrefs.HasKey(UserInfo.PrefKey_UserOSID));

        Game.Start();
        // A database error shows text 2004 before Logo is loaded; OK reloads Logo, and the boot
        // reaches the main menu within 3 seconds.
        Game.Server.NextError = (int)API_ERROR.ERR_DBERROR;
        Game.Click("Icons/rewardAds");
        EngineHost.Step();
        Assert.Equal(DataLoader.t_textList[2004], Game.Label("_txtDesc"));
        Assert.Null(GameObject.Find("LogoManager"));
        Game.Click("_btnOK");
        Assert.NotNull(GameObject.Find("LogoManager"));
        EngineHost.Run(3);
        Assert.NotNull(Game.Top<UIMain>());

        // The prefs still hold the player but the server file is gone, so the boot shows text
        // 2003; OK destroys the LogoManager without an exception, and the next boot ends with one
        // active popup showing the same text.
        Game.Server.Stop();
        File.Delete(Path.Combine(Game.DataDir, "GameServer.json"));
        Game.Start(sameData: true);
        Assert.Equal(DataLoader.t_textList[2003], Game.Label("_txtDesc"));
        var logo = UnityEngine.Object.FindObjectOfType<LogoManager>();
        Assert.DoesNotContain("Exception", Game.Printed(() => Game.Click("_btnOK")));
        Assert.True(logo == null);
        EngineHost.Run(3);
        Assert.Single(EngineHost.AllObjects, o => o.activeInHierarchy && o.GetComponent<UIPopup>() != null);
        Assert.Equal(DataLoader.t_textList[2003], Game.Label("_txtDesc"));
    }

    [Fact]
    public void ExceptionDuringPlayRestartsToLogoAndBootsAgain()
    {
        Game.Start();
        Game.Click("TouchStartBtn");
        // RunGuarded raises the exception as if it came from a frame; the next Step loads Logo,
        // the boot returns to Ready on the main menu, and Escape still opens a popup.
        EngineHost.RunGuarded(() => throw new InvalidOperationException("boom"));
        EngineHost.Step();
        Assert.NotNull(GameObject.Find("LogoManager"));
        EngineHost.Run(3);
        Assert.NotNull(Game.Top<UIMain>());
        Assert.Equal(GameState.Ready, SingletonGameObject<GameManager>.Instance.gs);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.NotNull(Game.Top<UIPopup>());
    }

    [Fact]
    public void PlaySoundsFollowTheRound()
    {
        Game.Start();
        Game.Click("TouchStartBtn");
        EngineHost.Step();
        Assert.True(Game.Playing("main_1"));
        Assert.True(Game.Playing("popup_1"));

        var player = GameObject.Find("Player").transform;
        // A Jewel and a Capsule set on the player with the fieldObject tag, a collider and a
        // sprite renderer are picked up in the next frame, each playing its own obtain clip.
        foreach (var item in new ObjectBase[] { Make<Jewel>("jewel"), Make<Capsule>("capsule") })
        {
            item.Init(item is Jewel ? ObjectType.Jewel : ObjectType.Item, item is Jewel ? 1 : 6);
            item.tag = "fieldObject";
            item.gameObject.AddComponent<CircleCollider2D>();
            item.gameObject.AddComponent<SpriteRenderer>();
            item.transform.position = player.position;
        }
        EngineHost.Step();
        Assert.True(Game.Playing("obtain_Jewel"));
        Assert.True(Game.Playing("obtain_Capsule"));

        for (int i = 0; i < 3600 && Game.Top<UIGameResult>() == null; i++)
        {
            EngineHost.Step();
        }
        Assert.False(Game.Playing("main_1"));

        var sound = SingletonGameObject<SoundManager>.Instance;
        // Playing BGM None must leave a single AudioListener on the sound manager.
        sound.PlayBGM(enumBGSource.None);
        Assert.Single(sound.GetComponents<AudioListener>());
    }

    [Fact]
    public void SignedInRoundsAndBubblePurchasesReportProgressGuestsReportNothing()
    {
        // With a player id, the round and the bubble purchase report progress and the two icons
        // open the platform screens; a guest round prints no ReportProgress.
        Game.Start("p1");
        PlayRound();
        Assert.True(Progress("achievement_play_1") > 0);
        Game.Click("Icons/bubbleList");
        Game.Click("BubbleGridCell1/bubble_slot");
        EngineHost.Step();
        Assert.Equal(100, Progress("achievement_bubble_1"));
        var screens = Game.Printed(() =>
        {
            Game.Click("_backBtn");
            EngineHost.Step();
            Game.Click("Icons/achieve");
            Game.Click("Icons/ranking");
        });
        Assert.Contains("ShowAchievementsUI", screens);
        Assert.Contains("ShowLeaderboardUI", screens);

        Game.Start();
        Assert.DoesNotContain("ReportProgress", Game.Printed(PlayRound));
    }

    [Fact]
    public void BGChangerCyclesColoursAndSpritesWithThePlayTimer()
    {
        EngineHost.Reset();
        var bg = Make<BGChanger>("bg");
        UISprite Sprite(string name, int size = 100) { var s = Make<UISprite>(name); s.spriteName = name; s.width = s.height = size; return s; }
        // Five colours whose red runs 0, 0.25, 0.5, 0.75, 1, and five texture sprites sized 10 to
        // 14, so any index can be read back from a colour or a size.
        bg.colorss = Enumerable.Range(0, 5).Select(i => new Color(i / 4f, 0, 0, 1)).ToArray();
        bg.textures = Enumerable.Range(0, 5).Select(i => Sprite("tex" + i, 10 + i)).ToArray();
        bg.bgs = new[] { Sprite("bg0"), Sprite("bg1") };
        bg.sprites = new[] { Sprite("s0"), Sprite("s1") };
        bg.sprNext = new[] { Sprite("n0"), Sprite("n1") };
        foreach (var layer in bg.bgs)
        {
            var tween = layer.gameObject.AddComponent<TweenAlpha>();
            tween.from = 1;
            tween.to = 0;
        }
        var fade = bg.bgs[0].GetComponent<TweenAlpha>();
        // Only the first layer's fade calls FinishedTween on the changer when it ends.
        fade.eventReceiver = bg.gameObject;
        fade.callWhenFinished = "FinishedTween";

        EngineHost.Step();
        // k is the colour picked for layer 0's top; layer 1's bottom is three colours on, so k = 3
        // gives index 1.
        int k = Array.IndexOf(bg.colorss, bg.bgs[0].gradientTop);
        Assert.Equal(bg.colorss[(k + 3) % 5], bg.bgs[1].gradientBottom);
        Assert.False(bg.sprites[0].gameObject.activeSelf);

        // With isGaming set, 15.5 seconds later the sprite shows, layer 0's top is colour (k + 4)
        // mod 5 and the anchor takes that texture's size, so k = 3 gives 2 and 12; 14 seconds
        // after that, sprNext[1] shows texture (k + 7) mod 5, which is 0.
        BGChanger.isGaming = true;
        EngineHost.Run(15.5f);
        Assert.True(bg.sprites[0].gameObject.activeSelf);
        Assert.Equal(bg.colorss[(k + 4) % 5], bg.bgs[0].gradientTop);
        Assert.Equal(10 + (k + 4) % 5, bg.sprites[0].rightAnchor.absolute);
        EngineHost.Run(14);
        Assert.Equal("tex" + (k + 7) % 5, bg.sprNext[1].spriteName);
    }

    [Fact]
    public void UIViewportFitsCameraRectAndSizeToTwoPoints()
    {
        EngineHost.Reset();
        var source = Make<Camera>("source");
        var view = Make<Camera>("view").gameObject.AddComponent<UIViewport>();
        view.sourceCamera = source;
        view.fullSize = 5;
        // The points span 5 units vertically and 2.8125 horizontally around the origin; the test
        // expects the middle half of the screen as the rect and half the 5-unit height, 2.5, as
        // the orthographic size.
        view.topLeft = Point("tl", new Vector3(-1.40625f, 2.5f, 0));
        view.bottomRight = Point("br", new Vector3(1.40625f, -2.5f, 0));
        EngineHost.Step();
        var cam = view.GetComponent<Camera>();
        Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), cam.rect);
        Assert.Equal(2.5f, cam.orthographicSize);

        view.topLeft.gameObject.SetActive(false);
        EngineHost.Step();
        Assert.False(cam.enabled);
    }

    [Fact]
    public void ConstrainedCameraFollowsItsTargetWithinBounds()
    {
        EngineHost.Reset();
        var cam = Make<ConstrainedCamera>("cam");
        cam.target = Point("target", new Vector3(100, 2, 0));
        cam.offset = new Vector3(0, 0, -10);
        cam.min = new Vector3(-5, -5, -20);
        cam.max = new Vector3(5, 5, 0);
        EngineHost.Step();
        // The target's x of 100 is clamped to max.x, which is 5; one frame moves the camera to 5 ×
        // 5/60 ≈ 0.4167, and after 10 seconds it rests at the clamped target plus offset.
        Assert.Equal(5 * 5f / 60, cam.transform.position.x, 4);
        EngineHost.Run(10);
        var gap = cam.transform.position - new Vector3(5, 2, -10);
        Assert.True(gap.x * gap.x + gap.y * gap.y + gap.z * gap.z < 1e-6f);
    }

    [Fact]
    public void DraggableTransformMovesByTheMouseDelta()
    {
        EngineHost.Reset();
        var cam = Make<Camera>("Main Camera", new Vector3(0, 0, -10));
        cam.tag = "MainCamera";
        var drag = Make<DraggableTransform>("drag", new Vector3(1, 1, 0));
        EngineHost.Step();
        // The camera moves by (2, 3) while the mouse stays still, and the drag is expected to move
        // the object by the same amount, from (1, 1, 0) to (3, 4, 0).
        cam.transform.position = new Vector3(2, 3, -10);
        EngineHost.Step();
        // OnMouseDrag is not public, so it is called through reflection.
        typeof(DraggableTransform).GetMethod("OnMouseDrag", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(drag, null);
        Assert.Equal(new Vector3(3, 4, 0), drag.transform.position);
    }

    [Fact]
    public void SceneMoveReloadsMainGameInReady()
    {
        Game.Start();
        Game.Click("TouchStartBtn");
        var scene = UnityEngine.Object.FindObjectOfType<mainScene>();
        // Two frames after OnMouseDown, the old mainScene is destroyed and a new one exists, in
        // Ready with no player playing and the main menu on top.
        Make<SceneMove>("move").OnMouseDown();
        EngineHost.Step();
        EngineHost.Step();
        Assert.True(scene == null);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<mainScene>());
        Assert.Equal(GameState.Ready, SingletonGameObject<GameManager>.Instance.gs);
        Assert.False(Player.bPlaying);
        Assert.NotNull(Game.Top<UIMain>());
    }
}
