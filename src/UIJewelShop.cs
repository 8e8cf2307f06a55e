/*
 * Shows the jewel balance and four purchase slots tied to shop table entries 1 to 4. Initialize
 * binds the slot buttons and price labels, then Refresh fills each label with that entry's
 * IOSPrice behind a dollar sign. A slot click reads its entry's ShopKey, looks up that key's
 * AndroidPID and starts the purchase through UnityIAPManager. Back clears the UI stack, reloads
 * mainGame and turns the map update routine back on.
 */
using UnityEngine;
using Utilities;

public class UIJewelShop : UIBase
{
	private UIButton _backBtn;

	private UILabel _txtJewel; //Jewel

	private UIButton _slot1;

	private UIButton _slot2;

	private UIButton _slot3;

	private UIButton _slot4;

	private UILabel _txtPrice1;

	private UILabel _txtPrice2;

	private UILabel _txtPrice3;

	private UILabel _txtPrice4;

	public override void Initialize()
	{
		uiType = UIType.JewelShop;
		base.Initialize();

		ComponentUtil.SetChildComponentWithClickAction(transform, ref _backBtn, "_backBtn", OnBackButtonEvent);
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _slot1, "frame/slot_1", onClickCell1);
		ComponentUtil.SetChildComponent(transform, ref _txtPrice1, "frame/slot_1/txt_price");
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _slot2, "frame/slot_2", onClickCell2);
		ComponentUtil.SetChildComponent(transform, ref _txtPrice2, "frame/slot_2/txt_price");
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _slot3, "frame/slot_3", onClickCell3);
		ComponentUtil.SetChildComponent(transform, ref _txtPrice3, "frame/slot_3/txt_price");
		ComponentUtil.SetChildComponentWithClickAction(transform, ref _slot4, "frame/slot_4", onClickCell4);
		ComponentUtil.SetChildComponent(transform, ref _txtPrice4, "frame/slot_4/txt_price");
		ComponentUtil.SetChildComponent(transform, ref _txtJewel, "Jewel/_txtJewel"); //Jewel
		_txtJewel.text = UserInfo.TotalJewel.ToString(); //Jewel

		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();

		_txtJewel.text = UserInfo.TotalJewel.ToString(); //Jewel

		// Prices come from the table's IOSPrice field with a literal $ prefix, not from
		// UnityIAPManager.
		_txtPrice1.text = "$" + DataLoader.t_shop[1].IOSPrice;
		_txtPrice2.text = "$" + DataLoader.t_shop[2].IOSPrice;
		_txtPrice3.text = "$" + DataLoader.t_shop[3].IOSPrice;
		_txtPrice4.text = "$" + DataLoader.t_shop[4].IOSPrice;
	}

	public override void OnBackButtonEvent()
	{
		// updateRoutine is set back to true because the screens that open the shop turn it off.
		base.OnBackButtonEvent();
		UIManager.Instance.ClearUIStack();
		UnityEngine.SceneManagement.SceneManager.LoadScene("mainGame");
		MapManager.Instance.updateRoutine = true;
	}

	public void onClickCell1()
	{
		// This takes two lookups. The slot's entry supplies a ShopKey, and the product id is read
		// from the entry at that key, which is also passed as the purchase key. If entry 1's
		// ShopKey is 1, both lookups hit the same row.
		var el = DataLoader.t_shop[1];
		var shopKey = el.ShopKey;
		var pid = DataLoader.t_shop[shopKey].AndroidPID;
		SingletonGameObject<UnityIAPManager>.Instance.PurchaseButtonClick(pid, shopKey);
	}

	public void onClickCell2()
	{
		var el = DataLoader.t_shop[2];
		var shopKey = el.ShopKey;
		var pid = DataLoader.t_shop[shopKey].AndroidPID;
		SingletonGameObject<UnityIAPManager>.Instance.PurchaseButtonClick(pid, shopKey);
	}

	public void onClickCell3()
	{
		var el = DataLoader.t_shop[3];
		var shopKey = el.ShopKey;
		var pid = DataLoader.t_shop[shopKey].AndroidPID;
		SingletonGameObject<UnityIAPManager>.Instance.PurchaseButtonClick(pid, shopKey);

	}

	public void onClickCell4()
	{
		var el = DataLoader.t_shop[4];
		var shopKey = el.ShopKey;
		var pid = DataLoader.t_shop[shopKey].AndroidPID;
		SingletonGameObject<UnityIAPManager>.Instance.PurchaseButtonClick(pid, shopKey);
	}
}
