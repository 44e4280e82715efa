// Stand-in for Unity's built-in components the game uses (Renderer, SpriteRenderer, MeshRenderer, MeshFilter, TextMesh,
// ParticleSystem, Animator, Animation, AudioSource, Camera, CanvasGroup, Collider2D, BoxCollider2D): plain state, nothing drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Plane = 4,
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// This returns the stored material as it is, while Unity's Renderer.material makes an
		/// instance copy of a shared material on first access.
		/// </summary>
		public Material material { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public sealed class ParticleSystem : Component
	{
		bool m_playing;
		bool m_paused;

		public bool isPlaying
		{
			get { return m_playing; }
		}

		public bool isPaused
		{
			get { return m_paused; }
		}

		public void Play()
		{
			m_playing = true;
			m_paused = false;
		}

		public void Pause()
		{
			m_playing = false;
			m_paused = true;
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
		}
	}

	// Parameters are kept; no state machine runs.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

		public float speed { get; set; } = 1f;
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
		}

		public void SetBool(string name, bool value)
		{
			// Any name is stored here, while Unity's Animator logs a warning for a parameter the
			// controller does not define.
			m_parameters[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			m_parameters[name] = value;
		}

	}

	public sealed class AnimationState
	{
		public float speed { get; set; } = 1f;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();

		/// <summary>
		/// m_states is never filled, so this enumerates nothing, while Unity's Animation yields one
		/// AnimationState per clip.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_states.ToArray().GetEnumerator();
		}
	}

	// Plays nothing; isPlaying stays true until Stop or until the clip's length has passed (placeholder clips: 0 s).
	public sealed class AudioSource : Behaviour
	{
		AudioClip m_clip;
		bool m_playing;
		int m_playFrame;
		float m_startTime;
		float m_pausedAt;

		public AudioClip clip
		{
			get { return m_clip; }
			set
			{
				m_clip = value;
				m_playing = false;
				m_pausedAt = 0f;
			}
		}

		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;

		public bool isPlaying
		{
			get
			{
				if (!m_playing)
					return false;
				if (Time.frameCount == m_playFrame || Time.time < m_startTime)
					return true;
				if (m_clip != null && (loop || Time.time - m_startTime < m_clip.length))
					return true;
				m_playing = false;
				return false;
			}
		}

		public float time
		{
			get
			{
				if (m_clip == null)
					return 0f;
				if (!isPlaying)
					return m_pausedAt;
				float t = Math.Max(0f, Time.time - m_startTime);
				return m_clip.length > 0f ? t % m_clip.length : 0f;
			}
			set
			{
				m_pausedAt = value;
				m_startTime = Time.time - value;
			}
		}

		public int timeSamples
		{
			get { return m_clip == null ? 0 : (int)(time * m_clip.frequency); }
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			if (m_clip == null)
				return;
			m_playing = true;
			m_playFrame = Time.frameCount;
			m_startTime = Time.time + delay - m_pausedAt;
			m_pausedAt = 0f;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			m_pausedAt = time;
			m_playing = false;
		}

		public void Stop()
		{
			m_playing = false;
			m_pausedAt = 0f;
		}
	}

	// An orthographic camera over the screen: orthographicSize world units from the centre to the top edge.
	public sealed class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float orthographicSize { get; set; } = 5f;

		public static Camera main
		{
			get
			{
				foreach (Object o in EngineLoop.FindAll(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}

		float PixelWidth
		{
			get { return rect.width * Screen.width; }
		}

		float PixelHeight
		{
			get { return rect.height * Screen.height; }
		}

		float UnitsPerPixel
		{
			get { return PixelHeight == 0f ? 0f : orthographicSize * 2f / PixelHeight; }
		}

		/// <summary>
		/// The camera is treated as orthographic and its rotation is ignored here, while Unity
		/// projects through the camera's actual settings and orientation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float u = UnitsPerPixel;
			Vector3 p = transform.position;
			float sx = position.x - rect.x * Screen.width - PixelWidth / 2f;
			float sy = position.y - rect.y * Screen.height - PixelHeight / 2f;
			return new Vector3(p.x + sx * u, p.y + sy * u, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float u = UnitsPerPixel;
			Vector3 p = transform.position;
			float sx = u == 0f ? 0f : (position.x - p.x) / u;
			float sy = u == 0f ? 0f : (position.y - p.y) / u;
			return new Vector3(sx + rect.x * Screen.width + PixelWidth / 2f, sy + rect.y * Screen.height + PixelHeight / 2f, position.z - p.z);
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class Collider2D : Behaviour
	{
		/// <summary>
		/// The base class never reports an overlap, so only BoxCollider2D can be hit here, while
		/// Unity tests every 2D collider shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point)
		{
			return false;
		}
	}

	// An axis-aligned box (rotation is not taken into account).
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 centre = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			return Mathf.Abs(point.x - centre.x) <= Mathf.Abs(size.x * scale.x) / 2f
				&& Mathf.Abs(point.y - centre.y) <= Mathf.Abs(size.y * scale.y) / 2f;
		}
	}

	// The enabled 2D colliders of active objects in the x/y plane; where several hold a point, the one of the lowest z.
	public class Physics2D
	{
		// Only the collider that holds the origin is found (queriesStartInColliders): a ray that starts outside
		// every collider hits nothing here.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			return new RaycastHit2D { m_collider = OverlapPoint(origin) };
		}

		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D found = null;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (c.isActiveAndEnabled && c.OverlapPoint(point) && (found == null || c.transform.position.z < found.transform.position.z))
				{
					found = c;
				}
			}
			return found;
		}
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_collider;

		public Collider2D collider
		{
			get { return m_collider; }
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleCenter = 4,
	}

	public struct TextGenerationSettings
	{
		public int fontSize;
	}

	// Rough sizes: one fontSize per character, as the UI Text stand-in measures.
	public sealed class TextGenerator
	{
		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			return (str == null ? 0 : str.Length) * settings.fontSize;
		}
	}

	[Serializable]
	public class RectOffset
	{
		[SerializeField]
		int m_Left;
		[SerializeField]
		int m_Right;

		public RectOffset()
		{
		}

		/// <summary>
		/// The top and bottom values are dropped here, while Unity's RectOffset keeps all four
		/// sides.
		/// </summary>
		public RectOffset(int left, int right, int top, int bottom)
		{
			m_Left = left;
			m_Right = right;
		}

		public int left { get { return m_Left; } }
		public int right { get { return m_Right; } }
	}
}
