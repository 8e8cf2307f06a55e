/*
 * Drives level progression as the main camera scrolls right. Init optionally creates the stage
 * prefab, reads the PlayBalance keys as camera-x thresholds and applies the first entry's speeds.
 * Each Update then checks camera x against three things: the next balance threshold, the next
 * field-item position (to spawn a coin batch through ObjectController), and the midpoint of the
 * current upper boundary (to ask the Stage for its next segment). getPos only fills a boundary
 * list while it is empty, so new points are accepted only after Update has saved and cleared the
 * current ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapManager : SingletonGameObject<MapManager>
{

    LineRenderer lineRender;

    /// <summary>
    /// Expected number of points per boundary list. Update reads index length/2 (25 for 50) to
    /// trigger the next stage and index length-1 (49) to drop the saved copy, so each list must
    /// hold at least this many points.
    /// </summary>
    public int length = 50;
    public bool bDestory = false;
    public bool bDelTempMap = false;

    public bool updateRoutine = true;

    public GameObject curMap;
    Stage curMapStage;

    public int stageN;
    public GameObject go;
    /// <summary>
    /// Index into result. After Init it is 1, so Update compares camera x with the second balance
    /// key.
    /// </summary>
    public int BalanceXIDX;
    public int ItemXIDX;
    public List<Vector3> liUpPos;     //stage 시작지점 리스트
    public List<Vector3> liDownPos;   //stage 끝지점 리스트
    /// <summary>
    /// Copies of the previous stage's boundaries, kept until the camera passes their last point.
    /// </summary>
    public List<Vector3> templiUpPos;
    public List<Vector3> templiDownPos;

    public CamMove cam;

    public List<int> result;

    /// <summary>
    /// Set once the last balance key is passed; after that, Update checks no more thresholds.
    /// </summary>
    private bool endStage;

    public List<int> itemXList;

    /// <summary>
    /// Width of the x range a coin batch is spread over; it becomes 100 once itemXList is used up.
    /// </summary>
    private int itemGap = 50;
    private int creatItemPos = 50;
    /// <summary>
    /// Camera x that triggers the next coin batch. Starting at 0, the first batch spawns as soon as
    /// camera x exceeds 0.
    /// </summary>
    private float nextItemPos;
    
    public MapManager() { }

    public void Initialize()
    {
        Init();
    }

    /// <summary>
    /// Resets progression state. Update indexes result and itemXList, so this must run before
    /// Update.
    /// </summary>
    public void Init()
    {
        updateRoutine = true;
        stageN = 0;
        BalanceXIDX = 0;
        endStage = false;
        liUpPos = new List<Vector3>();
        liDownPos = new List<Vector3>();
        templiUpPos = new List<Vector3>();
        templiDownPos = new List<Vector3>();

        GameState gameStatus = GameManager.Instance.gs;

        // The prefab is created only in these states; otherwise curMap and curMapStage keep
        // whatever they held before.
        if (gameStatus == GameState.LobbyMove || gameStatus == GameState.Pause || gameStatus == GameState.Ready)
        {
            curMap = Instantiate(Resources.Load("Objects/Prefab/Stage"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            curMap.transform.localScale = Vector3.one;
            curMapStage = curMap.GetComponent<Stage>();
            
        }

        //Init 되는 시점에 바로 움직일려고 함
        cam = new CamMove();

        // Example with keys [0, 200, 400]: Init applies key 0 and moves BalanceXIDX to 1. When
        // camera x passes 200, Update applies key 400's values. When it passes 400, no next key
        // exists, so endStage is set.
        result = UserInfo.PlayBalance.Keys.ToList();
        // Speeds are stored as percentages: a BubbleSpeed of 120 gives a jump acceleration of 1.2,
        // and a LineSpeed of 120 scales curScrollSpeed by 1.2.
        Player.jump_accell = UserInfo.PlayBalance[result[BalanceXIDX]].BubbleSpeed / 100.0f;
        CamMove.scrollSpeed = CamMove.curScrollSpeed * (UserInfo.PlayBalance[result[BalanceXIDX]].LineSpeed / 100.0f);
        BalanceXIDX++;

        // Field-item table keys, taken in order by Update as the x positions of coin batches.
        itemXList = DataLoader.t_fieldItem.AllKeys;
        nextItemPos = 0;
        ItemXIDX = 0;
    }

    public void OnDestroy()
    {
    }


    //stage 생성할 위치 가져옴
    public void getPos(Vector3[] liCurPos, bool isUp = true)
    {
        if (isUp && liUpPos.Count <= 0)
        {
            foreach (var t in liCurPos)
            {
                liUpPos.Add(t);         //위쪽 스테이지
            }
        }
        else if (!isUp && liDownPos.Count <= 0)
        {
            foreach (var t in liCurPos)
            {
                liDownPos.Add(t); ;         //아래쪽
            }
        }
        else
        {
            //something is wrong!
        }
    }

    /// <summary>
    /// Appends to the temp lists rather than replacing them. They are emptied only once the camera
    /// passes their last point.
    /// </summary>
    public void posSave()
    {
        foreach (var t in liUpPos)
        {
            templiUpPos.Add(t);
        }
        foreach (var t in liDownPos)
        {
            templiDownPos.Add(t);
        }
    }

    //맵 생성
    public void Update()
    {
        if (updateRoutine)
        {
            var cameraPos = GameObject.Find("Main Camera").transform.position.x;

            // The balance entry changes only after the camera passes the threshold at the current
            // index.
            if (!endStage && cameraPos > result[BalanceXIDX])
            {
                if (BalanceXIDX + 1 < result.Count)
                {
                    BalanceXIDX++;
                    Player.jump_accell = UserInfo.PlayBalance[result[BalanceXIDX]].BubbleSpeed / 100.0f;
                    CamMove.scrollSpeed = CamMove.curScrollSpeed * (UserInfo.PlayBalance[result[BalanceXIDX]].LineSpeed / 100.0f);
                }
                else
                {
                    endStage = true;
                }
            }

            // Trace with itemXList [100, 150]. Camera x > 0 spawns around 50, then sets
            // creatItemPos to 150 and nextItemPos to 100. Camera x > 100 spawns around 150; the
            // index reaches 2 and the list is exhausted, so the else branch runs.
            if (cameraPos > nextItemPos)
            {
                CreateCoin(creatItemPos, itemGap);
                ItemXIDX++;
                if (ItemXIDX < itemXList.Count)
                {
                    creatItemPos = itemXList[ItemXIDX];
                    nextItemPos = itemXList[ItemXIDX-1];
                }
                else
                {
                    // Once the list is used up, a batch spawns every 100 units over a 100-wide
                    // range. The decrement keeps ItemXIDX at Count-1, so each later pass takes
                    // this branch again.
                    itemGap = 100;
                    nextItemPos += 100;
                    creatItemPos += 100;
                    ItemXIDX--;
                }
            }

            if (liUpPos.Capacity <= 0)
            {
                return;
            }
            // Crossing the midpoint of the current upper boundary saves and clears both lists and
            // requests the next segment. getPos can then accept the new points.
            if (cameraPos > liUpPos[length / 2].x)
            {
                posSave();
                liUpPos.Clear();
                liDownPos.Clear();
                createNextStage();
            }
            if (liUpPos.Count > 0 && templiUpPos.Count >0) {
                // The saved copy is dropped once the camera passes its last point, at index
                // length-1.
                if (cameraPos > templiUpPos[length - 1].x) {
                    if (templiUpPos != null) {
                        templiUpPos.Clear();
                        templiDownPos.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Relies on curMapStage having been set when Init created the stage prefab.
    /// </summary>
    public void createNextStage()
    {
        curMapStage.addPos();
    }

    /// <summary>
    /// The coin count comes from the field-item row for xPos, or from the last row when xPos has no
    /// row.
    /// </summary>
    public void CreateCoin(int xPos,int gap = 50)
    {
        int coinCount = 0;
        if (DataLoader.t_fieldItem.Data.ContainsKey(xPos))
        {
            coinCount = DataLoader.t_fieldItem[xPos].Count;
        }
        else
        {
            coinCount = DataLoader.t_fieldItem[DataLoader.t_fieldItem.AllKeys[DataLoader.t_fieldItem.Count - 1]].Count;
        }
        float coinGap = 0.5f;
        List<int> tempPos = new List<int>();
        for (int i = 0; i < coinCount; i++)
        {
            // Random.Range on ints excludes the upper bound, and the result is doubled, so x is
            // always even. For xPos 150 and gap 50 the range is 55..74, giving x from 110 to 148.
            int curPos = Random.Range((xPos - gap + 10) / 2, (xPos) / 2 ) * 2;
            if (tempPos.Contains(curPos))
            {
                // A duplicate x is redrawn without using up a count, so every coin in a batch gets
                // a distinct x.
                i -= 1;
                continue;
            }
            tempPos.Add(curPos);
            int index = 0;
            // Looks for the lower boundary point with exactly this x. If none matches, index stays
            // 0 and the first point's y range is used.
            for (int j = 0; j < liDownPos.Count; j++)
            {
                if (liDownPos[j].x == curPos)
                {
                    index = j;
                    break;
                }
            }
            // y is drawn between the lower and upper boundaries at that x, with a 0.5 margin from
            // each.
            float curYPos = Random.Range(liDownPos[index].y + coinGap, liUpPos[index].y - coinGap);
            // xPos is passed on so that the spawner reads item odds from the same field-item row.
            SingletonGameObject<ObjectController>.Instance.StartObject(curPos, curYPos, xPos);
        }
    }

    IEnumerator destoryObject()
    {
        yield return new WaitForSeconds(100);

    }
}
