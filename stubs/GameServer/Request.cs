// Stand-in for the game's server: one request as the handlers see it (path, form fields, session, user).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using MessagePack;

namespace GameServerStandIn
{
	public sealed class Request
	{
		/// <summary>The path without the leading, trailing or doubled slashes, e.g. "api/user/login".</summary>
		public string Path;
		/// <summary>What a last "**" of the route matched.</summary>
		public string Rest;
		/// <summary>The query parameters and the url-encoded form fields of a POST.</summary>
		public Dictionary<string, string> Fields = new Dictionary<string, string>();
		/// <summary>The session of the request's cookie, or null.</summary>
		public Session Session;
		/// <summary>The session's logged-in user, or null.</summary>
		public UserState User;

		public static string NormalizePath(string path)
		{
			List<string> segments = new List<string>();
			foreach (string s in path.Split('/'))
			{
				if (s.Length > 0)
				{
					segments.Add(s);
				}
			}
			return string.Join("/", segments.ToArray());
		}

		public static Request Read(HttpListenerRequest request)
		{
			Request req = new Request();
			req.Path = NormalizePath(Uri.UnescapeDataString(request.Url.AbsolutePath));
			ParseFields(request.Url.Query.TrimStart('?'), req.Fields);
			if (request.HasEntityBody)
			{
				string body;
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				ParseFields(body, req.Fields);
			}
			return req;
		}

		private static void ParseFields(string text, Dictionary<string, string> fields)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				fields[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
			}
		}

		/// <summary>A field's text, or null when it was not sent.</summary>
		public string Field(string name)
		{
			string value;
			return Fields.TryGetValue(name, out value) ? value : null;
		}

		public int IntField(string name, int defaultValue = 0)
		{
			int value;
			return int.TryParse(Field(name), out value) ? value : defaultValue;
		}

		/// <summary>
		/// A field the client sent as Encrypt.EncryptRJ256 of a packed map (as UserDataAccessor does with "data"),
		/// decrypted and unpacked; null when absent.
		/// </summary>
		public Dictionary<string, object> EncryptedMap(string name)
		{
			string text = Field(name);
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			// The game's decryption leaves the padding as zero bytes after the packed map; the map is read first.
			byte[] packed = Encrypt.DecryptRJ256ToByte(GameDefine.ENC_KEY, GameDefine.ENC_IV, text);
			object value = MessagePackSerializer.Deserialize<object>(packed);
			Dictionary<string, object> map = new Dictionary<string, object>();
			foreach (KeyValuePair<object, object> item in (IDictionary<object, object>)value)
			{
				map[item.Key.ToString()] = item.Value;
			}
			return map;
		}
	}

	public sealed class Reply
	{
		public int Status = 200;
		public string ContentType = "application/octet-stream";
		public byte[] Body = new byte[0];
		/// <summary>The Set-Cookie header, or null.</summary>
		public string SetCookie;

		public static Reply Bytes(byte[] body, string contentType = "application/octet-stream")
		{
			Reply reply = new Reply();
			reply.Body = body;
			reply.ContentType = contentType;
			return reply;
		}

		public static Reply Text(string text)
		{
			return Bytes(new UTF8Encoding(false).GetBytes(text), "text/plain; charset=utf-8");
		}

		public static Reply NotFound()
		{
			Reply reply = Text("not found");
			reply.Status = 404;
			return reply;
		}
	}
}
