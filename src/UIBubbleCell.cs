/*
 * One slot in the bubble list. It binds its child widgets, then draws the price, lock or
 * unlock-condition text from the shared bubble table and the player's bubble state. On click it
 * either selects an owned bubble or requests a jewel purchase. Refresh rereads that state each
 * time, so the parent list can call it after ownership or jewels change.
 */
using UnityEngine;
using DataTables;
using Utilities;
using System;

public class UIBubbleCell : UIBase
{
	/// <summary>
	/// Key into UserInfo.BubbleInfos and DataLoader.t_bubbleData; it stays -1 until Initialize, so
	/// Refresh or a click before then would look up -1.
	/// </summary>
	int BubbleCode = -1;
	public int gridIndex = -1;

    public delegate void SelectItemDelegate(GameObject Cell);

    public SelectItemDelegate OnClickCellDelegate = null;

    private Table_BubbleData.BubbleDataData _CellData = null;

    public Table_BubbleData.BubbleDataData CellData
    {
        get
        {
            return this._CellData;
        }
        set
        {
            this._CellData = value;
        }
    }

    private UIButton _btnCell = null;
    private UISprite _imgSelectCell = null;
    private UISprite _imgBubble = null;
    private UISprite _imgRockImg = null;
    private UISprite _imgRockIcon = null;
    private UILabel _txtLimitType = null;
    private UISprite _imgJewel = null;
    private UILabel _txtPrice = null;

    bool isHaveChar = false;


    public void Initialize(int bubbleCode)
    {
        base.Initialize();
        // Each widget is found by a path under this slot; a missing path leaves its field null.
        ComponentUtil.SetChildComponentWithClickAction(this.transform, ref this._btnCell, "bubble_slot", OnClickCell);
        ComponentUtil.SetChildComponent(this.transform, ref this._imgSelectCell, "bubble_slot/selectSlot");
        ComponentUtil.SetChildComponent(this.transform, ref this._imgBubble, "bubble_slot/Object");
        ComponentUtil.SetChildComponent(this.transform, ref this._imgRockImg, "bubble_slot/Object/rockImg");
        ComponentUtil.SetChildComponent(this.transform, ref this._imgRockIcon, "bubble_slot/Object/rockIcon");
        ComponentUtil.SetChildComponent(this.transform, ref this._txtLimitType, "bubble_slot/limitType");
        ComponentUtil.SetChildComponent(this.transform, ref this._imgJewel, "bubble_slot/img_jewel");
        ComponentUtil.SetChildComponent(this.transform, ref this._txtPrice, "bubble_slot/img_jewel/Label");
		BubbleCode = bubbleCode;
		this.Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();

		isHaveChar = UserInfo.BubbleInfos[BubbleCode].HaveBubble;
		var canBuy = UserInfo.BubbleInfos[BubbleCode].IsUnlock;

		_imgBubble.spriteName = DataLoader.t_bubbleData[BubbleCode].Resource;

		//가격 재대로 붙이기.
		if(DataLoader.t_bubbleData[BubbleCode].LimitValue >= 100 && DataLoader.t_bubbleData[BubbleCode].LimitValue < 1000)
		{
			// Shifts the jewel icon left as the price gets longer: 250 puts it at x -42 and 1500
			// at x -47, and other values keep the prefab position.
			_imgJewel.SetRect(-42f, -105f, 28, 32);
		}
		else if(DataLoader.t_bubbleData[BubbleCode].LimitValue >= 1000 && DataLoader.t_bubbleData[BubbleCode].LimitValue < 10000)
		{
			_imgJewel.SetRect(-47f, -105f, 28, 32);
		}
		

		// Only a bubble that is neither owned nor unlocked gets price or condition text; one that
		// is unlocked but not owned keeps the prefab display.
		if(!isHaveChar)
		{
			if(!canBuy)
			{
				// Any LimitType outside None, Daily and Challenge throws here.
				switch ((enumBubbleUnlockType)DataLoader.t_bubbleData[BubbleCode].LimitType)
				{
					//------------------------- 최초 시작 캐릭터 ---------------------
					case enumBubbleUnlockType.None:
						_txtPrice.text = DataLoader.t_bubbleData[BubbleCode].LimitValue.ToString();
						break;
					//------------------------- 캐릭터 해금 잠금 일때 ---------------------
					case enumBubbleUnlockType.Daily:
						_imgJewel.gameObject.SetActive(false);
						_txtLimitType.text = "Daily " + DataLoader.t_bubbleData[BubbleCode].LimitValue.ToString();
						break;
					case enumBubbleUnlockType.Challenge:
						_imgJewel.gameObject.SetActive(false);
						_txtLimitType.text = "Challenge " + DataLoader.t_bubbleData[BubbleCode].LimitValue.ToString();
						break;

					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}
		else
		{
			_imgRockImg.gameObject.SetActive(false);
            _imgRockIcon.gameObject.SetActive(false);
            _imgJewel.gameObject.SetActive(false);
        }
	}

	private void OnClickCell()
	{
        var canBuy = UserInfo.BubbleInfos[BubbleCode].IsUnlock;
		var haveBubble = UserInfo.BubbleInfos[BubbleCode].HaveBubble;

        // A locked Daily or Challenge bubble ignores the click; a locked None bubble falls through
        // to buying, the same as an unlocked one.
        if (!canBuy)
		{
			
			switch ((enumBubbleUnlockType)DataLoader.t_bubbleData[BubbleCode].LimitType)
			{
				//Selectable Bubble
				case enumBubbleUnlockType.None:
					break;
				case enumBubbleUnlockType.Daily:
					return;
				case enumBubbleUnlockType.Challenge:
					return;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		//선택할 수 있는 것은?
		//1. 해금되어있는 것.
		//2. 다른 캐릭이 아닌 것.
		if (haveBubble == false)
		{
			//이경우 Jewel 로직으로 처리 한다.
		}
		else
		{
			//도감에서 선택한 BubbleKey로 변경.
			UserInfo.CurrentPlayKey = UserInfo.BubbleInfos[BubbleCode].BubbleKey;
			return;
		}

		// Purchase needs at least LimitValue jewels: with 300 jewels and a LimitValue of 250 the
		// request goes to ProtocolManager, and with 200 the popup opens instead.
		if (UserInfo.TotalJewel >= DataLoader.t_bubbleData[BubbleCode].LimitValue)
		{
			SingletonGameObject<ProtocolManager>.Instance.ReqItemPurchase(BubbleCode);
		}
		else
		{
			//잼 부족 메시지
			SingletonGameObject<UIManager>.Instance.OpenPopup(2032, 0, null, null);
		}
	}
}
