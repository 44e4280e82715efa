/*
 * Shows one credit line by writing the given string into text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditLineL : MonoBehaviour
{
  public Text text;

  public void Set(string text)
  {
    this.text.text = text;
  }
}
