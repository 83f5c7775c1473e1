/*
 * Shows a progress bar that creeps forward in random steps while a restore runs, then fills
 * quickly and hides itself when stopped.
 */
using System.Collections;
using Components.Attributes;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RoomRestoreView : MonoBehaviour {
  [AllowNone]
  [SerializeField]
  private Image ImgSlider;

  public void StartRestore() {
    ImgSlider.fillAmount = 0;
    gameObject.SetActive(true);
    StartCoroutine(RestoreAction());
  }

  private IEnumerator RestoreAction() {
    while(ImgSlider.fillAmount < 1f) {
      // Each step waits 0.1 to 1 s and then adds 10 to 30 percent of that wait, e.g. 0.5 s adds
      // 0.05 to 0.15, about 0.2 of the bar per second on average.
      var delaySec = Random.Range(0.1f, 1f);
      yield return new WaitForSeconds(delaySec);
      var fillAmount = Random.Range(delaySec * 0.1f, delaySec * 0.3f);
      ImgSlider.fillAmount += fillAmount;
    }
  }

  private IEnumerator FillAction() {
    while(ImgSlider.fillAmount < 1f) {
      // Adds 0.02 per frame, so from 0.4 it takes 30 frames to fill before the object hides.
      ImgSlider.fillAmount += 0.02f;
      yield return null;
    }

    gameObject.SetActive(false);
  }

  public void StopRestore() {
    // Coroutines need an active object, so a hidden view is left as it is.
    if(!gameObject.activeSelf) {
      return;
    }
    StopAllCoroutines();
    StartCoroutine(FillAction());
  }
}
