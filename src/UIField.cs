/*
 * Drives the in-game score and jewel display and plays a touch effect on each left click.
 * Initialize binds the labels and icon and caches the jewel total. SetGainJewel adds to that cache
 * and writes it back to UserInfo.TotalJewel, so gains accumulate from the value read at
 * Initialize.
 */
using UnityEngine;
using Utilities;

public class UIField : UIBase
{
    private UILabel _txtScore;
    private UILabel _txtJewel;
    private UISprite _bestIcon;

    /// <summary>
    /// Running jewel count, seeded from UserInfo.TotalJewel in Initialize.
    /// </summary>
    private int totalJewel;

    public override void Initialize()
    {
        base.Initialize();

        // txt
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtScore, "_txtScore");
        ComponentUtil.SetChildComponent<UILabel>(transform, ref _txtJewel, "Jewel/_txtJewel");

        // Sprite
        ComponentUtil.SetChildComponent<UISprite>(transform, ref _bestIcon, "_imgBestIcon");

        // JEWEL
        totalJewel = UserInfo.TotalJewel;
        _txtJewel.text = totalJewel.ToString();

    }
    public void SetGainScore(int gainScore)
    {
        // Strictly greater: matching the best score does not show the icon, and nothing here hides
        // it again.
        if (UserInfo.BestScore < gainScore)
        {
            _bestIcon.gameObject.SetActive(true);
        }
        _txtScore.text = gainScore.ToString();
    }
    public void SetGainJewel(int gainJewel)
    {
        totalJewel += gainJewel;
        UserInfo.TotalJewel = totalJewel;
        _txtJewel.text = totalJewel.ToString();
    }

    #region CHECK CLICK POINT
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 _TouchPoint = Input.mousePosition;
            // The click position is converted through UICamera.currentCamera, the effect is
            // parented to this transform, and the effect pool is cleared right after playing.
            Vector3 _WorldPoint = UICamera.currentCamera.ScreenToWorldPoint(_TouchPoint);
            ObjectPoolManager.Instance.PlayEffect(enumParticleType.touchEffect, _WorldPoint, transform);
            ObjectPoolManager.Instance.ClearEffectPool();
        }
    }
    #endregion
}
