/*
 * Unlocks the linked spawn point if it is still locked, and shows a three-second notice.
 */
using UnityEngine;

public class Bonfire : MonoBehaviour
{
	public PlayerSpawnPoint spawnPoint;

	public void TouchBoneFire()
	{
		if (!spawnPoint.IsUnlocked())
		{
			spawnPoint.Unlock();
			GameController.SharedController().ShowAchNotification("Spawn point unlocked!", 3f);
		}
	}
}
