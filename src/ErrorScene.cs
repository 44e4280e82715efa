/*
 * Hides the loading icon and shows a dialog with the stored error message; when the dialog's
 * callback runs, a coroutine waits half a second, then loads the title scene by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class ErrorScene : MonoBehaviour
{
    //========================================================================
    //
    //  メンバ

    private Text m_textErrMsg;

    //========================================================================
    //
    //  公開メソッド

    public void Awake()
    {
        SingletonMonoBehaviour<LoadingIcon>.Instance.Close(true);

        SingletonMonoBehaviour<DialogManager>.Instance.Normal(
            GameObject.Find("BackScreen"),
            GameWork.TempWork.m_errMsg,
            () =>
            {
                StartCoroutine(ChangeNextScene());
            },
            string.Empty
        );
    }

    private IEnumerator ChangeNextScene()
    {
        yield return new WaitForSeconds(0.5f);

        // Loading goes by the enum member's name, so the build must hold a scene named exactly
        // that.
        SceneManager.LoadScene(SCENE_INDEX.TitleScene.ToString());
        yield break;
    }
}
