/*
 * Mirrors the Toggle's isOn into the Animator bool "isOn", once at Start and then on every change.
 * Without an Animator it logs a warning and disables itself. The listener is still added, and
 * ToggleValueChanged skips the null Animator.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleAnimTransition : MonoBehaviour
{
    Animator cacheAnimator;
    Toggle cacheToggle;

    protected void Start()
    {
		cacheAnimator = GetComponent<Animator>();
        if (cacheAnimator == null)
        {
            PrettyLog.Warn("No Animator Components Found On Object, ToggleAnimTransition can Not Work!");
            this.enabled = false;
        }
		cacheToggle = GetComponent<Toggle>();
		cacheToggle.onValueChanged.AddListener(ToggleValueChanged);
		// First time update
        ToggleValueChanged(cacheToggle.isOn);
    }

    private void ToggleValueChanged(bool isOn)
    {
        if (cacheAnimator != null)
		{
            cacheAnimator.SetBool("isOn", isOn);
		}
    }
}
