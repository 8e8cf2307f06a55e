/*
 * Clicking this object's collider reloads mainGame, clears Player.bPlaying so Player.Update stops
 * forcing Pause, and sets the game state to Ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneMove : MonoBehaviour
{

    //이곳은 장면전환을 위한 스크립트입니다.

    public string SceneName;
    public Button mainBtn;
        
    public void Start()
    {
    }

    public void OnMouseDown()
    {
        Application.LoadLevel("mainGame");
        Player.bPlaying = false;
        SingletonGameObject<GameManager>.Instance.gs = GameState.Ready;
        
    }
}
