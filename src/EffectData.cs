using System.Collections;
using UnityEngine;

/// <summary>
/// Base for effects; subclasses override only the hooks they need.
/// </summary>
public abstract class EffectData : Data
{
	public string captionText;
	public Sprite icon;

	/// <summary>
	/// Apply the effect.
	/// </summary>
	public virtual void ApplyEffect() { }

	/// <summary>
	/// Remove the effect.
	/// </summary>
	public virtual void RemoveEffect() { }

	/// <summary>
	/// Return a effect routine that will have the effect running continously.
	/// </summary>
	public virtual IEnumerator EffectRoutine() { yield return null; }
}
