/*
 * When StartAttack receives a collider tagged Player, it deals a flat 20 damage, naming the
 * parent's Base as the source.
 */
using UnityEngine;

public class MonsterSmallBossAttack : ActiveAttackContorller
{
	public MonsterSmallBossAttack()
	{
	}

	protected override void StartAttack(Collider2D other)
	{
		if (other.transform.tag == "Player")
		{
			other.GetComponent<Base>().TakeDamage(base.transform.parent.GetComponent<Base>(), 20f);
		}
	}
}
