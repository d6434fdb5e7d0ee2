/*
 * Keeps the saved game in PlayerPrefs: each getter reads one key, and each setter writes it and
 * calls PlayerPrefs.Save at once. Keys never written read as 0, 0f or, for the user name,
 * "Leopard". Yes/no state is kept as flags, ints that count as set only when they equal 1, under a
 * prefix plus an enum name or a number. Init seeds the defaults the first time only. Level,
 * upgrade prices, strength and attack are derived from stored counters and are not saved
 * themselves.
 */
using UnityEngine;

/// <summary>
/// The saved game, kept in PlayerPrefs.
/// </summary>
public static class Controller
{
	/// <summary>
	/// Upgrade counters stop at 10 in AddUpgradePoint.
	/// </summary>
	const int maxUpgradePoints = 10;
	/// <summary>
	/// AreAllEnemyClansDefeated checks clans 1 to 3.
	/// </summary>
	const int numberOfEnemyClans = 3;
	
	public static void Init()
	{
		// Once the flag is set, later calls return here, so settings changed since are not reset.
		if(GetFlag("Initialized"))
		{
			return;
		}
		
		PlayerPrefs.SetFloat("MusicValue", 0.75f);
		PlayerPrefs.SetFloat("SFXValue", 0.75f);
		PlayerPrefs.SetInt("StoryNumber", 1);
		// Starts at 500 and grows by 100 with each UpdateRewardVideoValue.
		PlayerPrefs.SetInt("RewardVideoValue", 500);
		PlayerPrefs.SetFloat("Speed", 1);
		// The wild leopards: unlocked so they appear, not yet friends.
		for(int i = 1; i <= 3; i++)
		{
			UnlockFamilyMember(i);
		}
		// The flag is written last, and its Save also stores the values set above.
		SetFlag("Initialized");
	}
	
	// Currency
	
	public static int GetCurrency()
	{
		return PlayerPrefs.GetInt("Currency");
	}
	
	public static int GetTotalCurrency()
	{
		return PlayerPrefs.GetInt("TotalCurrency");
	}
	
	public static void UpdateCurrency(int delta)
	{
		// A negative delta spends currency; only a positive one also adds to the total.
		PlayerPrefs.SetInt("Currency", GetCurrency() + delta);
		// The total counts only gains, so spending never lowers the level.
		if(delta > 0)
		{
			PlayerPrefs.SetInt("TotalCurrency", GetTotalCurrency() + delta);
		}
		PlayerPrefs.Save();
	}
	
	public static int GetLevel()
	{
		// A total of 2500 gives 2500/1000 + 1 = 3; a total of 0 gives level 1.
		return GetTotalCurrency()/1000 + 1;
	}
	
	// Upgrades
	
	public static int GetStrengthPoints()
	{
		return PlayerPrefs.GetInt("StrengthPoints");
	}
	
	public static int GetAttackPoints()
	{
		return PlayerPrefs.GetInt("AttackPoints");
	}
	
	public static int GetStaminaPoints()
	{
		return PlayerPrefs.GetInt("StaminaPoints");
	}
	
	public static void UpdateStrength()
	{
		AddUpgradePoint("StrengthPoints");
	}
	
	public static void UpdateAttack()
	{
		AddUpgradePoint("AttackPoints");
	}
	
	public static void UpdateStamina()
	{
		AddUpgradePoint("StaminaPoints");
	}
	
	static void AddUpgradePoint(string key)
	{
		// At 10 points another upgrade leaves the value at 10.
		PlayerPrefs.SetInt(key, Mathf.Min(PlayerPrefs.GetInt(key) + 1, maxUpgradePoints));
		PlayerPrefs.Save();
	}
	
	public static int GetStrengthUpgradePrice()
	{
		// With 0 points the price is 1000, and with 3 points it is 4000; nothing is spent here.
		return 1000*(GetStrengthPoints() + 1);
	}
	
	public static int GetAttackUpgradePrice()
	{
		return 1000*(GetAttackPoints() + 1);
	}
	
