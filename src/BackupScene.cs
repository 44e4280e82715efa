/*
 * Lets the player view their data transfer code and enter one received from another device. On
 * start it fetches the current code from the server and points the header back button at the title
 * or the menu, depending on `m_returnScene`. Submitting a code runs two requests in a row on the
 * shared `WWW_Array` component. The first request's callbacks take the key it returns, build the
 * payload, and then send the second request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MsgPack;

public class BackupScene : MainSceneBase
{
    WWW_Array m_www;
    /// <summary>
    /// Filled only when the fetch in `SceaneStart` reports "OK"; otherwise it stays null.
    /// </summary>
    string m_code;

    // パケットパック用オブジェクト
    ObjectPacker m_packer;

    protected override void SceaneAwake()
    {
        m_www = gameObject.AddComponent<WWW_Array>();
        m_packer = new ObjectPacker();
    }

    protected override IEnumerator SceaneStart()
    {

        m_www.m_isEncript = true;
        yield return StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "user/get_inherit_code", true));
        // Success means a "state" of "OK"; the code is then read from the "inherit_code" entry of
        // the "data" dictionary.
        if (m_www.m_Dict["state"].ToString() == "OK")
        {
            Dictionary<string, object> dict = (Dictionary<string, object>)m_www.m_Dict["data"];
            m_code = dict["inherit_code"].ToString();
        }
        else
        {
            DialogManager.Instance.Normal(GameObject.Find("OverUI"), "通信に失敗しました。", () =>
            {
            });
        }

        Header hader = GetHeader();
        // Coming from the title, the back button is moved under OverUI before the header is
        // hidden, so the button stays visible and still leads to the title.
        if (GameWork.TempWork.m_returnScene == SCENE_INDEX.TitleScene)
        {
            hader.SetBackButtonScene(SCENE_INDEX.TitleScene);
            GameObject.Find("Header/BackButton").transform.SetParent(GameObject.Find("OverUI").transform, false);
            GameObject.Find("Header").SetActive(false);
        }
        else
        {
            hader.SetBackButtonScene(SCENE_INDEX.MenuScene);
        }
        yield return null;
    }

    protected override void SceaneOnDestroy()
    {
    }

    public void onIssueButton()
    {
        DialogManager.Instance.Normal(GameObject.Find("OverUI"), "このコードを入力するとデータを引き継ぐことができます。\n\n<color=#fff04cff>" + m_code + "</color>\n\n<size=18>※一度入力したコードは破棄され、\n再度使用することはできません。\n※有効期限は発行から1年間となります。</size>", () =>
        {
        });
    }

    public void onInputButton()
    {
        DialogManager.Instance.Input(GameObject.Find("OverUI"), "引き継ぎコード入力", "※半角英数のみ入力できます", "", onInputEnd);
    }

    public void onInputEnd(string inputCode)
    {
        // Shared by both callbacks. The first request's success handler fills it, and the
        // completion handler sends the second request only if it is non-null, so a failed first
        // request sends nothing more.
        WWWForm form = null;
        m_www.SetCallBackOnSuccess((www1) =>
        {
            // The first response carries an encrypted key. It is decrypted, packed with MsgPack
            // together with the entered code, encrypted again and posted as the single "data"
            // field.
            string key = Encrypt.DecryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, m_www.m_Dict["key"].ToString());

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("inherit_code", inputCode);
            dict.Add("key", key);
            string enc = Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, m_packer.Pack(dict));
            form = new WWWForm();
            form.AddField("data", enc);
        });
        m_www.SetCallBackOnCompleate(() =>
        {
            if (form != null)
            {
                // The success handler is replaced before the second request starts, so the second
                // response is checked for "state" OK instead of rebuilding the form.
                m_www.SetCallBackOnSuccess((www2) =>
                {
                    if (www2.m_Dict.ContainsKey("state") && www2.m_Dict["state"].ToString() == "OK")
                    {
                        DialogManager.Instance.Normal(GameObject.Find("OverUI"), "引き継ぎに成功しました。\nタイトル画面へ戻ります。", () =>
                        {
                            ChangeScene(SCENE_INDEX.TitleScene, true);
                        });
                    }
                    else
                    {
                        DialogManager.Instance.Normal(GameObject.Find("OverUI"), "引き継ぎに失敗しました。\nコードを確認し、再度お試し下さい。", () =>
                        {
                        });
                    }
                });
                StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "user/inherit", form));
            }
        });
        // Starts the first request; all later steps run from the callbacks set above.
        StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "user/inherit_start", true));
    }

}
