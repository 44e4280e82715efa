/*
 * Each physics step, nudges the camera toward m_targetMove on the ground plane while it is farther
 * than m_min from m_targetLook, then faces m_targetLook.
 */
using UnityEngine;

public class PlayerCamera : GameCamera<PlayerCamera> {
	public Transform m_targetLook;
	public Transform m_targetMove;
	public float	 m_min;
	
	/*
	 *************************************************************************************
	 * MonoBehaviour関数
	 *************************************************************************************
	 * 
	 */
	void Start () {

	}
	
	void FixedUpdate () {

		//並行移動しながら視点に収める
		Vector3 new_camPos = m_camera.transform.position;
		
		//camera >> target
		Vector3 dir = m_targetLook.position - new_camPos;
		
		//一定距離離れたら近づく
		if (dir.sqrMagnitude > m_min * m_min) 
		{
			// The normalized direction is halved in x and z and y is zeroed, so each step aims at
			// most 0.5 units away horizontally.
			Vector3 pos = m_targetMove.position - new_camPos;
			pos = pos.normalized;
			
			pos.x = pos.x * 0.5f;
			pos.z = pos.z* 0.5f;
			pos.y = 0;
			
			m_camera.transform.positionTo(0.01f, new_camPos + pos, false);
			
		}
		
		//カメラの視線
		m_camera.transform.LookAt(m_targetLook.position);
	}
}
