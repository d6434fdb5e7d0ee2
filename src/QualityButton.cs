/*
 * Shows the name of the current quality level on its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityButton : MonoBehaviour
{
	public Text text;
	
	public void SetQualityLevel()
	{
		text.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
	}
}
