/*
 * Base for data manager assets; Unity's Awake calls the overridable Init.
 */
using UnityEngine;

public class DataManager : ScriptableObject
{
	protected virtual void Awake()
	{
		Init();
	}

	public virtual void Init()
	{
	}
}
