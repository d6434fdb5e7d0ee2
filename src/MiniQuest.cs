/*
 * Marks the quest complete and shows its title with " complete" appended.
 */
using UnityEngine;

public class MiniQuest : MonoBehaviour
{
	public string title;
	public bool isComplete;

	public void CompleteMiniQuest()
	{
		isComplete = true;
		GameController.SharedController().uiController.UpdateQuestTitle(title + " complete");
	}
}
