/*
 * A bomb that reacts to a collision with anything except a ball. It deactivates itself, then
 * deactivates every overlapping collider whose object name contains "Breakable". It then plays the
 * explosion effect and sound.
 */
using UnityEngine;

public class Gameplay_RollingBomb : Gameplay_Element
{
	public Rect areaOfEffect;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		Gameplay_Ball b = collision.collider.GetComponent<Gameplay_Ball>();
		if (b == null)
		{
			gameObject.SetActive(false);
			// Only the size of areaOfEffect is used. The box is centred on the bomb, with rotation
			// 0.
			var collider2Ds = Physics2D.OverlapBoxAll((Vector2)transform.position, areaOfEffect.size, 0);
			for (int i = 0; i < collider2Ds.Length; i++)
			{
				if (collider2Ds[i].name.Contains("Breakable"))
				{
					collider2Ds[i].gameObject.SetActive(false);
				}
			}

			var eff = FindObjectOfType<GameplayEffects>();
			if (eff != null) eff.SpawnEffect("boom_explode", transform.position);
			SoundManager.Instance.PlaySFX_BombExplode();
		}
	}
}
