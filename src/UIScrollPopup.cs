/*
 * Fills a scrollable text popup with a left-aligned message and a centered OK button whose label
 * comes from DataLoader.t_textList; without an OK callback, the button closes the current UI.
 */
using UnityEngine;
using Utilities;

public class UIScrollPopup : UIBase
{
    UILabel _txtDesc;
    UIButton _btnOK;
    UILabel _textOK;

    public void Initialize(string text, EventDelegate.Callback okAction, EventDelegate.Callback cancelAction)
    {
        base.Initialize();

        if (okAction == null)
            okAction = () => { SingletonGameObject<UIManager>.Instance.CloseUI(); };

        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtDesc, "_scroll/_txtDesc");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _textOK, "_btnOK/Label");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnOK, "_btnOK", okAction);

        // The scroll area's panel is drawn one depth above this popup's panel, so popup depth 10
        // gives 11 and the text renders over the popup; both objects need a UIPanel.
        _txtDesc.transform.parent.GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
        _txtDesc.text = text;
        _txtDesc.alignment = NGUIText.Alignment.Left;
        _textOK.text = DataLoader.t_textList[2];
        Vector3 pos = _btnOK.transform.localPosition;
        pos.x = 0.0f;
        _btnOK.transform.localPosition = pos;
    }

}
