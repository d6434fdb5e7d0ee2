/*
 * On pickup, records the crafted magic, shows a three-second notice and removes the item;
 * kFireball reads "Fireball crafted!".
 */
using UnityEngine;

public class OtherMagicItem : MonoBehaviour
{
	public MagicType type;

	public void PickUp()
	{
		Controller.CraftMagic(type);
		GameController.SharedController().ShowAchNotification(type.ToString().Substring(1) + " crafted!", 3f);
		Destroy(gameObject);
	}
}
