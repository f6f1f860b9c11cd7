/*
 * Base state whose Init, Update, FixedUpdate and Exit hooks StateMachine calls for its owner.
 */
using UnityEngine;

public class FiniteState
{
	public bool isBackEnable;
	public MonoBehaviour subject;
	public FiniteState()
	{
	}
	
	public virtual void Init()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void FixedUpdate()
	{
	}
	
	public virtual void Exit()
	{
	}	
}
