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
		onThrow?.Invoke();
	}

	public void JumpComplete()
	{
		onJumpComplete?.Invoke();
	}

	public void AttackComplete()
	{
		onCompleteAttackComplete?.Invoke();
	}

	public void HowlComplete()
	{
		onHowlComplete?.Invoke();
	}
}
