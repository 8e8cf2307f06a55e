/*
 * Keeps the open UI screens on a stack. OpenUI loads a prefab by type, parents it under the UI
 * root, places it above the current depth and initializes it, while CloseUI pops and destroys the
 * top UI and refreshes the one beneath. Full screens clear the whole stack before opening, and
 * popups are layered on top of what is already open. The top entry's panel depth sets both draw
 * order and the z offset of the next UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : SingletonGameObject<UIManager>
{
    /// <summary>
    /// Found in Initialize; OpenUI falls back to "UI Root" if it is still null.
    /// </summary>
    private GameObject uiRoot;

    private UIIndicator _indicator;

    /// <summary>
    /// The top entry is the visible UI, and its panel depth is the base for the next one.
    /// </summary>
    private Stack<UIBase> uiStack = new Stack<UIBase>();

    public void Initialize()
    {
        uiRoot = GameObject.Find("UI Root/UICamera");
        OpenUI(UIType.MainMenu);
    }

    public UIBase OpenUI(UIType type)
    {
        if (uiRoot == null)
        {
            uiRoot = GameObject.Find("UI Root");
        }

        // Full-screen types and None empty the stack, popup types keep it, and any other type
        // throws before a prefab is loaded.
        UIBase top = GetCurUI();
        switch (type)
        {
            case UIType.MainMenu:
            case UIType.Field:
            case UIType.Result:
            case UIType.JewelShop:
            case UIType.BubbleList:
            case UIType.ChallengeList:
            case UIType.None:
                if (top != null)
                {
                    ClearUIStack();
                }

                break;
            case UIType.CommonPopup:
            case UIType.RewardResult:
            case UIType.Option:
            case UIType.ScrollPopup:
            case UIType.Indicator:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        UIBase prefaByUiType = null;
        switch (type)
        {
            // None only clears the stack and returns null, so callers get no UI back.
            case UIType.None:
                return null;
            case UIType.MainMenu:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIMainMenu");
                break;
            case UIType.Field:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIField");
                break;
            case UIType.Result:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIGameResult");
                break;
            case UIType.CommonPopup:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIPopup");
                break;
            case UIType.JewelShop:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIJewelShop");
                break;
            case UIType.BubbleList:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIBubbleShop");
                break;
            case UIType.ChallengeList:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIChallengeList");
                break;
            case UIType.RewardResult:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIRewardResult");
                break;
            case UIType.Indicator:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIIndicator");
                break;
            case UIType.Option:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIOption");
                break;
            case UIType.ScrollPopup:
                prefaByUiType = Resources.Load<UIBase>("UI/Prefabs/UIScrollPopup");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        UIBase ui = Instantiate(prefaByUiType, uiRoot.transform);

        // Normal UIs sit one above the current top and common popups five above; for example, a
        // top at depth 3 gives 4 or 8.
        ui.GetComponent<UIPanel>().depth = GetCurUIDepth() + 1;
        if (ui.uiType.Equals(UIType.CommonPopup))
            ui.GetComponent<UIPanel>().depth = GetCurUIDepth() + 5;

        // Each depth step moves the UI 1000 units along negative z; for example, depth 4 gives z =
        // -4000.
        ui.transform.localPosition = Vector3.back * ui.GetComponent<UIPanel>().depth * 1000;

        uiStack.Push(ui);

        // The UI is pushed before Initialize, so any GetCurUI call during Initialize sees this UI.
        ui.Initialize();

        return ui;
    }

    public UIBase GetCurUI()
    {
        if (uiStack.Count == 0)
        {
            return null;
        }

        return uiStack.Peek();
    }

    /// <summary>
    /// Searches from top to bottom, so it returns the most recently opened UI of the type, or null.
    /// </summary>
    public UIBase GETUI(UIType type)
    {
        if (uiStack.Count == 0)
        {
            return null;
        }

        foreach (UIBase item in uiStack)
        {
            if (item.uiType == type)
            {
                return item;
            }
        }

        return null;
    }

    public int GetCurUIDepth()
    {
        var ui = GetCurUI();
        if (ui == null)
        {
            return 0;
        }

        return ui.GetComponent<UIPanel>().depth;
    }

    // by code
    public void OpenPopup(int code, int type = 0, EventDelegate.Callback okAction = null, EventDelegate.Callback noAction = null)
    {
        // The code indexes the text table, and the string overload does the rest.
        var text = DataLoader.t_textList[code];

        OpenPopup(text, type, okAction, noAction);
    }

    public void OpenPopup(string text, int type = 0, EventDelegate.Callback okAction = null,
        EventDelegate.Callback noAction = null)
    {
        UIPopup popup = OpenUI(UIType.CommonPopup) as UIPopup;
        popup.Initialize(text, type, okAction, noAction);
    }

    public void OpenScrollPopup(int code, EventDelegate.Callback okAction = null,
        EventDelegate.Callback cancelAction = null)
    {
        var text = DataLoader.t_textList[code];
        OpenScrollPopup(text, okAction, cancelAction);
    }

    public void OpenScrollPopup(string text, EventDelegate.Callback okAction = null,
        EventDelegate.Callback cancelAction = null)
    {
        var popup = OpenUI(UIType.ScrollPopup) as UIScrollPopup;

        popup.Initialize(text, okAction, cancelAction);
    }

    public void CloseUI()
    {
        if (uiStack == null || uiStack.Count <= 0)
        {
            return;
        }

        // The popped UI is destroyed before the new top is refreshed, so the refresh runs on the
        // stack without it.
        var topUI = uiStack.Pop();
        if (topUI != null)
        {
            topUI.DestroyObject();
        }

        if (uiStack.Count > 0)
        {
            topUI = uiStack.Peek();
            if (topUI == null)
            {
                return;
            }

            topUI.Refresh();
        }
    }

    public void CloseUIGameReulst()
    {
        if (uiStack == null || uiStack.Count <= 0)
        {
            return;
        }

        // Only a Result screen on top is closed; any other top leaves the stack unchanged.
        var topUI = uiStack.Peek();

        if (topUI.uiType != UIType.Result)
        {
            return;
        }

        if (topUI != null)
        {
            uiStack.Pop();
            topUI.DestroyObject();
        }

        if (uiStack.Count > 0)
        {
            topUI = uiStack.Peek();
            if (topUI == null)
            {
                return;
            }

            topUI.Refresh();
        }
    }

    public void ClearUIStack()
    {
        while (uiStack.Count > 0)
        {
            var ui = uiStack.Pop();
            // Entries are destroyed from the top down.
            ui.DestroyObject();
        }
    }

    public void OnClickBackButton()
    {
        if (GetCurUI() != null)
        {
            GetCurUI().OnBackButtonEvent();
        }
    }

    public void RefreshAllUI()
    {
        var enumerator = uiStack.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Enumerates from top to bottom without changing the stack.
            enumerator.Current.Refresh();
        }
    }

    public void ShowIndicator()
    {
    }

    public void CloseIndicator()
    {
        // Does nothing until an indicator has been assigned.
        if (_indicator == null)
        {
            return;
        }

        _indicator.gameObject.SetActive(false);
    }

    public override void Release()
    {
        // Destroys all stacked UIs before the base release runs.
        ClearUIStack();

        base.Release();
    }
}
