/*
 * An empty component with no behavior of its own.
 */
using UnityEngine;

public class ObjectSwipe : MonoBehaviour
{
}
