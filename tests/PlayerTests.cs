/*
 * Moves the leopard with joystick and call commands, then reads its state, its position and the
 * save after each step. Most cases place it with Play.Put at points along the z axis, and the
 * triggers there fire within the three frames Put waits. Z and Y read the leopard's current
 * position.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static float Z
	{
		get { return Play.Player.transform.position.z; }
	}

	static float Y
	{
		get { return Play.Player.transform.position.y; }
	}

	[Fact]
	public void TheJoystickMovesTheLeopardOnceTheSweepIsDone()
	{
		// Skipping the sweep wait shows that input is ignored while the opening sweep runs: one
		// second in, Z is still 0.
		Play.Start(null, false);
		Play.Do("move 0 3");
		Play.Do("wait 1");
		Assert.Equal(0, Z, 2);
		Play.Do("wait 3");
		Assert.Equal(Constants.PlayerState.kPlayerWalking, Play.Player.State);
		Assert.True(Z > 1.5f);

		// A push of 5 makes the leopard run rather than walk, and it turns to 90 degrees.
		Play.Do("move 45 5");
		Play.Do("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerRunning, Play.Player.State);
		Assert.Equal(90, Play.Player.transform.eulerAngles.y, 0);
		Play.Do("move 0 0");
		Play.Do("frames 2");
		Assert.Equal(Constants.PlayerState.kPlayerIdle, Play.Player.State);
	}

	[Fact]
	public void JumpOnlyFromTheGround()
	{
		Play.Start();
		Rigidbody body = Play.Player.GetComponent<Rigidbody>();
		Play.Do("call Player Jump");
		Play.Do("frames 10");
		Assert.True(Y > 0.1f);
		Assert.Equal(Constants.PlayerState.kPlayerJumping, Play.Player.State);
		float rising = body.velocity.y;
		// A second jump in mid-air leaves the rising speed unchanged.
		Play.Do("call Player Jump");
		Assert.Equal(rising, body.velocity.y);

		Play.Do("wait 2");
		Assert.Equal(0, Y, 2);
		Play.Do("call Player Jump");
		Play.Do("frames 10");
		Assert.True(Y > 0.1f);

		// Out of the lake and back on the ground, it jumps again.
		Play.Put(0, 133);
		Play.Do("move 0 5");
		Play.Do("wait 1");
		Play.Do("move 0 0");
		Play.Do("wait 1");
		Play.Do("call Player Jump");
		Play.Do("frames 10");
		Assert.True(Y > 0.1f);
	}

	[Fact]
	public void AttackHitsEveryLivingEnemyInReachAndAlternates()
	{
		Play.Start();
		Enemy near = Play.Find<Enemy>("Enemy1");
		Enemy far = Play.Find<Enemy>("Enemy2");
		Play.Put(0, 98);
		// At z 98 only Enemy1 is in reach. One 20-point hit takes it from 40 to 20, provokes it
		// and sets the attack clip index to 1.
		Play.Do("call Player Attack");
		Assert.Equal(20, near.health);
		Assert.Equal(40, far.health);
		Assert.Equal(Constants.EnemyState.provoked, near.State);
		Assert.True(Play.Shown(Play.UI.callButton));
		Assert.Equal(1, Controller.GetAttackClipIndex());

		Play.Do("wait 1");
		// The second hit kills it, pays 100 points and switches the clip index back to 0.
		Play.Do("call Player Attack");
		Assert.Equal(0, Controller.GetAttackClipIndex());
		Assert.Equal(Constants.EnemyState.kEnemyDead, near.State);
		Assert.Equal(100, Controller.GetCurrency());
		Assert.Equal("EatEnemy", near.tag);
		Assert.False(Play.Shown(Play.UI.callButton));

		// A dead enemy takes no more damage and gives its points once.
		Play.Do("wait 1");
		Play.Do("call Player Attack");
		Assert.Equal(0, near.health);
		Assert.Equal(100, Controller.GetCurrency());
		Assert.True(Play.Shown(Play.UI.eatButton));
	}

	[Fact]
	public void DeathRespawnsAtTheNearestUnlockedSpawnPoint()
	{
		Play.Start();
		Play.Put(0, 60);
		Assert.True(Play.Player.spawnPoints[0].IsUnlocked());
		Play.Put(0, 140);
		// While dead, the leopard ignores the joystick and stays at 140.
		Play.Do("call Player Die");
		Play.Do("move 0 3");
		Play.Do("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerDead, Play.Player.State);
		Assert.Equal(140, Z, 1);
		Play.Do("call GameController RestartGame");
		Play.Do("frames 3");
		Assert.Equal(60, Z, 1);

		// With SpawnPoint2 at 150 also unlocked, a death at 140 picks it, since it is 10 away
		// against 80 for the point at 60.
		Controller.UnlockSpawnPoint("SpawnPoint2");
		Play.Put(0, 140);
		Play.Do("call Player Die");
		Play.Do("call GameController RestartGame");
		Play.Do("frames 3");
		Assert.Equal(150, Z, 1);
	}

	[Fact]
	public void CallingTheFamilyGivesAMessageAndSendsThemToBite()
	{
		Play.Start(() => Controller.MakeFamilyFriend(1));
		FamilyMember mate = Play.Find<FamilyMember>("FamilyMember_1");
		Play.Do("call GameController CallFamily");
		Play.Do("frames 2");
		Assert.Equal("No enemy nearby.", Play.UI.msgText.text);

		Enemy deer = Play.Find<Enemy>("Enemy2");
		// At 113 Enemy2 is nearby, and placing the mate in front of the leopard lets it join in.
		Play.Put(0, 113);
		Play.Do("call FamilyMember_1 PlaceInfrontOfPlayer");
		Play.Do("call GameController CallFamily");
		Play.Do("frames 2");
		Assert.Equal("Your family is coming to help!", Play.UI.msgText.text);
		Assert.True(mate.IsHelping);
		Play.Do("wait 7");
		Assert.Equal(Constants.EnemyState.kEnemyDead, deer.State);
		Assert.False(mate.IsHelping);

		// A mate giving birth can't help.
		Play.Put(0, 98);
		Play.Do("call FamilyMember_1 StartBirth");
		// At 98 Enemy1 is in reach, so the message is about the mate being busy, not about a lack
		// of enemies.
		Play.Do("call GameController CallFamily");
		Play.Do("frames 2");
		Assert.Equal("No family member is free to help.", Play.UI.msgText.text);
	}

	[Fact]
	public void TouchingThingsInTheWorld()
	{
		Play.Start();
		Play.Put(0, 8);
		Assert.StartsWith("Hunt when", Play.UI.helpText.text);
		Play.Put(0, 24);
		// The pickups at 24, 28 and 32 add up to 850 points together.
		Play.Put(0, 28);
		Play.Put(0, 32);
		Assert.Equal(850, Controller.GetCurrency());
		Play.Put(0, 38);
		Assert.True(Controller.IsMagicCrafted(MagicType.kFireball));
		Play.Put(0, 44);
		// Entering at 44 and leaving at 50 switch the cave flag on and off.
		Assert.True(Play.Game.enemyGenerator.IsInCave);
		Play.Put(0, 50);
		Assert.False(Play.Game.enemyGenerator.IsInCave);
		Play.Put(0, 60);
		Assert.True(Controller.IsSpawnPointUnlocked("SpawnPoint1"));
		Play.Put(0, 80);
		Assert.True(Play.Game.enemyGenerator.CanPlaceEnemies);
		Play.Put(0, 94);
		Assert.False(Play.Game.enemyGenerator.CanPlaceEnemies);
	}

	[Fact]
	public void HighFlyAndSwim()
	{
		Play.Start();
		Play.Do("move 0 5");
		Play.Do("frames 5");
		Play.Do("call Player StartHighFly");
		Play.Do("wait 3");
		Assert.True(Y > 30);
		Play.Do("call Player EndHighFly");
		Play.Do("move 0 0");
		// After the high fly ends, eight seconds bring the leopard back down to ground level.
		Play.Do("wait 8");
		Assert.Equal(0, Y, 1);

		Play.Put(0, 130);
		Play.Do("wait 1");
		// At 130 the leopard is in water: its model drops to -0.4 and the animator's water flag is
		// set.
		Assert.Equal(-0.4f, Play.Player.model.transform.localPosition.y, 1);
		Assert.True(Play.Player.model.GetComponent<Animator>().GetBool("IsInWater"));
	}
}
