/// <summary>
/// A MiniQuest that can also be completed through CompleteActionQuest.
/// </summary>
public class RunTimeQuest : MiniQuest
{
	public void CompleteActionQuest()
	{
		CompleteMiniQuest();
	}
}
