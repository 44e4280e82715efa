/*
 * Turns a scene name into a SCENE_INDEX and hands it to the base class's ChangeScene; the
 * lifecycle overrides do nothing beyond one frame's yield at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dummy : MainSceneBase
{

    public void Jump(string sceneName)
    {
        SCENE_INDEX sceneIndex = SCENE_INDEX.HomeScene;
        // Only "HomeScane" and "QuestScene" match exactly; any other name, null included, falls
        // back to the home scene.
        switch (sceneName)
        {
            case "HomeScane": sceneIndex = SCENE_INDEX.HomeScene; break;
            case "QuestScene": sceneIndex = SCENE_INDEX.QuestScene; break;
            default: sceneIndex = SCENE_INDEX.HomeScene; break;
        }
        ChangeScene(sceneIndex, true);
    }
    
	#region implemented abstract members of MainSceneBase

	protected override void SceaneAwake()
	{
	}

	protected override IEnumerator SceaneStart()
	{
        yield return null;
	}

	protected override void SceaneUpdate()
	{
	}

	protected override void SceaneOnDestroy()
	{
	}

	protected override void SceaneOnGUI()
	{
	}

	#endregion

}
