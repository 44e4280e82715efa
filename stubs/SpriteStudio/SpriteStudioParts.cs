// Part of the SpriteStudio 5 stand-in (not a type of the player): sets the forced hide flag of the
// parts on an object and, when asked, on the objects below it.
using UnityEngine;

internal static class SpriteStudioParts
{
	public static void HideSetForce(GameObject part, bool flagSwitch, bool flagSetChild)
	{
		Script_SpriteStudio_PartsNULL partsNull = part.GetComponent<Script_SpriteStudio_PartsNULL>();
		if (partsNull != null)
			partsNull.FlagHideForce = flagSwitch;
		Script_SpriteStudio_Triangle2 triangle = part.GetComponent<Script_SpriteStudio_Triangle2>();
		if (triangle != null)
			triangle.FlagHideForce = flagSwitch;

		if (!flagSetChild)
			return;
		for (int i = 0; i < part.transform.childCount; i++)
			HideSetForce(part.transform.GetChild(i).gameObject, flagSwitch, true);
	}
}
