/*
 * Runs the end-of-round screen. Initialize finds the child widgets, wires the click handlers and
 * then calls Refresh. Refresh records a new best score, lays out the score digits and best icon,
 * and sets button states from UserInfo, the DataLoader tables and the guest PlayerPrefs key.
 * Update re-applies the reward-ad countdown every frame until the ad view limit is reached. Side
 * icons stop the map routine and turn off the main camera before opening another UI. Share
 * captures a screenshot and hands it to NativeShare once the file exists.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Utilities;

public class UIGameResult : UIBase
{
	private UIButton _btnRestart;

	private UILabel _txtRestart;

	private UIButton _btnShare;

	private UILabel _txtShare;

	private UISprite _bestIcon;

	private UILabel _txtJewel; //Jewel

	/// <summary>
	/// Badge sprites on the challenge and bubble list icons. Refresh shows each one while
	/// UserInfo.newAcvPopup or newBubblePopup equals 1.
	/// </summary>
	private UISprite _challPopup;

	private UISprite _bubblPopup;

	//광고시청
	private UILabel _txtAdsTime;
	/// <summary>
	/// The achievement and ranking buttons call GamePlatformManager directly. Refresh disables both
	/// for guests.
	/// </summary>
	private UIButton _btnNoAds;
	private UIButton _btnChallenge;
	private UIButton _btnAchieve;
	private UIButton _btnRanking;
	private UIButton _btnRewardAds;
	private UIButton _btnBubbleList;
	private UIButton _btnShop;
	private UIButton _btnSettings;

	public override void Initialize()
	{
		uiType = UIType.Result;
		base.Initialize();

		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnRestart, "RestartBtn", OnClickRestart);
		ComponentUtil.SetChildComponent(transform, ref _txtRestart, "RestartBtn/Label");
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnShare, "ShareBtn", OnClickShare);
		ComponentUtil.SetChildComponent(transform, ref _txtAdsTime, "Icons/rewardAds/_txtTime");//광고시청
		ComponentUtil.SetChildComponent(transform, ref _txtShare, "ShareBtn/Label");
		ComponentUtil.SetChildComponent(transform, ref _bestIcon, "_imgBestIcon");
		ComponentUtil.SetChildComponent(transform, ref _txtJewel, "Jewel/_txtJewel"); //Jewel
		ComponentUtil.SetChildComponent(transform, ref _challPopup, "Icons/challenge/notifi"); //뱃지
		ComponentUtil.SetChildComponent(transform, ref _bubblPopup, "Icons/bubbleList/notifi");

		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnNoAds, "Icons/noads", onClickNoAds);//No Ads
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnChallenge, "Icons/challenge", onClickChallenge);//챌린지
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnChallenge, "Icons/challenge", onClickChallenge);//챌린지
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnAchieve, "Icons/achieve", SingletonGameObject<GamePlatformManager>.Instance.OpenAchievement);//업적
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnRanking, "Icons/ranking", SingletonGameObject<GamePlatformManager>.Instance.OpenLeaderboard);//랭킹
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnRewardAds, "Icons/rewardAds", onClickRewardAds);//광고보고보상받기
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnShop, "Icons/Shop", onClickJewelShop);//프리미엄 상품
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnBubbleList, "Icons/bubbleList", onClickBubbleList);//버블도감
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _btnSettings, "Icons/Settings", onClickSettings);//설정

		// Refresh runs last because it reads every field bound above.
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();

		// Only a strictly higher score replaces the best and shows the icon. On a tie or a lower
		// score the icon keeps whatever state it already had.
		if (UserInfo.BestScore < UserInfo.CurScore)
		{
			UserInfo.BestScore = UserInfo.CurScore;
			_bestIcon.gameObject.SetActive(true);
		}

		// The digit strip is centred by moving it right by half its width, so a TotalWidth of 200
		// puts it at x 100.
		Transform scoreTransform = transform.Find("sprScore");
		var numberImgs = scoreTransform.gameObject.GetComponent<UINumbers>();
		numberImgs.Initialize(UserInfo.CurScore);
		var width = numberImgs.TotalWidth;
		Vector3 pos = scoreTransform.localPosition;
		pos.x = width / 2;
		scoreTransform.localPosition = pos;

		var iconSize = _bestIcon.width;
		// The icon sits left of the digits with a 10-unit gap and is raised by a third of its
		// size. With x 100 and a 40-wide icon it lands at x -150 and y + 13, because iconSize / 3
		// is integer division.
		_bestIcon.SetRect(-pos.x - iconSize - 10, pos.y + iconSize / 3, iconSize, iconSize);

		_txtJewel.text = UserInfo.TotalJewel.ToString();

		//광고시청
		_txtAdsTime.gameObject.SetActive(UserInfo.AdsRewardTime > 0);
		// Only the minutes and seconds parts are printed, unpadded, so 65 s reads 1:5. The reward
		// button is enabled only when the time is zero or below.
		var time = TimeSpan.FromSeconds(UserInfo.AdsRewardTime);
		this._txtAdsTime.text = time.Minutes + ":" + time.Seconds;
		this._btnRewardAds.GetComponent<UIButton>().isEnabled = UserInfo.AdsRewardTime <= 0;

		//로그인상태에 따른 초기화 처리
		if (PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest))
		{
			// A player counts as a guest whenever the key exists in PlayerPrefs, whatever its
			// value.
			this._btnAchieve.GetComponent<UIButton>().isEnabled = false;
			this._btnRanking.GetComponent<UIButton>().isEnabled = false;
		}

		if (UserInfo.NoAds == 1) { this._btnNoAds.GetComponent<UIButton>().isEnabled = false; }
		this._bubblPopup.gameObject.SetActive(UserInfo.newBubblePopup == 1);
		this._challPopup.gameObject.SetActive(UserInfo.newAcvPopup == 1);
		// The reward button is locked once AdvCnt reaches the sum of the limit counts of
		// advertisement entries 3 and 4. With limits 3 and 2 that happens at an AdvCnt of 5.
		if (UserInfo.AdvCnt > DataLoader.t_advertisement[3].LimitCount + DataLoader.t_advertisement[4].LimitCount - 1)  this._btnRewardAds.GetComponent<UIButton>().isEnabled = false;

		// Runs after the best-score update, so the leaderboard receives a newly set best.
		SingletonGameObject<GamePlatformManager>.Instance.SetLeaderBoardScore(UserInfo.BestScore);

		_txtRestart.text = DataLoader.t_textList[27];
		_txtShare.text = DataLoader.t_textList[28];
	}

	private void OnClickRestart()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("mainGame");
	}

	private void OnClickShare()
	{
		ShareScreenshotWithText(string.Empty);
	}

	private void Update()//광고시청
	{
		// Returns before touching the button once the limit is reached. Otherwise the assignment
		// below would switch the button back on whenever the countdown is at zero.
		if (UserInfo.AdvCnt > DataLoader.t_advertisement[3].LimitCount + DataLoader.t_advertisement[4].LimitCount - 1) return;

		// Skips frames before the label is bound. Nothing here lowers AdsRewardTime; the label and
		// button only mirror its current value.
		if(this._txtAdsTime != null)
		{
			this._txtAdsTime.gameObject.SetActive(UserInfo.AdsRewardTime > 0);
			this._btnRewardAds.GetComponent<UIButton>().isEnabled = UserInfo.AdsRewardTime <= 0;
			var time = TimeSpan.FromSeconds(UserInfo.AdsRewardTime);
			this._txtAdsTime.text = time.Minutes + ":" + time.Seconds;
		}
	}

	public void ShareScreenshotWithText(string text)
	{
		// The old file is deleted first, so delayedShare cannot pick up a screenshot from an
		// earlier share.
		string screenShotPath = Application.persistentDataPath + "/sharedScreenShot.png";
		if (System.IO.File.Exists(screenShotPath))
		{
			System.IO.File.Delete(screenShotPath);
		}
		// The capture is not written at once, so sharing is left to the coroutine.
		ScreenCapture.CaptureScreenshot("sharedScreenShot.png");
		StartCoroutine(delayedShare(screenShotPath, text));
	}

	IEnumerator delayedShare(string screenShotPath, string text)
	{
		// Checks every 0.05 s until the file appears, then shares it as image/png with the given
		// text, which is empty from the share button.
		while (!System.IO.File.Exists(screenShotPath))
		{
			yield return new WaitForSeconds(0.05f);
		}

		NativeShare.Share(text, screenShotPath, "", "", "image/png", true, "");
	}

	private void onClickNoAds()
	{
		if (UserInfo.NoAds == 1) { return; }

		string pid = DataLoader.t_shop[5].AndroidPID;
		// The popup text is filled with the store price of shop entry 5's product id. Confirm
		// starts the purchase with key 5 and closes the popup; cancel only closes it.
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
		// The map routine is stopped and the main camera turned off before the overlay opens.
		// UIJewelShop's back handler sets updateRoutine back to true.
		MapManager.Instance.updateRoutine = false;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
		SingletonGameObject<UIManager>.Instance.OpenUI(UIType.ChallengeList);

		// The flag is cleared here, and the badge hides on the next Refresh.
		if (UserInfo.newAcvPopup == 1)
		{
			UserInfo.newAcvPopup = 0;
		}
	}

	private void onClickAchieve()
	{
	}

	private void onClickRanking()
	{
	}

	private void onClickRewardAds()//광고시청
	{
		if (UserInfo.AdvCnt > DataLoader.t_advertisement[3].LimitCount + DataLoader.t_advertisement[4].LimitCount - 1) return;

		if (UserInfo.AdsRewardTime <= 0)
		{
			// Views alternate between reward keys: an even AdvCnt requests key 3 and an odd one
			// requests key 4.
			if (UserInfo.AdvCnt % 2 == 0)
			{
				UserInfo.CurAdsRewardKey = 3;
			}
			else
			{
				UserInfo.CurAdsRewardKey = 4;
			}

			// Only the request is sent here; this method changes neither AdvCnt nor the countdown.
			SingletonGameObject<ProtocolManager>.Instance.ReqAdsReward(UserInfo.CurAdsRewardKey);
		}
	}

	private void onClickJewelShop()
	{
		MapManager.Instance.updateRoutine = false;
		UIManager.Instance.OpenUI(UIType.JewelShop);
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
	}

	private void onClickBubbleList()
	{
		MapManager.Instance.updateRoutine = false;
		GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;
		UIManager.Instance.OpenUI(UIType.BubbleList);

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
		// The first callback quits the application and the second only closes the popup.
		SingletonGameObject<UIManager>.Instance.OpenPopup((int)PopupType.ExitGame, 0, () =>
		{
			Application.Quit();
		},
		() =>
		{
			SingletonGameObject<UIManager>.Instance.CloseUI();
		});
	}

	public void OnDestroy()
	{
		// Tells UIManager the result screen is going away, then destroys its GameObject.
		SingletonGameObject<UIManager>.Instance.CloseUIGameReulst();
		Destroy(gameObject);
	}
}
