/*
 * Holds a help button and a close button for other code to wire up.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideSprite : MonoBehaviour {
  public Button HelpButton;
  public Button CloseButton;
}
