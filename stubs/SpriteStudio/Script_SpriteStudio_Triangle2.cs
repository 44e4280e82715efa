// Stand-in for SpriteStudio 5 Player's Script_SpriteStudio_Triangle2 (a drawn part): only the
// forced hide flag, drawing nothing.
using UnityEngine;

public class Script_SpriteStudio_Triangle2 : MonoBehaviour
{
	public bool FlagHideForce;

	// FlagSwitch true hides the part; FlagSetChild also sets the parts below it.
	public void HideSetForce(bool FlagSwitch, bool FlagSetChild = false, bool FlagSetInstance = false)
	{
		SpriteStudioParts.HideSetForce(gameObject, FlagSwitch, FlagSetChild);
	}
}
