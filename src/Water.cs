/*
 * Shows the ripples object while drinking and hides it afterward.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
	public GameObject ripples;

	public void StartDrink()
	{
		ripples.SetActive(true);
	}

	public void EndDrink()
	{
		ripples.SetActive(false);
	}
}
