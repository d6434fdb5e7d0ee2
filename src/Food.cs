using UnityEngine;

public class Food : MonoBehaviour
{
	public void Pick()
	{
		// The carried body hangs sideways from the mouth.
		transform.localEulerAngles = new Vector3(0f, 0f, 90f);
	}

	public void Drop()
	{
		transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
	}
}
