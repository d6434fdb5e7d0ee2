/*
 * Drives one family member that, once joined, follows the player and can be sent to bite an enemy.
 * Start joins it when Controller reports its number as a friend. Join adds it to the player's
 * family list and the family UI and places it ahead of the player. Each physics step it either
 * follows the player or, once Help's delay has passed, runs to its enemy and bites until that
 * enemy is gone or dead. Howling freezes all of this, and StartBirth disables the component so
 * FixedUpdate stops while FamilyBirth takes over.
 */
using UnityEngine;

public class FamilyMember : MonoBehaviour
{
	public int familyNumber;
	public GameObject model;
	public GameObject mapIcon;
	public float followDistance = 3f;
	public float speed = 4f;
	public float runSpeed = 8f;
	public float biteRange = 2.5f;
	public int biteDamage = 10;
	public float biteInterval = 1f;

	KTPlayer player;
	Rigidbody myRigidBody;
	Animator animator;
	/// <summary>
	/// Holds the last trigger sent through SetTrigger. MoveTowards compares against it so a walk or
	/// run trigger is not sent again every step, and so arrival turns only a walk or run into Idle.
	/// </summary>
	string currentTrigger;
	bool isJoined;
	bool isHowling;
	bool isRunningToEnemy;
	Enemy helpEnemy;
	Vector3 helpOffset;
	float nextBiteTime;

	public bool IsHelping { get; private set; }

	void Start()
	{
		player = GameController.SharedController().player;
		myRigidBody = GetComponent<Rigidbody>();
		animator = model.GetComponent<Animator>();
		if (Controller.IsFamilyFriend(familyNumber))
		{
			Join();
		}
	}

	void FixedUpdate()
	{
		if (!isJoined || isHowling)
		{
			return;
		}
		// Not helping, so it follows the player. With the default followDistance of 3, it runs
		// beyond 6 units, walks from 3 to 6 and is stopped by MoveTowards within 3.
		if (!IsHelping)
		{
			// Far behind, it runs to catch up.
			if (FlatDistance(player.transform.position) > followDistance * 2f)
			{
				MoveTowards(player.transform.position, followDistance, runSpeed, "Run");
			}
			else
			{
				MoveTowards(player.transform.position, followDistance, speed, "Walk");
			}
		}
		else if (isRunningToEnemy)
		{
			// An enemy that is destroyed, dead or lacks an Enemy component ends the help, and the
			// member idles where it stands. Between Help and RunToEnemy neither branch runs, so
			// the member stays still.
			if (!helpEnemy || helpEnemy.State == Constants.EnemyState.kEnemyDead)
			{
				BecomeIdle(false, false);
			}
			else if (FlatDistance(helpEnemy.transform.position) > biteRange)
			{
				// Aims at the enemy plus Help's offset with reach 0, but the in-range test above
				// uses the enemy's own position against biteRange.
				MoveTowards(helpEnemy.transform.position + helpOffset, 0f, runSpeed, "Run");
			}
			else
			{
				StopMoving();
				// Bites at most once per biteInterval and stands still while in range. With the
				// default of 1 s, a bite at time 10 allows the next one at 11.
				if (Time.time >= nextBiteTime)
				{
					nextBiteTime = Time.time + biteInterval;
					// Faces the enemy on the horizontal plane, keeping its own height so the body
					// does not tilt.
					transform.LookAt(new Vector3(helpEnemy.transform.position.x, transform.position.y, helpEnemy.transform.position.z));
					SetTrigger("Attack");
					helpEnemy.ApplyDamage(biteDamage);
				}
			}
		}
	}

	/// <summary>
	/// Ignores height, so slopes and height differences don't change the follow or bite ranges.
	/// </summary>
	float FlatDistance(Vector3 point)
	{
		Vector3 gap = point - transform.position;
		gap.y = 0f;
		return gap.magnitude;
	}

	/// <summary>
	/// Beyond reach it sets horizontal velocity toward the point and turns to face it; direction is
	/// then nonzero, since reach is never negative here. Within reach it zeroes horizontal
	/// velocity. Vertical velocity is carried over so gravity keeps acting.
	/// </summary>
	void MoveTowards(Vector3 point, float reach, float moveSpeed, string moveTrigger)
	{
		Vector3 direction = point - transform.position;
		direction.y = 0f;
		Vector3 velocity = Vector3.zero;
		if (direction.magnitude > reach)
		{
			velocity = direction.normalized * moveSpeed;
			transform.rotation = Quaternion.LookRotation(direction);
			if (currentTrigger != moveTrigger)
			{
				SetTrigger(moveTrigger);
			}
		}
		else if (currentTrigger == "Walk" || currentTrigger == "Run")
		{
			SetTrigger("Idle");
		}
		velocity.y = myRigidBody.velocity.y;
		myRigidBody.velocity = velocity;
	}

