// Stand-in for Unity's asset types (Texture, Texture2D, Sprite, Material, Shader, Mesh, AudioClip, TextAsset,
// ScriptableObject, RuntimeAnimatorController): plain state, no pixels.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{

	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public virtual int width
		{
			get { return m_width; }
		}

		public virtual int height
		{
			get { return m_height; }
		}
	}

	public enum TextureFormat
	{
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		/// <summary>
		/// The format and mipChain arguments are ignored here, while Unity uses them to choose the
		/// texture's format and mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		/// <summary>
		/// This does nothing here, while Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		// Reads the size from PNG or JPEG data; false (texture unchanged) for anything else, as Unity.
		public bool LoadImage(byte[] data)
		{
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				m_width = BigEndian(data, 16);
				m_height = BigEndian(data, 20);
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						m_height = (data[i + 5] << 8) | data[i + 6];
						m_width = (data[i + 7] << 8) | data[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		static int BigEndian(byte[] b, int i)
		{
			return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
		}

		// Lays the textures out left to right in one row; returns their rects in UV space.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
		{
			int w = 0, h = 0;
			foreach (Texture2D t in textures)
			{
				w += (t == null ? 0 : t.width) + padding;
				h = Math.Max(h, t == null ? 0 : t.height);
			}
			m_width = Math.Max(1, Math.Min(w, maximumAtlasSize));
			m_height = Math.Max(1, Math.Min(h, maximumAtlasSize));
			Rect[] rects = new Rect[textures.Length];
			float x = 0f;
			for (int i = 0; i < textures.Length; i++)
			{
				float tw = textures[i] == null ? 0 : textures[i].width;
				float th = textures[i] == null ? 0 : textures[i].height;
				rects[i] = new Rect(x / m_width, 0f, tw / m_width, th / m_height);
				x += tw + padding;
			}
			return rects;
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D m_texture;
		Rect m_rect;
		Vector2 m_pivot;
		float m_pixelsPerUnit = 100f;

		internal Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite s = new Sprite();
			s.m_texture = texture;
			s.m_rect = rect;
			s.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.m_pixelsPerUnit = pixelsPerUnit;
			return s;
		}

		public Texture2D texture
		{
			get { return m_texture; }
		}

		public Rect rect
		{
			get { return m_rect; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f);
				Vector3 center = new Vector3((m_rect.width / 2f - m_pivot.x) / m_pixelsPerUnit, (m_rect.height / 2f - m_pivot.y) / m_pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// This always returns a new Shader with the given name, while Unity returns null when no
		/// shader of that name exists.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class Mesh : Object
	{
		public Vector2[] uv { get; set; } = new Vector2[0];

		// Only the UVs are kept: the combined mesh holds those of every part in order.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector2> uvs = new List<Vector2>();
			foreach (CombineInstance c in combine)
				if (c.mesh != null)
					uvs.AddRange(c.mesh.uv);
			uv = uvs.ToArray();
		}
	}

	// Placeholder clips are silent and 0 seconds long.
	public sealed class AudioClip : Object
	{
		public float length
		{
			get { return 0f; }
		}

		public int frequency
		{
			// This is fixed at 44100 here, while Unity gives the clip's own sample rate.
			get { return 44100; }
		}

	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			m_bytes = Encoding.UTF8.GetBytes(text ?? "");
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_bytes); }
		}
	}
}
