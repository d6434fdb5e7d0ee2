/*
 * Fills an avatar entry with an icon and a name, then makes it visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendAvatar : MonoBehaviour
{
	public Image icon;
	public Text nameText;
	
	public void SetItems(Sprite iconSprite, string avatarName)
	{
		icon.sprite = iconSprite;
		nameText.text = avatarName;
		gameObject.SetActive(true);
	}
}
