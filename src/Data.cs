/*
 * Base asset for game data: a serialized codeId plus a runtime list index id.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class Data : ScriptableObject
{
	/// <summary>
	/// Not saved with the asset; DataManagerGeneric sets it at Init to the entry's list position.
	/// </summary>
	[NonSerialized] public int id;
	public string codeId;
}
