// Stand-in for the game's server: the core (listener, routing table, sessions, answers, state file).
// Each area of paths is one partial-class file of GameServer holding [Route] handlers
// (GameServer.User.cs, GameServer.Update.cs, ...); a new file's handlers are found by themselves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using MessagePack;
using MessagePack.Resolvers;

namespace GameServerStandIn
{
	/// <summary>
	/// Marks a handler <c>Reply Name(Request req)</c> of GameServer for a path pattern such as
	/// "api/user/login": segments split by '/', "*" matches any one segment, a last "**" matches the rest
	/// (Request.Rest). Leading, trailing and doubled slashes don't count.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class RouteAttribute : Attribute
	{
		public readonly string Pattern;

		public RouteAttribute(string pattern)
		{
			Pattern = pattern;
		}
	}

	public partial class GameServer
	{
		private const string COOKIE_NAME = "sid";

		private HttpListener m_listener;
		private Thread m_thread;
		private readonly Dictionary<string, Func<Request, Reply>> m_exactRoutes = new Dictionary<string, Func<Request, Reply>>();
		private readonly List<KeyValuePair<string[], Func<Request, Reply>>> m_patternRoutes = new List<KeyValuePair<string[], Func<Request, Reply>>>();
		private readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();
		private readonly object m_lock = new object();
		private readonly Random m_random = new Random();

		/// <summary>Folder of the state file (state.json).</summary>
		public string DataDir { get; private set; }
		/// <summary>Folder of the sample master data (one XmlSerializer XML per table, named as the table's file).</summary>
		public string MasterDir { get; set; }
		/// <summary>Folder of the files served under res/ (dat/ holds what the download list names).</summary>
		public string ResDir { get; set; }
		public int Port { get; private set; }
		/// <summary>"127.0.0.1:port", the value for the setting WWW_HOST.</summary>
		public string Host { get { return "127.0.0.1:" + Port; } }
		public ServerState State { get; private set; }

		/// <summary>Versions sent in every answer's "version" map (WWW_Array compares them).</summary>
		public string ClientVersion { get; set; }
		public string MasterVersion { get; set; }
		public string ResourceVersion { get; set; }

		public GameServer(string dataDir)
		{
			string baseDir = Path.GetDirectoryName(typeof(GameServer).Assembly.Location);
			DataDir = Path.GetFullPath(dataDir);
			MasterDir = Path.Combine(baseDir, "master");
			ResDir = Path.Combine(baseDir, "res");
			ClientVersion = UnityEngine.Application.version;
			MasterVersion = "1.0.0";
			// The tutorial's download stores "0.0.0" as the client's resource version (WWW_ResUpdate.DownLoadTutorial).
			ResourceVersion = "0.0.0";
			LoadState();
			FindRoutes();
		}

		/// <summary>Listens on 127.0.0.1:port; port 0 takes a free one (see Port).</summary>
		public void Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			m_listener = new HttpListener();
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_listener.Start();
			Port = port;
			m_thread = new Thread(Loop);
			m_thread.IsBackground = true;
			m_thread.Name = "GameServer";
			m_thread.Start();
		}

		public void Stop()
		{
			if (m_listener == null)
			{
				return;
			}
			m_listener.Close();
			m_thread.Join(5000);
			m_listener = null;
			lock (m_lock)
			{
				SaveState();
			}
		}

		private void Loop()
		{
			HttpListener listener = m_listener;
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					break;
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + context.Request.Url + ": " + e);
					try
					{
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			Reply reply;
			Request req;
			lock (m_lock)
			{
				req = Request.Read(context.Request);
				req.Session = FindSession(context.Request);
				if (req.Session != null)
				{
					req.User = State.FindUser(req.Session.UserId);
				}
				Func<Request, Reply> handler = FindRoute(req);
				if (handler == null)
				{
					Console.Error.WriteLine("GameServer: no route for " + req.Path);
					reply = Reply.NotFound();
				}
				else
				{
					reply = handler(req);
					if (req.Path.StartsWith("api/", StringComparison.Ordinal))
					{
						SaveState();
					}
				}
			}

			HttpListenerResponse response = context.Response;
			response.StatusCode = reply.Status;
			response.ContentType = reply.ContentType;
			if (reply.SetCookie != null)
			{
				response.AddHeader("Set-Cookie", reply.SetCookie);
			}
			response.ContentLength64 = reply.Body.Length;
			response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
			response.Close();
		}

		// ---------------------------------------------------------------- routing

