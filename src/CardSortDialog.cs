/*
 * Edits the card sort settings held in GameWork.CardSort through a dialog of toggle buttons and a
 * sort-type radio group. Init copies the stored filter flags and sort type into the buttons. The
 * Enter button's handler, onEnterButton, writes the button states back, so Init should run before
 * the dialog is shown. The Close button only closes the dialog, so changes reach GameWork.CardSort
 * only through Enter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardSortDialog : DialogBase
{
  [SerializeField]
  public CardSortDialog.SortSelectableButton[] typeFilter;
  [SerializeField]
  public CardSortDialog.SortSelectableButton[] auraFilter;
  [SerializeField]
  public CardSortDialog.SortSelectableButton[] tribeFilter;
  public RadioButtonGroup sortType;
  private Button closeButton;
  private Button enterButton;
  private Action callback;

  /// <summary>
  /// Buttons are found by child name under window. A child without a Button component gets no
  /// listener.
  /// </summary>
  public override void SubAwake()
  {
    this.closeButton = this.window.transform.Find("Close").GetComponent<Button>();
    this.enterButton = this.window.transform.Find("Enter").GetComponent<Button>();
    if (null != this.closeButton)
      this.closeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
      {
        this.Close();
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203", false, 0.0f);
      }));
    if (null == this.enterButton)
      return;
    this.enterButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0.0f);
      this.onEnterButton();
      // The stored callback goes to collbackClose only on the Enter path, so closing through Close
      // leaves collbackClose as it was.
      this.collbackClose = this.callback;
      this.Close();
    }));
  }

  public void Init(Action callbackFunc = null)
  {
    this.callback = callbackFunc;
    for (int index = 0; index < this.typeFilter.Length; ++index)
      this.typeFilter[index].selectableButton.Switch(GameWork.CardSort.GetTypeFilter(this.typeFilter[index].param));
    for (int index = 0; index < this.auraFilter.Length; ++index)
      this.auraFilter[index].selectableButton.Switch(GameWork.CardSort.GetAuraFilter(this.auraFilter[index].param));
    for (int index = 0; index < this.tribeFilter.Length; ++index)
      this.tribeFilter[index].selectableButton.Switch(GameWork.CardSort.GetTribeFilter(this.tribeFilter[index].param));
    this.sortType.Select(GameWork.CardSort.sortTypeID);
  }

  public override void Open()
  {
    base.Open();
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204", false, 0.0f);
  }

  public void onEnterButton()
  {
    for (int index = 0; index != this.typeFilter.Length; ++index)
      GameWork.CardSort.SetTypeFilter(this.typeFilter[index].param, this.typeFilter[index].selectableButton.IsSelect());
    for (int index = 0; index != this.auraFilter.Length; ++index)
      GameWork.CardSort.SetAuraFilter(this.auraFilter[index].param, this.auraFilter[index].selectableButton.IsSelect());
    for (int index = 0; index != this.tribeFilter.Length; ++index)
      GameWork.CardSort.SetTribeFilter(this.tribeFilter[index].param, this.tribeFilter[index].selectableButton.IsSelect());
    GameWork.CardSort.SetSortType(this.sortType.GetSelectID());
  }

  [Serializable]
  public struct SortSelectableButton
  {
    public int param;
    public SelectableButton selectableButton;
  }
}
