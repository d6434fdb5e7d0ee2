/*
 * Shows the thunder effect and hides it one second after the most recent call.
 */
using UnityEngine;

public class EffectsHandler : MonoBehaviour
{
	public GameObject thunderEffect;

	public void ShowThunderEffect()
	{
		thunderEffect.SetActive(true);
		CancelInvoke("HideThunderEffect");
		Invoke("HideThunderEffect", 1f);
	}

	void HideThunderEffect()
	{
		thunderEffect.SetActive(false);
	}
}
