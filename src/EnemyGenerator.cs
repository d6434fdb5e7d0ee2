using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyGenerator : MonoBehaviour
{
	public Enemy enemyPrefab;

	public bool IsInCave { get; set; }
	public bool CanPlaceEnemies { get; set; }

	List<Enemy> placedEnemies = new List<Enemy>();

	void Awake()
	{
		// After story 6 the player's enemy-area trigger no longer limits placement.
		CanPlaceEnemies = Controller.GetStoryNumber() > 6;
	}

	void Start()
	{
		InvokeRepeating("PlaceEnemy", 5f, 5f);
	}

	// One enemy every five seconds, while fewer than three that were placed are alive, on the
	// ground ten units away: beyond the player's attack reach.
	void PlaceEnemy()
	{
		placedEnemies.RemoveAll(enemy => enemy == null || enemy.State == Constants.EnemyState.kEnemyDead);
		if (!CanPlaceEnemies || IsInCave || placedEnemies.Count >= 3)
		{
			return;
		}
		KTPlayer player = GameController.SharedController().player;
		Vector3 position = player.transform.position + Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * Vector3.forward * 10f;
		RaycastHit groundHit;
		if (Physics.Raycast(position + new Vector3(0, 5, 0), Vector3.down, out groundHit, Mathf.Infinity, player.terrainLayer.value))
		{
			position = groundHit.point;
		}
		Enemy enemy = Instantiate(enemyPrefab);
		enemy.transform.position = position;
		placedEnemies.Add(enemy);
	}

	public Enemy[] GetProvokedEnemies()
	{
		return Array.FindAll(FindObjectsOfType<Enemy>(), enemy => enemy.State == Constants.EnemyState.provoked);
	}
}
