/*
 * Base for field objects that carry a type and a table code; Init shows an object, and a subclass
 * Reset hides it again.
 */
using UnityEngine;

public class ObjectBase : MonoBehaviour
{    
    public ObjectType objType;
    public int ObjectCode = -1;
    bool isUsable = true;
    
    /// <summary>
    /// IsUsable is the inverse of active: true hides the GameObject and false shows it.
    /// </summary>
    public bool IsUsable
    {
        get { return isUsable; }
        set
        {
            gameObject.SetActive(!value);            
            isUsable = value;
        }
    }

    void Awake()
    {
        IsUsable = true;
    }

    public virtual void Init(ObjectType type, int Code)
    {
        ObjectCode = Code;
        IsUsable = false;
        objType = type;
    }

    public virtual void Reset()
    {
    }

   
}
