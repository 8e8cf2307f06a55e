/*
 * Collectible jewel whose value the player looks up by ObjectCode in the item table.
 */
using UnityEngine;

public class Jewel : ObjectBase
{
    public JewelType enumjewel;

    public override void Init(ObjectType type, int Code)
    {
        base.Init(type, Code);
    }

    public override void Reset()
    {
        IsUsable = true;
    }
}
