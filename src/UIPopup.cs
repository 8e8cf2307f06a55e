/*
 * Sets up a confirm popup from a caller's message, icon type and OK and NO callbacks. Initialize
 * finds the child widgets, puts in a close-the-UI action when there is no OK callback, and
 * localizes the button labels from DataLoader.t_textList. When there is no NO callback, it reduces
 * the popup to a single centered OK button.
 */
using System;
using UnityEngine;
using Utilities;

public class UIPopup : UIBase
{
    UILabel _txtDesc;
    UISprite _imgImoge;
    UIButton _btnOK;
    UIButton _btnNO;
    UILabel _textOK;
    UILabel _textNO;

    public void Initialize(string text, int type, EventDelegate.Callback okAction, EventDelegate.Callback noAction)
    {
        base.Initialize();

        // Without an OK callback, the OK button simply closes the current UI through UIManager.
        if (okAction == null)
            okAction = () => { SingletonGameObject<UIManager>.Instance.CloseUI(); };

        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtDesc, "_txtDesc");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgImoge, "Sprite");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnOK, "_btnOK", okAction);
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _textOK, "_btnOK/_img/Label");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnNO, "_btnNO", noAction);
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _textNO, "_btnNO/_img/Label");
        // Type 0 selects the sad icon; any other value, negatives included, selects the smile
        // icon.
        if(type==0)
            _imgImoge.spriteName = "icon_sad";
        else
            _imgImoge.spriteName = "icon_smile";

        _textOK.text = DataLoader.t_textList[4];
        _textNO.text = DataLoader.t_textList[5];

        // GetString returns an empty string when the key is unset, so that case takes the 50-point
        // branch; only Korean gets 45.
        if (PlayerPrefs.GetString(UserInfo.PrefKey_Language).Equals("Localize_ko"))
        {
            _textOK.fontSize = 45;
            _textNO.fontSize = 45;
        }
        else
        {
            _textOK.fontSize = 50;
            _textNO.fontSize = 50;
        }

        _txtDesc.text = text;

        // A null NO callback hides the NO button and moves OK to x 0 while keeping its y and z.
        if (noAction == null)
        {
            Vector3 pos = _btnOK.transform.localPosition;
            pos.x = 0.0f;
            _btnOK.transform.localPosition = pos;
            _btnNO.gameObject.SetActive(false);
        }
    }

}
