using UnityEngine;

/// <summary>
/// 2D空間においての共通処理
/// </summary>
public class Common2D
{
	/// <summary>
	/// 矩形VS矩形の判定
	/// </summary>
	/// <returns><c>true</c>, if rect to rect was checked, <c>false</c> otherwise.</returns>
	/// <param name="a">First rect.</param>
	/// <param name="b">Second rect.</param>
	public static bool CheckRectToRect(Rect a,Rect b){
		// The edges are inclusive, so rectangles that merely touch count as overlapping.
		if((b.x+b.width)>=a.x && (a.x+a.width)>=b.x &&
		   (b.y+b.height)>=a.y && (a.y+a.height)>=b.y){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 点VS矩形の判定
	/// </summary>
	/// <returns><c>true</c>, if point to rect was checked, <c>false</c> otherwise.</returns>
	/// <param name="a">Point.</param>
	/// <param name="b">Rect.</param>
	public static bool CheckPointToRect(Vector2 a,Rect b){
		// A point lying on the border counts as inside.
		if((b.x+b.width)>=a.x && a.x>=b.x &&
		   (b.y+b.height)>=a.y && a.y>=b.y){
			return true;
		}
		return false;
	}
}
