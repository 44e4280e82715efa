using UnityEngine;
using System.Collections;

/// <summary>
/// 情報の切り替え
/// Base of the information views that step through a list (CardInfo, CardListController,
/// CollectionCardInfo). pageNum is where the view stands in that list; a sideways flick calls
/// PageSwitch, as do the arrow buttons wired to it. A flick to the left goes to the next.
/// </summary>
public class SwitchInfomation : MonoBehaviour
{
	const float FLICK_LENGTH = 100.0f;	// フリックと判定する横の移動量(ピクセル)

	public int pageNum = 0;

	private bool	m_isTouch = false;
	private Vector2	m_posTouch;

	/// <summary>
	/// Starts watching for flicks. A coroutine is used so that a subclass may have its own Update.
	/// </summary>
	protected virtual void Awake()
	{
		StartCoroutine( CheckFlick() );
	}

	private IEnumerator CheckFlick()
	{
		while( true ){
			if( GameInput.GetOnDown() ){
				m_isTouch = true;
				m_posTouch = GameInput.GetPos();
			}else if( m_isTouch && GameInput.GetOnUp() ){
				m_isTouch = false;
				Vector2 move = GameInput.GetPos() - m_posTouch;
				// 縦より横に大きく動いたらフリック
				if( Mathf.Abs( move.x ) >= FLICK_LENGTH && Mathf.Abs( move.x ) > Mathf.Abs( move.y ) ){
					PageSwitch( move.x < 0.0f );
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// ページ切り替え: steps pageNum by one. Subclasses step their own way and show the new page.
	/// </summary>
	public virtual void PageSwitch(bool next)
	{
		pageNum += next ? 1 : -1;
	}
}
