// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: a component a canvas holds; no raycasting.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
