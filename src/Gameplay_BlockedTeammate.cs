/*
 * A rotating teammate that starts disabled and locked, with its locked visuals and locked
 * collider. When its life attribute is destroyed, it becomes enabled and swaps to the unlocked
 * visuals and collider. Life progress chooses which locked animation plays.
 */
using UnityEngine;

public class Gameplay_BlockedTeammate : Gameplay_RotateTeammate
{
	[SerializeField] Gameplay_Attribute_Life life;

	[SerializeField] GameObject obj_lock;
	[SerializeField] GameObject obj_normal;
	[SerializeField] CircleCollider2D lockedCol;
	[SerializeField] CircleCollider2D unlockedCol;
	[SerializeField] Animator lockedAnim;
	public string[] animKeys;

	protected override void OnInit()
	{
		base.OnInit();
		isEnable = false;
		// Removing each handler before adding it keeps exactly one subscription when OnInit runs
		// again.
		life.OnLifeDestroy -= OnLifeDestroy;
		life.OnLifeDestroy += OnLifeDestroy;
		life.OnLifeLeft -= OnLifeLeft;
		life.OnLifeLeft += OnLifeLeft;
		SetLock(true);
		OnLifeLeft(1);
	}
	void SetLock(bool locked)
	{
		obj_lock.SetActiveSelf(locked);
		obj_normal.SetActiveSelf(!locked);
		lockedCol.enabled = locked;
		unlockedCol.enabled = !locked;
	}

	void OnLifeDestroy()
	{
		isEnable = true;
		SetLock(false);
	}

	void OnLifeLeft(float progress)
	{
		// Progress 1 with 3 keys gives index 2. Progress 0.5 gives (int)1.5 - 1 = 0. Out-of-range
		// results are clamped to the ends.
		int animIndex = (int)(progress * animKeys.Length) - 1;
		if (animIndex >= animKeys.Length) animIndex = animKeys.Length - 1;
		if (animIndex < 0) animIndex = 0;
		lockedAnim.Play(animKeys[animIndex]);
		Debug.Log(progress + " " + animKeys[animIndex] + " " + animIndex);
	}
}
