/*
 * Returns the group's first active toggle, or null when none is on.
 */
using System.Linq;
using UnityEngine.UI;
public static class ToggleGroupExtension
{
	public static Toggle GetActive(this ToggleGroup aGroup)
	{
		return aGroup.ActiveToggles().FirstOrDefault();
	}
}
