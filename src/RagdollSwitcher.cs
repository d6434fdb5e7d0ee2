/*
 * Switches ragdoll physics by toggling each listed body's kinematic flag and its collider
 * together; each body needs a Collider.
 */
using UnityEngine;

public class RagdollSwitcher : MonoBehaviour
{
	public Rigidbody[] bodies;

	public void EnableRagdoll(bool enable)
	{
		foreach (Rigidbody body in bodies)
		{
			body.isKinematic = !enable;
			body.GetComponent<Collider>().enabled = enable;
		}
	}
}