	public static int GetStaminaUpgradePrice()
	{
		return 1000*(GetStaminaPoints() + 1);
	}
	
	public static int GetStrength()
	{
		// 10 strength points give 100 + 100 = 200.
		return 100 + 10*GetStrengthPoints();
	}
	
	public static int GetAttack()
	{
		// 0 attack points give 20, and 10 give 70.
		return 20 + 5*GetAttackPoints();
	}
	
	// Magic
	
	public static int GetInvincibilites()
	{
		return PlayerPrefs.GetInt("Invincibilities");
	}
	
	public static int GetIceBalls()
	{
		return PlayerPrefs.GetInt("IceBalls");
	}
	
	public static int GetFireballs()
	{
		return PlayerPrefs.GetInt("Fireballs");
	}
	
	public static int GetLightenings()
	{
		return PlayerPrefs.GetInt("Lightenings");
	}
	
	public static void UpdateInvincibilites(int delta)
	{
		AddCharges("Invincibilities", delta);
	}
	
	public static void UpdateIceBalls(int delta)
	{
		AddCharges("IceBalls", delta);
	}
	
	public static void UpdateFireballs(int delta)
	{
		AddCharges("Fireballs", delta);
	}
	
	public static void UpdateLightenings(int delta)
	{
		AddCharges("Lightenings", delta);
	}
	
	static void AddCharges(string key, int delta)
	{
		// Charges never drop below zero: 2 charges with a delta of -5 leave 0.
		PlayerPrefs.SetInt(key, Mathf.Max(PlayerPrefs.GetInt(key) + delta, 0));
		PlayerPrefs.Save();
	}
	
	public static bool IsMagicCrafted(MagicType type)
	{
		// The key uses the enum name, for example MagicCrafted_kFireball.
		return GetFlag("MagicCrafted_" + type);
	}
	
	public static void CraftMagic(MagicType type)
	{
		SetFlag("MagicCrafted_" + type);
	}
	
	// Books, family, bosses
	
	public static bool IsBookUnlocked(BookType type)
	{
		return GetFlag("Book_" + type);
	}
	
	public static void UnlockBook(BookType type)
	{
		SetFlag("Book_" + type);
	}
	
	public static bool IsFamilyMemberUnlocked(int number)
	{
		// Init unlocks numbers 1 to 3, and Program's snapshot reads numbers 1 to 4.
		return GetFlag("FamilyUnlocked_" + number);
	}
	
	public static void UnlockFamilyMember(int number)
	{
		SetFlag("FamilyUnlocked_" + number);
	}
	
	public static bool IsFamilyFriend(int number)
	{
		return GetFlag("FamilyFriend_" + number);
	}
	
	public static void MakeFamilyFriend(int number)
	{
		SetFlag("FamilyFriend_" + number);
	}
	
	public static bool IsBossKilled(BossType type)
	{
		return GetFlag("BossKilled_" + type);
	}
	
	public static bool IsSuperBossKilled(BossType type)
	{
		return GetFlag("SuperBossKilled_" + type);
	}
	
	public static bool IsEnemyClanKilled(int number)
	{
		return GetFlag("EnemyClanKilled_" + number);
	}
	
	public static bool AreAllBossesDefeated()
	{
		// True only when all three boss flags are set.
		return IsBossKilled(BossType.kBossOne) && IsBossKilled(BossType.kBossTwo) && IsBossKilled(BossType.kBossThree);
	}
	
	public static bool AreAllSuperBossesDefeated()
	{
		return IsSuperBossKilled(BossType.kBossOne) && IsSuperBossKilled(BossType.kBossTwo) && IsSuperBossKilled(BossType.kBossThree);
	}
	
	public static bool AreAllEnemyClansDefeated()
	{
		for(int i = 1; i <= numberOfEnemyClans; i++)
		{
			if(!IsEnemyClanKilled(i))
			{
				return false;
			}
		}
		return true;
	}
	
	// Profile and settings
	
