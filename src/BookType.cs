/// <summary>
/// The four book kinds; Controller saves unlock flags under each member's name, such as
/// Book_kBlack.
/// </summary>
public enum BookType
{
	kBlack,
	kBlue,
	kGreen,
	kOrange
}
