/*
 * Loads assets from Resources or from an AssetBundle, instantiating them unless told otherwise.
 * The enumPathType overloads turn the type into a folder prefix through _paths and then go through
 * the string-path loader; LoadResource with a type casts the result to GameObject. GameObjects get
 * the file name as their name, initPosition as local position and identity local rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceManager : SingletonGameObject<ResourceManager>
{

    public ResourceManager()
    {
    }

    #region private

    /// <summary>
    /// Indexed by (int)enumPathType, so the order of entries must match the enum's values.
    /// </summary>
    private static readonly string[] _paths =
    {
            "Objects/Bubble/Prefab/", //Objects
            "DataTable/", //DataTable
            "Objects/Prefab/", //Objects
            "UI/Prefabs/", //UI
            "UI/CellPrefab/",
            "UI/Effect/", //Effect
        };

    #endregion

    #region Public

    /// <summary>
    /// Returns null when nothing exists at folderPath + fileName. With isInstantiate false, the
    /// loaded asset itself, not a copy, gets the name and transform values.
    /// </summary>
    public static Object LoadResource(string folderPath, string fileName, Vector3 initPosition = new Vector3(),
        Transform parent = null, bool isInstantiate = true)
    {
        var resource_path = folderPath + fileName;

        var obj = Resources.Load(resource_path);
        if (obj == null)
            return null;

        if (isInstantiate)
            obj = parent == null
                ? Instantiate(obj)
                : Instantiate(obj, parent);

        // Instantiate appends "(Clone)" to names; this restores the plain file name.
        obj.name = fileName;

        var gameObject = obj as GameObject;
        if (gameObject == null)
            return obj;

        // Local position is relative to parent when one is given; otherwise it is a world
        // position.
        gameObject.transform.localPosition = initPosition;
        gameObject.transform.localRotation = Quaternion.identity;

        return obj;
    }

    /// <summary>
    /// Same steps as the path loader, but reads fileName from the given bundle.
    /// </summary>
    public static Object LoadResource(AssetBundle bundle, string fileName, Vector3 initPosition = new Vector3(),
        Transform parent = null, bool isInstantiate = true)
    {
        var obj = bundle.LoadAsset(fileName);
        if (obj == null)
            return null;

        if (isInstantiate)
            obj = parent == null
                ? Instantiate(obj)
                : Instantiate(obj, parent);

        obj.name = fileName;

        var gameObject = obj as GameObject;
        if (gameObject == null)
            return obj;

        gameObject.transform.localPosition = initPosition;
        gameObject.transform.localRotation = Quaternion.identity;

        return obj;
    }

    public static Object LoadObject(enumPathType type, string fileName, Vector3 initPosition = new Vector3(),
        Transform parent = null, bool isInstantiate = true)
    {
        return LoadResource(_paths[(int)type], fileName, initPosition, parent, isInstantiate);
    }

    /// <summary>
    /// Returns null both for a missing asset and for an asset that is not a GameObject.
    /// </summary>
    public static GameObject LoadResource(enumPathType type, string fileName, Vector3 initPosition = new Vector3(),
        Transform parent = null, bool isInstantiate = true)
    {
        return LoadObject(type, fileName, initPosition, parent, isInstantiate) as GameObject;
    }

    //액티브완료 프리팹
    public static GameObject LoadResourceWithParent(enumPathType type, Transform parent, string fileName,
        Vector3 initPosition = new Vector3(), bool isInstantiate = true)
    {
        var result = LoadObject(type, fileName, initPosition, parent, isInstantiate) as GameObject;

        return result;
    }

    //풀에 넣어놓을 오브젝트
    public static Object LoadResourceOnly(enumPathType type, string fileName)
    {
        Object result = LoadObject(type, fileName, new Vector3(), null, false);
        return result;
    }

    /// <summary>
    /// Uses a fixed texture folder instead of _paths; returns null when no Sprite exists at that
    /// path.
    /// </summary>
    public static Sprite LoadBubbbleColor(string resourceName)
    {
        var path = "Objects/Textures/Bubble/" + resourceName;
        return Resources.Load<Sprite>(path);
    }

    public static UISprite LoadUIBubbbleColor(string resourceName)
    {
        var path = "Objects/Textures/Bubble/" + resourceName;
        return Resources.Load<UISprite>(path);
    }

    /// <summary>
    /// Returns null when the clip is missing or the asset is not an AudioClip.
    /// </summary>
    public static AudioClip LoadAudioClip(string path, string fileName)
    {
        var obj = Resources.Load(path + fileName);

        return obj as AudioClip;
    }

    #endregion
}
