/*
 * Base component for UI scripts that forwards scene-change requests to the MainSceneBase on the
 * object named GameMainObject, doing nothing when either is absent.
 */
using UnityEngine;


/// <summary>
/// UI基底クラス.
/// </summary>
public class UIBase : MonoBehaviour
{

	public UIBase ()
	{

	}

	protected MainSceneBase GetSeneBase()
	{
		GameObject oMainScene = GameObject.Find ("GameMainObject");
		if (oMainScene != null) {
			MainSceneBase scene = oMainScene.GetComponent<MainSceneBase> ();
			if (scene) {
				return scene;
			}
		}
		return null;
	}

	public void ChangeScene(SCENE_INDEX index)
	{
		MainSceneBase scene = GetSeneBase ();
		if (scene != null) {
			scene.CallCnageScene (index);
		}
		else{
			
		}
	}

    public void PlaySE()
    {
        
    }
}
