using UnityEngine;

/// <summary>
/// The UI helper that plays through the scene's AudioSourceMgr (kept apart from UIUtility.cs, which
/// needs no audio).
/// </summary>
public static partial class UIUtility {
  /// <summary>
  /// Starts or stops the looping money tick sound on the number's own AudioSource.
  /// </summary>
  public static void ToggleMoneyTickSfx(Component number, bool isOn) {
    var mgr = AudioSourceMgr.instance();
    if(number == null || mgr == null) {
      return;
    }
    mgr.ToggleMoneyChangeSfx(number.GetComponent<AudioSource>(), isOn);
  }
}
