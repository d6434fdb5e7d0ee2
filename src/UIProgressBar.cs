using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float amount;

	// As a fill image's amount, it stays within 0..1.
	public float fillAmount
	{
		get { return amount; }
		set { amount = Mathf.Clamp01(value); }
	}
}
