/*
 * Drives the game's HUD and menu screens, turning button presses into calls on Controller and the
 * shared GameController and keeping the shown values in step with what Controller stores. Awake
 * initialises Controller before any slider reads from it, then subscribes to the threshold events
 * of the health, water and hunger sliders, which OnDestroy unsubscribes. Each frame, Update drains
 * water and hunger, regenerates stamina and advances the eat bar while the eat button is held.
 * UpdateMenuUI rebuilds the menu panels in one pass, while UpdateGameUI refreshes only the in-game
 * magic buttons and family labels. Purchases go through CanPurchase, which deducts the currency
 * when the balance covers it, and then redraw the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

/// <summary>
/// Pairs an avatar slot with the icon and name it shows; array position i stands for member number
/// i+1 in Controller's checks.
/// </summary>
public struct SimpleAvatarData
{	
	public FriendAvatar avatar;
	public Sprite  icon;
	public string name;
}

/// <summary>
/// Like SimpleAvatarData, but Controller matches the avatar by its BossType rather than by its
/// array position.
/// </summary>
public struct BossAvatarData
{
 	public BossAvatar avatar;
	public BossType type;
	public Sprite icon;
	public string name;
}

public class UIController : MonoBehaviour 
{
	public GameObject gameUIObj;
	public GameObject mapUIObj;
	public SimpleAvatarData[] familyData;
	public SimpleAvatarData[] enemyClanData;
	public BossAvatarData[] bossData;
	public BossAvatarData[] superBossData;
	public InputField nameField;
	public Text levelText;
	public Text[] adventurePointsText;
	public Text designAdventurePointsText;
	public Text currencyText;
	public Text helpText;
	public Text msgText;
	public Text adShowText;
	public Text[] levelTextsGameplay;
	public Text instructionsText;
	public Text attackUpgradeText;
	public Text strengthUpgradeText;
	public Text staminaUpgradeText;
	public Text invincibilityButtonText;
	public Text iceBallButtonText;
	public Text fireballButtonText;
	public Text lighteningButtonText;
	public Text currentInvincibilitiesText;
	public Text currentIceBallsText;
	public Text currentFireballsText;
	public Text currentLighteningBoltsText;
	public Text removeAdsBonusPointsText;
	public Text freeVideoBonusPointsText;
	public Text inApp1PointsText;
	public Text inApp2PointsText;
	public Text musicText;
	public Text sfxText;
	public Text booksText;
	public Text gameOverMessageText;
	public Slider musicSlider;
	public Slider sfxSlider;
	public UIProgressBar strengthSlider;
	public UIProgressBar attackSlider;
	public UIProgressBar staminaSlider;
	public UIProgressBar levelProgressSlider;
	public UIProgressBar gameMenuStaminaSlider;
	public UIProgressBar eatProgressBar;
	public Button drinkButton;
	public Button eatButton;
	public Button invincibilityButton;
	public Button iceBallButton;
	public Button fireballButton;
	public Button lighteningButton;
	public Button runButton;
	public Button meResetBossesButton;
	public Button pickUpButton;
	public Button dropButton;
	public Button questsButton;
	public Button callButton;
	public EnableDisableButton menuLighteningButton;
	public EnableDisableButton menuInvincibilityButton;
	public EnableDisableButton menuIceBallButton;
	public EnableDisableButton menuFireballButton;
	
	public KTSlider healthSlider;
	public KTSlider waterSlider;
	public KTSlider hungerSlider;
	public FamilyUI[] familyUI;
	
	public RectTransform[] sliderTransforms;
	public Popup popup;
	public Popup familyPopup;
	public QualityButton qualityButton;
	
	public AudioSource upgradeSource;
	public GameObject gameOverItems;
	public GameObject paidItems;
	public GameObject freeItems;
	public GameObject restorePurchasesButton;
	public GameObject removeAdsButton;
	
	/// <summary>
	/// Set and cleared by the drink press and release handlers; while it is true,
	/// CheckHungerCondition refills water instead of draining it.
	/// </summary>
	bool isDrinkButtonPressed;
	/// <summary>
	/// True only while the eat button is held, and only then does UpdateEatBar advance the eat bar.
	/// </summary>
	bool isEatButtonPressed;	
	
	void Awake()
	{
		// Runs first so that Controller is initialised before UpdateHealth reads the stored
		// strength from it.
		Controller.Init();
		
		instructionsText.text = string.Empty;
		helpText.text = string.Empty;
		adShowText.text = string.Empty;
		msgText.text = string.Empty;
		
		UpdateHealth();
		// Water and hunger both start from 1.0 and then take an immediate decrement of 0.25 and
		// 0.15.
		waterSlider.Init(1.0f);
		waterSlider.DecrementSliderValue(0.25f);
		hungerSlider.Init(1.0f);
		hungerSlider.DecrementSliderValue(0.15f);
		
		// All three sliders share the SliderEmpty handler, so any of them running out ends in
		// GameController.SliderEmpty.
		healthSlider.SliderEmpty += SliderEmpty;
		healthSlider.SliderLessThan20 += HealthSliderLessThan20;
		
		waterSlider.SliderEmpty += SliderEmpty;
		waterSlider.SliderLessThan30 += WaterSliderLessThan30;
		
		hungerSlider.SliderEmpty += SliderEmpty;
		hungerSlider.SliderLessThan30 += HungerSliderLessThan30;
		
		// Hiding the drink button also calls DrinkButtonReleased, which clears the drink flag at
		// start-up.
		ShowDrinkButton(false);
		ShowEatButton(false);
		ShowDropDownButton(false);
		ShowPickUpButton(false);
		DisableCallButton();
		
		menuFireballButton.Init();
		menuLighteningButton.Init();
		menuInvincibilityButton.Init();
		menuIceBallButton.Init();
	}
	
	void Start()
	{	
		// Runs in Start, after every Awake, so the menu is filled from a Controller that is
		// already initialised.
		UpdateMenuUI();
	}
	
	void OnDestroy()
	{
		// Mirrors the subscriptions made in Awake, so the sliders keep no handlers that point at
		// this destroyed component.
		healthSlider.SliderEmpty -= SliderEmpty;
		healthSlider.SliderLessThan20 -= HealthSliderLessThan20;
		
		waterSlider.SliderEmpty -= SliderEmpty;
		waterSlider.SliderLessThan30 -= WaterSliderLessThan30;
		
		hungerSlider.SliderEmpty -= SliderEmpty;
		hungerSlider.SliderLessThan30 -= HungerSliderLessThan30;
	}
	
	void Update()
	{
		CheckHungerCondition();
		IncreaseStamina();
		UpdateEatBar();
	}
	
	void UpdateHealth()
	{
		var health = Controller.GetStrength();
		healthSlider.Init(health);	
	}
	
	void SliderEmpty()
	{		
		GameController.SharedController().SliderEmpty();
	}
	
	void QueenSliderEmpty()
	{
		SliderEmpty();		
		GameController.SharedController().ShowTipText("Your King is out of energy. Game over!",5);
	}
	
	void HealthSliderLessThan20()
	{
		GameController.SharedController().SliderLessThan20("Energy Low,\nHunt Now!");
	}	
	
	void QueenHealthSliderLessThan20()
	{
		GameController.SharedController().SliderLessThan20("Your King is getting hungry!");
	}			
	
	/// <summary>
	/// The water and hunger warnings both reuse GameController.SliderLessThan20, each with its own
	/// message text.
	/// </summary>
	void WaterSliderLessThan30()
	{
		GameController.SharedController().SliderLessThan20("Your Leopard is getting thirsty!");
	}	
	
	void HungerSliderLessThan30()
	{
		GameController.SharedController().SliderLessThan20("Your Leopard is getting hungry!");
	}	
	
	void IncreaseStamina()
	{
		// Stamina regenerates at 0.05 per second, so an empty bar refills in about twenty seconds.
		if(gameMenuStaminaSlider.fillAmount < 1.0f)
		{
			gameMenuStaminaSlider.fillAmount += Time.deltaTime*0.05f;
		}
	}
	
	void UpdateEatBar()
	{
		if(eatButton.gameObject.activeSelf)
		{
			// The rate is 0.5 per second (500/1000), so holding the eat button fills the bar in
			// about two seconds.
			if(eatProgressBar.fillAmount < 1.0f && isEatButtonPressed == true)
			{
				eatProgressBar.fillAmount += Time.deltaTime*500.0f/1000.0f;
			}
			
			// Once the bar is full, completion is reported to the player and EnemyEatReleased sets
			// the bar back to 0, so completion fires once per fill.
			if(eatProgressBar.fillAmount >= 1.0f)
			{
				GameController.SharedController().player.EatComplete(true, null, null);
				EnemyEatReleased();			
			}

		}		
	}
	
	void CheckHungerCondition()
	{
		if(isDrinkButtonPressed)
		{
			// Drinking refills water at 0.05 per second; otherwise water drains at 0.0015 per
			// second. Hunger always drains at 0.003 per second, which empties a full bar in about
			// 333 seconds.
			waterSlider.IncrementSliderValue(Time.deltaTime*0.05f);
		}
		else
		{
			waterSlider.DecrementSliderValue(Time.deltaTime*0.0015f);
		}
		
		hungerSlider.DecrementSliderValue(Time.deltaTime*0.003f);
	}

	/// <summary>
	/// Deducts the price when the balance covers it, so a true result means the currency is already
	/// spent; on false nothing changes. A price equal to the balance is accepted.
	/// </summary>
	bool CanPurchase(int price)
	{
		var currentCurrency = Controller.GetCurrency();
		if(currentCurrency >= price)
		{
			Controller.UpdateCurrency(-price);
			return true;
		}
		else
		{
			return false;		
		}
	}	
	
	void PlayUpgradeSound()
	{
		if(upgradeSource)
		{
			// Reads the stored SFX value on every play, so a level saved by PersistSoundValues
			// applies to the next upgrade sound.
			upgradeSource.volume = Controller.GetSFXValue();
			upgradeSource.Play();
		}
	}
	
    public void ShowLowCurrencyPopup()
	{
		ShowPopup("Not enough Adventure\nPoints to purchase this item.",HidePopup);
	}
	
	void ShowVideoNotAvailablePopup()
	{
		ShowPopup("No Video Available\nTry Again Later.",HidePopup);
	}	
	
	void ShowVideoCompletePopup()
	{
		// Reads the reward value when the popup is shown; RewardedVideoComplete calls this before
		// UpdateRewardVideoValue, so it shows the amount just credited.
		ShowPopup("Video Complete.\nYou earned " + Controller.GetRewardVideoValue() +".",HidePopup);
	}
	
	public void ShowPopup(string text,Popup.PopupDelegate buttonCallback)
	{
		popup.Init(text,buttonCallback);
	}
	
	public void HidePopup()
	{
		popup.Hide();
	}
	
	void UpdatePlayerUI()
	{
		var userName = Controller.GetUserName();
		nameField.text = userName;
		
		var level = Controller.GetLevel();
		levelText.text = level.ToString();
		
		for(int i = 0; i < adventurePointsText.Length; i++)
		{
			// Format "n0" adds group separators and drops decimals, e.g. 12345 becomes 12,345
			// under an English culture.
			adventurePointsText[i].text = Controller.GetCurrency().ToString("n0");
		}
		designAdventurePointsText.text = "POINTS: " + Controller.GetCurrency().ToString("n0");
		
		if(meResetBossesButton)
		{
			// The reset button appears only when bosses, super bosses and enemy clans are all
			// defeated.
			var allBossesKilled = Controller.AreAllBossesDefeated() && Controller.AreAllSuperBossesDefeated() && Controller.AreAllEnemyClansDefeated();
			meResetBossesButton.gameObject.SetActive(allBossesKilled);
		}
		
		for(int i = 0; i < familyData.Length; i++)
		{
			// Family numbers start at 1, so slot i shows member i+1. A member is shown only if it
			// is both unlocked and a friend; otherwise its avatar is hidden.
			if(Controller.IsFamilyMemberUnlocked(i+1) && Controller.IsFamilyFriend(i+1))
			{
				familyData[i].avatar.SetItems(familyData[i].icon,familyData[i].name);
			}
			else
			{
				familyData[i].avatar.gameObject.SetActive(false);
			}
		}
	}
	
	public void UpdateBossesUI()
	{
		// Clans are checked by their 1-based number, like family members, while the bosses and
		// super bosses below are checked by their BossType.
		for(int i = 0; i < enemyClanData.Length; i++)
		{
			if(Controller.IsEnemyClanKilled(i+1))
			{
				enemyClanData[i].avatar.SetItems(enemyClanData[i].icon,enemyClanData[i].name);
			}
			else
			{
				enemyClanData[i].avatar.gameObject.SetActive(false);
			}
		}		
		
		for(int i = 0; i < bossData.Length; i++)
		{
			var bossD = bossData[i];
			
			var isBossKilled = Controller.IsBossKilled(bossD.type);
		
			if(isBossKilled)
			{
				bossD.avatar.SetItems(bossD.icon,bossD.name);
			}
			else
			{
				bossD.avatar.gameObject.SetActive(false);
			}
		}
		
		for(int i = 0; i < superBossData.Length; i++)
		{
			var bossD = superBossData[i];
			
			var isBossKilled = Controller.IsSuperBossKilled(bossD.type);
		
			if(isBossKilled)
			{
				bossD.avatar.SetItems(bossD.icon,bossD.name);
			}
			else
			{
				bossD.avatar.gameObject.SetActive(false);
			}
		}		
	}
	
	public void UpdateUpgradesUI()
	{
		// Upgrade points are shown on a 0 to 10 scale: 4 attack points fill 0.4 of the bar. At 10
		// or more the bar is full and the parent of the price label is hidden.
		attackSlider.fillAmount = Controller.GetAttackPoints()/10f;
		strengthSlider.fillAmount = Controller.GetStrengthPoints()/10f;
		staminaSlider.fillAmount = Controller.GetStaminaPoints()/10f;
		
		strengthUpgradeText.text = Controller.GetStrengthUpgradePrice().ToString() + " AP";
		attackUpgradeText.text = Controller.GetAttackUpgradePrice().ToString() + " AP";
		staminaUpgradeText.text = Controller.GetStaminaUpgradePrice().ToString() + " AP";
		
		// Nothing in this method turns these parents back on.
		if(attackSlider.fillAmount >= 1.0f)
		{
			attackUpgradeText.transform.parent.gameObject.SetActive(false);
		}
		
		if (strengthSlider.fillAmount >= 1.0f)
		{
			strengthUpgradeText.transform.parent.gameObject.SetActive(false);
		}

		if (staminaSlider.fillAmount >= 1.0f)
		{
			staminaUpgradeText.transform.parent.gameObject.SetActive(false);
		}
		
		// The labels match the prices charged by the purchase methods: 2000 each for
		// invincibility, ice ball and lightning, and 4000 for fireball.
		invincibilityButtonText.text = 2000.ToString() + " AP";
		fireballButtonText.text = (2000*2).ToString() + " AP";
		iceBallButtonText.text = 2000.ToString() + " AP";
		lighteningButtonText.text = 2000.ToString() + " AP";
		
		removeAdsBonusPointsText.text = 2000 + " AP" ;
		freeVideoBonusPointsText.text = Controller.GetRewardVideoValue() + " AP" ;
		inApp1PointsText.text = 30000 + " AP";
		inApp2PointsText.text = 99000 + " AP";
		
		var numberOfInvincibilities = Controller.GetInvincibilites();
		var numberOfIceBalls = Controller.GetIceBalls();
		var numberOfFireballs = Controller.GetFireballs();
		var numberOfLightenings = Controller.GetLightenings();
		
		// Each owned-count badge is shown only when its count is above zero.
		if(numberOfInvincibilities > 0)
		{
			currentInvincibilitiesText.text = numberOfInvincibilities.ToString();
			currentInvincibilitiesText.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			currentInvincibilitiesText.transform.parent.gameObject.SetActive(false);
		}
		
		if(numberOfIceBalls > 0)
		{
			currentIceBallsText.text = numberOfIceBalls.ToString();
			currentIceBallsText.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			currentIceBallsText.transform.parent.gameObject.SetActive(false);
		}
		
		if(numberOfFireballs > 0)
		{
			currentFireballsText.text = numberOfFireballs.ToString();
			currentFireballsText.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			currentFireballsText.transform.parent.gameObject.SetActive(false);
		}	
		
		if(numberOfLightenings > 0)
		{
			currentLighteningBoltsText.text = numberOfLightenings.ToString();
			currentLighteningBoltsText.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			currentLighteningBoltsText.transform.parent.gameObject.SetActive(false);
		}
			
		var lighteningCrafted = Controller.IsMagicCrafted(MagicType.kLightening);
		var invincibilityCrafted = Controller.IsMagicCrafted(MagicType.kInvincibility);
		var iceBallCrafted = Controller.IsMagicCrafted(MagicType.kIceBall);
		var fireballCrafted = Controller.IsMagicCrafted(MagicType.kFireball);
		
		// The menu buttons follow whether each magic is crafted, while UpdateGameUI shows the
		// in-game buttons by owned count.
		menuLighteningButton.Enable(lighteningCrafted);
		menuInvincibilityButton.Enable(invincibilityCrafted);
		menuIceBallButton.Enable(iceBallCrafted);
		menuFireballButton.Enable(fireballCrafted);
		
		// The player may be missing, so it is checked before its damage value is refreshed.
		if(GameController.SharedController().player)
		{			
			GameController.SharedController().player.UpdateDamageValue();
		}
		
		// Strength upgrades change the stored strength, so the health slider is re-initialised
		// from it.
		UpdateHealth();
	}		
	
	void UpdateSettingsUI()
	{
		qualityButton.SetQualityLevel();
		
		musicSlider.value = Controller.GetMusicValue();
		sfxSlider.value = Controller.GetSFXValue();
	}	
	
	void UpdateGetAPUI()
	{
		paidItems.SetActive(false);
		// Moves the free items to x = -190, keeping their y and z, while the paid items and the
		// restore and remove-ads buttons are hidden.
		freeItems.transform.localPosition = new Vector3(-190, freeItems.transform.localPosition.y, freeItems.transform.localPosition.z);
		restorePurchasesButton.SetActive(false);
		removeAdsButton.SetActive(false);
	}
	
	void RewardedVideoComplete()
	{
		// Order matters: the reward is credited and shown before UpdateRewardVideoValue changes
		// it. The gameplay text call afterwards receives the updated value.
		Controller.UpdateCurrency(Controller.GetRewardVideoValue());
		ShowVideoCompletePopup();
		Controller.UpdateRewardVideoValue();
		UpdateMenuUI();
		UpdateGameplayCurrencyText(Controller.GetRewardVideoValue());
		
		AdManager.UnRegisterRewardVideoCompletion();
	}
	
	public void OnEndEditName(string name)
	{
		// An empty name is ignored and the stored name is kept.
		if(!name.Equals(string.Empty) && name != null)
		{
			Controller.SetUserName(name);	
		}
	}
	
	public void UpdateMenuUI()
	{
		UpdatePlayerUI();
		UpdateBossesUI();
		UpdateUpgradesUI();
		UpdateSettingsUI();
		UpdateGetAPUI();
	}
	
	public void UpdateGameUI()
	{
		var numberOfInvincibilities = Controller.GetInvincibilites();
		var numberOfIceBalls = Controller.GetIceBalls();
		var numberOfFireballs = Controller.GetFireballs();
		var numberOfLightenings = Controller.GetLightenings();
		
		var invincibilityCrafted = false;
		var iceBallCrafted = false;
		var fireballCrafted = false;
		var lighteningCrafted = false;
		
		// Despite their names, these flags become true when the owned count is above zero, not
		// when the magic is crafted.
		if(numberOfInvincibilities > 0)
		{
			invincibilityCrafted = true;
		}
		
		if (numberOfIceBalls > 0)
		{
			iceBallCrafted = true;
		}
		
		if(numberOfFireballs > 0)
		{
			fireballCrafted = true;
		}
		
		if(numberOfLightenings > 0)
		{
			lighteningCrafted = true;
		}
				
		invincibilityButton.gameObject.SetActive(invincibilityCrafted);
		iceBallButton.gameObject.SetActive(iceBallCrafted);
        fireballButton.gameObject.SetActive(fireballCrafted);
		lighteningButton.gameObject.SetActive(lighteningCrafted);
		
		for (int i = 0; i < familyUI.Length; i++) 
		{
			familyUI[i].UpdateName();
		}
		
		// The quests button is hidden when the story number equals 14; nothing here shows it
		// again.
		if(Controller.GetStoryNumber() == 14)
		{
			questsButton.gameObject.SetActive(false);
		}
	}
	
	public void UpdateGameplayLevel()
	{
		for(int i = 0; i < levelTextsGameplay.Length; i++)
		{
			levelTextsGameplay[i].text = Controller.GetLevel().ToString();	
		}
	}
	
	public void UpdateGameplayCurrencyText(int collectedCurrency)
	{
		var apCollected = Controller.GetTotalCurrency();
		// Each level spans 1000 points. At level 3 the target is 3000 and the bar starts from
		// 2000, so 2500 collected reads "2500/3000" and fills (2500-2000)/1000 = 0.5.
		var nextLevelMark = Controller.GetLevel()*1000;
		currencyText.text = apCollected + "/" + nextLevelMark;
		
		float offset = nextLevelMark - 1000;
		float max = nextLevelMark;
		float current = apCollected;
		levelProgressSlider.fillAmount = (current - offset)/(max - offset);
	}
	
	public void EnemyEatPressed()
	{
		// Sets the flag that UpdateEatBar reads and calls the player's StartDrink with true.
		isEatButtonPressed = true;
		GameController.SharedController().player.StartDrink(true);
	}
	
	public void EnemyEatReleased()
	{
		isEatButtonPressed = false;
		// Resetting the bar stops UpdateEatBar from reporting completion again on the next frame.
		eatProgressBar.fillAmount = 0.0f;
		GameController.SharedController().player.EndDrink();
	}
	
	public void SetMessageText(string text)
	{
		if(text.Equals(msgText.text) == false)
		{
			// Fades out almost at once, swaps the text, then fades in over half a second.
			// Unchanged text is skipped, so repeated calls with the same message start no new
			// fade.
			msgText.DOFade(0,0.01f).OnComplete (() => 
			{
				msgText.text = text;
				msgText.DOFade(1,0.5f);
			});		
		}
	}

	public void ShowMessageText()
	{
		msgText.gameObject.SetActive(true);	
	}
	
	public void HideMessageText()
	{
		msgText.gameObject.SetActive(false);
		// Cleared so that the same message, shown again later, fades back in.
		msgText.text = string.Empty;
	}	
	
	public void FadeOutMessageText()
	{
		msgText.DOFade(0,0.5f).OnComplete(() =>
		{			
			HideMessageText();
		});
	}	
	
	public void SetHelpText(string text)
	{
		helpText.text = text;
	}
	
	public void ShowHelpText()
	{
		helpText.gameObject.SetActive(true);		
	}

	public void HideHelpText()
	{
		helpText.gameObject.SetActive(false);		
	}
	
	public void SetAdText(string text)
	{
		adShowText.text = text;
	}
	
	public void ShowPickUpButton(bool show)
	{
		pickUpButton.gameObject.SetActive(show);
	}

	public void ShowDropDownButton(bool show)
	{
		dropButton.gameObject.SetActive(show);
	}
	
	public void PickUpPressed()
	{
		// Picking up food hides the eat and pick-up buttons and offers the drop button in their
		// place.
		ShowEatButton(false);
		ShowPickUpButton(false);
		ShowDropDownButton(true);
		GameController.SharedController().player.PickedUpFood();
	}
	
	public void DropDownPressed()
	{
		ShowDropDownButton(false);
		GameController.SharedController().player.DroppedFood();
	}
	
	public void SetInstructionsText(string text)
	{
		if(text.Equals(instructionsText.text) == false)
		{
			// Fades out over 0.5 seconds, swaps the text, then fades in over 0.5 seconds after a 2
			// second delay; unchanged text is ignored.
			instructionsText.DOFade(0,0.5f).OnComplete (() => 
			{
				instructionsText.text = text;
				instructionsText.DOFade(1,0.5f).SetDelay(2);
			});		
		}
	}
	
	public void ResetInstructionsText()
	{
		instructionsText.text = string.Empty;
	}
	
	public void ShowAdText()
	{
		adShowText.gameObject.SetActive(true);		
	}
	
	public void HideAdText()
	{
		adShowText.gameObject.SetActive(false);		
	}
	
	public void ShowInstructionsText()
	{
		instructionsText.gameObject.SetActive(true);		
	}
	
	public void HideInstructionsText()
	{
		// The object is deactivated only after the 0.5 second fade completes.
		instructionsText.DOFade(0,0.5f).OnComplete (() => 
		{
			instructionsText.gameObject.SetActive(false);		
		});
	}	
	
	public void ReduceHealth(int decValue)
	{
		healthSlider.DecrementSliderValue(decValue);
	}
	
	public void RefillHealth()
	{
		healthSlider.Refill();
	}	

	public void RefillWater()
	{
		waterSlider.Refill();
	}	
	
	public void RefillHunger()
	{
		hungerSlider.Refill();
	}
	
	public void RefillStamina()
	{
		// Refills stamina at once, unlike the gradual regeneration in IncreaseStamina.
		gameMenuStaminaSlider.fillAmount = 1.0f;
	}
	
	public void UpgradeStength()
	{
		// CanPurchase has already taken the price when it returns true, so only the upgrade, the
		// redraw and the sound follow.
		if(CanPurchase(Controller.GetStrengthUpgradePrice()))
		{
			Controller.UpdateStrength();
			UpdateMenuUI();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}
	}
	
	public void UpgradeAttack()
	{
		if(CanPurchase(Controller.GetAttackUpgradePrice()))
		{
			Controller.UpdateAttack();
			UpdateMenuUI();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}
	}

	public void UpgradeStamina()
	{
		if(CanPurchase(Controller.GetStaminaUpgradePrice()))
		{
			Controller.UpdateStamina();
			UpdateMenuUI();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}
	}	
	
	public void PurchaseInvicibility()
	{
		// Costs 2000 for one charge, whereas ice ball gives two charges and lightning three for
		// 2000, and fireball gives three for 4000.
		if(CanPurchase(2000))
		{
			Controller.UpdateInvincibilites(1);
			UpdateMenuUI();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}	
	}	

	public void PurchaseIceBall()
	{
		if(CanPurchase(2000))
		{
			Controller.UpdateIceBalls(2);
			UpdateMenuUI();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}	
	}	
	
	public void PurchaseFireball()
	{
		if(CanPurchase(2000*2))
		{
			Controller.UpdateFireballs(3);
			UpdateMenuUI();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}	
	}	
	
	public void PurchaseLightening()
	{
		if(CanPurchase(2000))
		{
			Controller.UpdateLightenings(3);
			UpdateMenuUI();
			PlayUpgradeSound();
		}
		else
		{
			ShowLowCurrencyPopup();
		}	
	}	
	
	public void MusicValueChanged()
	{
		// The slider value is shown as a whole, truncated percent, e.g. 0.756 gives 75 %. Music
		// volume is applied live, unlike SFX.
		var percent = musicSlider.value*100;
		musicText.text = ((int)percent) + " %";
		
		GameController.SharedController().soundManager.AdjustBackgroundVolume(musicSlider.value);
	}
	
	public void SFXValueChanged()
	{
		// Only the label changes here; the SFX level takes effect once PersistSoundValues stores
		// it.
		var percent = sfxSlider.value*100;
		sfxText.text = ((int)percent) + " %";
	}
	
	public void PersistSoundValues()
	{
		// Both values are saved before ApplyVolume is called.
		Controller.SetSFXValue(sfxSlider.value);
		Controller.SetMusicValue(musicSlider.value);		
		GameController.SharedController().soundManager.ApplyVolume();
	}
	
	public void HealPlayerHealth(float healVal)
	{
		healthSlider.IncrementCurrentHealth(healVal);
	}
	
	public void ShowDrinkButton(bool show)
	{
		if(drinkButton)
		{
			drinkButton.gameObject.SetActive(show);
			// Hiding the button also ends any drink in progress, so water stops refilling even
			// when no release event arrives.
			if(show == false)
			{
				DrinkButtonReleased();
			}
		}
	}

	public void ShowEatButton(bool show)
	{
		if(eatButton)
		{
			if(show)
			{
				// The bar is reset when the button is shown, so each eat starts from zero.
				eatProgressBar.fillAmount = 0.0f;
			}			
			eatButton.gameObject.SetActive(show);
		}
	}	

	
	public void DrinkButtonPressed()
	{
		isDrinkButtonPressed = true;
		GameController.SharedController().soundManager.PlayDrinkSound();
		GameController.SharedController().player.StartDrink(false);
	}
	
	public void DrinkButtonReleased()
	{	isDrinkButtonPressed = false;
		// The drink flag is cleared before this check, so it is reset even when the shared
		// controller is absent, as it may be during Awake's call through ShowDrinkButton(false).
		if(GameController.SharedController())
		{
			GameController.SharedController().soundManager.StopDrinkSound();
			GameController.SharedController().player.EndDrink();
		}
	}	
	
	public void EatButtonPressed()
	{
		GameController.SharedController().soundManager.PlayEatSound();
		GameController.SharedController().player.Eat(true);
	}
	
	public void EatButtonReleased()
	{
	}

	public void ShowGameOverItems()
	{
		gameOverItems.SetActive(true);
		gameOverMessageText.gameObject.SetActive(true);
	}
	
	public void InvincibilityPressed()
	{
		// Uses up one charge before acting and redraws the buttons, so a button hides once its
		// last charge is spent.
		Controller.UpdateInvincibilites(-1);
		UpdateGameUI();
		GameController.SharedController().player.ApplyInvincibility();
	}
	
	public void IceBallPressed()
	{
		Controller.UpdateIceBalls(-1);
		UpdateGameUI();
		GameController.SharedController().player.ThrowIceBall();
	}
	
	public void FireballPressed()
	{
		Controller.UpdateFireballs(-1);
		UpdateGameUI();
		GameController.SharedController().player.ThrowFireball();
	}
	
	public void LighteningPressed()
	{
		Controller.UpdateLightenings(-1);
		UpdateGameUI();
		GameController.SharedController().player.ApplyThunderbolt();
	}
	
	public void ShowRewardedVideo()
	{
		var isAvailable = AdManager.ShowRewardedVideo();
		if(isAvailable)
		{
			// Registration comes before the immediate call below, so the unregister inside
			// RewardedVideoComplete removes this handler.
			AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);
			
			// Fyber only runs on Android and iOS
			if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			{
				RewardedVideoComplete();		
			}		
		}
		else
		{
			ShowVideoNotAvailablePopup();	
		}
	}
	
	public bool DepleteStaminaBar()
	{
		// Drains at 0.15 per second. If this is called every frame alongside Update's 0.05
		// regeneration, the net loss is 0.1 per second, about ten seconds from full.
		gameMenuStaminaSlider.fillAmount -= Time.deltaTime*0.15f;
		// Returns false once the bar reaches zero so the caller can stop running.
		if(gameMenuStaminaSlider.fillAmount <= 0)
		{
			return false;
		}
		
		return true;
	}
	
	public void UpdateQuestTitle(string title)
	{
		ShowInstructionsText();
		SetInstructionsText(title);
	}

	public void ActivateFamilyUI(FamilyMember member)
	{		
		// Skipped only when the player is a cub and the story number is 6; otherwise a member
		// numbered within familyUI activates slot number-1.
		if(GameController.SharedController().player.IsCub == false || Controller.GetStoryNumber() != 6)  
		{
			var number = member.familyNumber;
			if(number <= familyUI.Length)
			{
				familyUI[number-1].gameObject.SetActive(true);
				familyUI[number-1].AssignTarget(member);
			}
		}
	}
	
	public void ShowFamilyAskPopup(System.Action yesAction, System.Action noAction)
	{
		// Uses the separate familyPopup, which takes yes and no callbacks, unlike ShowPopup's
		// single button callback.
		familyPopup.Init("Do you want to be Friends with this Leopard?",yesAction,noAction);
	}
	
	public void DisableGameUI()
	{
		// The game and map UI are always switched together.
		gameUIObj.SetActive(false);
		mapUIObj.SetActive(false);
	}
	
	public void EnableGameUI()
	{
		gameUIObj.SetActive(true);
		mapUIObj.SetActive(true);
	}

	public void EnableCallButton()
	{
		callButton.gameObject.SetActive(true);
	}

	public void DisableCallButton()
	{
		callButton.gameObject.SetActive(false);
	}
}
