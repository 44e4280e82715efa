/*
 * Shakes this RectTransform around the position it had in Awake. ShakeStart stores an offset and
 * calls toPosi, which tweens to base plus offset and on completion calls toNega. toNega tweens to
 * base minus offset and calls toPosi again, so the two loop. ShakeEnd only clears the flag, and
 * the next leg to run snaps back to base.
 */
using UnityEngine;
/*--------------------------------------------------------------------------
Field
--------------------------------------------------------------------------*/
public class Field : MonoBehaviour {
	//----------------------------------------------
	private bool isShake;
	/// <summary>
	/// Captured once in Awake; every shake leg and the final snap are measured from it.
	/// </summary>
	private Vector3 basePos;

	//----------------------------------------------
	private Vector2 shakeVec;
	private RectTransform rt;

	/*---------------------------------------------------------------------
	Awake
	---------------------------------------------------------------------*/
	void Awake(){
		rt = gameObject.GetComponent<RectTransform>();
		isShake = false;
		basePos = rt.localPosition;
		shakeVec = new Vector2(0f,0f);
	}

	/*---------------------------------------------------------------------
	shake初期化
	---------------------------------------------------------------------*/
	public void ShakeStart(float x, float y){
		isShake = true;
		shakeVec.x = x;
		shakeVec.y = y;
		// An offset of (10, 0) swings x between base+10 and base-10, at 0.05 s per leg.
		toPosi();
	}
	public void ShakeEnd(){
		// The running tween is not stopped; it finishes its leg before the next callback snaps to
		// basePos.
		isShake = false;
	}
	/*---------------------------------------------------------------------
	１方向に移動
	---------------------------------------------------------------------*/
	public void toPosi(AbstractGoTween tween = null){
		// The flag is checked at the start of every leg; that is where the loop ends.
		if(!isShake){
			rt.localPosition = basePos;
			return;
		}
		Vector3 temp = basePos;
		temp.x = temp.x + shakeVec.x;
		temp.y = temp.y + shakeVec.y;
		
		Go.to( rt, 0.05f, new GoTweenConfig().localPosition(temp, false).onComplete(toNega));
	}
	
	/*---------------------------------------------------------------------
	逆方向に移動
	---------------------------------------------------------------------*/
	public void toNega(AbstractGoTween tween = null){
		if(!isShake){
			rt.localPosition = basePos;
			return;
		}
		Vector3 temp = basePos;
		temp.x = temp.x - shakeVec.x;
		temp.y = temp.y - shakeVec.y;
		
		Go.to( rt, 0.05f, new GoTweenConfig().localPosition(temp, false).onComplete(toPosi));
	}

}