		private void FindRoutes()
		{
			foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				foreach (RouteAttribute route in method.GetCustomAttributes(typeof(RouteAttribute), false))
				{
					Func<Request, Reply> handler = (Func<Request, Reply>)Delegate.CreateDelegate(typeof(Func<Request, Reply>), this, method);
					string pattern = Request.NormalizePath(route.Pattern);
					if (pattern.Contains("*"))
					{
						m_patternRoutes.Add(new KeyValuePair<string[], Func<Request, Reply>>(pattern.Split('/'), handler));
					}
					else
					{
						m_exactRoutes.Add(pattern, handler);
					}
				}
			}
			// The more particular patterns first: those without "**", then the longer ones.
			m_patternRoutes.Sort((a, b) =>
			{
				bool restA = a.Key[a.Key.Length - 1] == "**";
				bool restB = b.Key[b.Key.Length - 1] == "**";
				return restA != restB ? (restA ? 1 : -1) : b.Key.Length - a.Key.Length;
			});
		}

		private Func<Request, Reply> FindRoute(Request req)
		{
			Func<Request, Reply> handler;
			if (m_exactRoutes.TryGetValue(req.Path, out handler))
			{
				return handler;
			}
			string[] segments = req.Path.Split('/');
			foreach (KeyValuePair<string[], Func<Request, Reply>> route in m_patternRoutes)
			{
				string[] pattern = route.Key;
				bool match = true;
				for (int i = 0; i < pattern.Length && match; i++)
				{
					if (pattern[i] == "**" && i == pattern.Length - 1)
					{
						if (segments.Length <= i)
						{
							match = false;
							break;
						}
						req.Rest = string.Join("/", segments, i, segments.Length - i);
						return route.Value;
					}
					match = i < segments.Length && (pattern[i] == "*" || pattern[i] == segments[i]);
				}
				if (match && pattern.Length == segments.Length)
				{
					return route.Value;
				}
			}
			return null;
		}

		// ---------------------------------------------------------------- sessions

		/// <summary>A new session; a reply's Set-Cookie of SessionCookie(session) hands it to the client (WWW_Wrapper keeps it as its Cookie header).</summary>
		protected Session NewSession()
		{
			Session session = new Session();
			session.Id = NewToken(32);
			m_sessions[session.Id] = session;
			return session;
		}

		protected static string SessionCookie(Session session)
		{
			return COOKIE_NAME + "=" + session.Id + "; path=/";
		}

		private Session FindSession(HttpListenerRequest request)
		{
			string cookie = request.Headers["Cookie"];
			if (cookie == null)
			{
				return null;
			}
			foreach (string part in cookie.Split(';'))
			{
				string[] pair = part.Trim().Split(new char[] { '=' }, 2);
				Session session;
				if (pair.Length == 2 && pair[0] == COOKIE_NAME && m_sessions.TryGetValue(pair[1], out session))
				{
					return session;
				}
			}
			return null;
		}

		/// <summary>Random letters and digits.</summary>
		protected string NewToken(int length)
		{
			const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < length; i++)
			{
				sb.Append(chars[m_random.Next(chars.Length)]);
			}
			return sb.ToString();
		}

		// ---------------------------------------------------------------- answers

		/// <summary>
		/// The answer WWW_Array.Success reads: the MessagePack map {"version": {client, master, resouse}, "data": data};
		/// data must be a map or a list. With encrypt, the packed bytes are sent as Encrypt.EncryptRJ256's
		/// base64 text (WWW_Array.m_isEncript).
		/// </summary>
		protected Reply Answer(object data, bool encrypt = false)
		{
			Dictionary<string, object> version = new Dictionary<string, object>();
			version["client"] = ClientVersion;
			version["master"] = MasterVersion;
			version["resouse"] = ResourceVersion;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["version"] = version;
			result["data"] = data;
			byte[] packed = Pack(result);
			if (encrypt)
			{
				return Reply.Text(Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, packed));
			}
			return Reply.Bytes(packed, "application/x-msgpack");
		}

		/// <summary>The answer of a path that needs a logged-in session, when there is none.</summary>
		protected Reply SessionError()
		{
			return Reply.Text("session_error");
		}

		public static byte[] Pack(object value)
		{
			return MessagePackSerializer.Serialize<object>(value, ContractlessStandardResolver.Options);
		}

		/// <summary>A map from key, value, key, value, ...</summary>
		public static Dictionary<string, object> Map(params object[] keyValues)
		{
			Dictionary<string, object> map = new Dictionary<string, object>();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				map[(string)keyValues[i]] = keyValues[i + 1];
			}
			return map;
		}

		/// <summary>A map of an object's public fields, named as the fields (the records' wire names).</summary>
		public static Dictionary<string, object> ToMap(object record)
		{
			Dictionary<string, object> map = new Dictionary<string, object>();
			foreach (FieldInfo field in record.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				map[field.Name] = field.GetValue(record);
			}
			return map;
		}

		public static int Now()
		{
			return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		// ---------------------------------------------------------------- state

		private string StatePath
		{
			get { return Path.Combine(DataDir, "state.json"); }
		}

		private void LoadState()
		{
			State = File.Exists(StatePath)
				? LitJson.JsonMapper.ToObject<ServerState>(File.ReadAllText(StatePath, Encoding.UTF8))
				: new ServerState();
		}

		/// <summary>Writes the state file (after every api/ request, and at Stop).</summary>
		public void SaveState()
		{
			Directory.CreateDirectory(DataDir);
			LitJson.JsonWriter writer = new LitJson.JsonWriter();
			writer.PrettyPrint = true;
			LitJson.JsonMapper.ToJson(State, writer);
			string temp = StatePath + ".tmp";
			File.WriteAllText(temp, writer.ToString(), new UTF8Encoding(false));
			if (File.Exists(StatePath))
			{
				File.Delete(StatePath);
			}
			File.Move(temp, StatePath);
		}
	}

	/// <summary>A client's session, found by its cookie.</summary>
	public class Session
	{
		public string Id;
		/// <summary>The logged-in user, 0 before login or create.</summary>
		public int UserId;
		/// <summary>The key handed out by user/login_start, then by user/login for user/create.</summary>
		public string Key;
	}
}
