/*
 * Bubble collection screen: it builds one UIBubbleCell per table entry in OrderNo order under a
 * grid and shows the jewel total. Refresh updates every cell, and back returns to the mainGame
 * scene.
 */
using DataTables;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities;

public class UIBubbleList : UIBase
{
	private delegate void UpdatePage();
	
    private UILabel _txtJewel = null;
    private UIButton _btnBack = null;
	GameObject Grid;
	
	List<UIBubbleCell> BubbleCells = new List<UIBubbleCell>();

	public override void Initialize()
	{
		this.uiType = UIType.BubbleList;
        base.Initialize();
        ComponentUtil.SetChildComponentWithClickAction(this.transform, ref this._btnBack, "_backBtn", OnBackButtonEvent);
        ComponentUtil.SetChildComponent(this.transform, ref this._txtJewel, "Jewel/_txtJewel");

        this.Grid = transform.Find("frame/Scroll View/Grid").gameObject;
		_txtJewel.text = UserInfo.TotalJewel.ToString();

        InitChildCells();
    }

    private void InitChildCells()
	{
		List<Table_BubbleData.BubbleDataData> bubbleList = DataLoader.t_bubbleData.Data.Values.ToList();

		// Cells are created in list order, so this sort sets their order in the grid.
		bubbleList.Sort((p1, p2) =>
		{
			return p1.OrderNo.CompareTo(p2.OrderNo);
		});

		List<int> charKeys = new List<int>();
		bubbleList.ForEach(p => charKeys.Add(p.BubbleKey));

		var maxItemCount = charKeys.Count;
		int index = 0;
		for (int i = 0; i < maxItemCount; i++)
		{
			if (charKeys.Count <= index)
			{
				break;
			}
            GameObject obj = ResourceManager.LoadObject(enumPathType.CellPrefab, "BubbleSlot", Vector3.zero, Grid.transform, true) as GameObject;
            obj.name = "BubbleGridCell" + i;
            var bubbleCell = obj.GetComponent<UIBubbleCell>();
            // index advances only when a cell is initialized, so an object without UIBubbleCell
            // does not consume a key.
            if (bubbleCell == null)
            {
                continue;
            }
            bubbleCell.Initialize(charKeys[index]);
            ++index;

			BubbleCells.Add(bubbleCell);
        }
		
		// Reposition runs once, after all cells are parented, so the grid lays them out together.
		Grid.GetComponent<UIGrid>().Reposition();
	}

	public override void OnBackButtonEvent()
	{
		base.OnBackButtonEvent();
		// After the base closes this screen, the stack is cleared before the scene load, and
		// MapManager's update routine is switched back on.
		SingletonGameObject<UIManager>.Instance.ClearUIStack();
		SceneManager.LoadScene("mainGame");
        SingletonGameObject<MapManager>.Instance.updateRoutine = true;
	}

    public override void Refresh()
    {
        base.Refresh();
		_txtJewel.text = UserInfo.TotalJewel.ToString();
		BubbleCells.ForEach(p => p.Refresh());
    }
}
