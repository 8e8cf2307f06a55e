/*
 * Shows a reward result popup with a message, a reward icon and a single OK button centered at x
 * 0. Reward type 1 takes its icon from the UIMenu atlas. Every other type takes its icon from the
 * fieldObject atlas, found through table lookups keyed by the daily prize key.
 */
using UnityEngine;
using Utilities;

public class UIRewardResult : UIBase
{
    UILabel _txtDesc;
    UISprite _imgIcon;
    UIButton _btnOK;

    UIAtlas _atlas;

    public void Initialize(string text, int rewardType,int key, EventDelegate.Callback okAction)
    {
        base.Initialize();

        // With no callback, OK will close the UI, and the main menu is opened at once, before this
        // popup's widgets are set up.
        if (okAction == null)
        {
            okAction = () => { SingletonGameObject<UIManager>.Instance.CloseUI(); };
            SingletonGameObject<UIManager>.Instance.OpenUI(UIType.MainMenu);
        }

        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtDesc, "_txtDesc");
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _imgIcon, "Sprite");
        ComponentUtil.SetChildComponentWithClickAction<UIButton>(transform, ref _btnOK, "_btnOK", okAction);
        if (rewardType == 1) //Gem
        {
            // The atlas is assigned before spriteName so that the sprite name is resolved in that
            // atlas.
            _atlas = Resources.Load("UI/Atlases/UIMenu", typeof(UIAtlas)) as UIAtlas;
            _imgIcon.GetComponent<UISprite>().atlas = _atlas;
            _imgIcon.spriteName = "object_jewel_purple";
            _imgIcon.MakePixelPerfect();
        }
        else
        {
            // This is a two-step lookup: the daily prize entry for key gives a RewardValue, which
            // is used as the bubble data id, and that entry's Resource names the sprite. For
            // example, key 3 with RewardValue 7 shows t_bubbleData[7].Resource.
            int id = DataLoader.t_dailyPrize[key].RewardValue;
            string resourceId = DataLoader.t_bubbleData[id].Resource;

            _atlas = Resources.Load("UI/Atlases/fieldObject", typeof(UIAtlas)) as UIAtlas;
            _imgIcon.GetComponent<UISprite>().atlas = _atlas;
            _imgIcon.spriteName = resourceId;
            _imgIcon.MakePixelPerfect();
        }

        _txtDesc.text = text;

        Vector3 pos = _btnOK.transform.localPosition;
        pos.x = 0.0f;
        _btnOK.transform.localPosition = pos;
    }
}
