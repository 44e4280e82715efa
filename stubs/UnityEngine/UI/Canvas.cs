// Stand-in for Unity's UnityEngine.Canvas: the component a scene's UI root holds; nothing is drawn.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
	}
}
