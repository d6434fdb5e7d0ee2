/// <summary>
/// Adds nothing to Chest; only the type differs.
/// </summary>
public class Gem : Chest
{
}
