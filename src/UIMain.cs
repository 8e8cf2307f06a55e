/*
 * Runs the main menu. Initialize binds the buttons and labels, wiring the same side-icon handlers
 * as the result screen, then calls Refresh. Refresh shows the best score and its icon, the guest
 * mark, the jewel count and the badges. It also derives the reward-ad countdown from
 * UserInfo.getNextShowADTime and requests the Admob banner. Update keeps the countdown label and
 * reward button in step each frame until the ad view limit is reached. The play button hands
 * control to GameManager.PlayGame.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Utilities;

public class UIMain : UIBase
{
	private UIButton _btnPlay;

	private UISprite _guestIcon;

	private UILabel _txtJewel; //Jewel

	private UISprite _challPopup;

	private UISprite _bubblPopup;

	private UISprite _bestIcon;

	//광고시청
	private UILabel _txtAdsTime;
	private UIButton _btnNoAds;
	private UIButton _btnChallenge;
	private UIButton _btnAchieve;
	private UIButton _btnRanking;
	private UIButton _btnRewardAds;
	private UIButton _btnBubbleList;
	private UIButton _btnShop;
	private UIButton _btnSettings;
	/// <summary>
	/// Next time a reward ad may be shown, as returned by getNextShowADTime. It is only read inside
	/// Refresh.
	/// </summary>
	private DateTime NextADShowedTime;

	public override void Initialize()
	{
		uiType = UIType.MainMenu;
		base.Initialize();

		ComponentUtil.SetChildComponent(transform, ref _txtJewel, "Jewel/_txtJewel"); //Jewel
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnPlay, "TouchStartBtn", OnClickPlayGame);
		ComponentUtil.SetChildComponent(transform, ref _bestIcon, "_imgBestIcon");
		
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnNoAds, "Icons/noads", onClickNoAds);//No Ads
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnChallenge, "Icons/challenge", onClickChallenge);//챌린지
		ComponentUtil.SetChildComponent(transform, ref _challPopup, "Icons/challenge/notifi"); //뱃지
		ComponentUtil.SetChildComponent(transform, ref _bubblPopup, "Icons/bubbleList/notifi");
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnAchieve, "Icons/achieve", SingletonGameObject<GamePlatformManager>.Instance.OpenAchievement);//업적
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnRanking, "Icons/ranking", SingletonGameObject<GamePlatformManager>.Instance.OpenLeaderboard);//랭킹
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnRewardAds, "Icons/rewardAds", onClickRewardAds);//광고보고보상받기
		ComponentUtil.SetChildComponent(transform, ref _txtAdsTime, "Icons/rewardAds/_txtTime"); //광고시청
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnShop, "Icons/Shop", onClickJewelShop);//프리미엄 상품
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnBubbleList, "Icons/bubbleList", onClickBubbleList);//버블도감
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnSettings, "Icons/Settings", onClickSettings);//설정

		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();

		// The guest icon is bound only when the guest key exists, so _guestIcon stays null for
		// other players. It is never hidden here.
		if (PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest)) { ComponentUtil.SetChildComponent(transform, ref _guestIcon, "guestIcon"); _guestIcon.gameObject.SetActive(true); }
		
		Transform scoreTransform = transform.Find("sprScore");
		var numberImgs = scoreTransform.gameObject.GetComponent<UINumbers>();
		// Unlike the result screen, this shows BestScore. The centring and icon placement below
		// use the same arithmetic: a width of 200 gives x 100, and a 40-wide icon then sits at x
		// -150.
		numberImgs.Initialize(UserInfo.BestScore);
		var width = numberImgs.TotalWidth;
		Vector3 pos = scoreTransform.localPosition;
		pos.x = width/2;
		scoreTransform.localPosition = pos;

		var iconSize = _bestIcon.width;
		_bestIcon.SetRect(-pos.x - iconSize - 10, pos.y + iconSize / 3, iconSize, iconSize);
		
		_txtJewel.text = UserInfo.TotalJewel.ToString();

		//광고시청
		var today = DateTime.Now;
		// The next allowed time is taken from the current clock. A fresh DateTime.Now is read
		// again below before comparing.
		this.NextADShowedTime = UserInfo.getNextShowADTime(today);
		//로그인상태에 따른 초기화 처리
		if (PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest))
		{
			this._btnAchieve.GetComponent<UIButton>().isEnabled = false;
			this._btnRanking.GetComponent<UIButton>().isEnabled = false;
		}

		today = DateTime.Now;
		// Once that time has passed, AdsRewardTime keeps whatever value it already holds.
		if(today < this.NextADShowedTime)
		{
			// The whole remaining time is used, so a gap of 2 min 30 s gives 150. Mathf.Abs has no
			// effect here because today is earlier than NextADShowedTime.
			UserInfo.AdsRewardTime = Mathf.Abs((float)(NextADShowedTime - today).TotalSeconds);
		}
		//광고시청
		this._txtAdsTime.gameObject.SetActive(UserInfo.AdsRewardTime > 0);
		// Minutes and seconds are printed unpadded, so 150 s reads 2:30 and 65 s reads 1:5. The
		// button is enabled only at zero or below.
		var time = TimeSpan.FromSeconds(UserInfo.AdsRewardTime);
		this._txtAdsTime.text = time.Minutes + ":" + time.Seconds;
		this._btnRewardAds.GetComponent<UIButton>().isEnabled = UserInfo.AdsRewardTime <= 0;

		if (UserInfo.NoAds == 1) { this._btnNoAds.GetComponent<UIButton>().isEnabled = false; }
		this._bubblPopup.gameObject.SetActive(UserInfo.newBubblePopup == 1);
		this._challPopup.gameObject.SetActive(UserInfo.newAcvPopup == 1);
		// Same test as Update and onClickRewardAds: the button is locked once AdvCnt reaches the
		// sum of the limit counts of advertisement entries 3 and 4.
		if (UserInfo.AdvCnt > DataLoader.t_advertisement[3].LimitCount + DataLoader.t_advertisement[4].LimitCount - 1) this._btnRewardAds.GetComponent<UIButton>().isEnabled = false;

		// The banner is requested on every Refresh, with no callback.
		SingletonGameObject<AdvertiseManager>.Instance.ShowAds(enumAdType.Admob_Banner, null);
	}
	
	private void OnClickPlayGame() {
		
		SingletonGameObject<GameManager>.Instance.PlayGame();
	}

	private void Update()//광고시청
	{
		// Returning early keeps Refresh's lock on the reward button. Otherwise the assignment
		// below would enable it whenever the countdown is at zero.
		if (UserInfo.AdvCnt > DataLoader.t_advertisement[3].LimitCount + DataLoader.t_advertisement[4].LimitCount - 1) return;

		if (this._txtAdsTime != null)
		{
			this._txtAdsTime.gameObject.SetActive(UserInfo.AdsRewardTime > 0);
			this._btnRewardAds.GetComponent<UIButton>().isEnabled = UserInfo.AdsRewardTime <= 0;
			var time = TimeSpan.FromSeconds(UserInfo.AdsRewardTime);
			this._txtAdsTime.text = time.Minutes + ":" + time.Seconds;
		}
	}

	private void onClickNoAds()
	{
		if (UserInfo.NoAds == 1) { return; }

		// Confirm buys shop entry 5's product with key 5, and either choice closes the popup.
		string pid = DataLoader.t_shop[5].AndroidPID;
		SingletonGameObject<UIManager>.Instance.OpenPopup(string.Format(DataLoader.t_textList[2059], SingletonGameObject<UnityIAPManager>.Instance.ShopPriceData(pid)), 1, () =>
		{
			SingletonGameObject<UnityIAPManager>.Instance.PurchaseButtonClick(pid, 5);
			SingletonGameObject<UIManager>.Instance.CloseUI();
		}, () =>
		{
			SingletonGameObject<UIManager>.Instance.CloseUI();
		});
	}

	private void onClickChallenge()
	{
		// The map routine and main camera are paused while the overlay is open. UIJewelShop's back
		// handler sets updateRoutine back to true.
		MapManager.Instance.updateRoutine = false;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
		UIManager.Instance.OpenUI(UIType.ChallengeList);

		if (UserInfo.newAcvPopup == 1)
		{
			UserInfo.newAcvPopup = 0;
		}
	}

	private void onClickRewardAds()//광고시청
	{
		if (UserInfo.AdvCnt > DataLoader.t_advertisement[3].LimitCount + DataLoader.t_advertisement[4].LimitCount - 1) return;

		if (UserInfo.AdsRewardTime <= 0)
		{
			// An even AdvCnt picks reward key 3 and an odd one picks key 4, so views alternate
			// between the two advertisement entries whose limits are summed above.
			if (UserInfo.AdvCnt % 2 == 0)
			{
				UserInfo.CurAdsRewardKey = 3;
			}
			else
			{
				UserInfo.CurAdsRewardKey = 4;
			}

			SingletonGameObject<ProtocolManager>.Instance.ReqAdsReward(UserInfo.CurAdsRewardKey);
		}
	}

	private void onClickJewelShop()
	{
		MapManager.Instance.updateRoutine = false;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
		UIManager.Instance.OpenUI(UIType.JewelShop);
	}

	private void onClickBubbleList()
	{
		MapManager.Instance.updateRoutine = false;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
		UIManager.Instance.OpenUI(UIType.BubbleList);

		// The flag is cleared when the list opens, and the badge hides on the next Refresh.
		if (UserInfo.newBubblePopup == 1)
		{
			UserInfo.newBubblePopup = 0;
		}
	}

	private void onClickSettings()
	{
		MapManager.Instance.updateRoutine = false;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
		UIManager.Instance.OpenUI(UIType.Option);
	}

	public override void OnBackButtonEvent()
	{
		// Back opens the exit popup. Confirm quits the application and cancel closes the popup.
		SingletonGameObject<UIManager>.Instance.OpenPopup((int)PopupType.ExitGame, 0, () =>
		{
			Application.Quit();
		},
		() =>
		{
			SingletonGameObject<UIManager>.Instance.CloseUI();
		});
	}
}
