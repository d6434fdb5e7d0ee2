/*
 * Runs a timed birth sequence on a family member. Init freezes its rigidbody and plays Tired.
 * GiveBirth fires 6 s later with a notification, sounds, a group howl and a cub spawn. FadeIn is
 * queued at 4 s and StopHowling at 6 s after that.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FamilyBirth : MonoBehaviour 
{
	private Animator modelAnimator;
	
	private void OnDestroy ()
	{
		// Cancels pending GiveBirth, FadeIn and StopHowling calls so none of them fire on a
		// destroyed component.
		CancelInvoke ();
	}
	
	public void Init (Animator animator, Rigidbody rigidbody)
	{
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		animator.SetTrigger("Tired");
		modelAnimator = animator;
		Invoke("GiveBirth",6f);
	}
	
	private void GiveBirth() {
		GameController.SharedController().ShowAchNotification("A Baby is Born",12);
		GameController.SharedController().soundManager.PlayCubBornSound();
		GameController.SharedController().player.Howl(false);
		GameController.SharedController().soundManager.PlayCallSound();
		GameController.SharedController().player.MakeFamilyMembersHowl();
		GameController.SharedController().familyController.ShowCub();
		Invoke("StopHowling",6f);
		Invoke ("FadeIn", 4f);
	}

	private void FadeIn() {
		GameController.SharedController ().fadeInfadeOut.FadeIn();
		GameController.SharedController ().fadeInfadeOut.OnFadeInComplete = () => {
			// Records the cub through FamilyController.CubBorned before the active scene reloads.
			GameController.SharedController().familyController.CubBorned();
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			Destroy (this);
		};
	}

	private void StopHowling ()
	{
		GameController.SharedController().player.StopHowling(false);
		GameController.SharedController().player.StopFamilyMembersHowl();
		// Re-enables the member's own behaviour once the howling ends, then returns its animation
		// to Idle.
		GetComponent<FamilyMember>().enabled = true;
		GetComponent<FamilyMember>().StopBirth();
		modelAnimator.SetTrigger("Idle");
	}
	
}
