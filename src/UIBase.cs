/*
 * Base component for screens managed by UIManager: it keeps the object across scene loads and, on
 * back, closes the top UI and refreshes the one beneath it.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{

    public bool isUIOpened = false;

    public UIType uiType = new UIType();

	public UIBase()
	{
	}
		

    /// <summary>
    /// UI 초기화
    /// </summary>
    public virtual void Initialize()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// 백버튼을 눌렀을 경우
    /// </summary>
    public virtual void OnBackButtonEvent()
    {
        // Closing first makes GetCurUI return the screen that is now exposed; null means no screen
        // remains to refresh.
        SingletonGameObject<UIManager>.Instance.CloseUI();

        UIBase curUI = SingletonGameObject<UIManager>.Instance.GetCurUI();
        if (curUI == null)
        {
            return;
        }
        
        curUI.Refresh();
    }

    /// <summary>
    /// UI 갱신
    /// </summary>
    public virtual void Refresh()
    {
    }

    public virtual void DisableUI()
    {
    }

    public virtual void DestroyObject()
    {
        if (this.gameObject == null)
        {
            return;
        }
        Destroy(this.gameObject);
    }
}
