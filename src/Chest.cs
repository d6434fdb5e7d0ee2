using UnityEngine;

// Gems and nymphs are picked up the same way, each under its own name.
public class Chest : MonoBehaviour
{
	public int points;
	private bool isPickedUp;

	public void PickUp()
	{
		if (!isPickedUp)
		{
			isPickedUp = true;
			GameController.SharedController().CollectPoints(points);
			GameController.SharedController().ShowAchNotification(GetType().Name + " found! +" + points + " points", 3f);
			Destroy(gameObject);
		}
	}
}
