/// <summary>
/// The three bosses; Controller saves kill flags under each member's name.
/// </summary>
public enum BossType
{
	kBossOne,
	kBossTwo,
	kBossThree
}
