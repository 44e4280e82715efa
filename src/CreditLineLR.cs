/*
 * Fills a two-column credit line, putting textL and textR into their fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditLineLR : MonoBehaviour
{
  public Text textR;
  public Text textL;

  public void Set(string textL, string textR)
  {
    this.textL.text = textL;
    this.textR.text = textR;
  }
}
