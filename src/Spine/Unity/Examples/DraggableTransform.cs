using UnityEngine;

#if UNITY_EDITOR 
using UnityEditor;
#endif

namespace Spine.Unity.Examples {

/// <summary>A object that can be dragged across the screen.</summary>
public class DraggableTransform : MonoBehaviour {
	private Vector2 mousePreviousWorld, mouseDeltaWorld;
	private Camera mainCamera;

	void Start () {
		mainCamera = Camera.main;
	}

	void Update () {
		Vector2 mouseCurrent = Input.mousePosition;
		Vector2 mouseCurrentWorld = (Vector2)mainCamera.ScreenToWorldPoint(new Vector3(mouseCurrent.x, mouseCurrent.y, -mainCamera.transform.position.z));
		mouseDeltaWorld = mouseCurrentWorld - mousePreviousWorld;
		mousePreviousWorld = mouseCurrentWorld;

	}

	void OnMouseDrag () {
		transform.Translate(mouseDeltaWorld);
	}
}

}
