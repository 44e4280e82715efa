/*
 * Scales targetGraphic toward minScale on pointer down and back to baseScale on up, click or exit.
 * Move and deselect revert the scale only while the pointer is held, and enter re-applies the
 * pressed scale only in that state. Both transitions are skipped while the Button is disabled or
 * not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ボタン用挙動          イベントでEnterが取得できないので、UnityEngine.EventSystems.IPointerEnterHandlerを使用した直す
/// </summary>
[RequireComponent(typeof(Button))][DisallowMultipleComponent]
public class ButtonAnimation : MonoBehaviour 
, IPointerClickHandler
, IPointerUpHandler
, IPointerDownHandler
, IPointerEnterHandler
, IPointerExitHandler
, IMoveHandler
, IDeselectHandler
{
	/// <summary>
	/// アニメーション対象
	/// </summary>
	public Graphic		targetGraphic;

	private Button baseBtn;

	private bool pointerDown;

	/// <summary>
	/// The defaults press the graphic to 1.1 times its size, so it grows rather than shrinks.
	/// SetAnimation replaces all three values.
	/// </summary>
	private float minScale = 1.1f;
	private float baseScale = 1f;
	private float scaleTime = 0.15f;

	protected void Awake()
	{
		// イベントではEnterとストロークを取得できないため、
		// IPointerEnterHandler　に置き換えた＋中に混ざるとキモチワルーイので切り離し
		baseBtn = GetComponent<Button>();
		pointerDown = false;
	}

	public void SetAnimation(float baseScale, float minScale, float scaleTime)
	{
		this.baseScale = baseScale;
		this.minScale = minScale;
		this.scaleTime = scaleTime;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		RevertScale();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pointerDown = false;
		RevertScale();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pointerDown = true;
		ScaleDown();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Re-entering with the button still held restores the pressed scale after an exit reverted
		// it.
		if (!pointerDown) return;
		ScaleDown();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		RevertScale();
	}

	public void OnMove(AxisEventData eventData)
	{
		if (!pointerDown) return;
		RevertScale();
	}

	public void OnDeselect(BaseEventData eventData)
	{
		if (!pointerDown) return;
		RevertScale();
	}

	private void ScaleDown()
	{
		if (!baseBtn.enabled ||  !baseBtn.interactable) return;
		// Only the x scale is compared, so a tween is started only when x differs from the target.
		if (targetGraphic.transform.localScale.x != minScale)
		{
			Go.killAllTweensWithTarget(targetGraphic.transform);
			Go.to(targetGraphic.transform, scaleTime,new GoTweenConfig()
			           .scale(minScale)
			           .setEaseType(GoEaseType.QuadOut)
			          );
			
		}
	}
	private void RevertScale()
	{
		if (!baseBtn.enabled ||  !baseBtn.interactable) return;
		if (targetGraphic.transform.localScale.x != baseScale)
		{
			Go.killAllTweensWithTarget(targetGraphic.transform);
			// Reverting uses half of scaleTime, which is 0.075 s with the default 0.15.
			Go.to(targetGraphic.transform, scaleTime/2, new GoTweenConfig()
			      .scale(baseScale)
			      .setEaseType(GoEaseType.BounceOut)
			      );
		}
	}
}
