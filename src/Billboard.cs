/*
 * Each frame, turns this object toward a camera, using the main camera when none is assigned; the
 * rotation mode decides how it turns.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

	public enum ROT_MODE{
		NORMAL,
		ENABLE_V,
		V_ONLY
	}

	public Camera targetCamera;
	public ROT_MODE rotMode = ROT_MODE.NORMAL;

	void Start () {
		if(targetCamera==null){
			targetCamera = Camera.main;
		}
	}
	
	void Update () {
		Vector3 targetVector = targetCamera.transform.position;

		switch(rotMode){
		case ROT_MODE.ENABLE_V:
			// ENABLE_V aims straight at the camera, tilting up or down as well.
			transform.LookAt(targetVector);
			break;
		case ROT_MODE.NORMAL:
			// The target is flattened to this object's height, so NORMAL turns only about the
			// vertical axis.
			targetVector.y = transform.position.y;
			transform.LookAt(targetVector);
			break;
		case ROT_MODE.V_ONLY:
			// V_ONLY copies the camera's rotation instead of aiming at the camera.
			transform.localRotation = targetCamera.transform.rotation;
			break;
		}
	}
}
