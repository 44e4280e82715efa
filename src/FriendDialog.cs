/*
 * Fills a list with one friend entry for each item of a list of dictionaries. Each entry's button
 * is wired so that a click passes that friend's user id to the quest scene's friend selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FriendDialog : MonoBehaviour
{
    public GameObject friendNode;
    public Transform listRoot;

    public void Enable()
    {

    }

    public void Disable()
    {

    }
    public void SetFriendList(IList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            GameObject node = (GameObject)Instantiate(friendNode);
            node.transform.SetParent(listRoot, false);

            node.GetComponent<QuestFriendNode>().SetUserData((Dictionary<string, object>)list[i]);

            // Each item needs a nested "user_data" dictionary; its id becomes the FuncButton param
            // that is passed to onFriendSelect on click.
            T_UserDataRecord user_data = new T_UserDataRecord((Dictionary<string, object>)((Dictionary<string, object>)list[i])["user_data"]);
            node.GetComponent<FuncButton>().param = user_data.id;
            node.GetComponent<FuncButton>().callback = GameObject.Find("GameMainObject").GetComponent<QuestScene>().onFriendSelect;
            node.GetComponent<Button>().enabled = true;
        }
    }
}
