/*
 * Parents this object to the given transform and snaps it onto that transform's origin.
 */
using UnityEngine;

public class EnemyEatTransform : MonoBehaviour
{
	public void SetPickUpPosition(Transform t)
	{
		transform.parent = t;
		transform.localPosition = Vector3.zero;
	}
}
