/// <summary>
/// Adds nothing to FriendAvatar; Scene builds the boss avatar widgets with this type.
/// </summary>
public class BossAvatar : FriendAvatar
{
}
