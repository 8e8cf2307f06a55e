using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike SingletonGameObject, an instance created here is not marked DontDestroyOnLoad.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
	private static ObjectPoolManager _instance;
	public static ObjectPoolManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ObjectPoolManager)) as ObjectPoolManager;
			}
			
			if (_instance == null)
			{
				var singleton = new GameObject(typeof(ObjectPoolManager).Name);
				_instance = singleton.AddComponent(typeof(ObjectPoolManager)) as ObjectPoolManager;
			}
			return _instance;
		}
	}

	private readonly List<EffectPoolObject> _effectPool = new List<EffectPoolObject>();

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Get an unused effect object reference from pool list.
	/// If there no any unused effect object, it will create a new effect object and add it to pool list.
	/// </summary>
	/// <param name="type">effect type of object</param>
	/// <returns></returns>
	public EffectPoolObject GetEffect(enumParticleType type)
	{
		// Must match both reusability and type; otherwise a new effect is loaded.
		var result = _effectPool.Find(p => (p.IsReusable) && (p.Type == type));
		
		if (result == null)
		{
			var obj = ResourceManager.LoadResource(enumPathType.Effects, GetEffectName(type));
			var pt = obj.GetComponentInChildren<ParticleSystem>();
			var ani = obj.GetComponentInChildren<Animation>();
			result = new EffectPoolObject(pt, ani, obj.transform, type);
			AddEffect(result);
		}
		// Marked in use here. IsReusable has to be set back to true elsewhere, or the pool only
		// grows.
		result.IsReusable = false;
		return result;
	}

	/// <summary>
	/// Returns effect name from effect type argument
	/// </summary>
	/// <param name="type">effect type</param>
	/// <returns></returns>
	private string GetEffectName(enumParticleType type)
	{
		// Only these types have an effect resource named after the enum member; any other type
		// throws.
		switch (type)
		{
			case enumParticleType.touchEffect:
			case enumParticleType.EffectUI:
				
				return type.ToString();
		}		
		throw new ArgumentOutOfRangeException("type", type, null);
	}

	/// <summary>
	/// Add the effect into effect list
	/// </summary>
	/// <param name="effect">effect object that you want to add to list</param>
	public void AddEffect(EffectPoolObject effect)
	{
		_effectPool.Add(effect);
	}

	/// <summary>
	/// Clear the effect pool.
	/// </summary>
	public void ClearEffectPool()
	{
		// Only drops the references; nothing is destroyed here.
		_effectPool.Clear();
	}

	/// <summary>
	/// Play the effect at initPosition which is vec2
	/// </summary>
	/// <param name="type">effect type</param>
	/// <param name="Pos">initial position</param>
	/// <param name="parent">parenting gameobject of effect object</param>
	/// <returns></returns>
	public EffectPoolObject PlayEffect(enumParticleType type, Vector2 Pos, Transform parent = null)
	{
		var effect = GetEffect(type);
		effect.Position = Pos;
		// Without a parent the effect keeps whatever parent it had from an earlier use.
		if (parent != null)
		{
			effect.Transform.parent = parent;
		}
		effect.Play();
		return effect;
	}
}
