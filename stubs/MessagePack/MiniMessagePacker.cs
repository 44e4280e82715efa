// Stand-in for MiniMessagePack's MiniMessagePack.MiniMessagePacker: Unpack hands on to the
// MessagePack package's reader and gives the shapes WWW_Array and its callers cast: maps as
// Dictionary<string, object>, arrays as List<object>, integers as long (ulong only past
// long.MaxValue), floats as float/double, strings as string, binary as byte[], nil as null.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;

namespace MiniMessagePack
{
	public class MiniMessagePacker
	{
		public object Unpack(byte[] buf)
		{
			// Nothing to read is read as nil.
			if (buf == null || buf.Length == 0)
				return null;
			MessagePackReader reader = new MessagePackReader(new ReadOnlyMemory<byte>(buf));
			return Read(ref reader);
		}

		private static object Read(ref MessagePackReader reader)
		{
			switch (reader.NextMessagePackType)
			{
				case MessagePackType.Nil:
					reader.ReadNil();
					return null;
				case MessagePackType.Boolean:
					return reader.ReadBoolean();
				case MessagePackType.Integer:
					if (reader.NextCode == MessagePackCode.UInt64)
					{
						ulong u = reader.ReadUInt64();
						return u <= long.MaxValue ? (object)(long)u : u;
					}
					return reader.ReadInt64();
				case MessagePackType.Float:
					if (reader.NextCode == MessagePackCode.Float32)
						return reader.ReadSingle();
					return reader.ReadDouble();
				case MessagePackType.String:
					return reader.ReadString();
				case MessagePackType.Binary:
					return reader.ReadBytes().Value.ToArray();
				case MessagePackType.Array:
				{
					int count = reader.ReadArrayHeader();
					List<object> list = new List<object>(count);
					for (int i = 0; i < count; i++)
						list.Add(Read(ref reader));
					return list;
				}
				case MessagePackType.Map:
				{
					int count = reader.ReadMapHeader();
					Dictionary<string, object> dict = new Dictionary<string, object>(count);
					for (int i = 0; i < count; i++)
					{
						object key = Read(ref reader);
						string name = key as string ?? Convert.ToString(key, CultureInfo.InvariantCulture);
						dict[name] = Read(ref reader);
					}
					return dict;
				}
				default:
					// Extension values are not used by the game: skipped as nil.
					reader.Skip();
					return null;
			}
		}
	}
}
