/*
 * A monster state with no behaviour of its own: Enter, Execute and Exit only defer to
 * MonsterState.
 */
using UnityEngine;

public class MonsterStaticState : MonsterState
{
	public MonsterStaticState()
	{
	}

	public override void Enter(Base activeObject)
	{
		base.Enter(activeObject);
	}

	public override void Execute(Base activeObject)
	{
		base.Execute(activeObject);
	}

	public override void Exit(Base activeObject)
	{
		base.Exit(activeObject);
	}
}
