/*
 * Shows its tip through GameController for five seconds.
 */
using UnityEngine;

public class WiseObject : MonoBehaviour
{
	public string tip;

	public void PresentTip()
	{
		GameController.SharedController().ShowTipText(tip, 5f);
	}
}
