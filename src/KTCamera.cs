using UnityEngine;

public class KTCamera : MonoBehaviour
{
	public KTPlayer player;
	public bool startingRotation = true;
	public float distance = 8f;
	public float height = 4f;
	public float followSpeed = 5f;
	public float rotationSeconds = 3f;

	float sweepAngle;

	void LateUpdate()
	{
		if (startingRotation)
		{
			sweepAngle += 360f * Time.deltaTime / rotationSeconds;
			if (sweepAngle >= 360f)
			{
				sweepAngle = 0f;
				startingRotation = false;
				player.CameraRotationComplete();
			}
			transform.position = FollowPosition();
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, FollowPosition(), Time.deltaTime * followSpeed);
		}
		transform.LookAt(player.transform);
	}

	Vector3 FollowPosition()
	{
		Quaternion around = Quaternion.Euler(0f, player.transform.eulerAngles.y + sweepAngle, 0f);
		return player.transform.position + around * new Vector3(0f, height, -distance);
	}

	/// <summary>
	/// The follow always keeps the normal distance and height; snap skips easing back to them
	/// from wherever a cut scene left the camera.
	/// </summary>
	public void SetNormalValues(bool snap)
	{
		if (snap)
		{
			transform.position = FollowPosition();
			transform.LookAt(player.transform);
		}
	}
}
