/*
 * Sets up the main scene on start: it readies the game state, initialises the scene managers and
 * spawns the current bubble under the main camera, hiding the banner for NoAds players.
 */
using UnityEngine;
using static UnityEngine.PlayerPrefs;

public class mainScene : MonoBehaviour
{
    public GameObject bubbleObject;
    private GameObject mainCam;

    public int CurrentCharacterKey;

    void Start()
    {
        SingletonGameObject<ExceptionHandler>.Instance.DoNothing();
       
        SingletonGameObject<GameManager>.Instance.gs = GameState.Ready;
        SingletonGameObject<GameManager>.Instance.ComponentInitialize();

        CreateBubble(UserInfo.CurrentPlayKey);

        if (UserInfo.NoAds == 1)
        {
            SingletonGameObject<AdvertiseManager>.Instance.HideBanner();
        }
    }

    public void CreateBubble(int charCode)
    {
        // Any previous bubble is destroyed first, so only one exists. Its key is saved as the last
        // bubble, and its sprite comes from the resource named in the bubble table.
        if (bubbleObject != null)
        {
            Destroy(bubbleObject);
            bubbleObject = null;
        }

        CurrentCharacterKey = charCode;
        UserInfo.LastBubbleKey = charCode;
        mainCam = GameObject.Find("Main Camera");
        bubbleObject = ResourceManager.LoadResource(enumPathType.Bubble, "Player", Vector3.forward * 10, mainCam.transform, true);
        bubbleObject.GetComponentInChildren<SpriteRenderer>().sprite = ResourceManager.LoadBubbbleColor(DataLoader.t_bubbleData[CurrentCharacterKey].Resource);
    }
}
