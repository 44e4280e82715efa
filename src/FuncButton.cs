/*
 * Turns a Button click into a call of callback with the stored int param; Awake hooks up the
 * click, and a click does nothing while callback is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


[RequireComponent(typeof(Button))]

public class FuncButton : MonoBehaviour
{
    public int param;
    public Action<int> callback;

    private void Awake()
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn == null)
        {
            btn = gameObject.AddComponent<Button>();
        }
        btn.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        if (callback != null)
            callback(param);
    }
}
