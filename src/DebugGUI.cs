/*
 * An empty MonoBehaviour that Unity also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DebugGUI : MonoBehaviour {
}
