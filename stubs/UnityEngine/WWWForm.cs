// Stand-in for Unity's UnityEngine.WWWForm: form fields sent url-encoded, or as multipart once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		private readonly List<string> m_names = new List<string>();
		private readonly List<byte[]> m_values = new List<byte[]>();
		private readonly List<string> m_fileNames = new List<string>();
		private readonly List<string> m_types = new List<string>();
		private bool m_containsFiles;
		private readonly string m_boundary;

		public WWWForm()
		{
			m_boundary = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		public void AddField(string fieldName, string value)
		{
			m_names.Add(fieldName);
			// A null value becomes an empty field here; Unity's WWWForm hands it to
			// Encoding.GetBytes, which throws.
			m_values.Add(Encoding.UTF8.GetBytes(value ?? string.Empty));
			m_fileNames.Add(null);
			m_types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_containsFiles = true;
			m_names.Add(fieldName);
			m_values.Add(contents);
			m_fileNames.Add(fileName ?? fieldName + ".dat");
			m_types.Add(mimeType ?? "application/octet-stream");
		}

		public byte[] data
		{
			get
			{
				MemoryStream stream = new MemoryStream();
				if (m_containsFiles)
				{
					for (int i = 0; i < m_names.Count; i++)
					{
						string head = "--" + m_boundary + "\r\n"
							+ "Content-Type: " + m_types[i] + "\r\n"
							+ "Content-disposition: form-data; name=\"" + m_names[i] + "\""
							+ (m_fileNames[i] != null ? "; filename=\"" + m_fileNames[i] + "\"" : string.Empty)
							+ "\r\n\r\n";
						Write(stream, Encoding.UTF8.GetBytes(head));
						Write(stream, m_values[i]);
						Write(stream, Encoding.UTF8.GetBytes("\r\n"));
					}
					Write(stream, Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n"));
				}
				else
				{
					for (int i = 0; i < m_names.Count; i++)
					{
						string pair = (i > 0 ? "&" : string.Empty)
							+ Escape(m_names[i]) + "=" + Escape(Encoding.UTF8.GetString(m_values[i]));
						Write(stream, Encoding.UTF8.GetBytes(pair));
					}
				}
				return stream.ToArray();
			}
		}

		private static void Write(MemoryStream stream, byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
		}

		// Percent-encoding of the UTF-8 bytes, a space as '+'.
		private static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
				{
					sb.Append(c);
				}
				else if (c == ' ')
				{
					sb.Append('+');
				}
				else
				{
					sb.Append('%').Append(b.ToString("X2"));
				}
			}
			return sb.ToString();
		}
	}
}
