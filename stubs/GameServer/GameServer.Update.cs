// Stand-in for the game's server: master data and resource downloads (WWW_MasterUpdate, WWW_ResUpdate,
// WWW_DLFile) and the other files under res/.
// master/<table>.xml is the XML that DB_Master.LoadDeserialize reads (XmlSerializer of List<M_*Record>), sent
// encrypted as it decrypts it; res/dat/ holds the files the download list m_dl_file_list names (a folder whose
// name ends in ".zip" is sent as that zip); any other file under res/ is sent as it is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Ionic.Zip;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		private const string DL_FILE_LIST = "m_dl_file_list";

		private readonly Dictionary<string, byte[]> m_zipCache = new Dictionary<string, byte[]>();

		/// <summary>dl_list: each table of MasterDir with the md5 sum of the file sent for it; ver: the master version.</summary>
		[Route("api/update/GetMasterList")]
		private Reply UpdateGetMasterList(Request req)
		{
			List<object> list = new List<object>();
			string[] files = Directory.GetFiles(MasterDir, "*.xml");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string name = Path.GetFileNameWithoutExtension(file);
				list.Add(Map("name", name, "md5sum", Md5(MasterFile(name))));
			}
			return Answer(Map("dl_list", list, "ver", MasterVersion));
		}

		[Route("api/update/GetCurrentVersion")]
		private Reply UpdateGetCurrentVersion(Request req)
		{
			return Answer(Map("resouse", ResourceVersion));
		}

		/// <summary>res/master/&lt;table&gt;.dat (WWW_MasterUpdate).</summary>
		[Route("res/master/*")]
		private Reply ResMaster(Request req)
		{
			string name = Path.GetFileNameWithoutExtension(req.Path);
			byte[] body = MasterFile(name);
			return body == null ? Reply.NotFound() : Reply.Bytes(body);
		}

		/// <summary>res/&lt;platform&gt;/&lt;engine version&gt;/m_dl_file_list.dat (WWW_ResUpdate.DownLoad).</summary>
		[Route("res/*/*/m_dl_file_list.dat")]
		private Reply ResDlFileList(Request req)
		{
			byte[] body = MasterFile(DL_FILE_LIST);
			return body == null ? Reply.NotFound() : Reply.Bytes(body);
		}

		/// <summary>res/&lt;platform&gt;/&lt;engine version&gt;/dat/&lt;file_name&gt; (WWW_ResUpdate.DownLoad).</summary>
		[Route("res/*/*/dat/**")]
		private Reply ResDat(Request req)
		{
			byte[] body = DatFile(req.Rest);
			return body == null ? Reply.NotFound() : Reply.Bytes(body);
		}

		/// <summary>Any other file under res/, e.g. res/Agreement01.txt.</summary>
		[Route("res/**")]
		private Reply ResFile(Request req)
		{
			string path = Path.Combine(ResDir, req.Rest);
			if (!File.Exists(path))
			{
				return Reply.NotFound();
			}
			return Reply.Bytes(File.ReadAllBytes(path), path.EndsWith(".txt", StringComparison.Ordinal) ? "text/plain; charset=utf-8" : "application/octet-stream");
		}

		/// <summary>The file sent for a table: Encrypt.EncryptRJ256 (base64 text) of its XML; null when there is none.</summary>
		protected byte[] MasterFile(string name)
		{
			string path = Path.Combine(MasterDir, name + ".xml");
			if (!File.Exists(path))
			{
				return null;
			}
			string xml = File.ReadAllText(path, Encoding.UTF8);
			if (name == DL_FILE_LIST)
			{
				xml = FillDlFileSums(xml);
			}
			string text = Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, new UTF8Encoding(false).GetBytes(xml));
			return Encoding.ASCII.GetBytes(text);
		}

		/// <summary>Sets each record's md5sum to the sum of the file its file_name names, as it is sent.</summary>
		private string FillDlFileSums(string xml)
		{
			XDocument doc = XDocument.Parse(xml);
			foreach (XElement record in doc.Root.Elements())
			{
				XElement fileName = record.Element("file_name");
				if (fileName == null)
				{
					continue;
				}
				byte[] file = DatFile(fileName.Value);
				string sum = file == null ? string.Empty : Md5(file);
				XElement md5sum = record.Element("md5sum");
				if (md5sum == null)
				{
					record.Add(new XElement("md5sum", sum));
				}
				else
				{
					md5sum.Value = sum;
				}
			}
			return doc.Declaration + Environment.NewLine + doc.ToString();
		}

		/// <summary>A file of res/dat/, or the zip of a folder of that name ending in ".zip"; null when there is none.</summary>
		protected byte[] DatFile(string relativePath)
		{
			string path = Path.Combine(Path.Combine(ResDir, "dat"), relativePath);
			if (File.Exists(path))
			{
				return File.ReadAllBytes(path);
			}
			if (!path.EndsWith(".zip", StringComparison.Ordinal) || !Directory.Exists(path))
			{
				return null;
			}
			byte[] zipped;
			if (!m_zipCache.TryGetValue(path, out zipped))
			{
				zipped = Zip(path);
				m_zipCache[path] = zipped;
			}
			return zipped;
		}

		/// <summary>A zip of a folder's files, with fixed times so that its md5 sum stays the same.</summary>
		private static byte[] Zip(string folder)
		{
			DateTime time = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			using (ZipFile zip = new ZipFile())
			{
				foreach (string file in files)
				{
					string entryName = file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
					ZipEntry entry = zip.AddEntry(entryName, File.ReadAllBytes(file));
					entry.SetEntryTimes(time, time, time);
				}
				MemoryStream stream = new MemoryStream();
				zip.Save(stream);
				return stream.ToArray();
			}
		}

		public static string Md5(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			using (MD5 md5 = MD5.Create())
			{
				foreach (byte b in md5.ComputeHash(bytes))
				{
					sb.Append(b.ToString("x2"));
				}
			}
			return sb.ToString();
		}
	}
}
