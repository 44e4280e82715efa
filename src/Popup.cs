using UnityEngine;

/// <summary>
/// ポップアップ
/// Base of the small popups whose buttons call handlers that the caller sets.
/// </summary>
public class Popup : MonoBehaviour
{
	// ボタンのハンドラ
	public delegate void OnClick();
}
