/*
 * Spawns field items at positions chosen by MapManager. Each request rolls 0–99 against cumulative
 * thresholds in the field-item row for its x position and maps the hit to an item-table key. It
 * then places an ObjectBase there, reusing any pooled object that reports IsUsable before loading
 * a new prefab. ClearAllObjects resets every pooled object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectController : SingletonGameObject<ObjectController>
{
    public int PlayScore = 0;

    private Player _player;
    /// <summary>
    /// Looks up the object tagged "Player" on first access and caches its Player component.
    /// </summary>
    public Player Player
    {
        get
        {
            if (_player == null)
            {
                var playerObject = GameObject.FindWithTag("Player");
                _player = playerObject.GetComponent<Player>();
            }

            return _player;
        }
    }

    private List<ObjectBase> objList = new List<ObjectBase>();
    private List<Coroutine> updateRoutines = new List<Coroutine>();

    public void StartGame()
    {
    }
    
    public void StartObject(float x, float y,int xPos)
    {
        SpawnObject(x, y, xPos);
    }

    /// <summary>
    /// The thresholds are cumulative. With Jewel1 30 and Jewel2 50, a roll of 0–29 gives item 1 and
    /// 30–49 gives item 2. A roll at or above Mini returns -1, and nothing spawns.
    /// </summary>
    int SetStageObject(int xPos)
    {
        Table_FieldItem.FieldItemData curFItemData;
        if (DataLoader.t_fieldItem.Data.ContainsKey(xPos))
        {
            curFItemData = DataLoader.t_fieldItem[xPos];
        }
        else
        {
            curFItemData = DataLoader.t_fieldItem[DataLoader.t_fieldItem.AllKeys[DataLoader.t_fieldItem.Count - 1]];
        }

        var curRandom = Random.Range(0, 100);

        if (curRandom < curFItemData.Jewel1)
            return DataLoader.t_item.Data[1].ItemKey;
        if (curRandom < curFItemData.Jewel2)
            return DataLoader.t_item.Data[2].ItemKey;
        if (curRandom < curFItemData.Jewel3)
            return DataLoader.t_item.Data[3].ItemKey;
        if (curRandom < curFItemData.Jewel4)
            return DataLoader.t_item.Data[4].ItemKey;
        if (curRandom < curFItemData.Jewel5)
            return DataLoader.t_item.Data[5].ItemKey;
        if (curRandom < curFItemData.Mini)
            return DataLoader.t_item.Data[6].ItemKey;

        return -1;
    }

    public void SpawnObject(float x, float y, int xPos)
    {
        var id = SetStageObject(xPos);
        if (id == -1)
        {
            //Empty
            return;
        }

        // The first free object is reused whatever its previous item type; Init below sets its new
        // type and id.
        var randomObj = objList.Find(p => p.IsUsable);

        if (randomObj == null)
        {
            // A new object is loaded only when none is free. A missing resource means nothing
            // spawns for this request.
            var obj = ResourceManager.LoadResource(enumPathType.Objects, DataLoader.t_item[id].Resource,
                new Vector3(x,y,0));
            if (obj == null)
            {
                //Wrong Resources
                return;
            }

            randomObj = obj.GetComponent<ObjectBase>();
            objList.Add(randomObj);
        }
        randomObj.transform.position = new Vector3(x, y, 0);
        randomObj.Init((ObjectType) DataLoader.t_item[id].ItemType, id);
    }

    public void ClearAllObjects()
    {
        objList.ForEach(p => p.Reset());
    }
}
