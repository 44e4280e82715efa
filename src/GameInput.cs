/*
 * A static single-touch helper, with Update called once per frame. Update records where a touch
 * began, accumulates hold time and refreshes the object under the finger. GetPos maps device
 * pixels into a 540-high layout space with y flipped, using the GUICamera singleton's offset and
 * scale. CheckTouch maps rectangles back into pixels.
 */
using UnityEngine;

public class GameInput
{
	static GameObject m_hitObject = null;
	static float m_timePress = 0f;
	static Vector2 m_posFirst;

	public static void Update()
	{
		if( GetOnDown() == true ){
			m_posFirst = GetPos();
		}
		if( GetOn() == true ){
			// Hold time grows only while exactly one finger is in the Moved or Stationary phase. A
			// second finger or a release resets it to zero.
			m_timePress += Time.deltaTime;
		}
		else{
			m_timePress = 0f;
		}
		CheckCollider();
	}

	public static bool GetOn()
	{
		if( Input.touchCount == 1 ){
			Touch touch = Input.GetTouch( 0 );
			if( touch.phase == TouchPhase.Moved || 
			    touch.phase == TouchPhase.Stationary )
			{
				return true;
			}
		}
		return false;
	}

	public static bool GetOnDown()
	{
		if( Input.touchCount == 1 ){
			if( Input.GetTouch(0).phase == TouchPhase.Began ){
				return true;
			}
		}
		return false;
	}

	public static bool GetOnUp()
	{
		if( Input.touchCount == 1 ){
			Touch touch = Input.GetTouch( 0 );
			if( touch.phase == TouchPhase.Ended || 
			    touch.phase == TouchPhase.Canceled )
			{
				return true;
			}
		}
		return false;
	}

	public static Vector2 GetPos()
	{
		Vector2 vec = Vector2.zero;
		if( Input.touchCount >= 1 ){
			vec = Input.GetTouch( 0 ).position;
			vec.x = ( vec.x - SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenOffsetX ) / SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.x;
			// With offset 0 and scale 1, a touch at pixel y 40 maps to 500, so y counts down from
			// the top.
			vec.y = 540.0f - ( vec.y - SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenOffsetY ) / SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.y;
		}
		return vec;
	}

	public static bool CheckTouch( Vector2 vec, Rect rect )
	{
		// Converts the layout rect into device pixels so it can be compared with a raw touch
		// position. No y flip is applied here.
		rect.x = rect.x * SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.x + SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenOffsetX;
		rect.y = rect.y * SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.y + SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenOffsetY;
		rect.width  = ( rect.width  * SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.x );
		rect.height = ( rect.height * SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.y );
		return Common2D.CheckPointToRect( vec, rect );
	}

	static public bool CheckCollider()
	{
		Collider2D collider;
		// With no touch, GetPos returns zero, so the point at world zero is tested.
		Vector2 vecPos = SingletonMonoBehaviour<GUICamera>.Instance.ScreenToWorldPoint( GetPos() );
		collider = Physics2D.OverlapPoint( vecPos );
		if( collider ){
			// Raycast to determine the point of contact
			RaycastHit2D hit = Physics2D.Raycast( vecPos, -Vector2.up );
			// If we hit something
			if( hit ){
				// Store the hit object for later use
				m_hitObject = hit.collider.gameObject;
				return true;
			}
		}
		m_hitObject = null;
		return false;
	}

	public static GameObject GetHitObject()
	{
		if( m_hitObject != null )
		{
			return m_hitObject;
		}
		return null;
	}

	public static float GetPinchLength()
	{
		float ret = 0.0f;
		if( Input.touchCount == 2 ){
			Touch touch = Input.GetTouch( 0 );
			Vector3 vecPos1 = touch.position;
			touch = Input.GetTouch( 1 );
			Vector3 vecPos2 = touch.position;
			vecPos1 -= vecPos2;
			return vecPos1.sqrMagnitude;
		}
		return ret;
	}

	public static bool GetLongPress( float time )
	{
		if( GetOn() == true ){
			Vector2 vPos = m_posFirst - GetPos();
			int shift = 30;
			// Moving more than 30 units from the start (squared distance over 900) pushes the
			// start point far away and resets the timer. Every later frame then resets it again,
			// until a new touch begins.
			if( vPos.sqrMagnitude > shift * shift ){
				m_posFirst.x = -99999.0f;
				m_posFirst.y = -99999.0f;
				m_timePress = 0.0f;
			}

			if( m_timePress > time ){
				return true;
			}
		}
		return false;
	}
}
