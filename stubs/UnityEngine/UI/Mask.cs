// Stand-in for Unity's UnityEngine.UI.Mask: no clipping is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
	}
}