	/// <summary>
	/// Every trigger goes through here so currentTrigger always matches the last one sent.
	/// </summary>
	void SetTrigger(string trigger)
	{
		currentTrigger = trigger;
		animator.SetTrigger(trigger);
	}

	void StopMoving()
	{
		myRigidBody.velocity = new Vector3(0f, myRigidBody.velocity.y, 0f);
	}

	/// <summary>
	/// Called from Start, or from Unlock, which checks isJoined first, so the member is added to
	/// the player's list once.
	/// </summary>
	void Join()
	{
		isJoined = true;
		player.familyMembers.Add(this);
		GameController.SharedController().uiController.ActivateFamilyUI(this);
		player.CheckForEnablingCallButton();
		PlaceInfrontOfPlayer();
	}

	/// <summary>
	/// Returns false and changes nothing for a member not joined or whose component is disabled, as
	/// during birth. A second call cancels the pending RunToEnemy and restarts the delay with the
	/// new enemy and offset.
	/// </summary>
	public bool Help(float delay, Vector3 offset, Transform enemy)
	{
		if (!isJoined || !enabled)
		{
			return false;
		}
		IsHelping = true;
		isRunningToEnemy = false;
		helpEnemy = enemy.GetComponent<Enemy>();
		helpOffset = offset;
		StopMoving();
		CancelInvoke("RunToEnemy");
		Invoke("RunToEnemy", delay);
		return true;
	}

	void RunToEnemy()
	{
		isRunningToEnemy = true;
	}

	public void BecomeIdle(bool placeInfront, bool sit)
	{
		IsHelping = false;
		isRunningToEnemy = false;
		helpEnemy = null;
		CancelInvoke("RunToEnemy");
		StopMoving();
		SetTrigger(sit ? "Sit" : "Idle");
		if (placeInfront)
		{
			PlaceInfrontOfPlayer();
		}
	}

	/// <summary>
	/// While howling, FixedUpdate skips all movement. IsHelping is left as it was, so any help
	/// resumes after StopHowling.
	/// </summary>
	public void Howl()
	{
		isHowling = true;
		StopMoving();
		SetTrigger("Howl");
	}

	public void StopHowling()
	{
		isHowling = false;
		SetTrigger("Idle");
	}

	public void PlaceInfrontOfPlayer()
	{
		Transform playerTransform = player.transform;
		// Members 1 to 4 stand 1.5 apart, centred on the player's line.
		float side = (familyNumber - 2.5f) * 1.5f;
		// Member 1 gets side -2.25 and member 4 gets +2.25; all stand 3 units ahead of the player.
		transform.position = playerTransform.position + playerTransform.forward * 3f + playerTransform.right * side;
		// Copies only the player's yaw, so the member stays upright.
		transform.rotation = Quaternion.Euler(0f, playerTransform.eulerAngles.y, 0f);
	}

	public void Unlock()
	{
		Controller.UnlockFamilyMember(familyNumber);
		Controller.MakeFamilyFriend(familyNumber);
		if (!isJoined)
		{
			Join();
		}
	}

	/// <summary>
	/// Unlike Unlock, it neither makes the member a friend nor joins it.
	/// </summary>
	public void UnlockOnly()
	{
		Controller.UnlockFamilyMember(familyNumber);
	}

	public void HideMapIcon()
	{
		if (mapIcon)
		{
			mapIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Disabling stops FixedUpdate and makes Help return false while the added FamilyBirth gets the
	/// model's Animator and this Rigidbody.
	/// </summary>
	public void StartBirth()
	{
		enabled = false;
		gameObject.AddComponent<FamilyBirth>().Init(model.GetComponent<Animator>(), GetComponent<Rigidbody>());
	}

	/// <summary>
	/// This assignment replaces every constraint, leaving only rotation frozen.
	/// </summary>
	public void StopBirth()
	{
		myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
	}
}
