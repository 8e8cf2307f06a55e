/*
 * Power-up that shrinks the player to 0.75 scale for ItemValue seconds from the item table, then
 * restores scale 1 and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class Capsule : ObjectBase
{
    private int code;
    public override void Init(ObjectType type, int Code)
    {
        code = Code;
        base.Init (type,Code);
    }
    public void ScaleDown()
    {
        StartCoroutine(ScaleDownRoutine());
    }

    IEnumerator ScaleDownRoutine()
    {
        SingletonGameObject<ObjectController>.Instance.Player.transform.localScale = 
            Vector3.one * 0.75f;
        yield return new WaitForSeconds(DataLoader.t_item[code].ItemValue);
        SingletonGameObject<ObjectController>.Instance.Player.transform.localScale =
            Vector3.one * 1f;
        // The capsule must live until here, because destroying it would stop this coroutine and
        // leave the player small.
        OnDestroy();
    }

    public override void Reset()
    {
        IsUsable = true;
    }

    public void OnDestroy()
    {
        Destroy(gameObject);
    }
}
