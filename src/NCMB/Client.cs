/*
 * Callback shapes for HTTP results, as text or bytes with an error, plus the four request methods.
 */
using UnityEngine;

namespace NCMB
{
	internal delegate void HttpClientCallback (int statusCode, string responseData, NCMBException e);
	internal delegate void HttpClientFileDataCallback (int statusCode, byte[] responseData, NCMBException e);
}

namespace NCMB.Internal
{
	using UnityEngine.Networking;

	internal enum ConnectType
	{
		GET,
		POST,
		PUT,
		DELETE
	}
}
