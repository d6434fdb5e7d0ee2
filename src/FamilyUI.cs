/*
 * Shows the assigned family member's object name, or an empty text when none is set or it was
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FamilyUI : MonoBehaviour
{
	public Text nameText;
	
	FamilyMember target;
	
	public void AssignTarget(FamilyMember member)
	{
		target = member;
		UpdateName();
	}
	
	public void UpdateName()
	{
		nameText.text = target ? target.name : string.Empty;
	}
}
