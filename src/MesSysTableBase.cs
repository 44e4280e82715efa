/*
 * Reads a binary table from Resources and produces one UTF-16 string per entry. The file holds an
 * int count and an int offset, followed by 16-bit byte lengths and then string data.
 */
using System;
using System.Text;
using UnityEngine;

public class MesSysTableBase
{
	public MesSysTableBase()
	{
	}

	public static void Load(string name, out string[] mess)
	{
		Int32 i;
		Int32 access_index;
		Int32 data_index;
		int buf_size;
		byte[] buf;

		string path = GameDefine.RESOURCE_ROOT + name;
		Debug.Log("MesSysTable load file:"+path);
		TextAsset _xml_asset = ( TextAsset )Resources.Load( path );
		Int32 max = BitConverter.ToInt32(_xml_asset.bytes,0);
		mess = new string[max];
		Debug.Log("MesSysTable val:"+max);

		// Lengths start at the second int plus count*2, and data starts count*2 bytes after that.
		// With count 3 and value 8, lengths begin at 14 and data at 20. Each string skips one
		// extra byte after it.
		access_index = BitConverter.ToInt32(_xml_asset.bytes, sizeof(int)) + (max * sizeof(short));
		data_index = access_index + ( max * sizeof( short ) );
		for( i=0; i<max; i++ )
		{
			buf_size = BitConverter.ToUInt16(_xml_asset.bytes,access_index);
			buf = new byte[buf_size];
			Array.Copy(_xml_asset.bytes,data_index,buf,0,buf_size);
			mess[i] = System.Text.Encoding.Unicode.GetString(buf);
			data_index += buf_size + 1;
			access_index += sizeof( short );
		}
	}
}
