/*
 * Builds and drives an options screen. Initialize finds each button, sprite and label by child
 * path and wires its click handler, sets the sound and push icons from the UserInfo flags, and
 * then calls Refresh to fill in the localized text. Refresh reads the guest key in PlayerPrefs to
 * pick the account icon and pulls label text from DataLoader.t_textList. The language handlers
 * therefore save the new language, reload every table and call Refresh again. The sound and push
 * toggles flip their flags between 0 and 1 and swap icons; the back button clears the UI stack and
 * loads the mainGame scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities;

public class UIOption : UIBase
{
    UIButton _btnEn;
    UIButton _btnKo;

    UIButton _btnSound;
    UIButton _btnPush;
    UISprite _soundOnOff;
    UISprite _pushOnOff;

    UISprite _sprAcccount;
    UIButton _btnAccount;

    UIButton _btnMarket;

    UIButton _btnTerms;
    UILabel _txtTerms;
    UIButton _btnPrivacy;
    UILabel _txtprivacy;
    UIButton _btnRestore;
    UILabel _txtRestore;

    UILabel _txtUserCodeTitle;
    UILabel _txtUserCodeTitleValue;

    UILabel _txtCSMail;
    UILabel _txtCSMailValue;

    UIButton _backBtn;

    public override void Initialize()
    {
        base.Initialize();

        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _backBtn, "_backBtn", OnBackButtonEvent);

        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnEn, "_frameLanguage/enBtn", OnClickChangeLang_En);
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnKo, "_frameLanguage/korBtn", OnClickChangeLang_Ko);

        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnSound, "_frameSetup/_btnSound", OnClickSoundOnOff);
        // Sprites and labels are searched under their own button's transform, so each button must
        // be resolved before the child found beneath it.
        ComponentUtil.SetChildComponent<UISprite>(_btnSound.transform, ref _soundOnOff, "onoff");

        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnPush, "_frameSetup/_btnPush", OnClickPushOnOff);
        ComponentUtil.SetChildComponent<UISprite>(_btnPush.transform, ref _pushOnOff, "onoff");

        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnAccount, "_frameSetup/_btnAccount", OnClickAccount);
        ComponentUtil.SetChildComponent<UISprite>(_btnAccount.transform, ref _sprAcccount, "account");

        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnMarket, "_frameSetup/_btnMarket", OnClickMarket);

        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnTerms, "_framePolicy/_btnTerms", () => { SingletonGameObject<UIManager>.Instance.OpenScrollPopup(42, null, null); });
        ComponentUtil.SetChildComponent<UILabel>(_btnTerms.transform, ref _txtTerms, "_txt");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnPrivacy, "_framePolicy/_btnPrivacy", () => { SingletonGameObject<UIManager>.Instance.OpenScrollPopup(43, null, null); });
        ComponentUtil.SetChildComponent<UILabel>(_btnPrivacy.transform, ref _txtprivacy, "_txt");
        // The method group binds to the UnityIAPManager instance that exists at this moment, so
        // that singleton must already exist when Initialize runs.
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnRestore, "_framePolicy/_btnRestore", SingletonGameObject<UnityIAPManager>.Instance.restorePurchases);
        ComponentUtil.SetChildComponent<UILabel>(_btnRestore.transform, ref _txtRestore, "_txt");

        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtUserCodeTitle, "_txtUserCodeTitle");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtUserCodeTitleValue, "_txtUserCodeTitle/_txtValue");

        // A flag of 0 shows the off icon and any other value shows the on icon; UpdateAnchors and
        // MakePixelPerfect refit the widget after its sprite changes.
        _pushOnOff.spriteName = (UserInfo.PushYN == 0) ? "icon_push_off" : "icon_push_on";
        _pushOnOff.UpdateAnchors();
        _pushOnOff.MakePixelPerfect();

        _soundOnOff.spriteName = (UserInfo.SoundYN == 0) ? "icon_sound_off" : "icon_sound_on";
        _soundOnOff.UpdateAnchors();
        _soundOnOff.MakePixelPerfect();

        // Refresh runs last because it writes to the labels and the account sprite that were
        // resolved above.
        Refresh();
    }

    public override void OnBackButtonEvent()
    {
        base.OnBackButtonEvent();

        // The UI stack is emptied before the switch to the mainGame scene, and MapManager's
        // updateRoutine flag is set back to true afterward.
        SingletonGameObject<UIManager>.Instance.ClearUIStack();
        SceneManager.LoadScene("mainGame");
        SingletonGameObject<MapManager>.Instance.updateRoutine = true;
    }

    public override void Refresh()
    {
        base.Refresh();

        // Only whether the guest key exists matters, not its value: if it exists the generic
        // account icon is shown, otherwise the other icon.
        if (PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest))
        {
            _sprAcccount.spriteName = "icon_account";
            _sprAcccount.MakePixelPerfect();
        }
        else
        {
            _sprAcccount.spriteName = "icon_facebook";
            _sprAcccount.MakePixelPerfect();
        }

        // Each label reads a fixed index of the currently loaded text table, so after a language
        // switch these lines pick up the reloaded text.
        _txtTerms.text = DataLoader.t_textList[40];
        _txtprivacy.text = DataLoader.t_textList[41];
        _txtRestore.text = DataLoader.t_textList[50];
        _txtUserCodeTitle.text = DataLoader.t_textList[46];
        // The user code is shown as a fixed prefix followed by the user key.
        _txtUserCodeTitleValue.text = "#und04bp" + UserInfo.UserKey.ToString();

    }

    /// <summary>
    /// The steps run in this order: save the preference, set DataLoader's current language, reload
    /// all tables, then call Refresh so the labels on screen show the new language.
    /// </summary>
    void OnClickChangeLang_Ko()
    {
        PlayerPrefs.SetString(UserInfo.PrefKey_Language, "Localize_ko");
        DataLoader.CurrentLanguage = "Localize_ko";
        DataLoader.LoadAllTables();
        Refresh();
    }

    /// <summary>
    /// Runs the same sequence as the Korean handler, but with the English table name.
    /// </summary>
    void OnClickChangeLang_En()
    {
        PlayerPrefs.SetString(UserInfo.PrefKey_Language, "Localize_en");
        DataLoader.CurrentLanguage = "Localize_en";
        DataLoader.LoadAllTables();
        Refresh();
    }

    /// <summary>
    /// Opens the store listing through a market URL scheme.
    /// </summary>
    void OnClickMarket()
    {
        Application.OpenURL("market://details?id=com.examplestudio.BubblePop");

    }
    /// <summary>
    /// Guests are sent into the account sync login; all other users get an external web page
    /// instead.
    /// </summary>
    void OnClickAccount()
    {
        if (PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest))
            SingletonGameObject<GamePlatformManager>.Instance.LoginWithSyncAccount();
        else
            Application.OpenURL("https://www.facebook.com/ExampleStudio-000000000000000/?modal=admin_todo_tour");
    }

    /// <summary>
    /// The toggle maps 1 to 0 and any other value to 1; for example, 0 becomes 1, and an unexpected
    /// 2 also becomes 1, which shows the on icon.
    /// </summary>
    void OnClickPushOnOff()
    {
        UserInfo.PushYN = (UserInfo.PushYN == 1) ? 0 : 1;
        _pushOnOff.spriteName = (UserInfo.PushYN == 0) ? "icon_push_off" : "icon_push_on";
        _pushOnOff.UpdateAnchors();
        _pushOnOff.MakePixelPerfect();
    }

    void OnClickSoundOnOff()
    {
        UserInfo.SoundYN = (UserInfo.SoundYN == 1) ? 0 : 1;
        // The new sound state is written to PlayerPrefs right away, so it persists beyond this
        // screen.
        PlayerPrefs.SetInt(UserInfo.PrefKey_SoundOnOff, UserInfo.SoundYN);
        _soundOnOff.spriteName = (UserInfo.SoundYN == 0) ? "icon_sound_off" : "icon_sound_on";
        _soundOnOff.UpdateAnchors();
        _soundOnOff.MakePixelPerfect();
    }
}
