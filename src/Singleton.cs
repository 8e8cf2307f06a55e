/// <summary>
/// Singleton class, any class that inherits this class will be an Singleton instance
/// </summary>
/// <typeparam name="T"></typeparam>
public class Singleton<T> where T : class, new()
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			// Created lazily on first access.
			if (_instance != null)
				return _instance;
			
			T singleton = new T();
			_instance = singleton;

			return _instance;
		}
	}

	/// <summary>
	/// If you want to release the instance manually.
	/// </summary>
	public virtual void release()
	{
		// Clears the shared instance; the next access creates a new one.
		_instance = null;
	}
}
