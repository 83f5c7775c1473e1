/*
 * Polls the screen resolution CheckRate times per second and raises ResolutionChanged when width
 * or height differ from the last value seen. The last instance to awaken is exposed as Current,
 * and changing resolution or full screen through it raises the event at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ResolutionHelper : MonoBehaviour {
  public static ResolutionHelper Current { get; private set; }
  public UnityEvent ResolutionChanged;
  public float CheckRate = 1f;

  Resolution m_lastResolution;

  void Awake() {
    Current = this;
  }

  void OnEnable() {
    m_lastResolution = Screen.currentResolution;
    StartCoroutine(CheckResolutionChange());
  }

  IEnumerator CheckResolutionChange() {
    while(true) {
      // The wait is the reciprocal of CheckRate, e.g. 1 polls every second and 4 every 0.25 s.
      yield return new WaitForSeconds(1f / CheckRate);
      if(m_lastResolution.width == Screen.currentResolution.width
        && m_lastResolution.height == Screen.currentResolution.height
      ) {
        continue;
      }

      ResolutionChange();
    }
  }

  void ResolutionChange() {
    m_lastResolution = Screen.currentResolution;
    ResolutionChanged.Invoke();
  }

  public void SetResolution(int width, int height) {
    Screen.SetResolution(width, height, Screen.fullScreen, Screen.currentResolution.refreshRate);
    ResolutionChange();
  }

  public bool FullScreen {
    get => Screen.fullScreen;
    set {
      Screen.fullScreen = value;
      ResolutionChange();
    }
  }
}
