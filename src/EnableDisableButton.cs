/*
 * Switches the sibling Button's interactable state; Init must run before Enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableDisableButton : MonoBehaviour
{
	Button button;
	
	public void Init()
	{
		button = GetComponent<Button>();
	}
	
	public void Enable(bool enable)
	{
		button.interactable = enable;
	}
}
