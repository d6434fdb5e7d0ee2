/*
 * Acts as a healing pickup. A collider tagged Player entering offers the mushroom to that player
 * to eat, and leaving calls EatComplete with false. Eat heals by healValue through the UI and
 * destroys the mushroom.
 */
using UnityEngine;

public class Mushroom : MonoBehaviour
{
	public float healValue;

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			other.GetComponent<KTPlayer>().PrepareToEat(this);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			other.GetComponent<KTPlayer>().EatComplete(false, null, this);
		}
	}

	public void Eat()
	{
		GameController.SharedController().uiController.HealPlayerHealth(healValue);
		Destroy(gameObject);
	}
}
