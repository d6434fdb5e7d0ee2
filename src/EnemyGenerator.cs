using System;
using UnityEngine;

public class EnemyGenerator : MonoBehaviour
{
	public bool IsInCave { get; set; }
	public bool CanPlaceEnemies { get; set; }

	public Enemy[] GetProvokedEnemies()
	{
		return Array.FindAll(FindObjectsOfType<Enemy>(), enemy => enemy.State == Constants.EnemyState.provoked);
	}
}
