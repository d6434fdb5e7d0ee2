/*
 * Acts as the scene hub that other scripts reach through SharedController, which returns null
 * until this Awake has run. It relays joystick input to the player, ends the run when SliderEmpty
 * is called, applies damage through the UI and shows timed notifications and tips. The joystick
 * value is kept so Update goes on moving the player each frame until StopJoystickMovement zeroes
 * it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
	public KTPlayer player;
	public UIController uiController;
	public SoundManager soundManager;
	public FamilyController familyController;
	public CharacterEditor characterEditor;
	public Camera cutSceneCamera;
	public FadeInFadeOut fadeInfadeOut;
	public EnemyGenerator enemyGenerator;
	public EffectsHandler effectsHandler;

	/// <summary>
	/// Each GameController's Awake overwrites this, so the last one to wake is the one returned.
	/// </summary>
	static GameController instance;
	Vector2 joystickValue;

	public static GameController SharedController()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		uiController.UpdateGameUI();
		uiController.UpdateGameplayLevel();
		uiController.UpdateGameplayCurrencyText(0);
		StartCoroutine(player.SetupStartingSound());
	}

	void Update()
	{
		// A held joystick keeps sending its value, as the on-screen stick does every frame.
		if (joystickValue != Vector2.zero)
		{
			player.Move(joystickValue);
		}
	}

	public void ShowAchNotification(string text, float seconds)
	{
		uiController.ShowMessageText();
		uiController.SetMessageText(text);
		// Cancelling the pending hide gives each message its full time. A 3 s message shown 2 s
		// after another is hidden 3 s later, not 1 s later.
		CancelInvoke("HideAchNotification");
		Invoke("HideAchNotification", seconds);
	}

	void HideAchNotification()
	{
		uiController.FadeOutMessageText();
	}

	public void ShowTipText(string text, float seconds)
	{
		uiController.SetHelpText(text);
		uiController.ShowHelpText();
		CancelInvoke("HideTipText");
		Invoke("HideTipText", seconds);
	}

	void HideTipText()
	{
		uiController.HideHelpText();
	}

	public void SliderLessThan20(string text)
	{
		ShowAchNotification(text, 3f);
	}

	public void SliderEmpty()
	{
		// Zeroing the stored joystick value first stops Update from moving the dead player.
		StopJoystickMovement();
		player.Die();
		uiController.ShowGameOverItems();
	}

	public void ApplyPlayerDamage(int damage)
	{
		// Damage counts only when the player is neither invincible nor refused by CanTakeDamage.
		if (!player.IsInvincible && player.CanTakeDamage())
		{
			uiController.ReduceHealth(damage);
		}
	}

	public void CollectPoints(int points)
	{
		Controller.UpdateCurrency(points);
		uiController.UpdateGameplayLevel();
		uiController.UpdateGameplayCurrencyText(points);
	}

	public void CallFamily()
	{
		player.Howl(true);
		soundManager.PlayCallSound();
		// A HelpState not listed below shows no notification, though the howl and call sound still
		// play.
		switch (player.CallFamilyMembers())
		{
			case Constants.HelpState.kHelpOn:
				ShowAchNotification("Your family is coming to help!", 3f);
				break;
			case Constants.HelpState.kHelpNoEnemy:
				ShowAchNotification("No enemy nearby.", 3f);
				break;
			case Constants.HelpState.kHelpNoFamily:
				ShowAchNotification("No family member is free to help.", 3f);
				break;
		}
	}

	public void MoveJoystick(Vector2 value)
	{
		joystickValue = value;
		player.Move(value);
	}

	public void StopJoystickMovement()
	{
		joystickValue = Vector2.zero;
		player.Move(Vector2.zero);
	}

	public void RestartGame()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
}
