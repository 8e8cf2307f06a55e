/*
 * Generates two parallel path lines, each a LineRenderer with an EdgeCollider2D, with the lower
 * line lineGap below the upper. Points step sideLenght apart in x, with random downward y offsets
 * scaled by the PlayBalance Angle for that x. setPos builds the first length points, and addPos
 * scrolls by dropping 10 and appending 10; both hand the positions to MapManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Stage : MonoBehaviour {
    LineRenderer upLineRender;
    LineRenderer downLineRender;
    public int length = 50;
    public List<Vector3> upPositions;
    public List<Vector3> downPositions;
    public float startPosX;
    public float initPosY;
    public int curIDX;
    public float lineGap;
    public float posY;
    public float sideLenght;
    public static float LineAngle = 1f;
    public static float CurLineAngle = 1f;

    public GameObject UpLine;
    public GameObject DownLine;

    List<int> xPosList;
    // Use this for initialization
    void Start () {
        // These are thresholds from the login play balance table; getLineAngle removes passed ones
        // as the path advances.
        xPosList = UserInfo.PlayBalance.Keys.ToList();        
        startPosX = -10;

        upLineRender = UpLine.AddComponent<LineRenderer>();
        upLineRender.material = new Material(Shader.Find("Particles/Additive"));
        upLineRender.startColor = Color.white;
        upLineRender.widthMultiplier = 0.09f;
        upLineRender.positionCount = length;
        // The colliders are added before setPos, which looks them up to set their points.
        upLineRender.gameObject.AddComponent<EdgeCollider2D>();


        downLineRender = DownLine.AddComponent<LineRenderer>();
        downLineRender.material = new Material(Shader.Find("Particles/Additive"));
        downLineRender.startColor = Color.white;
        downLineRender.widthMultiplier = 0.09f;
        downLineRender.positionCount = length;
        downLineRender.gameObject.AddComponent<EdgeCollider2D>();

        // This must be set before setPos. getLineAngle's lookup x assumes a step of 2.
        sideLenght = 2;
        setPos();
        SingletonGameObject<MapManager>.Instance.getPos(upPositions.ToArray(), true);
        SingletonGameObject<MapManager>.Instance.getPos(downPositions.ToArray(), false);
    }

    public void setPos()
    {
        upPositions = new List<Vector3>();
        downPositions = new List<Vector3>();

        for (int i = 0; i < length; ++i)
        {
            Vector3 p;

            // The first two points stay level at initPosY, at x -10 and x 10.
            if (curIDX <= 0)
            {
                p = new Vector3(startPosX, initPosY, 0);                
            }
            else if (curIDX == 1)
            {
                p = new Vector3(8 + sideLenght, initPosY, 0);                
            }
            else
            {                               
                // Random.Range(-3, 0) on ints yields -3, -2 or -1. For example, curIDX 5 gives x
                // 18 and a y of initPosY minus 1 to 3 times the angle.
                p = new Vector3(8 + curIDX * sideLenght, initPosY +
                    Random.Range(-3, 0)*getLineAngle(8+curIDX*2), 0);                
            }
            upPositions.Add(p);            
            downPositions.Add(new Vector3(p.x, p.y - lineGap, 0));
            ++curIDX;
        }

        upLineRender.SetPositions(upPositions.ToArray());
        downLineRender.SetPositions(downPositions.ToArray());

        upLineRender.GetComponent<EdgeCollider2D>().points = Util.ConvertArray(upPositions.ToArray());
        downLineRender.GetComponent<EdgeCollider2D>().points = Util.ConvertArray(downPositions.ToArray());
    }

    
    public void addPos()
    {
        // setPos must have run first. Removing 10 points and adding 10 keeps the count at length
        // for the renderer.
        upPositions.RemoveRange(0, 10);
        downPositions.RemoveRange(0, 10);
        for (int i = 0; i < 10 ; ++i)
        {
            Vector3 p = new Vector3(8 + curIDX * sideLenght, initPosY +
             Random.Range(-3, 0) * getLineAngle(8+curIDX*2), 0);

            
            upPositions.Add(p);
            downPositions.Add(new Vector3(p.x, p.y - lineGap, 0));
            ++curIDX;
        }

        upLineRender.SetPositions(upPositions.ToArray());
        downLineRender.SetPositions(downPositions.ToArray());


        upLineRender.GetComponent<EdgeCollider2D>().points = Util.ConvertArray(upPositions.ToArray());
        downLineRender.GetComponent<EdgeCollider2D>().points = Util.ConvertArray(downPositions.ToArray());

        SingletonGameObject<MapManager>.Instance.getPos(upPositions.ToArray(), true);
        SingletonGameObject<MapManager>.Instance.getPos(downPositions.ToArray(), false);
    }

    float getLineAngle(int xPos)
    {
                
        // An empty table gives a fixed angle of 20.
        if (xPosList.Count > 0)
        {
            int lastxPos = 0;
            for (int i = 0; i < xPosList.Count; i++)            
            {               
                // With ascending keys, this picks the smallest key at or above xPos. For example,
                // keys 20, 40, 60 and xPos 30 pick 40 and drop 20, leaving 40, 60; only one key is
                // dropped per call.
                if (xPos <= xPosList[i])
                {
                    lastxPos = xPosList[i];

                    if (i > 0)
                    {
                        xPosList.RemoveAt(0);
                    }
                    break;
                }

            }

            // When no key is at or above xPos, the last key is used, for example 60 for xPos 70.
            if (lastxPos == 0)
            {
                if (xPosList.Count > 0)
                {
                    lastxPos = xPosList[xPosList.Count - 1];
                }
                else
                {
                    lastxPos = 1000;
                }
            }
            // Angle is a percentage: Angle 50 with CurLineAngle 1 gives 0.5.
            return CurLineAngle * (UserInfo.PlayBalance[lastxPos].Angle / 100f);
        }

        return 20f;        
    }


    public void OnDestroy()
    {
    }
}
