// Stand-in for MsgPack's MsgPack.ObjectPacker: Pack hands on to the MessagePack package
// (contractless resolver), so a Dictionary<string, object> of primitives, strings and lists is
// written as a MessagePack map of the same keys and values.
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize<object>(o, ContractlessStandardResolver.Options);
		}
	}
}
