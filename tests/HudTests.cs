/*
 * Plays the game through the Play helper and checks the HUD. Each test calls Play.Start, sometimes
 * with a setup action, then drives the game with text commands given to Play.Do: "wait" some
 * seconds, "move" with two numbers, and "call" of a named object's method with an optional
 * argument. Between commands it reads sliders, texts, shown buttons and player or enemy state
 * through Play.UI, Play.Player, Play.Game and Play.Find. Play.Put and Play.KillFrom take numbers
 * that the tests vary to reach places such as the water.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void WaterAndHungerDrainWarnAndEndTheGame()
	{
		Play.Start();
		KTSlider water = Play.UI.waterSlider;
		KTSlider hunger = Play.UI.hungerSlider;
		float waterBefore = water.value, hungerBefore = hunger.value;
		Play.Do("wait 2");
		Assert.True(water.value < waterBefore && hunger.value < hungerBefore);

		// Decrementing by the value minus 0.3001 leaves 0.3001, so one second of drain takes the
		// water just under 0.3 and the thirst message is expected.
		water.DecrementSliderValue(water.value - 0.3001f);
		Play.Do("wait 1");
		Assert.Equal("Your Leopard is getting thirsty!", Play.UI.msgText.text);
		// Once it has faded out, the same warning shows again the next time.
		Play.Do("wait 4");
		Play.Do("call UI RefillWater");
		// After the refill, 0.2999 puts the water below the line at once, and the alpha check
		// shows that the repeated message is fully visible again.
		water.DecrementSliderValue(water.value - 0.2999f);
		Play.Do("wait 1");
		Assert.Equal("Your Leopard is getting thirsty!", Play.UI.msgText.text);
		Assert.Equal(1f, Play.UI.msgText.color.a);

		// Hunger left at 0.0001 drains to empty within the second, which must kill the player and
		// show the game-over items.
		hunger.DecrementSliderValue(hunger.value - 0.0001f);
		Play.Do("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerDead, Play.Player.State);
		Assert.True(Play.UI.gameOverItems.activeSelf);
	}

	[Fact]
	public void DrinkingAtTheWaterRefillsIt()
	{
		Play.Start();
		// The asserts require the button to be shown at 130 and hidden at 110.
		Play.Put(0, 130);
		Assert.True(Play.Shown(Play.UI.drinkButton));
		float water = Play.UI.waterSlider.value;
		Play.Do("call UI DrinkButtonPressed");
		Play.Do("wait 2");
		// Two seconds of drinking must outweigh the drain by more than 0.09.
		Assert.True(Play.UI.waterSlider.value > water + 0.09f);

		Play.Put(0, 110);
		Assert.False(Play.Shown(Play.UI.drinkButton));
	}

	[Fact]
	public void AKilledEnemyIsEatenByHoldingTheButton()
	{
		Play.Start();
		Play.UI.hungerSlider.DecrementSliderValue(0.5f);
		Play.KillFrom(118);
		Assert.True(Play.Shown(Play.UI.eatButton));

		Play.Do("call UI EnemyEatPressed");
		// Holding for 2.1 s must finish eating: hunger, lowered by 0.5, is back to 1 to two
		// decimals, the deer is gone and the hunt quest is complete.
		Play.Do("wait 2.1");
		Assert.Equal(1f, Play.UI.hungerSlider.value, 2);
		Assert.Null(GameObject.Find("Enemy2"));
		Assert.True(Play.Find<RunTimeQuest>("HuntQuest").isComplete);
		Assert.False(Play.Shown(Play.UI.eatButton));
	}

	[Fact]
	public void CarriedBodyIsDroppedOnTheGroundAndAMushroomHeals()
	{
		Play.Start();
		Enemy deer = Play.Find<Enemy>("Enemy2");
		Play.KillFrom(118);
		Play.Do("call UI PickUpPressed");
		Assert.Equal(Play.Player.foodPickupLocation, deer.transform.parent);
		Assert.True(Play.Shown(Play.UI.dropButton));
		Play.Do("move 0 3");
		Play.Do("wait 1");
		Play.Do("move 0 0");
		Play.Do("wait 0.5");
		Play.Do("call UI DropDownPressed");
		Assert.Null(deer.transform.parent);
		// After walking forward and dropping, the body lies 0.1 above the ground and beyond 120 on
		// z.
		Assert.Equal(0.1f, deer.transform.position.y, 2);
		Assert.True(deer.transform.position.z > 120);

		// Health of 100 lowered by 50 reads 70 after eating, so the mushroom gives 20.
		Play.Do("call UI ReduceHealth 50");
		Play.Put(0, 12);
		Play.Do("call UI EnemyEatPressed");
		Play.Do("wait 2.1");
		Assert.Equal(70, Play.UI.healthSlider.value);
		Assert.Null(GameObject.Find("Mushroom"));
	}

	[Fact]
	public void SpellsSpendChargesAndHitEnemies()
	{
		Play.Start(() =>
		{
			Controller.UpdateFireballs(1);
			Controller.UpdateLightenings(1);
			Controller.UpdateInvincibilites(1);
			for (int i = 0; i < 4; i++)
			{
				Controller.UpdateStamina();
			}
		});
		Enemy guard = Play.Find<Enemy>("Enemy1");
		Play.Put(0, 92);
		Play.Do("call UI FireballPressed");
		Assert.False(Play.Shown(Play.UI.fireballButton));
		Assert.True(Play.Shown(Play.UI.lighteningButton));
		Play.Do("wait 1");
		// One fireball leaves the guard at 20 health, and the lightning that follows must kill it.
		Assert.Equal(0, Controller.GetFireballs());
		Assert.Equal(20, guard.health);

		Play.Do("call UI LighteningPressed");
		Play.Do("wait 0.5");
		Assert.Equal(Constants.EnemyState.kEnemyDead, guard.State);
		Assert.True(Play.Game.effectsHandler.thunderEffect.activeSelf);

		Play.Do("call UI InvincibilityPressed");
		Play.Do("call GameController ApplyPlayerDamage 30");
		// Invincibility absorbs the 30 damage, and after 6.1 s it has run out, so the same hit
		// gives 100 − 30 = 70.
		Assert.Equal(100, Play.UI.healthSlider.value);
		Play.Do("wait 6.1");
		Play.Do("call GameController ApplyPlayerDamage 30");
		Assert.Equal(70, Play.UI.healthSlider.value);
	}

	[Fact]
	public void DoubleRunDrainsStaminaThatComesBack()
	{
		Play.Start();
		Play.Do("call Player StartDoubleRun");
		Play.Do("move 0 3");
		Play.Do("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerRunning, Play.Player.State);
		Assert.True(Play.Player.transform.position.z > 5);
		Assert.True(Play.UI.gameMenuStaminaSlider.fillAmount < 0.95f);

		// Held past empty, the bar stops at 0 and refills from there in about 20 s.
		Play.Do("wait 14");
		Assert.Equal(0, Play.UI.gameMenuStaminaSlider.fillAmount, 2);
		Play.Do("call Player EndDoubleRun");
		Play.Do("move 0 0");
		Play.Do("wait 10");
		// Refilling from 0 for 10 s of the roughly 20 s needed gives about half, to one decimal.
		Assert.Equal(0.5f, Play.UI.gameMenuStaminaSlider.fillAmount, 1);
	}

	[Fact]
	public void CollectedPointsMoveTheLevelTextsAndBar()
	{
		Play.Start(() => Controller.UpdateCurrency(2000));
		Play.Put(0, 24);
		// With 2000 given at setup, the expected 2500 means the place at 24 yields 500.
		Assert.Equal("2500/3000", Play.UI.currencyText.text);
		Assert.Equal(0.5f, Play.UI.levelProgressSlider.fillAmount, 3);
		Assert.Equal("3", Play.UI.levelTextsGameplay[0].text);
	}

	[Fact]
	public void BarWarningsFireOnceUntilRefilled()
	{
		Play.Start();
		KTSlider health = Play.UI.healthSlider;
		int low = 0, empty = 0;
		health.SliderLessThan20 += () => low++;
		health.SliderEmpty += () => empty++;
		// 85 takes health from 100 to 15, under 20, so the warning fires once, and the next point
		// down to 14 does not fire it again.
		Play.Do("call UI ReduceHealth 85");
		Play.Do("call UI ReduceHealth 1");
		Assert.Equal(1, low);
		// After a refill, 90 takes health to 10 and the warning fires a second time, while healing
		// by 500 stops at 100.
		Play.Do("call UI RefillHealth");
		Play.Do("call UI ReduceHealth 90");
		Assert.Equal(2, low);
		Play.Do("call UI HealPlayerHealth 500");
		Assert.Equal(100, health.value);

		// 500 empties health to 0, a further 5 keeps it at 0, and SliderEmpty still counts only
		// one.
		Play.Do("call UI ReduceHealth 500");
		Play.Do("call UI ReduceHealth 5");
		Assert.Equal(0, health.value);
		Assert.Equal(1, empty);
		Assert.Equal(Constants.PlayerState.kPlayerDead, Play.Player.State);
	}
}
