using UnityEngine;
using System.Collections;

/// <summary>
/// Title scene, build index 0. MainSceneBase.Start syncs the user here (login, or create on the
/// first launch); once the loading is closed, the scene that the tutorial state calls for follows.
/// </summary>
public class TitleScene : MainSceneBase
{
    //-----------------------------
    protected override IEnumerator SceaneStart()
    {
        yield return null;
    }

    //-----------------------------
    protected override void SceaneUpdate()
    {
        // Waits for the sync; a failed sync leaves the player on the title.
        if (m_changeScene != SCENE_INDEX.NUM || !SingletonMonoBehaviour<UserDataAccessor>.Instance.IsSuccess())
        {
            return;
        }

        if (GameWork.PlayerData.IsTutoClear())
        {
            ChangeScene(SCENE_INDEX.HomeScene);
        }
        else
        {
            // The first entry routes on to the scene of the current tutorial step.
            ChangeScene(SCENE_INDEX.FirstEntryScene);
        }
    }
}
