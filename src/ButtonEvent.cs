/*
 * Plays the manager's button-click clip when the pointer enters an interactable Button on the same
 * GameObject. Without a Button or a manager, nothing plays.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonEvent : MonoBehaviour, IPointerEnterHandler
{
    private Button m_Button;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_Button != null && m_Button.interactable && AudioSourceMgr.instance() != null)
        {
            AudioSourceMgr.instance().playButtonClick();
        }
    }

    void Awake()
    {
        m_Button = GetComponent<Button>();
    }

    void Start () {
	
	}
	
	void Update () {
	
	}
}
