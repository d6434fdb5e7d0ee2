/*
 * Each frame turns the object toward target, easing at deltaTime times speed, which starts at 4.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour
{
	public Transform target;

	float speed = 4f;

	void Update()
	{
		Quaternion look = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * speed);
	}

	public void SetSpeed(float value)
	{
		speed = value;
	}
}
