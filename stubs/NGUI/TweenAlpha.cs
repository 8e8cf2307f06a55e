// Stand-in for NGUI's TweenAlpha (the NGUI plug-in is not available here).
using UnityEngine;

/// <summary>
/// Fades the UIWidget on its object from `from` to `to` over `duration` seconds. It runs only after
/// PlayForward or PlayReverse. At the end it calls callWhenFinished(TweenAlpha) on the components
/// of eventReceiver, when both are set.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f;
    public float to = 1f;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    private float mFactor;
    private int mDirection;

    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = value;
            }
        }
    }

    public void PlayForward()
    {
        mDirection = 1;
    }

    public void PlayReverse()
    {
        mDirection = -1;
    }

    private void Update()
    {
        if (mDirection == 0)
        {
            return;
        }
        mFactor += duration > 0f ? mDirection * Time.deltaTime / duration : mDirection;
        bool done = mFactor >= 1f || mFactor <= 0f;
        if (done)
        {
            mFactor = mFactor >= 1f ? 1f : 0f;
        }
        value = mFactor >= 1f ? to : (mFactor <= 0f ? from : from + (to - from) * mFactor);
        if (!done)
        {
            return;
        }
        mDirection = 0;
        if (eventReceiver == null || string.IsNullOrEmpty(callWhenFinished))
        {
            return;
        }
        foreach (MonoBehaviour mb in eventReceiver.GetComponents<MonoBehaviour>())
        {
            EventDelegate del = new EventDelegate(mb, callWhenFinished);
            if (del.parameters.Length == 1)
            {
                del.parameters[0] = new EventDelegate.Parameter { value = this };
            }
            del.Execute();
        }
    }
}
