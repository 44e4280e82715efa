// Stand-in for Unity's UnityEngine.UI.BaseMeshEffect: the base of the mesh effects; no mesh is made.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
	}
}
