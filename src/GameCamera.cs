using UnityEngine;

//------------------------------------
//カメラ基底
//------------------------------------
/// <summary>
/// Camera of the 960x540 layout: the viewport is letterboxed to 16:9 inside the real screen, and
/// m_ScreenOffsetX/Y and m_ScreenScale map layout pixels to screen pixels
/// (screen = layout * scale + offset).
/// </summary>
public class GameCamera<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
	protected Camera m_camera;

	// レイアウトの左下が来るスクリーン位置
	public float m_ScreenOffsetX = 0.0f;
	public float m_ScreenOffsetY = 0.0f;
	// レイアウト1ピクセルのスクリーンピクセル数
	public Vector2 m_ScreenScale = Vector2.one;

	/*
	 *************************************************************************************
	 * MonoBehaviour関数
	 *************************************************************************************
	 * 
	 */
	protected void Awake()
	{
		m_camera = GetComponent<Camera>();

		Rect rect = calcAspect(GameDefine.DEFAULT_SCREEN_PIX_W, GameDefine.DEFAULT_SCREEN_PIX_H);
		if (m_camera != null)
		{
			m_camera.rect = rect;
		}
		m_ScreenOffsetX = Screen.width * rect.x;
		m_ScreenOffsetY = Screen.height * rect.y;
		m_ScreenScale = new Vector2(
			Screen.width * rect.width / GameDefine.DEFAULT_SCREEN_PIX_W,
			Screen.height * rect.height / GameDefine.DEFAULT_SCREEN_PIX_H);
	}

	public static Camera GetCamera()
	{
		return (Instance as GameCamera<T>).m_camera;
	}

	/// <summary>
	/// Viewport rect that fits width:height into the screen, centred: a wider screen gets bars
	/// left and right, a taller one above and below. E.g. 960x540 on a 1024x768 screen gives
	/// (0, 0.125, 1, 0.75).
	/// </summary>
	public Rect calcAspect(float width, float height)
	{
		float targetAspect = width / height;
		float screenAspect = (float)Screen.width / (float)Screen.height;
		float scaleHeight = screenAspect / targetAspect;

		Rect rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		if (scaleHeight < 1.0f)
		{
			rect.height = scaleHeight;
			rect.y = (1.0f - scaleHeight) * 0.5f;
		}
		else
		{
			float scaleWidth = 1.0f / scaleHeight;
			rect.width = scaleWidth;
			rect.x = (1.0f - scaleWidth) * 0.5f;
		}
		return rect;
	}

	/// <summary>
	/// Layout position (top-left origin, as GameInput.GetPos gives it; z is the depth from the
	/// camera) to world.
	/// </summary>
	public Vector3 ScreenToWorldPoint(Vector3 position)
	{
		Vector3 screenPos = new Vector3(
			position.x * m_ScreenScale.x + m_ScreenOffsetX,
			(GameDefine.DEFAULT_SCREEN_PIX_H - position.y) * m_ScreenScale.y + m_ScreenOffsetY,
			position.z);
		return m_camera.ScreenToWorldPoint(screenPos);
	}

	/// <summary>
	/// World to layout position (bottom-left origin, y up as in the UI).
	/// </summary>
	public Vector3 WorldToScreenPoint(Vector3 position)
	{
		Vector3 screenPos = m_camera.WorldToScreenPoint(position);
		return new Vector3(
			(screenPos.x - m_ScreenOffsetX) / m_ScreenScale.x,
			(screenPos.y - m_ScreenOffsetY) / m_ScreenScale.y,
			screenPos.z);
	}
}
