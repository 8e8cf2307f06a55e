/*
 * Scrolls the attached object rightward at scrollSpeed units per second, only while the
 * GameManager state is Play.
 */
using UnityEngine;

public class CamMove : MonoBehaviour {
    public static float scrollSpeed = 2f;
    public static float curScrollSpeed = 2f;
    //타이틀 배경을 오른쪽으로 스크롤
    public void Awake() {
    }

    public void Update() {
        if (SingletonGameObject<GameManager>.Instance.gs != GameState.Play) {
            return;
        }
        transform.Translate(Vector2.right * scrollSpeed * Time.deltaTime);
    }
}
