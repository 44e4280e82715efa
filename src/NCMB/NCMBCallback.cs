/*
 * Public callbacks for async results, each taking an NCMBException last and delivering nothing,
 * one object, a list, a count, or raw bytes.
 */
using System.Collections.Generic;

namespace NCMB
{
	using LitJson;

	public delegate void NCMBCallback (NCMBException error);
	public delegate void NCMBGetCallback<T> (T obj, NCMBException error);
	public delegate void NCMBQueryCallback<T> (List<T> objects, NCMBException error);
	public delegate void NCMBCountCallback (int count, NCMBException error);
	/// <summary>
	/// Script results arrive as bytes, not text.
	/// </summary>
	public delegate void NCMBExecuteScriptCallback (byte[] data, NCMBException error);
	public delegate void NCMBGetFileCallback (byte[] data, NCMBException error);
}
