using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	// Not clamped: UIController adds to it and lets it overshoot by a frame's step.
	public float fillAmount;
}
