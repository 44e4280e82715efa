// Stand-in for the UnityEngine.Networking and UnityEngine.Assertions namespaces: src/ only names them in using
// directives, so each just needs to exist.
namespace UnityEngine.Networking
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Assertions
{
	internal static class NamespacePlaceholder
	{
	}
}
