/*
 * Makes a frame image fade toward half alpha over and over, restarting each second; SetActive
 * shows or hides it and, when a parent is given, moves it under that parent at the local origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquareFrame : MonoBehaviour
{
	//intエフェクトの黄色枠
	void Start ()
	{
		Image img = this.gameObject.GetComponent<Image>();
		Go.to(img,
				1f,
				new GoTweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0.5f))
				.setEaseType(GoEaseType.BackOut)
				.setIterations(-1, GoLoopType.RestartFromBeginning)
				);
	}

	public void SetActive(bool flag, Transform parent = null)
	{
		this.gameObject.SetActive(flag);
		
		if(parent != null)
		{
			// The parent is changed first and the local position zeroed afterwards, so the frame
			// ends up centred on the parent.
			this.transform.SetParent(parent);
			this.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}
}
