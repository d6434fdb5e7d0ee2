/*
 * Drives a family member that is not yet befriended through a recruit encounter. It sits until the
 * player enters its trigger sphere, then walks toward the player, and a hit from an attack-check
 * collider makes it join. Joining hands the camera to a spline path for four seconds.
 * ReturnToNormalRoutine then restores the camera and UI, re-enables FamilyMember, unlocks it,
 * reports quest completion and removes this component.
 */
using UnityEngine;

enum FamilyInteractionState
{
	kSittingDown,
	kMovingTowardsPlayer,
	kAskingPlayer,
	kFightingPlayer,
	kRunningAway,
	kBecomingFamily
}

public class FamilyInteraction : MonoBehaviour 
{
	private Animator myAnimator;
	private Transform myTransform;
	private Rigidbody myRigidBody;
	/// <summary>
	/// Starts at kSittingDown, the enum's first value. The guarded methods only move it forward, so
	/// repeated triggers after a step are ignored.
	/// </summary>
	private FamilyInteractionState state;
	private Transform playerTransform;
	/// <summary>
	/// These speeds are scaled by Time.fixedDeltaTime into a velocity; at a 0.02 s step, walkSpeed
	/// gives 2 units per second and runSpeed gives 5.
	/// </summary>
	private const float walkSpeed = 100f;
	private const float runSpeed = 250f;
	
	private void Start ()
	{
		// The Animator sits on the FamilyMember's model object, not on this one.
		myAnimator = GetComponent<FamilyMember>().model.GetComponent<Animator>();
		myTransform = transform;
		myRigidBody = GetComponent<Rigidbody>();
		Invoke("Sit",.25f);
	}
	
	private void Update ()
	{
		// Turning happens here every frame while FixedUpdate pushes along the current forward, so
		// the path bends toward the player.
		if(state == FamilyInteractionState.kMovingTowardsPlayer) {
			myTransform.LookAt(playerTransform.position);
		}
	}
	
	private void FixedUpdate ()
	{
		if(state == FamilyInteractionState.kMovingTowardsPlayer) {
			Vector3 velocity = myTransform.forward * walkSpeed * Time.fixedDeltaTime;
			// Keeping the rigidbody's vertical speed lets gravity keep acting while horizontal
			// speed is set outright.
			velocity.y = myRigidBody.velocity.y;
			myRigidBody.velocity = velocity;
		}
		else if(state == FamilyInteractionState.kRunningAway) {
			Vector3 velocity = myTransform.forward * runSpeed * Time.fixedDeltaTime;
			velocity.y = myRigidBody.velocity.y;
			myRigidBody.velocity = velocity;
		}
	}
	
	private void OnTriggerEnter (Collider other)
	{
		if(other.CompareTag("Player"))
		{
			// Removing the 8-unit trigger sphere added by FamilyController stops further Player
			// entries through that sphere.
			Destroy(GetComponent<SphereCollider>());
			MoveTowardsPlayer();
		}
		else if(other.CompareTag("AttackCheckCollider")) {
			// Takes effect only while the member walks toward the player; hits while it sits are
			// ignored.
			BecomeFamily();
		}
	}
	
	private void CheckForQuestCompletion () {
		// A MiniQuest on this object takes precedence over a RunTimeQuest on the parent; with
		// neither, nothing is reported.
		if (GetComponent<MiniQuest> ()) {
			GetComponent<MiniQuest>().CompleteMiniQuest();
		} else if (myTransform.parent && myTransform.parent.GetComponent<RunTimeQuest>()) {
			myTransform.parent.GetComponent<RunTimeQuest>().CompleteActionQuest();
		}
	}
	
	private void Sit ()
	{
		myAnimator.SetTrigger("Sit");
		// Disabled while sitting; ReturnToNormalRoutine enables it again once the member joins.
		GetComponent<FamilyMember>().enabled = false;
	}
	
	private void MoveTowardsPlayer () {
		if(state == FamilyInteractionState.kSittingDown) {
			playerTransform = GameController.SharedController().player.transform;
			state = FamilyInteractionState.kMovingTowardsPlayer;
			myAnimator.SetTrigger("Walk");
			// Locks all rotation so physics cannot tip the body; turning comes only from LookAt.
			myRigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
	}
	
	private void FightPlayer() {
		if(state == FamilyInteractionState.kAskingPlayer) {
			state = FamilyInteractionState.kFightingPlayer;
			myAnimator.SetTrigger("Attack");
			Invoke("RunAway",4f);
		}
	}
	
	private void RunAway () {
		if(state == FamilyInteractionState.kFightingPlayer) {
			state = FamilyInteractionState.kRunningAway;
			myAnimator.SetTrigger("Run");
			myRigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			myTransform.forward *= -1f;
			GetComponent<FamilyMember>().UnlockOnly();
			CheckForQuestCompletion();
			Invoke("RemoveMe",8f);
		}
	}
	
	private void RemoveMe() 
	{
		GetComponent<FamilyMember>().HideMapIcon();
		Destroy(gameObject);
	}
	
	private void BecomeFamily() {
		if(state == FamilyInteractionState.kMovingTowardsPlayer) {
			state = FamilyInteractionState.kBecomingFamily;
			
			GameController.SharedController().uiController.DisableGameUI();
			Camera.main.GetComponent<KTCamera>().enabled = false;
			myAnimator.SetTrigger("Howl");
			GameController.SharedController().soundManager.PlayClanFoundSound();
			playerTransform.GetComponent<KTPlayer>().Howl(false);
			GameController.SharedController().StopJoystickMovement();
			Camera.main.GetComponent<SWS.splineMove>().StartMove();
			Camera.main.GetComponent<SWS.splineMove>().pathContainer.enabled = true;
			Camera.main.GetComponent<CameraLookAt>().enabled = true;
			gameObject.layer = LayerMask.NameToLayer("Family");
			// The camera fly-around and the howl last 4 s before ReturnToNormalRoutine undoes
			// them.
			Invoke ("ReturnToNormalRoutine", 4f);
		}
	}
	
	private void ReturnToNormalRoutine() {
		GameController.SharedController().uiController.EnableGameUI();
		Camera.main.GetComponent<KTCamera>().startingRotation = true;
		Camera.main.GetComponent<KTCamera>().enabled = true;
		Camera.main.GetComponent<KTCamera>().SetNormalValues (true);
		myAnimator.SetTrigger("Idle");
		playerTransform.GetComponent<KTPlayer>().StopHowling(false);
		GetComponent<FamilyMember>().enabled = true;
		GetComponent<FamilyMember>().Unlock();
		CheckForQuestCompletion();
		// Removes only this component; the member stays as an ordinary FamilyMember.
		Destroy (this);
	}
}
