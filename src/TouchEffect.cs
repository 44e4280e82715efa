/*
 * On each press reported by GameInput, two copies of a prefab are spawned under the GUI canvas at
 * the touch point. The prefab is loaded once in Start. Each copy grows from zero to scale 2 while
 * fading from 0.7 alpha to fully transparent. When its fade ends, it destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchEffect : SingletonMonoBehaviour<TouchEffect> {
	GameObject m_gobj;
	// Use this for initialization
	void Start () {
		m_gobj = GameObjMng.Instance.GetLoad("Sprite/Common/TouchEffect");
	}
	
	// Update is called once per frame
	void Update () {

		if(GameInput.GetOnDown())
		{

			int i;
			float Tweentime = 0.5f;
			// Two passes give a double ripple: i=0 starts at once and i=1 starts 0.2 s later,
			// through setDelay(i * .2f).
			for(i = 0; i < 2; i++)
			{
				GameObject r_canvas = GameObject.Find("GUI/Canvas");
				GameObject gobj = GameObject.Instantiate(m_gobj);
				gobj.transform.SetParent(r_canvas.transform);
				Image img = gobj.GetComponent<Image>();
				Vector3 pos = GUICamera.Instance.ScreenToWorldPoint(GameInput.GetPos());
				pos.z = 0;
				img.transform.position= pos;
				// After placing the image in world space, local z is zeroed so it lies on the
				// canvas plane.
				pos = img.transform.localPosition;
				pos.z = 0;
				img.transform.localPosition= pos;
				img.transform.localScale = new Vector3(0.0f,0.0f,1.0f);
				
				Go.to (img.transform, Tweentime,new GoTweenConfig()
				       .scale (2.0f)
				       .setDelay(i * .2f));
				
				
				
				
				img.color= new Color(1.0f,1.0f,1.0f,0.7f);
				Go.to (img, Tweentime,new GoTweenConfig()
				       .colorProp("color",new Color(1.0f,1.0f,1.0f,0.0f))
				       .setEaseType(GoEaseType.QuadIn)
				       .setDelay(i * .2f)
				       .onComplete(AbstractGoTween=>{
					// The completion callback receives the tween. Its target is the Image passed
					// to Go.to, so the cast recovers it and its GameObject can be destroyed.
					GoTween tween=(GoTween)AbstractGoTween;
					Image obj=(Image)tween.target;
					Object.Destroy(obj.gameObject);
				}));
				
			}


		}
	}
}
