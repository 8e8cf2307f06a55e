using UnityEngine;

/// <summary>
/// Singleton Instance factory, any class thaht inherited SingletonGameObject will be an Singleton instance.
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonGameObject<T> : MonoBehaviour where T : class
{
	private static T _instance;

	// ReSharper disable once ConvertToAutoProperty
	public static T Instance
	{
		get
		{
			// A destroyed instance (as after RestartGame) is looked up again.
			if (_instance as Object == null)
			{
				// Reuses a component already in the scene before creating one.
				_instance = FindObjectOfType(typeof(T)) as T;
			}

			if (_instance == null)
			{
				var singleton = new GameObject(typeof(T).Name);
				// Only instances created here survive scene loads.
				DontDestroyOnLoad(singleton);
				_instance = singleton.AddComponent(typeof(T)) as T;
			}
			return _instance;
		}
	}

	/// <summary>
	/// If you want to release the instance manually.
	/// </summary>
	public virtual void Release()
	{
		// Destroys the whole GameObject, including any other components on it.
		if (gameObject != null)
			Destroy(gameObject);
		_instance = null;
	}
}
