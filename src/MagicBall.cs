using UnityEngine;

public class MagicBall : MonoBehaviour
{
	private int damage;
	private bool hasHit;

	public void Throw(Transform thrower, int damage, int force)
	{
		this.damage = damage;
		transform.parent = null;
		GetComponent<Rigidbody>().AddForce(thrower.forward * force);
		// A ball that meets nothing is gone after three seconds.
		Destroy(gameObject, 3f);
	}

	void OnTriggerEnter(Collider other)
	{
		Enemy enemy = other.GetComponent<Enemy>();
		// Destroy is deferred, so a second enemy met in the same step must be ignored.
		if (!hasHit && enemy && enemy.State != Constants.EnemyState.kEnemyDead)
		{
			hasHit = true;
			enemy.ApplyDamage(damage);
			Destroy(gameObject);
		}
	}
}
