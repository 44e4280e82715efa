/*
 * Moves the battle camera and the point it looks at with GoKit tweens. Every frame `Update` turns
 * the camera toward the "MainLookTo" object, so tweening that object shifts the gaze while the
 * camera's own position is tweened separately. `m_isUpdate` is set when a move starts and cleared
 * by the camera tween's completion handler, so callers can poll `IsUpdate`. `Start` must run
 * first, because it records the default position and look point.
 */
using UnityEngine;

public class BattleCamera : MonoBehaviour
{
    private bool m_isUpdate = false;            // カメラワーク中
    private GameObject m_target = null;         // 通常時の注視位置
    private Vector3 m_defaultPos;               // 通常時のカメラ位置
    private Vector3 m_defaultLook;

    void Start()
    {
        m_target = GameObject.Find("MainLookTo");
        m_defaultPos = transform.position;
        m_defaultLook = m_target.transform.position;
    }

    void Update()
    {
        // Needs the "MainLookTo" object found in `Start`.
        transform.LookAt(m_target.transform);
    }

    public bool IsUpdate()
    {
        return m_isUpdate;
    }

    public Vector3 GetDefaultPos()
    {
        return m_defaultPos;
    }

    public Vector3 GetDefaultLook()
    {
        return m_defaultLook;
    }

    public bool IsDefaultPos()
    {
        return m_defaultPos == transform.localPosition;
    }

    public void ZomeInOut(Vector3 pos, float waitTime, GoEaseType easeType = GoEaseType.QuadOut)
    {
        GoTween tweenIn;
        GoTween tweenOut;
        GoTweenChain chain;
        float tweenTime = 0.5f;

        // チェインを作ってアニメーションさせる
        tweenIn = new GoTween(m_target.transform, tweenTime, new GoTweenConfig().position(pos).setEaseType(easeType));
        tweenOut = new GoTween(m_target.transform, tweenTime, new GoTweenConfig().position(m_target.transform.localPosition).setEaseType(easeType));
        chain = new GoTweenChain();
        chain.append(tweenIn);
        chain.appendDelay(waitTime);
        chain.append(tweenOut);
        chain.play();

        // 対象に向かって移動
        Vector3 moveTargetPos = new Vector3();
        float rate = 0.5f;
        // The camera moves halfway toward `pos`. From (0,10,-10) toward pos (4,0,2), it goes to
        // (2,5,-4).
        moveTargetPos.x = (pos.x - transform.position.x) * rate + transform.position.x;
        moveTargetPos.y = (pos.y - transform.position.y) * rate + transform.position.y;
        moveTargetPos.z = (pos.z - transform.position.z) * rate + transform.position.z;

        tweenIn = new GoTween(transform, tweenTime, new GoTweenConfig().position(moveTargetPos).setEaseType(easeType));
        // The return target is the local position read at call time, so a zoom started mid-move
        // comes back to that point.
        tweenOut = new GoTween(transform, tweenTime, new GoTweenConfig().position(transform.localPosition).setEaseType(easeType));

        // カメラエンド
        tweenOut.setOnCompleteHandler((AbstractGoTween) => { m_isUpdate = false; });

        chain = new GoTweenChain();
        chain.append(tweenIn);
        chain.appendDelay(waitTime);
        chain.append(tweenOut);
        chain.play();

        // Set after both chains start. The camera's return tween clears it after 0.5 + waitTime +
        // 0.5 seconds, e.g. 2 seconds for a waitTime of 1.
        m_isUpdate = true;
    }

    public void Move(Vector3 pos, Vector3 look, float time, float delay = 0.0f, GoEaseType easeType = GoEaseType.QuadOut, System.Action collback = null)
    {
        GoTween tween;

        tween = Go.to(m_target.transform, time, new GoTweenConfig().position(look).setEaseType(easeType).setDelay(delay));

        tween = Go.to(transform, time, new GoTweenConfig().position(pos).setEaseType(easeType).setDelay(delay));
        // Only the camera tween clears the flag and runs the callback. The look-point tween uses
        // the same time and delay, so both finish together.
        tween.setOnCompleteHandler((AbstractGoTween) => { m_isUpdate = false; if (collback != null) { collback(); } });

        m_isUpdate = true;
    }

    public void MoveToDefault(float time, float delay = 0.0f, System.Action collback = null)
    {
        // Returns to the position and look point captured in `Start`.
        Move(m_defaultPos, m_defaultLook, time, delay, GoEaseType.QuadOut, collback);
    }
}
