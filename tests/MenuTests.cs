/*
 * Drives the menu with the same commands a player's taps send, then checks the save and the
 * screen. Each case starts from Play.Start, which clears the save and rebuilds the scene. Setup
 * placed in its callback is therefore already saved when the scene builds, while changes made
 * later need a menu refresh to show.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void ProfileShowsNameLevelPointsFriendsAndBosses()
	{
		Play.Start(() =>
		{
			Controller.SetUserName("Spot");
			Controller.UpdateCurrency(2500);
			Controller.MakeFamilyFriend(2);
			PlayerPrefs.SetInt("BossKilled_kBossTwo", 1);
		});
		UIController ui = Play.UI;
		Assert.Equal("Spot", ui.nameField.text);
		// A total of 2500 points shows as level "3", and the comma separator comes from the
		// invariant culture that Play.Start sets.
		Assert.Equal("3", ui.levelText.text);
		Assert.Equal("2,500", ui.adventurePointsText[0].text);
		// Friend 2 and boss two fill the second slot of their lists, so the first slot of each
		// stays hidden.
		Assert.Equal("Leopard 2", ui.familyData[1].avatar.nameText.text);
		Assert.True(Play.Shown(ui.familyData[1].avatar));
		Assert.False(Play.Shown(ui.familyData[0].avatar));
		Assert.True(Play.Shown(ui.bossData[1].avatar));
		Assert.False(Play.Shown(ui.bossData[0].avatar));
	}

	[Fact]
	public void RenameSavesANameAndIgnoresAnEmptyOne()
	{
		Play.Start();
		Play.Do("set nameField Rex");
		// Setting the field with no text leaves the saved "Rex" in place.
		Play.Do("set nameField");
		Assert.Equal("Rex", Controller.GetUserName());
	}

	[Fact]
	public void UpgradesCostTheirPriceUpToLevelTen()
	{
		Play.Start(() => Controller.UpdateCurrency(1000));
		// With exactly 1000 points, the first strength upgrade takes all of them, brings the
		// health maximum to 110 and the next price to 2000.
		Play.Do("call UI UpgradeStength");
		Assert.Equal(0, Controller.GetCurrency());
		Assert.Equal(1, Controller.GetStrengthPoints());
		Assert.Equal(110, Play.UI.healthSlider.maxValue);
		Assert.Equal("2000 AP", Play.UI.strengthUpgradeText.text);

		Play.Do("call UI UpgradeStength");
		Assert.Equal(1, Controller.GetStrengthPoints());
		Assert.StartsWith("Not enough", Play.UI.popup.messageText.text);

		Controller.UpdateCurrency(100000);
		// One upgrade plus ten more calls would make 11, but the count stops at 10, where strength
		// reads 200.
		for (int i = 0; i < 10; i++)
		{
			Play.Do("call UI UpgradeStength");
		}
		Assert.Equal(10, Controller.GetStrengthPoints());
		Assert.Equal(200, Controller.GetStrength());
		Assert.False(Play.UI.strengthUpgradeText.transform.parent.gameObject.activeSelf);
		Assert.True(Play.UI.attackUpgradeText.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void MagicShopAddsChargesAndCraftingEnablesTheButton()
	{
		Play.Start(() => Controller.UpdateCurrency(6000));
		Play.Do("call UI PurchaseFireball");
		Play.Do("call UI PurchaseIceBall");
		Assert.Equal(3, Controller.GetFireballs());
		Assert.Equal(2, Controller.GetIceBalls());
		Assert.Equal("3", Play.UI.currentFireballsText.text);
		Assert.True(Play.UI.currentFireballsText.transform.parent.gameObject.activeSelf);
		Assert.False(Play.UI.currentLighteningBoltsText.transform.parent.gameObject.activeSelf);

		// What remains after the two purchases doesn't cover lightning, so no charge is added and
		// the popup opens.
		Play.Do("call UI PurchaseLightening");
		Assert.Equal(0, Controller.GetLightenings());
		Assert.True(Play.Shown(Play.UI.popup));

		Button fireball = Play.UI.menuFireballButton.GetComponent<Button>();
		// The button follows the crafted state, not the charges: with 3 fireballs it stays off
		// until the fireball is crafted and UpdateMenuUI refreshes it.
		Assert.False(fireball.interactable);
		Controller.CraftMagic(MagicType.kFireball);
		Play.Do("call UI UpdateMenuUI");
		Assert.True(fireball.interactable);
	}

	[Fact]
	public void SoundSettingsShowPercentSaveAndReachThePlayer()
	{
		Play.Start();
		Play.Do("set musicSlider 0.5");
		Play.Do("set sfxSlider 0.3");
		Assert.Equal("50 %", Play.UI.musicText.text);
		Assert.Equal("30 %", Play.UI.sfxText.text);
		Assert.Equal(0.5f, Play.Game.soundManager.musicSource.volume);

		// Moving the sliders changes the labels and the music volume at once; saving is this
		// separate step.
		Play.Do("call UI PersistSoundValues");
		Assert.Equal(0.3f, Controller.GetSFXValue());
		Assert.Equal(0.5f, Controller.GetMusicValue());
		Assert.Contains(Play.Player.GetComponents<AudioSource>(), source => source.volume == 0.3f);

		Play.Do("call GameController RestartGame");
		Play.Do("frames 2");
		Assert.Equal("50 %", Play.UI.musicText.text);
		Assert.Equal("30 %", Play.UI.sfxText.text);
	}

	[Fact]
	public void RewardedVideoPaysAndRaisesTheNextReward()
	{
		Play.Start();
		Play.Do("call UI ShowRewardedVideo");
		Assert.Equal(500, Controller.GetCurrency());
		Assert.Contains("You earned 500", Play.UI.popup.messageText.text);
		Play.Do("call UI ShowRewardedVideo");
		// The second video pays 600, one hundred more than the first: 500 + 600 = 1100.
		Assert.Equal(1100, Controller.GetCurrency());
		Assert.Equal("1100/2000", Play.UI.currencyText.text);

		// The flag is static and outlives this case, so finally restores it even if the call
		// throws.
		AdManager.videoAvailable = false;
		try
		{
			Play.Do("call UI ShowRewardedVideo");
		}
		finally
		{
			AdManager.videoAvailable = true;
		}
		Assert.Equal(1100, Controller.GetCurrency());
		Assert.StartsWith("No Video Available", Play.UI.popup.messageText.text);
	}

	[Fact]
	public void PurchasesSpendTheBalanceButNotTheLevel()
	{
		Play.Start(() => Controller.UpdateCurrency(2500));
		// Invincibility takes 2000 of the 2500 points, leaving 500, but the total earned stays
		// 2500, so the level is still 3.
		Play.Do("call UI PurchaseInvicibility");
		Assert.Equal(500, Controller.GetCurrency());
		Assert.Equal(2500, Controller.GetTotalCurrency());
		Assert.Equal("3", Play.UI.levelText.text);
		Assert.Equal("500", Play.UI.adventurePointsText[0].text);
	}

	[Fact]
	public void PopupButtonsCallWhatTheyWereGiven()
	{
		Play.Start();
		Play.Do("call UI ShowLowCurrencyPopup");
		Assert.False(Play.UI.popup.yesButton.activeSelf);
		Play.Do("call popup OkPressed");
		Assert.False(Play.Shown(Play.UI.popup));

		bool yes = false, no = false;
		Play.UI.ShowFamilyAskPopup(() => yes = true, () => no = true);
		Assert.False(Play.UI.familyPopup.okButton.activeSelf);
		// Pressing No runs only the second callback and closes the popup.
		Play.Do("call familyPopup NoPressed");
		Assert.True(no);
		Assert.False(yes);
		Assert.False(Play.Shown(Play.UI.familyPopup));
	}
}
