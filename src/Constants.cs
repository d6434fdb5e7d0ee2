/// <summary>
/// Shared enums for player, enemy and help states, plus a static canAttack flag that starts true
/// and that any code may change.
/// </summary>
public class Constants
{
	public enum PlayerState
	{
		kPlayerIdle,
		kPlayerWalking,
		kPlayerRunning,
		kPlayerJumping,
		kPlayerJumpingUp,
		kPlayerJumpingDown,
		kPlayerAttacking,
		kPlayerTakingDamage,
		kPlayerDead
	}
	
	public enum EnemyState
	{
		idle,
		provoked,
		kEnemyDead
	}
	
	public enum HelpState
	{
		kHelpNoEnemy,
		kHelpOn,
		kHelpNoFamily
	}
	
	public static bool canAttack = true;
}
