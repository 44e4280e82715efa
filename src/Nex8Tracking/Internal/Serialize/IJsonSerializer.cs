/*
 * Contract for objects that render themselves as JSON text.
 */
namespace Nex8Tracking.Internal.Serialize
{
	internal interface IJsonSerializer
	{
		string ToJsonString ();
	}
}
