using UnityEngine;

/// <summary>
/// 菜单面板，管理面板的打开与关闭。
/// </summary>
public class MenuPanel : MonoBehaviour {
    private void Start() {
        
    }

    private void Update() {
        
    }

    /// <summary>
    /// 打开本面板：将本物体设为激活，使其在场景中显示。
    /// </summary>
    public void OnOpen() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭本面板：将本物体设为非激活，使其从场景中隐藏。
    /// </summary>
    public void OnClose() {
        // Once inactive, this panel's own scripts stop running; another object must call OnOpen.
        gameObject.SetActive(false);
    }
}
