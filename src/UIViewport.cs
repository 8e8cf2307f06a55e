using UnityEngine;

/// <summary>
/// Attaching this script to a camera allows you to specify a the point to the top-left and
/// the point to the bottom-right, and will keep the camera viewing that in the screen's center.
/// If you have some UI elements that you want to always appear visible -- this is quite useful.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera to move to the specified location. If the target points are in world space,
	/// set this camera to the one rendering them -- often the main camera.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left point the camera will keep in the screen's view.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right point the camera will keep in the screen's view.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Amount the camera's orthographic size represents on screen. If the target points are in world space,
	/// set this value to the orthographic size, and you'll have the area between them visible fully.
	/// </summary>

	public float fullSize = 1f;

    private Camera mCam;

    #region MonoBehaviour
    void Start()
    {
        mCam = GetComponent<Camera>();

        // Falls back to the main camera, which then must exist before LateUpdate runs.
        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate()
    {
        // When either point is missing, the camera keeps its last rect, size and enabled state.
        if(topLeft == null || bottomRight == null)
            return;

        // Only topLeft's active state switches the camera on or off; bottomRight's is ignored.
        if (topLeft.gameObject.activeInHierarchy)
        {
            Vector3 topLeftWsp = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 bottomRightWsp = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Screen points have their origin at the bottom-left, so the bottom-right point's y is
            // the rect's lower edge. Example: on a 1000x800 screen, points at (100,700) and
            // (900,100) give the rect (0.1, 0.125, 0.8, 0.75).
            Rect newRect = new Rect(
                topLeftWsp.x / UnityEngine.Screen.width,
                bottomRightWsp.y / UnityEngine.Screen.height,
                (bottomRightWsp.x - topLeftWsp.x) / UnityEngine.Screen.width,
                (topLeftWsp.y - bottomRightWsp.y) / UnityEngine.Screen.height);

            // The view shrinks with the rect's height. Example: fullSize 5 and height 0.75 give an
            // orthographic size of 3.75.
            float newSize = fullSize * newRect.height;

            // Properties are written only when the value changes.
            if (newRect != mCam.rect)
            {
                mCam.rect = newRect;
            }
            if (mCam.orthographicSize != newSize)
            {
                mCam.orthographicSize = newSize;
            }

            mCam.enabled = true;
        }
        else
        {
            mCam.enabled = false;
        }    
    }
    #endregion
}
