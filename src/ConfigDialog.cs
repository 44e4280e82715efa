/*
 * Settings dialog whose toggles mirror the mute flags in GameWork.SoundData and
 * GameWork.Quality.fpsType. Init pushes the stored values into the toggles. Each toggle handler
 * ignores its bool argument, reads its toggle's isOn, writes the setting back and plays a sound
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigDialog : DialogBase
{
  public Toggle BgmToggle;
  public Toggle SeToggle;
  public Toggle VoiceToggle;
  public Toggle FpsToggle;
  private Button closeButton;

  public override void SubAwake()
  {
    this.closeButton = this.window.transform.Find("Close").GetComponent<Button>();
    // The close button is driven through FuncButton's int callback, whose value onCloseButton
    // ignores.
    FuncButton funcButton = this.closeButton.gameObject.AddComponent<FuncButton>();
    funcButton.callback = new System.Action<int>(this.onCloseButton);
  }

  public void Init()
  {
    // A toggle shows that a sound is enabled, so it holds the inverse of the mute flag; m_MuteBGM
    // true gives isOn false.
    if ((Object) this.BgmToggle != (Object) null)
      this.BgmToggle.isOn = !GameWork.SoundData.m_MuteBGM;
    if ((Object) this.SeToggle != (Object) null)
      this.SeToggle.isOn = !GameWork.SoundData.m_MuteSE;
    if ((Object) this.VoiceToggle != (Object) null)
      this.VoiceToggle.isOn = !GameWork.SoundData.m_MuteVoice;
    if ((Object) this.FpsToggle != (Object) null)
      this.FpsToggle.isOn = GameWork.Quality.fpsType;
  }

  public override void Open()
  {
    base.Open();
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204", false, 0.0f);
  }

  public void onCloseButton(int dummy)
  {
    this.Close();
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203", false, 0.0f);
  }

  public void onBgmMuteToggle(bool flag)
  {
    GameWork.SoundData.m_MuteBGM = !this.BgmToggle.isOn;
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207", false, 0.0f);
  }

  public void onSeMuteToggle(bool flag)
  {
    GameWork.SoundData.m_MuteSE = !this.SeToggle.isOn;
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207", false, 0.0f);
  }

  public void onVoiceMuteToggle(bool flag)
  {
    GameWork.SoundData.m_MuteVoice = !this.VoiceToggle.isOn;
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207", false, 0.0f);
  }

  /// <summary>
  /// Plays the toggle sound only and changes no setting.
  /// </summary>
  public void onPushToggle(bool flag)
  {
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207", false, 0.0f);
  }

  public void onFpsLowToggle(bool flag)
  {
    // A toggle that is on sets fpsType true and a target of 60 frames per second; off sets false
    // and 30.
    GameWork.Quality.fpsType = this.FpsToggle.isOn;
    if (GameWork.Quality.fpsType)
      Application.targetFrameRate = 60;
    else
      Application.targetFrameRate = 30;
    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207", false, 0.0f);
  }
}
