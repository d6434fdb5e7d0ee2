/*
 * Runs one player character in Unity. Move turns joystick input into movingVec and a walking or
 * running state. Update turns, tilts and animates the character from that state, and FixedUpdate
 * sets the Rigidbody velocity or force for it. Actions that play to the end (jump, attack, throw,
 * thunder, howl) hook one-shot handlers onto the model's PlayerModel events, and those handlers
 * return the character to idle through GoToIdle. Collision and trigger callbacks track ground,
 * water and roof contact and pass pickups, caves and edible enemies to GameController's UI and
 * enemy generator. Start has to run before any public method, because it caches the transform,
 * Rigidbody, Animator and audio sources.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KTPlayer : MonoBehaviour
{
    /// <summary>
    /// Invoked by StartDoubleRun, and its pair by EndDoubleRun, only when a listener is attached.
    /// </summary>
    public Action onHighSpeedStart;
    public Action onHighSpeedEnd;
    /// <summary>
    /// Radius used by CallFamilyMembers for its overlap search and by CheckForNearbyEnemies as its
    /// distance cut-off.
    /// </summary>
    public float sphereRadius;
    /// <summary>
    /// Model local Y target while running forward, or walking with canFlyOnWalk; it is applied only
    /// when canFly is set.
    /// </summary>
    public float flyingModelYPos;
    /// <summary>
    /// Model local Y set at once, without lerp, in Die when canChangeModelPosOnDeath is set.
    /// </summary>
    public float deathModelYPos;
    public float swimmingYPos;
    /// <summary>
    /// Lower bound on world Y, enforced by Update only while isOnWater is true.
    /// </summary>
    public float minYPos;
    public bool canFly;
    public bool canChangeModelPosForSwim;
    public bool canSwim;
    public bool changeSwimPosForCub;
    public bool canChangeModelPosOnDeath;
    public bool canHighFly;
    public bool canFlyOnWalk;
    public GameObject model;
    public LayerMask terrainLayer;
    public LayerMask enemyLayer;
    /// <summary>
    /// Element 0 is the clip each new starting source is created with, so the array needs at least
    /// one entry before SetupStartingSound runs.
    /// </summary>
    public AudioClip[] startingClip;
    public AudioClip[] attackingClip;
    public AudioClip[] randomSoundClip;
    /// <summary>
    /// Shares one looping source with swimmingClip, and PlayRunningSound swaps between the two.
    /// </summary>
    public AudioClip runningClip;
    public AudioClip deathClip;
    public AudioClip jumpClip;
    public AudioClip flyingClip;
    public AudioClip swimmingClip;
    public AudioClip eatingClip;
    public AudioClip foodPickUpClip;
    public AudioClip foodDropClip;
    public MagicBall fireballPrefab;
    public MagicBall iceballPrefab;
    public Transform throwHandTransform;
    public RagdollSwitcher ragdollSwitcher;
    public Transform homeTransform;
    public Transform faceTransform;
    /// <summary>
    /// Every renderer gets the editor material and tattoo, but only element 0 is swapped for
    /// invincibilityMat.
    /// </summary>
    public Renderer[] myRenderer;
    public GameObject effectHitTarget;
    public Transform foodPickupLocation;
    public Transform foodDropLocation;
    public PlayerSpawnPoint[] spawnPoints;
	public bool canEditBaby;

    [HideInInspector]
    public Cub cub;

    public Material invincibilityMat;
	/// <summary>
	/// Melee overlap radius around the collider centre; ApplyThunderEffect searches three times
	/// this distance.
	/// </summary>
	public float attackRadius = 5f;

    /// <summary>
    /// Start overwrites this with the model's authored local Y, so the inspector value is only a
    /// default.
    /// </summary>
    public float groundedModelYPos = 0.04f;
    public float attackModelYPos = 0.5f;
    public float highFlyingYAddPos = 45f;
    /// <summary>
    /// Fixed volume for the running or swimming loop whenever SFX is not zero; the SFX level itself
    /// never scales it.
    /// </summary>
    public float runningVolume = 0.2f;

    /// <summary>
    /// Material slot on each renderer that UpdateTatoo writes the tattoo texture into.
    /// </summary>
    public int tatooMatIndex = 1;

    [HideInInspector]
    public List<FamilyMember> familyMembers = new List<FamilyMember>();

    private Transform myTransform;
    private Rigidbody myRigidBody;
    /// <summary>
    /// Single state that gates movement, physics, look-at and most actions; SetState guards most
    /// changes to it.
    /// </summary>
    private Constants.PlayerState state;
    /// <summary>
    /// x drives turning and y drives forward speed; Move can double y while double run drains
    /// stamina.
    /// </summary>
    private Vector2 movingVec;
    /// <summary>
    /// Move ignores input until CameraRotationComplete sets this.
    /// </summary>
    private bool isCameraRotationComplete;

    /// <summary>
    /// Jump requires this; leaving terrain or water clears it.
    /// </summary>
    private bool isGrounded = true;
    private Vector3 startingPos;
    private Vector3 startingAngles;
    private bool isOnWater;
    private bool isHighFlying;
    private float highFlyingYPos;
    /// <summary>
    /// -1 marks that no roof is capping high flight.
    /// </summary>
    private float highFlyingRoofPosY = -1f;
    /// <summary>
    /// Set when high flight starts and cleared only by landing on terrain or water, so it outlasts
    /// EndHighFly.
    /// </summary>
    private bool isInAir;
    private int damageValue;
    private bool isInvincible;
    private bool isDoubleRun;
    private bool isDrinking;
    private bool isEating;
    private bool isHowling;
    /// <summary>
    /// While true, Update lerps toward highFlyingRoofPosY instead of highFlyingYPos.
    /// </summary>
    private bool isStoppedByRoof;
    /// <summary>
    /// Keeps the carried enemy held when its eat trigger is left.
    /// </summary>
    private bool isPickingUpFood;
    /// <summary>
    /// Flips on every Attack so "Attack" and "Attack2" alternate.
    /// </summary>
    private bool isSecondAttack;
    /// <summary>
    /// At most one enemy is turned toward; MakeLookAt and StopLookAt claim and release it.
    /// </summary>
    private Enemy rotationTargetEnemy;
    private AudioSource attackSource;
    private AudioSource runningSource;
    private AudioSource startingSource;
    private AudioSource jumpSource;
    private AudioSource eatingSource;
    private AudioSource foodPickDropSource;
    /// <summary>
    /// Update lerps the model's local Y toward this value at ten times deltaTime.
    /// </summary>
    private float targetModelYPos;
    private Collider myCollider;
    private Animator modelAnimator;
    private Water water;
    private bool isCub;
    private bool canLimitEnemyArea;
    /// <summary>
    /// At most one enemy can be offered for eating or carried; PrepareEatEnemy only claims it when
    /// empty.
    /// </summary>
    private Enemy eatingEnemy;
    private Mushroom eatingMushroom;
    /// <summary>
    /// Renderer 0's material saved by ApplyInvincibility and restored by TurnOffInvincibility.
    /// </summary>
    private Material normalMat;
    private float myScale;

    void Start ()
    {
        modelAnimator = model.GetComponent<Animator>();

        if (ragdollSwitcher)
        {
            ragdollSwitcher.EnableRagdoll(false);
        }

        // The home marker moves up to the player's parent, so it stays where it is when the player
        // moves.
        if (homeTransform)
        {
            homeTransform.SetParent(transform.parent);
        }

        // Initialize some variables to make the main process
        myTransform = transform;
        myRigidBody = GetComponent<Rigidbody>();
        state = Constants.PlayerState.kPlayerIdle;
        movingVec = Vector2.zero;
        isCameraRotationComplete = false;
        // Recorded before SetStartingPosition can move the player, so MovePlayerToHomePosition
        // returns to the scene-placed pose and not to a spawn point.
        startingPos = myTransform.position;
        startingAngles = myTransform.eulerAngles;
        SetupAudioSources();
        rotationTargetEnemy = null;
        IncreaseDrag();
        int lvl = Controller.GetLevel();
        // Grows 0.0125 per level above 1 and is capped at 1.2: level 1 gives 1.0, level 9 gives
        // 1.1, and level 17 or higher gives 1.2.
        myScale = 1f + (lvl - 1) * 0.0125f;
        if (myScale > 1.2f)
        {
            myScale = 1.2f;
        }
        myTransform.localScale = Vector3.one * myScale;
        // The camera follow speed scales with body size, from 4 at scale 1.0 to 4.8 at the cap.
        Camera.main.GetComponent<CameraLookAt>().SetSpeed(myScale * 4f);
        UpdateDamageValue();
        // The 200 cap applies only to the value read here; later UpdateDamageValue calls take
        // Controller.GetAttack as it comes.
        if (damageValue > 200)
        {
            damageValue = 200;
        }
        myCollider = GetComponent<Collider>();
        // Taken after the scale is set and before the cub shrink, so a later SetGroundedPos
        // returns the model to its authored height.
        groundedModelYPos = model.transform.localPosition.y;
        SetGroundedPos();
        // These run 0.2 s after Start and the volume subscription 0.25 s after, by which time
        // isCub below has already been set for UpdateMaterial and UpdateTatoo to read.
        Invoke("UpdateMaterial", 0.2f);
        Invoke("UpdateTatoo", 0.2f);
        Invoke("RegisterForVolumeEvents", 0.25f);
        int storyNum = Controller.GetStoryNumber();
        // Story 6 and child stories play as a cub, with the model and capsule reduced to 0.75; for
        // example, a radius of 0.4 becomes 0.3.
        if (storyNum == 6 || Controller.IsChildStoryNumber(storyNum))
        {
            isCub = true;
            float scale = 0.75f; 
            model.transform.localScale *= scale;
            CapsuleCollider col = GetComponent<CapsuleCollider>();
            col.radius *= scale;
            col.height *= scale;
            col.center *= scale;
        }
        // For these stories, EnemyArea triggers switch the generator's enemy placement on and off.
        if (storyNum <= 6)
        {
            canLimitEnemyArea = true;
        }

        // Only adult players are moved to a spawn point near the last death.
        if(!isCub)
            SetStartingPosition();

    }

    void OnDestroy()
    {
        // Paired with RegisterForVolumeEvents, so the sound manager does not keep a handler on a
        // destroyed object.
        UnRegisterForVolumeEvents();
    }

    void RegisterForVolumeEvents()
    {
        GameController.SharedController().soundManager.AdjustVolume += HandleAdjustVolume;
    }

    void UnRegisterForVolumeEvents()
    {
        GameController.SharedController().soundManager.AdjustVolume -= HandleAdjustVolume;
    }

	/// <summary>
	/// A zero death position means none is recorded, and the player keeps its scene position.
	/// </summary>
	void SetStartingPosition ()
	{
		Vector3 deathPos = Controller.GetDeathPosition();
		if (deathPos != Vector3.zero)
		{

			// The current position is the first candidate, so a spawn point is chosen only if it
			// is nearer to the death spot than where the player stands.
			float closestDistance = Vector3.Distance(myTransform.position, deathPos);
			Vector3 spawnPoint = myTransform.position;
			// Example: player 100 units from the death spot, unlocked A at 30 and B at 10, gives
			// B; locked points are skipped even when nearer.
			for (int i = 0; i < spawnPoints.Length; i++)
			{
				if (spawnPoints[i].IsUnlocked())
				{
                    float distance = Vector3.Distance(spawnPoints[i].transform.position, deathPos);
					if (distance < closestDistance)
					{
						closestDistance = distance;
						spawnPoint = spawnPoints[i].transform.position;
					}
				}
			}
			myTransform.position = spawnPoint;
			RaycastHit hit;
			// Drops the chosen point onto terrain straight below; with no terrain beneath, the raw
			// spawn position is kept.
			if (Physics.Raycast(myTransform.position, Vector3.down, out hit, Mathf.Infinity, terrainLayer.value))
			{
				myTransform.position = hit.point;
			}
		}
	}

    /// <summary>
    /// Volume-change handler from the sound manager; sources still null (startingSource before
    /// SetupStartingSound) are skipped.
    /// </summary>
    void HandleAdjustVolume (float volume)
    {
		if (attackSource)
		{
			attackSource.volume = volume;
		}

		if (startingSource)
		{
			startingSource.volume = volume;
		}

		if (runningSource)
		{
			// The running loop is only switched on or off, held at runningVolume whenever volume
			// is non-zero.
			if (volume == 0)
			{
				runningSource.volume = 0;
			}
			else
			{
				runningSource.volume = runningVolume;
			}
		}

		if(eatingSource)
		{
			eatingSource.volume = volume;
		}

		if(foodPickDropSource)
		{
			foodPickDropSource.volume = volume;
		}

		if(jumpSource)
		{
			jumpSource.volume = volume;
		}
    }

    void Update ()
    {
        if (state == Constants.PlayerState.kPlayerRunning || state == Constants.PlayerState.kPlayerWalking)
        {
            // Turns by x times 2 degrees per second; for example, x = 45 gives 90 degrees per
            // second.
            myTransform.Rotate(0, movingVec.x * Time.deltaTime * 2, 0);
            if (state == Constants.PlayerState.kPlayerRunning && isHighFlying)
            {
                // During high flight the local height eases toward the flight target, or toward
                // the roof height while a roof blocks it.
                float targetVal = highFlyingYPos;
                if (isStoppedByRoof)
                {
                    targetVal = highFlyingRoofPosY;
                }
                myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, new Vector3(myTransform.localPosition.x, targetVal, myTransform.localPosition.z), Time.deltaTime);
            }
        }
        Look();
        RotateOnSlope();

        // Only these flags move the model toward targetModelYPos, so a target set by
        // SetGroundedPos with only canSwim has no visible effect.
        if (canFly || canChangeModelPosForSwim || (isCub && changeSwimPosForCub))
        {
            model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 10);
        }
        if (state != Constants.PlayerState.kPlayerDead)
        {
            modelAnimator.SetFloat("SpeedY", movingVec.y);
            modelAnimator.SetFloat("SpeedX", movingVec.x);
            // The animator bool is written only on change, so it is not reset every frame.
            if (canSwim && modelAnimator.GetBool("IsInWater") != isOnWater)
            {
                modelAnimator.SetBool("IsInWater", isOnWater);
            }
            // Input with both axes in [0, 1) counts as no input; (0.5, 0.5) goes idle, while
            // (-0.5, 0) does not. SetState still refuses while jumping, attacking or dead.
            if (movingVec.y < 1 && movingVec.x < 1 && movingVec.y >= 0 && movingVec.x >= 0)
            {
                SetState(Constants.PlayerState.kPlayerIdle);
            }
        }
        // Keeps a swimming player from sinking below minYPos.
        if (myTransform.position.y < minYPos && isOnWater)
        {
            myTransform.position = new Vector3(myTransform.position.x, minYPos, myTransform.position.z);
        }
    }

    void FixedUpdate ()
    {
        DoPhysics ();
    }

    void OnCollisionEnter (Collision other)
    {
        if (other.gameObject.CompareTag ("Terrain") || other.gameObject.CompareTag("Water"))
        {
            // Landing ends a downward jump straight away, without SetState's guard.
            if (state == Constants.PlayerState.kPlayerJumpingDown)
            {
                state = Constants.PlayerState.kPlayerIdle;
            }
            // Touching ground after high flight has ended (isInAir still set) ends the flight,
            // forces idle and stops the upward lift in DoPhysics.
            if (isInAir && !isHighFlying && canHighFly)
            {
                isInAir = false;
                modelAnimator.SetTrigger("Idle");
                BecomeIdle(true);
            }
            if (other.gameObject.CompareTag("Water"))
            {
                // Water lowers the model to swim height, stores the Water component for drinking
                // and shows the drink button.
                isOnWater = true;
                SetGroundedPos();
                if (other.gameObject.GetComponent<Water>())
                {
                    water = other.gameObject.GetComponent<Water>();
                }
                GameController.SharedController().uiController.ShowDrinkButton(true);
            }
            isGrounded = true;
        }
        else if (other.gameObject.CompareTag ("Log"))
        {
        }
        else if (other.gameObject.CompareTag ("SpecialEffect"))
        {
            if (state != Constants.PlayerState.kPlayerDead && !isInvincible)
			{
				// Game-level damage is applied only when Constants.canAttack is set, but the hit
				// reaction runs either way, and TakeDamage plays it only from idle.
				if(Constants.canAttack)
				{
					GameController.SharedController().ApplyPlayerDamage(10);
				}
				TakeDamage ();
			}
        }
        else if (other.gameObject.CompareTag("Roof"))
        {
            // A roof touched during high flight stores the current height as a ceiling that Update
            // lerps toward.
            if (isInAir && isHighFlying && canHighFly)
            {
                highFlyingRoofPosY = myTransform.localPosition.y;
                isStoppedByRoof = true;
            }
        }
        else if (other.gameObject.CompareTag("Nymph"))
        {
            other.gameObject.GetComponent<Nymph>().PickUp();
        }
    }

    void OnCollisionExit (Collision other)
    {
        // Leaving water also clears isGrounded, so Jump stays blocked until new ground contact.
        if (other.gameObject.CompareTag("Water"))
        {
            GameController.SharedController().uiController.ShowDrinkButton(false);
            isOnWater = false;
            water = null;
            SetGroundedPos();
            isGrounded = false;
        }
        else if (other.gameObject.CompareTag("Terrain"))
        {
            isGrounded = false;
        }
        else if (other.gameObject.CompareTag("Roof"))
        {
            // Clearing the roof releases the ceiling, and Update goes back to highFlyingYPos.
            if (isInAir && canHighFly)
            {
                isStoppedByRoof = false;
                highFlyingRoofPosY = -1;
            }
        }
    }

    void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag("CaveEnter"))
        {
            GameController.SharedController().enemyGenerator.IsInCave = true;
        }
        else if (other.CompareTag("CaveExit"))
        {
            GameController.SharedController().enemyGenerator.IsInCave = false;
        }
        else if (other.CompareTag("WiseCat"))
        {
            other.gameObject.GetComponent<WiseObject>().PresentTip();
        }
        else if (other.CompareTag("Book"))
        {
            other.gameObject.GetComponent<Book>().PickUp();
        }
        else if (other.CompareTag("OtherMagicItem"))
        {
            other.gameObject.GetComponent<OtherMagicItem>().PickUp();
        }
        else if (other.CompareTag("EatEnemy"))
        {
            // Only enemies with an EnemyEatTransform are offered for eating; PrepareEatEnemy
            // ignores them while another is held.
            if (other.gameObject.GetComponent<EnemyEatTransform>())
            {
                PrepareEatEnemy(other.GetComponent<Enemy>());
            }
        }
        else if (other.CompareTag("EnemyArea"))
        {
            if (canLimitEnemyArea && !isCub)
            {
                GameController.SharedController().enemyGenerator.CanPlaceEnemies = true;
            }
        }
		else if (other.CompareTag ("Chest"))
		{
			other.GetComponent<Chest>().PickUp();
		}
		else if (other.CompareTag ("Gem"))
		{
			other.GetComponent<Gem>().PickUp();
		}
        else if (other.CompareTag("Bonfire"))
        {
            other.GetComponent<Bonfire>().TouchBoneFire();
        }

    }

    void OnTriggerExit (Collider other)
    {
        if (other.CompareTag("EatEnemy"))
        {
            if (other.gameObject.GetComponent<EnemyEatTransform>())
            {
                // Leaving an edible enemy's trigger cancels the offer unless food is being
                // carried, so a carried enemy stays in eatingEnemy for DroppedFood.
                if (!isPickingUpFood)
                {
                    // EatComplete with this enemy and no mushroom also clears any pending
                    // mushroom.
                    EatComplete(false, other.GetComponent<Enemy>());
                }
                if (eatingEnemy != null)
                {
                    if (!isPickingUpFood)
                    {
                        if (eatingEnemy == other.GetComponent<Enemy>())
                        {
                            eatingEnemy = null;
                        }
                    }
                }
                print("exit eat enemy");
                // Both buttons are hidden even while carrying.
                GameController.SharedController().uiController.ShowEatButton(false);
                GameController.SharedController().uiController.ShowPickUpButton(false);
            }
        }
        else if (other.CompareTag("EnemyArea"))
        {
            if (canLimitEnemyArea && !isCub)
            {
                GameController.SharedController().enemyGenerator.CanPlaceEnemies = false;
            }
        }
    }

    /// <summary>
    /// Offered again on every physics step, so a second enemy in range takes over as soon as the
    /// first is released.
    /// </summary>
    void OnTriggerStay (Collider other)
    {
        if (other.CompareTag("EatEnemy"))
        {
            if (other.gameObject.GetComponent<EnemyEatTransform>())
            {
                PrepareEatEnemy(other.GetComponent<Enemy>());
            }
        }
    }

    /// <summary>
    /// First-come claim: returns true and shows eat and pick-up (hiding drop) only when nothing is
    /// held, otherwise returns false and changes nothing.
    /// </summary>
    public bool PrepareEatEnemy(Enemy enemy)
    {
        if (eatingEnemy == null)
        {
            eatingEnemy = enemy;
            GameController.SharedController().uiController.ShowEatButton(true);
            GameController.SharedController().uiController.ShowPickUpButton(true);
            GameController.SharedController().uiController.ShowDropDownButton(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mushrooms offer eating only, with no pick-up button; a second mushroom is ignored while one
    /// is pending.
    /// </summary>
    public void PrepareToEat(Mushroom mushroom)
    {
        if (eatingMushroom == null)
        {
            eatingMushroom = mushroom;
            GameController.SharedController().uiController.ShowEatButton(true);
            GameController.SharedController().uiController.ShowPickUpButton(false);
            GameController.SharedController().uiController.ShowDropDownButton(false);
        }
    }

    /// <summary>
    /// Each call adds new AudioSource components to the GameObject, so this is meant for Start
    /// only.
    /// </summary>
    private void SetupAudioSources()
    {
        float sfxVolume = Controller.GetSFXValue();

        // Attacking audio source
        attackSource = GetAudioSource(attackingClip[0], sfxVolume);

        // Eating audio source
        eatingSource = GetAudioSource(eatingClip, sfxVolume, true);
        foodPickDropSource = GetAudioSource(foodDropClip, sfxVolume);

        // Running audio source
        if (sfxVolume == 0)
        {
            // The running loop uses runningVolume instead of the SFX level, and zero only when SFX
            // is muted.
            runningSource = GetAudioSource(runningClip, 0, true);
        }
        else
        {
            runningSource = GetAudioSource(runningClip, runningVolume, true);
        }

        jumpSource = GetAudioSource(jumpClip, sfxVolume);
    }

    void PlayStartingSource ()
    {
        // Clip index comes from Controller for the array length, and volume is re-read from SFX on
        // each play.
        startingSource.clip = startingClip[Controller.GetStartClipIndex(startingClip.Length)];
        startingSource.volume = Controller.GetSFXValue();
        startingSource.Play ();
    }

    void PlayRandomSound ()
    {
        startingSource.clip = randomSoundClip[Controller.GetStartClipIndex(randomSoundClip.Length)];
        startingSource.volume = Controller.GetSFXValue();
        startingSource.Play ();
    }

    /// <summary>
    /// Coroutine started from outside; startingSource exists only after it runs, so
    /// PlayStartingSource and PlayRandomSound depend on it.
    /// </summary>
    public IEnumerator SetupStartingSound()
    {
        yield return new WaitForSeconds(0.5f);
        startingSource = GetAudioSource(startingClip[0], Controller.GetSFXValue());
        PlayStartingSource();
        // First random call at 30 s, then every 30 s until Die cancels it.
        InvokeRepeating("PlayRandomSound", 30f, 30f);
    }

    /// <summary>
    /// Adds a fresh AudioSource per call with linear distance rolloff; Die destroys its death
    /// source once the clip ends.
    /// </summary>
    AudioSource GetAudioSource (AudioClip clip, float volume, bool loop = false)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.playOnAwake = false;
        source.loop = loop;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.volume = volume;
        return source;
    }

    void SetGroundedPos (bool isForcedGround = false)
    {
		// isForcedGround lets any character drop to grounded height even without the fly or swim
		// flags.
		if (canFly || canChangeModelPosForSwim || canSwim || isForcedGround || (isCub && changeSwimPosForCub))
        {
            // Forcing ground overrides swimming, so drinking on water lowers the model to its
            // ground pose.
            if (isOnWater && !isForcedGround && canSwim)
            {
                targetModelYPos = swimmingYPos;
            }
            else
            {
                targetModelYPos = groundedModelYPos;
            }
        }
    }

    /// <summary>
    /// Only flying characters lift the model; others keep the current target.
    /// </summary>
    void SetFlyingPos ()
    {
        if (canFly)
        {
            targetModelYPos = flyingModelYPos;
        }
    }

    void SetAttackingPos ()
    {
        if (canFly)
        {
            targetModelYPos = attackModelYPos;
        }
    }

    /// <summary>
    /// Being in air only retriggers the air animation and leaves the state alone; both other
    /// branches ask for walking.
    /// </summary>
    private void Walk()
    {
        DecreaseDrag();
        if (isInAir)
        {
            modelAnimator.SetTrigger("InAir");
        }
        else if (!isOnWater || (isOnWater && !canSwim))
        {
            SetState(Constants.PlayerState.kPlayerWalking);
        }
        else
        {
            SetState(Constants.PlayerState.kPlayerWalking);
        }
        // PlayRunningSound picks the swim or run loop from water contact.
        if (isOnWater)
        {
            PlayRunningSound(true);
        }
        else
        {
            PlayRunningSound(false);
        }

        // Walking lifts the model only when canFlyOnWalk is set.
        if (canFlyOnWalk)
        {
            SetFlyingPos();
        }
        else
        {
            SetGroundedPos();
        }
    }

    private void Run(bool isForced = false)
    {
        DecreaseDrag();
        // Swimmers on water are held to walking; isForced only applies to the running request.
        if (!isOnWater || (isOnWater && !canSwim))
        {
            SetState(Constants.PlayerState.kPlayerRunning, isForced);
        }
        else
        {
            SetState(Constants.PlayerState.kPlayerWalking);
        }
        if (isOnWater)
        {
            PlayRunningSound(true);
        }
        else
        {
            PlayRunningSound(false);
        }
        // Skipped when SetState refused running; forward input lifts a flier and zero or backward
        // input grounds it.
        if (state == Constants.PlayerState.kPlayerRunning)
        {
            if (movingVec.y > 0)
            {
                SetFlyingPos();
            }
            else
            {
                SetGroundedPos();
            }
        }
    }

    /// <summary>
    /// A change needs a different state while not jumping, attacking or dead, or a forcing call
    /// while not dead. Dead is final. For example, SetState(idle) during an attack is ignored, but
    /// the forced call from GoToIdle gets through.
    /// </summary>
    private void SetState (Constants.PlayerState newState, bool isForcing = false)
    {
        if ((state != newState && state != Constants.PlayerState.kPlayerJumpingUp
            && state != Constants.PlayerState.kPlayerJumpingDown && state != Constants.PlayerState.kPlayerJumping
            && state != Constants.PlayerState.kPlayerAttacking
             && state != Constants.PlayerState.kPlayerDead) || (isForcing && state != Constants.PlayerState.kPlayerDead)
        )
        {
            state = newState;
            // Every accepted change ends a howl, and moving to idle also silences the running
            // loop.
            if (newState == Constants.PlayerState.kPlayerIdle)
            {
                StopRunningSound();
            }
            StopHowl();
        }
    }

    private void DoPhysics ()
    {
        // Horizontal velocity is replaced with facing times movingVec.y, and vertical velocity is
        // kept so gravity and jumps still act; howling freezes this.
        if ((state == Constants.PlayerState.kPlayerWalking || state == Constants.PlayerState.kPlayerRunning) && !isHowling)
        {
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            Vector3 forwardAdd = forward * movingVec.y;
            forwardAdd.y = myRigidBody.velocity.y;
            myRigidBody.velocity = forwardAdd;
        }
        else if (state == Constants.PlayerState.kPlayerJumpingUp)
        {
            // Scaled by the fixed time step: at 0.02 s this is 600 per step upward, and 1000
            // downward below.
            myRigidBody.AddForce(Vector3.up * Time.deltaTime * 30000);
        }
        if (state == Constants.PlayerState.kPlayerJumpingDown)
        {
            myRigidBody.AddForce(-Vector3.up * Time.deltaTime * 50000);
        }
        // After EndHighFly, a steady 300 upward force softens the fall until landing clears
        // isInAir.
        if (!isHighFlying && isInAir && canHighFly)
        {
            myRigidBody.AddForce(Vector3.up * 300);
        }
    }

    /// <summary>
    /// Runs after the given delay; a high flier resumes running instead of idling, and a dead
    /// player is left alone.
    /// </summary>
    private IEnumerator GoToIdle (float delay, bool isForcing = false)
    {
        yield return new WaitForSeconds(delay);
        if (state != Constants.PlayerState.kPlayerDead)
        {
            if (isHighFlying)
            {
                Run(true);
            }
            else
            {
                BecomeIdle(isForcing);
            }
        }
    }

    /// <summary>
    /// Started by name in TakeDamage so it can be cancelled by name on the next hit.
    /// </summary>
    private IEnumerator GoToIdleForced(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (state != Constants.PlayerState.kPlayerDead)
        {
            BecomeIdle(true);
        }
    }

    private void IncreaseDrag ()
    {
    }

    private void DecreaseDrag ()
    {
    }

    private void RotateOnSlope()
    {
        RaycastHit slopeHit;
        Ray slopeRay = new Ray(myCollider.bounds.center, Vector3.down);
        // The ray runs from the collider centre for the collider's full height, so only nearby
        // ground counts.
        if (Physics.Raycast(slopeRay, out slopeHit, (myCollider.bounds.extents.y * 2), terrainLayer))
        {
            if (slopeHit.transform.tag.Equals("Terrain"))
            {
                // On terrain the body tilts so its up matches the ground normal, easing at 2 per
                // second; any other hit or no hit levels pitch and roll.
                Quaternion rot = Quaternion.FromToRotation(transform.up, slopeHit.normal) * myTransform.rotation;
                rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, rot.eulerAngles.z);
                myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * 2f);
            }
            else
            {
                myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
            }
        }
        else
        {
            myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
        }
    }

    private void Look ()
    {
        // Turns toward the claimed enemy only while idle, hit or attacking, and only within 20
        // units, changing yaw alone at 5 per second.
        if (state == Constants.PlayerState.kPlayerIdle || state == Constants.PlayerState.kPlayerTakingDamage || state == Constants.PlayerState.kPlayerAttacking)
        {
            if (rotationTargetEnemy != null)
            {
                float distance = Vector3.Distance(rotationTargetEnemy.transform.position, myTransform.position);
                if (distance < 20f)
                {
                    Quaternion rot = Quaternion.LookRotation(rotationTargetEnemy.transform.position - myTransform.position);
                    rot.eulerAngles = new Vector3(myTransform.eulerAngles.x, rot.eulerAngles.y, myTransform.eulerAngles.z);
                    myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, Time.deltaTime * 5f);
                }
            }
        }
    }

    private void PlayRunningSound (bool isSwimming)
    {
        // The single loop source is stopped before its clip is swapped, and volume is re-read from
        // SFX; after a swap or when stopped it starts again.
        if (isSwimming && runningSource.clip == runningClip)
        {
            runningSource.Stop();
            if (Controller.GetSFXValue() == 0)
            {
                runningSource.volume = 0;
            }
            else
            {
                runningSource.volume = runningVolume;
            }
            runningSource.clip = swimmingClip;
        }
        else if (!isSwimming && runningSource.clip == swimmingClip)
        {
            runningSource.Stop();
            if (Controller.GetSFXValue() == 0)
            {
                runningSource.volume = 0;
            }
            else
            {
                runningSource.volume = runningVolume;
            }

            runningSource.clip = runningClip;
        }
        if (!runningSource.isPlaying)
        {
            runningSource.Play();
        }
    }

    public void StopRunningSound ()
    {
        if (runningSource.isPlaying)
        {
            runningSource.Stop();
        }
    }

    private void SendBackFamilyMembers()
    {
        for (int i = 0; i < familyMembers.Count; i++)
        {
            // Members destroyed in the meantime fail Unity's null check and are skipped.
            if (familyMembers[i])
            {
                familyMembers[i].BecomeIdle(false, false);
            }
        }
    }

	private void ReleaseBall ()
	{
		// Unsubscribes itself first, so each ThrowFireball releases exactly one ball on the next
		// throw event.
		model.GetComponent<PlayerModel>().onThrow -= ReleaseBall;
		MagicBall ball = Instantiate (fireballPrefab);
		// Spawned at the hand's origin and handed the current damage, with 1000 passed to Throw.
		ball.transform.parent = throwHandTransform;
		ball.transform.localPosition = Vector3.zero;
		ball.Throw (myTransform, damageValue, 1000);
		// Forced so the attacking state is left.
		StartCoroutine (GoToIdle (0.001f, true));
	}

    private void ReleaseIceBall()
    {
        model.GetComponent<PlayerModel>().onThrow -= ReleaseIceBall;
        MagicBall ball = Instantiate(iceballPrefab);
        ball.transform.parent = throwHandTransform;
        ball.transform.localPosition = Vector3.zero;
        ball.Throw(myTransform, damageValue, 1000);
        StartCoroutine(GoToIdle(0.001f, true));
    }

    /// <summary>
    /// Returns true only when the slot was empty and this enemy took it; the same or another enemy
    /// calling again gets false.
    /// </summary>
    public bool MakeLookAt (Enemy enemy)
    {
        if (rotationTargetEnemy == null)
        {
            rotationTargetEnemy = enemy;
            return true;
        }
        else if (rotationTargetEnemy != enemy)
        {
            return false;
        }
		return false;
    }

    /// <summary>
    /// Only the enemy that holds the slot can release it.
    /// </summary>
    public void StopLookAt (Enemy enemy)
    {
        if (rotationTargetEnemy != null)
        {
            if (rotationTargetEnemy == enemy)
            {
                rotationTargetEnemy = null;
            }
        }
    }

    public Constants.PlayerState State
    {
        get
        {
            return state;
        }
    }

    public void EatComplete(bool isComplete = false, Enemy enemy = null, Mushroom mushroom = null)
    {
        GameController.SharedController().uiController.ShowEatButton(false);
        GameController.SharedController().uiController.ShowPickUpButton(false);
        // A completed meal consumes the held enemy if there is one, otherwise the pending
        // mushroom, then refills hunger.
        if (isComplete)
        {
            if (eatingEnemy != null)
            {
                eatingEnemy.Remove(true);
                eatingEnemy.CheckForEatQuestCompletion();
            }
            else if (eatingMushroom != null)
            {
                eatingMushroom.Eat();
            }
            GameController.SharedController().uiController.RefillHunger();
            GameController.SharedController().soundManager.PlayFoodEatenSound();
        }
        // A null argument clears the slot outright and a matching one clears it; a different enemy
        // leaves it. For example, EatComplete(false, B) while holding A keeps A but clears any
        // mushroom.
        if ((eatingEnemy == enemy && enemy != null) || enemy == null)
        {
            eatingEnemy = null;

        }
        if ((eatingMushroom == mushroom && mushroom != null) || mushroom == null)
        {
            eatingMushroom = null;
        }
    }

    public void Move(Vector2 movingVal)
    {
        // Ignored until the camera finishes its opening rotation, and while attacking, jumping or dead.
        if (isCameraRotationComplete && state != Constants.PlayerState.kPlayerAttacking && state != Constants.PlayerState.kPlayerJumping
            && state != Constants.PlayerState.kPlayerDead)
        {
            movingVec = movingVal;
            float multiply = 1;
            // Doubling needs stamina on every call; once DepleteStaminaBar returns false, speed
            // falls back to normal.
            if (isDoubleRun)
            {
                if (GameController.SharedController().uiController.DepleteStaminaBar())
                {
                    multiply = 2;
                }
            }
            movingVec.y *= multiply;
            // State is written directly, bypassing SetState, so walking or running is recomputed
            // on every input.
            state = Constants.PlayerState.kPlayerIdle;
            if (isDrinking)
            {
                EndDrink();
            }
            else if (isEating)
            {
                EndEat();
                GameController.SharedController().uiController.EnemyEatReleased();
            }
            // 0 < y < 4 walks; anything else, zero and negative y included, takes the run path.
            // For example, input y = 3 walks, but doubled to 6 it runs.
            if (movingVec.y < 4 && movingVec.y > 0)
            {
                state = Constants.PlayerState.kPlayerWalking;
            }
            else
            {
                state = Constants.PlayerState.kPlayerRunning;
            }
                
            // Input during a howl is stored but the character stays idle.
            if (isHowling)
            {
                state = Constants.PlayerState.kPlayerIdle;
                return;
            }
            if (state == Constants.PlayerState.kPlayerWalking)
            {
                Walk();
            }
            else if (state == Constants.PlayerState.kPlayerRunning)
            {
                Run();
            }
            else if (state != Constants.PlayerState.kPlayerDead)
            {
                BecomeIdle();
            }
        }
    }

    /// <summary>
    /// isForcing lets this break out of jumping or attacking; dead still stays dead.
    /// </summary>
    public void BecomeIdle (bool isForcing = false)
    {
        if (isInAir)
        {
            modelAnimator.SetTrigger("InAir");
        }
        SetState(Constants.PlayerState.kPlayerIdle, isForcing);
        StopRunningSound();
        IncreaseDrag();
        SetGroundedPos();
    }

    void StartAttack()
    {
        
    }

    public void Jump ()
    {
        // Requires ground contact; the impulse, sound and handler below run even if SetState did
        // not accept jumping.
        if (state != Constants.PlayerState.kPlayerDead && state != Constants.PlayerState.kPlayerJumping && isGrounded)
        {
            SetState(Constants.PlayerState.kPlayerJumping);
            modelAnimator.SetFloat("SpeedY", 0);
            modelAnimator.SetFloat("SpeedX", 0);
            modelAnimator.SetTrigger("Jump");
            // Impulse of 150 upward; horizontal input is dropped so DoPhysics does not keep
            // driving the body.
            myRigidBody.AddForce(Vector3.up * 150, ForceMode.Impulse);
            movingVec = Vector2.zero;
            jumpSource.Play ();
            // Removed again in JumpComplete, which forces idle when the jump animation finishes.
            model.GetComponent<PlayerModel>().onJumpComplete += JumpComplete;
        }
    }

    private void JumpComplete ()
    {
        model.GetComponent<PlayerModel>().onJumpComplete -= JumpComplete;
        StartCoroutine (GoToIdle (0.001f, true));
    }

    public void Attack ()
    {
        if (state != Constants.PlayerState.kPlayerDead)
        {
            SetState(Constants.PlayerState.kPlayerAttacking);
			modelAnimator.SetFloat("SpeedY", 0);
			modelAnimator.SetFloat("SpeedX", 0);
            if (isSecondAttack)
            {
                modelAnimator.SetTrigger("Attack2");
            }
            else
            {
                modelAnimator.SetTrigger("Attack");
            }
            // The next attack uses the other trigger.
            isSecondAttack = !isSecondAttack;
            Controller.SetPlayerAttackType();
            StopRunningSound();
            IncreaseDrag();
            SetAttackingPos();
            // Halves the current velocity, so an attack slows the character instead of stopping it
            // dead.
            myRigidBody.velocity = myRigidBody.velocity / 2.0f;
			// Damage lands at once on every living Enemy within attackRadius of the collider
			// centre, not on an animation event.
			Collider[] colliders = Physics.OverlapSphere (GetComponent<Collider>().bounds.center, attackRadius, enemyLayer.value);
			for (int i = 0; i < colliders.Length; i++)
			{
				if (colliders[i].gameObject.GetComponent<Enemy>())
				{
					Enemy enemy = colliders[i].gameObject.GetComponent<Enemy>();
					if (enemy.State != Constants.EnemyState.kEnemyDead)
					{
						enemy.ApplyDamage(damageValue);
					}
				}
			}
			attackSource.clip = attackingClip[Controller.GetAttackClipIndex()];
			attackSource.Play ();
            movingVec = Vector2.zero;
            // AttackComplete unsubscribes itself and forces the return to idle when the animation
            // reports completion.
            model.GetComponent<PlayerModel>().onCompleteAttackComplete += AttackComplete;
        }
    }

    private void AttackComplete ()
    {
        model.GetComponent<PlayerModel>().onCompleteAttackComplete -= AttackComplete;
        StartCoroutine(GoToIdle(0.001f, true));
    }

    public void Die()
    {
        if (state != Constants.PlayerState.kPlayerDead)
        {
            modelAnimator.SetTrigger("Dead");
            modelAnimator.SetFloat("SpeedY", 0);
            modelAnimator.SetFloat("SpeedX", 0);
            // Forced so death overrides any state; after this, SetState accepts no other state.
            SetState(Constants.PlayerState.kPlayerDead, true);
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            movingVec = Vector2.zero;
            StopRunningSound();
            IncreaseDrag();
            SetGroundedPos();
            if (canChangeModelPosOnDeath)
            {
                model.transform.localPosition = new Vector3(model.transform.localPosition.x, deathModelYPos, model.transform.localPosition.z);
            }
            AudioSource deathSource = GetAudioSource(deathClip, Controller.GetSFXValue());
            deathSource.Play();
            // The temporary death source removes itself after one play of its clip.
            Destroy(deathSource, deathSource.clip.length);
            isDrinking = false;
            // Any earlier pending return is cancelled, so family members are sent back exactly
            // once, one second later.
            CancelInvoke("SendBackFamilyMembers");
            CancelInvoke("PlayRandomSound");
            Invoke("SendBackFamilyMembers", 1f);
            // Read on the next Start by SetStartingPosition to choose the respawn point.
            Controller.SetDeathPosition(myTransform.position);
        }
    }

    private void EnableRagdoll ()
    {
        if (ragdollSwitcher)
        {
            // The ragdoll takes over physics, so the body's Rigidbody, capsule and model box
            // collider are removed or disabled.
            Destroy(myRigidBody);
            myCollider.enabled = false;
            Destroy(model.GetComponent<BoxCollider>());
            ragdollSwitcher.EnableRagdoll(true);
        }
    }

    public float GetXJoystickValue()
    {
        return movingVec.x;
    }

    public bool CanTakeDamage()
    {
        if (state == Constants.PlayerState.kPlayerDead)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only disables the call button when no provoked enemy is within sphereRadius; it never
    /// enables it.
    /// </summary>
    public void CheckForNearbyEnemies ()
    {
        Enemy[] provokedEnemies = GameController.SharedController().enemyGenerator.GetProvokedEnemies();
        bool isProvoked = false;
        foreach (Enemy enemy in provokedEnemies)
        {
            float distance = Vector3.Distance(myTransform.position, enemy.transform.position);
            if (distance < sphereRadius)
            {
                isProvoked = true;
                break;
            }
        }
        if (!isProvoked)
        {
            GameController.SharedController().uiController.DisableCallButton();
        }
    }

    public void CheckForEnablingCallButton ()
    {
        if (familyMembers.Count > 0)
        {
            GameController.SharedController().uiController.EnableCallButton();
        }
    }

    public void TakeDamage ()
    {
        // Hit reactions play only from idle and not while invincible.
        if (state == Constants.PlayerState.kPlayerIdle && !isInvincible)
        {
            SetState(Constants.PlayerState.kPlayerTakingDamage, true);
            StopRunningSound();
            IncreaseDrag();
            SetGroundedPos();
            // Cancels an earlier recovery, so back-to-back hits restart the timer instead of
            // ending early.
            StopCoroutine("GoToIdleForced");
            modelAnimator.SetTrigger("GotHit");
            // Recovery waits the current animator state's length plus 0.05 s.
            float currentClipLength = modelAnimator.GetCurrentAnimatorStateInfo(0).length;
            StartCoroutine("GoToIdleForced", currentClipLength + 0.05f);
        }
    }

    public void CameraRotationComplete ()
    {
        isCameraRotationComplete = true;
    }

	public void ThrowFireball ()
	{
		if (state != Constants.PlayerState.kPlayerDead)
		{
			modelAnimator.SetFloat("SpeedY", 0);
			modelAnimator.SetFloat("SpeedX", 0);
			modelAnimator.SetTrigger("Attack");
            Controller.SetPlayerAttackType();
			SetState(Constants.PlayerState.kPlayerAttacking);
			StopRunningSound();
			IncreaseDrag();
			SetAttackingPos();
			myRigidBody.velocity = myRigidBody.velocity / 2.0f;
			movingVec = Vector2.zero;
			// ReleaseBall runs on the model's throw event; until then the state stays attacking.
			model.GetComponent<PlayerModel>().onThrow += ReleaseBall;
		}
	}

    public void ApplyInvincibility ()
    {
        isInvincible = true;
        // Length in whole seconds: 4 plus half the stamina points, truncated; stamina 5 gives 6.5,
        // then 6 s.
        int time = (int)(4f + Controller.GetStaminaPoints() * 0.5f);
        Invoke("TurnOffInvincibility", time);
        // Renderer 0's material is saved before the swap so TurnOffInvincibility can restore it.
        normalMat = myRenderer[0].material;
        myRenderer[0].material = invincibilityMat;
        GameController.SharedController().soundManager.PlayInvincibilitySound();
    }

    public void ThrowIceBall()
    {
        if (state != Constants.PlayerState.kPlayerDead)
        {
            modelAnimator.SetFloat("SpeedY", 0);
            modelAnimator.SetFloat("SpeedX", 0);
            modelAnimator.SetTrigger("Attack");
            Controller.SetPlayerAttackType();
            SetState(Constants.PlayerState.kPlayerAttacking);
            StopRunningSound();
            IncreaseDrag();
            SetAttackingPos();
            myRigidBody.velocity = myRigidBody.velocity / 2.0f;
            bool isAttackingClipOn = false;
            if (isAttackingClipOn)
            {
                attackSource.clip = attackingClip[Controller.GetAttackClipIndex()];
                attackSource.Play();
            }
            movingVec = Vector2.zero;
            // Released by ReleaseIceBall, which also forces the return to idle.
            model.GetComponent<PlayerModel>().onThrow += ReleaseIceBall;
        }
    }

    public void ApplyThunderbolt()
    {
        if (state != Constants.PlayerState.kPlayerDead)
        {
            SetState(Constants.PlayerState.kPlayerAttacking);
			modelAnimator.SetFloat("SpeedY", 0);
			modelAnimator.SetFloat("SpeedX", 0);
            modelAnimator.SetTrigger("Attack");
            StopRunningSound();
            IncreaseDrag();
            SetAttackingPos();
            myRigidBody.velocity = myRigidBody.velocity / 2.0f;
            bool isAttackingClipOn = false;
            if (isAttackingClipOn)
            {
                attackSource.clip = attackingClip[Controller.GetAttackClipIndex()];
                attackSource.Play();
            }
            movingVec = Vector2.zero;
            // Damage waits for the throw event, unlike Attack's immediate hit.
            model.GetComponent<PlayerModel>().onThrow += ApplyThunderEffect;
        }
    }

    private void ApplyThunderEffect()
    {
        model.GetComponent<PlayerModel>().onThrow -= ApplyThunderEffect;
        GameController.SharedController().effectsHandler.ShowThunderEffect();

        // Damage scales with stamina: 40 attack at 6 stamina gives 40 × 6 × 0.25 = 60; zero
        // stamina gives 0.
        int dmg = (int)(damageValue * Controller.GetStaminaPoints() * 0.25f);

		// Reaches three times the melee radius and hits every living Enemy found.
		Collider[] colliders = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, attackRadius * 3f, enemyLayer.value);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject.GetComponent<Enemy>())
            {
                Enemy enemy = colliders[i].gameObject.GetComponent<Enemy>();
                if (enemy.State != Constants.EnemyState.kEnemyDead)
                {
                    enemy.ApplyDamage(dmg);
                }
            }
        }
        StartCoroutine(GoToIdle (0.001f, true));
    }

    private void TurnOffInvincibility ()
    {
        isInvincible = false;
        myRenderer[0].material = normalMat;
    }

    public Constants.HelpState CallFamilyMembers()
    {
        if (state == Constants.PlayerState.kPlayerDead)
        {
            return Constants.HelpState.kHelpNoEnemy;
        }
        Constants.HelpState helpState = Constants.HelpState.kHelpNoEnemy;
        Enemy enemy = null;
        float closestDistance = -1;
        // Finds the nearest living, visible enemy in sphereRadius; -1 marks that none has been
        // found yet.
        Collider[] colliders = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, sphereRadius, enemyLayer.value);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject.GetComponent<Enemy>())
            {
                Enemy tempEnemy = colliders[i].gameObject.GetComponent<Enemy>();
                float distance = Vector3.Distance(myTransform.position, tempEnemy.transform.position);
                if (tempEnemy.State != Constants.EnemyState.kEnemyDead && tempEnemy.IsVisible)
                {
                    if (closestDistance == -1 || distance < closestDistance)
                    {
                        closestDistance = distance;
                        enemy = tempEnemy;
                    }
                }
            }
        }
        if (enemy != null)
        {
            helpState = Constants.HelpState.kHelpOn;
            float[] xPos = new float[familyMembers.Count];
            Vector3[] helpOffsets = new Vector3[familyMembers.Count];
			// Members 0 to 3 get left, forward, right and back offsets around the target; any
			// further member keeps a zero offset.
			if (helpOffsets.Length > 0)
			{
				helpOffsets[0] = Vector3.left;
			}
			if (helpOffsets.Length > 1)
			{
				helpOffsets[1] = Vector3.forward;
			}
			if (helpOffsets.Length > 2)
			{
				helpOffsets[2] = Vector3.right;
			}
			if (helpOffsets.Length > 3)
			{
				helpOffsets[3] = Vector3.back;
			}
            float xStart = -3;
            for (int i = 0; i < xPos.Length; i++)
            {
                xPos[i] = xStart;
                xStart += 1.5f;
                if (i == xPos.Length / 2 - 1)
                {
                    xStart += 1.5f;
                }
            }
            int freeCount = 0;
            bool isHelping = false;
            // A false result from Help counts the member as not free to answer.
            for (int i = 0; i < familyMembers.Count; i++)
            {
                bool result = familyMembers[i].Help(1.0f, helpOffsets[i], enemy.transform);
                if (!result)
                {
                    freeCount++;
                }
                if (familyMembers[i].IsHelping)
                {
                    isHelping = true;
                }
            }
            // No family is reported only when every member refused and none is helping; with no
            // members at all, 0 == 0 also gives kHelpNoFamily. Finding no enemy gives
            // kHelpNoEnemy.
            if (isHelping)
            {
                helpState = Constants.HelpState.kHelpOn;
            }
            else if (freeCount == familyMembers.Count)
            {
                helpState = Constants.HelpState.kHelpNoFamily;
            }
            else
            {
                helpState = Constants.HelpState.kHelpOn;
            }
        }
        return helpState;
    }

    public void StartDoubleRun()
    {
        isDoubleRun = true;
        if (onHighSpeedStart != null)
        {
            onHighSpeedStart.Invoke();
        }
    }

    public void EndDoubleRun()
    {
        isDoubleRun = false;
        if (onHighSpeedEnd != null)
        {
            onHighSpeedEnd.Invoke();
        }
    }

    public void StartDrink(bool playEatSound = true)
    {
        if (!isDrinking)
        {
            isDrinking = true;
            // Animation and sound play only from idle, but the water is told about the drink
            // either way.
            if (state == Constants.PlayerState.kPlayerIdle)
            {
                modelAnimator.SetTrigger("Eat");
                // A cub with its own swim pose keeps it while drinking; everyone else drops to
                // ground height.
                if (!isCub || (isCub && !changeSwimPosForCub))
                {
                    SetGroundedPos(true);
                }
                if (playEatSound)
                {
                    eatingSource.Play();
                }
            }
            if (water)
            {
                water.StartDrink();
            }
        }
    }

    public void EndDrink()
    {
        if (isDrinking)
        {
            isDrinking = false;
            eatingSource.Stop();
            if (state == Constants.PlayerState.kPlayerIdle)
            {
                modelAnimator.SetTrigger("Idle");
                // Restores the swim height and animator flag that StartDrink's grounding overrode.
                if (isOnWater)
                {
                    SetGroundedPos();
                    if (canSwim)
                    {
                        modelAnimator.SetBool("IsInWater", true);
                    }
                }
            }
            if (water)
            {
                water.EndDrink();
            }
        }
    }

    public void StartEat()
    {
        if (!isEating)
        {
            // The eat animation and sound start only from idle; the flag is set regardless so
            // EndEat still runs.
            isEating = true;
            if (state == Constants.PlayerState.kPlayerIdle)
            {
                modelAnimator.SetTrigger("Eat");
                eatingSource.Play();
            }
        }
    }

    public void EndEat()
    {
        if (isEating)
        {
            isEating = false;
            if (state == Constants.PlayerState.kPlayerIdle)
            {
                modelAnimator.SetTrigger("Idle");
            }
        }
    }

    /// <summary>
    /// Only plays the eating sound; consuming the enemy happens in EatComplete.
    /// </summary>
    public void Eat(bool playSound = true)
    {
        if (state == Constants.PlayerState.kPlayerIdle && eatingEnemy != null)
        {
            if (playSound)
            {
                eatingSource.Play();
            }
        }
    }

    public void Howl (bool isCallingFamily = false)
    {
        if (state != Constants.PlayerState.kPlayerDead)
        {
            // While set, DoPhysics stops moving the body and Move keeps the state idle.
            isHowling = true;
            modelAnimator.SetTrigger("Howl");
            // Only family calls end on the model's howl-complete event; other howls last until a
            // state change, StopHowl or StopHowling.
            if (isCallingFamily)
            {
                model.GetComponent<PlayerModel>().onHowlComplete += StopHowl;
            }
        }
    }

    private void StopHowl ()
    {
        if (isHowling)
        {
            // Removing a handler that was never added has no effect, so this is fine after a plain
            // Howl.
            model.GetComponent<PlayerModel>().onHowlComplete -= StopHowl;
            isHowling = false;
            modelAnimator.SetTrigger("Idle");
        }
    }

    /// <summary>
    /// Clears the flag without touching the model's howl-complete subscription.
    /// </summary>
    public void StopHowling (bool goToIdle = false)
    {
        isHowling = false;
        if (goToIdle)
        {
            modelAnimator.SetTrigger("Idle");
        }
    }

    public void MakeFamilyMembersHowl()
    {
        foreach (FamilyMember familyMember in familyMembers)
        {
            familyMember.Howl();
        }
    }

    public void StopFamilyMembersHowl()
    {
        foreach (FamilyMember familyMember in familyMembers)
        {
            familyMember.StopHowling();
        }
    }

    public void UpdateMaterial()
    {
        int story = Controller.GetStoryNumber();
        int type = 0;
        // Texture type 4 applies only to an editable cub in story 6; all others use type 0.
        if (isCub && canEditBaby && story == 6)
        {
            type = 4;
        }
        for (int i = 0; i < myRenderer.Length; i++)
        {
            myRenderer[i].material = GameController.SharedController().characterEditor.mats[Controller.GetTextureIndex(type)];
        }
    }

    public void UpdateTatoo()
    {
        int story = Controller.GetStoryNumber();
        int type = 0;
        if (isCub && canEditBaby && story == 6)
        {
            type = 4;
        }
        int index = Controller.GetTatooIndex(type);
        Texture tatooTexture = GameController.SharedController().characterEditor.tatooTextures[index];
        for (int i = 0; i < myRenderer.Length; i++)
        {
            // Writes into the material at tatooMatIndex on every renderer, so each renderer needs
            // that slot.
            myRenderer[i].materials[tatooMatIndex].mainTexture = tatooTexture;
        }
    }

    public void UpdateDamageValue()
    {
        damageValue = Controller.GetAttack();
    }

    public void PickedUpFood()
    {
        if (state != Constants.PlayerState.kPlayerDead && eatingEnemy != null)
        {
            // Marks the food as carried so leaving its trigger keeps it held, and moves it to the
            // pick-up point.
            isPickingUpFood = true;
            eatingEnemy.GetComponent<EnemyEatTransform>().SetPickUpPosition(foodPickupLocation);
            eatingEnemy.GetComponent<Food>().Pick();
            foodPickDropSource.clip = foodPickUpClip;
            foodPickDropSource.Play();
        }
        else if (eatingEnemy == null)
        {
            GameController.SharedController().uiController.ShowEatButton(false);
            GameController.SharedController().uiController.ShowPickUpButton(false);
            GameController.SharedController().uiController.ShowDropDownButton(false);
        }
    }

    public void DroppedFood()
    {
        if (state != Constants.PlayerState.kPlayerDead && eatingEnemy != null)
        {
            isPickingUpFood = false;
            eatingEnemy.transform.position = foodDropLocation.position;
            // The dropped enemy is reparented to the parent of the player's root so it no longer
            // follows the player.
            eatingEnemy.transform.parent = myTransform.root.parent;
            eatingEnemy.GetComponent<Food>().Drop();
            RaycastHit foodDropGroundHit;
            // Probes from 5 units above straight down to terrain and sets the food 0.1 above the
            // hit; with no hit it stays at the drop point.
            if (Physics.Raycast(eatingEnemy.transform.position + new Vector3(0, 5, 0), Vector3.down, out foodDropGroundHit, Mathf.Infinity, terrainLayer.value))
            {
                eatingEnemy.transform.position = foodDropGroundHit.point + new Vector3(0f, 0.1f, 0f);
            }
            // Releases the slot so the next edible enemy can be offered.
            eatingEnemy = null;
            foodPickDropSource.clip = foodDropClip;
            foodPickDropSource.Play();
        }
        else if (eatingEnemy == null)
        {
            GameController.SharedController().uiController.ShowEatButton(false);
            GameController.SharedController().uiController.ShowPickUpButton(false);
            GameController.SharedController().uiController.ShowDropDownButton(false);
        }
    }

    public float Speed
    {
        get
        {
            // Forward input times Controller's speed, so doubled input doubles the reported speed.
            return movingVec.y * Controller.GetSpeed();
        }
    }

    public int DamageValue
    {
        get
        {
            return damageValue;
        }
    }

    public bool IsInvincible
    {
        get
        {
            return isInvincible;
        }
    }

    public bool CanBeFollowed
    {
        get
        {
            return false;
        }
    }

    public bool IsCub
    {
        get
        {
            return isCub;
        }
    }

    public void StartHighFly()
    {
        if (canHighFly)
        {
            if (!isHighFlying)
            {
                // High flight starts only while running or attacking.
                if (state == Constants.PlayerState.kPlayerRunning || state == Constants.PlayerState.kPlayerAttacking)
                {
                    // The target height is set only from the ground; re-entering flight while
                    // still airborne reuses the old target.
                    if (!isInAir)
                    {
                        highFlyingYPos = myTransform.localPosition.y + highFlyingYAddPos;
                    }
                    // Y is frozen in the Rigidbody, so only Update's lerp on localPosition changes
                    // height.
                    myRigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                    isHighFlying = true;
                    isInAir = true;
                }
            }
        }
    }

    public void EndHighFly()
    {
        if (canHighFly)
        {
            if (isHighFlying)
            {
                // Releases Y but leaves isInAir set, so DoPhysics lifts the body until it lands.
                myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
                isHighFlying = false;
            }
        }
    }

    public void MovePlayerToHomePosition ()
    {
        myTransform.position = startingPos;
        myTransform.eulerAngles = startingAngles;
        // Each family member is repositioned after the player moves, in front of the new pose.
        foreach (FamilyMember family in familyMembers)
        {
            family.PlaceInfrontOfPlayer();
        }
    }

    public void JumpAndPlay ()
    {
        if (state != Constants.PlayerState.kPlayerDead)
        {
            // Only triggers the animation; state and movement are unchanged.
            modelAnimator.SetTrigger("JumpAndPlay");
        }
    }

    public void StopJumpAndPlay ()
    {
        if (state != Constants.PlayerState.kPlayerDead)
        {
            modelAnimator.SetTrigger("Idle");
        }
    }
}
