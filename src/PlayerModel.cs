using System;
using UnityEngine;

/// <summary>
/// Sits beside the player's Animator; its clips call these methods by name as animation events.
/// </summary>
public class PlayerModel : MonoBehaviour
{
	public event Action onThrow;
	public event Action onJumpComplete;
	public event Action onCompleteAttackComplete;
	public event Action onHowlComplete;

	public void Throw()
	{
		if (onThrow != null)
		{
			onThrow();
		}
	}

	public void JumpComplete()
	{
		if (onJumpComplete != null)
		{
			onJumpComplete();
		}
	}

	public void AttackComplete()
	{
		if (onCompleteAttackComplete != null)
		{
			onCompleteAttackComplete();
		}
	}

	public void HowlComplete()
	{
		if (onHowlComplete != null)
		{
			onHowlComplete();
		}
	}
}