	public static string GetUserName()
	{
		return PlayerPrefs.GetString("UserName", "Leopard");
	}
	
	public static void SetUserName(string userName)
	{
		PlayerPrefs.SetString("UserName", userName);
		PlayerPrefs.Save();
	}
	
	public static float GetMusicValue()
	{
		// Reads 0 until Init has stored 0.75.
		return PlayerPrefs.GetFloat("MusicValue");
	}
	
	public static void SetMusicValue(float value)
	{
		PlayerPrefs.SetFloat("MusicValue", value);
		PlayerPrefs.Save();
	}
	
	public static float GetSFXValue()
	{
		return PlayerPrefs.GetFloat("SFXValue");
	}
	
	public static void SetSFXValue(float value)
	{
		PlayerPrefs.SetFloat("SFXValue", value);
		PlayerPrefs.Save();
	}
	
	public static int GetTextureIndex(int slot)
	{
		return PlayerPrefs.GetInt("TextureIndex_" + slot);
	}
	
	public static int GetTatooIndex(int slot)
	{
		return PlayerPrefs.GetInt("TatooIndex_" + slot);
	}
	
	public static float GetSpeed()
	{
		// Reads 1 after Init and 0 before it.
		return PlayerPrefs.GetFloat("Speed");
	}
	
	// Story
	
	public static int GetStoryNumber()
	{
		return PlayerPrefs.GetInt("StoryNumber");
	}
	
	public static void CubBorned()
	{
		// Moves the story straight to number 6, the cub story that IsChildStoryNumber recognises.
		PlayerPrefs.SetInt("StoryNumber", 6);
		PlayerPrefs.Save();
	}
	
	// Story 6 is the one in which the player is the newborn cub.
	public static bool IsChildStoryNumber(int storyNumber)
	{
		return storyNumber == 6;
	}
	
	// Death and spawn points
	
	// Vector3.zero means no death is recorded.
	public static Vector3 GetDeathPosition()
	{
		return new Vector3(PlayerPrefs.GetFloat("DeathPositionX"), PlayerPrefs.GetFloat("DeathPositionY"), PlayerPrefs.GetFloat("DeathPositionZ"));
	}
	
	public static void SetDeathPosition(Vector3 position)
	{
		PlayerPrefs.SetFloat("DeathPositionX", position.x);
		PlayerPrefs.SetFloat("DeathPositionY", position.y);
		PlayerPrefs.SetFloat("DeathPositionZ", position.z);
		PlayerPrefs.Save();
	}
	
	public static bool IsSpawnPointUnlocked(string spawnPointName)
	{
		return GetFlag("SpawnPoint_" + spawnPointName);
	}
	
	public static void UnlockSpawnPoint(string spawnPointName)
	{
		SetFlag("SpawnPoint_" + spawnPointName);
	}
	
	// Rewarded video
	
	public static int GetRewardVideoValue()
	{
		return PlayerPrefs.GetInt("RewardVideoValue");
	}
	
	public static void UpdateRewardVideoValue()
	{
		// Each call raises the value by 100, for example from 500 to 600.
		PlayerPrefs.SetInt("RewardVideoValue", GetRewardVideoValue() + 100);
		PlayerPrefs.Save();
	}
	
	// Sounds and attacks
	
	public static int GetStartClipIndex(int length)
	{
		// The integer overload excludes its upper bound, so the result lies between 0 and length -
		// 1.
		return Random.Range(0, length);
	}
	
	public static void SetPlayerAttackType()
	{
		// Flips between 0 and 1: a stored 0 becomes 1, and a stored 1 becomes 0.
		PlayerPrefs.SetInt("AttackType", 1 - GetAttackClipIndex());
	}
	
	public static int GetAttackClipIndex()
	{
		return PlayerPrefs.GetInt("AttackType");
	}
	
	static bool GetFlag(string key)
	{
		// Any stored value other than 1, including an unset key, reads as false.
		return PlayerPrefs.GetInt(key) == 1;
	}
	
	static void SetFlag(string key)
	{
		PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
	}
}
