// Stand-in for NGUI's UICamera (the NGUI plug-in is not available here).
using UnityEngine;

/// <summary>
/// Marks the camera that draws the UI; currentCamera is the Camera on the latest live UICamera.
/// </summary>
public class UICamera : MonoBehaviour
{
    private static UICamera mLatest;

    public static Camera currentCamera
    {
        get { return mLatest != null ? mLatest.GetComponent<Camera>() : null; }
    }

    private void Awake()
    {
        mLatest = this;
    }

    private void OnDestroy()
    {
        if (mLatest == this)
        {
            mLatest = null;
        }
    }
}
