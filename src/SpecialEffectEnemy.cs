/*
 * Once Init gives it a target, it fires the prefab at once and then every fireInterval seconds,
 * aimed where the target is at that moment, until Stop. Each shot flies at effectSpeed and is
 * destroyed after 5 s.
 */
using UnityEngine;

public class SpecialEffectEnemy : MonoBehaviour
{
	public GameObject effectPrefab;
	public float fireInterval = 2f;
	public float effectSpeed = 8f;

	private Transform target;

	public void Init(Transform target)
	{
		this.target = target;
		InvokeRepeating("Fire", 0f, fireInterval);
	}

	public void Stop()
	{
		CancelInvoke("Fire");
	}

	void Fire()
	{
		GameObject effect = Instantiate(effectPrefab);
		effect.transform.position = transform.position;
		effect.transform.LookAt(target);
		effect.GetComponent<Rigidbody>().velocity = effect.transform.forward * effectSpeed;
		Destroy(effect, 5f);
	}
}
