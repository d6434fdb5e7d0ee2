/*
 * Sets its Toggle to whether its book type is unlocked, on every enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookUIItem : MonoBehaviour 
{
	public BookType type;
	
	void OnEnable () 
	{
		var isUnlocked = Controller.IsBookUnlocked(type);
		GetComponent<Toggle>().isOn = isUnlocked;
	}
}
