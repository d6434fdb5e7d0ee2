/*
 * An enemy with health. Damage provokes it, and when health reaches zero it dies once, pays its
 * points and turns its body into an eatable trigger. Eating later completes its own MiniQuest or
 * its recorded parent's RunTimeQuest, and Remove hides its minimap item and destroys it.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public int health = 100;
	public int points = 100;
	public GameObject miniMapItem;

	private Constants.EnemyState state = Constants.EnemyState.idle;
	// The parent that may hold a RunTimeQuest; carrying the body changes the real parent.
	private Transform questParent;

	void Start()
	{
		// Read at Start, before any carrying can change the parent.
		questParent = transform.parent;
	}

	public Constants.EnemyState State
	{
		get
		{
			return state;
		}
	}

	public bool IsVisible
	{
		get
		{
			return gameObject.activeInHierarchy;
		}
	}

	public void ApplyDamage(int damage)
	{
		// A dead enemy ignores further damage, so its points are paid only once.
		if (state == Constants.EnemyState.kEnemyDead)
		{
			return;
		}
		state = Constants.EnemyState.provoked;
		health -= damage;
		GameController.SharedController().player.MakeLookAt(this);
		GameController.SharedController().uiController.EnableCallButton();
		// With 40 health, a 25-point hit leaves 15, and a second hit leaves -10, which triggers
		// Die.
		if (health <= 0)
		{
			Die();
		}
	}

	void Die()
	{
		state = Constants.EnemyState.kEnemyDead;
		KTPlayer player = GameController.SharedController().player;
		player.StopLookAt(this);
		GameController.SharedController().CollectPoints(points);
		// The body becomes food: a trigger the player's OnTriggerEnter/Stay offers to eat.
		tag = "EatEnemy";
		GetComponent<Collider>().isTrigger = true;
		// The Animator may sit on a child; an enemy without one skips the death animation.
		Animator animator = GetComponentInChildren<Animator>();
		if (animator)
		{
			animator.SetTrigger("Dead");
		}
		player.CheckForNearbyEnemies();
	}

	public void Remove(bool eaten)
	{
		HideMiniMapItem();
		Destroy(gameObject);
	}

	public void CheckForEatQuestCompletion()
	{
		// The enemy's own MiniQuest takes precedence over a RunTimeQuest on its recorded parent.
		if (GetComponent<MiniQuest>())
		{
			GetComponent<MiniQuest>().CompleteMiniQuest();
		}
		else if (questParent && questParent.GetComponent<RunTimeQuest>())
		{
			questParent.GetComponent<RunTimeQuest>().CompleteActionQuest();
		}
	}

	public void HideMiniMapItem()
	{
		if (miniMapItem)
		{
			miniMapItem.SetActive(false);
		}
	}
}
