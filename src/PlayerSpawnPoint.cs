/*
 * Unlock state is keyed by the object's name, so points sharing a name share it.
 */
using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour
{
	public bool IsUnlocked()
	{
		return Controller.IsSpawnPointUnlocked(name);
	}

	public void Unlock()
	{
		Controller.UnlockSpawnPoint(name);
	}
}
