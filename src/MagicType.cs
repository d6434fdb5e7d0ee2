/// <summary>
/// Each name begins with k, which OtherMagicItem drops when showing it.
/// </summary>
public enum MagicType
{
	kLightening,
	kInvincibility,
	kIceBall,
	kFireball
}
