/*
 * Wraps a card list and its Toggle as one selectable row; OnSelectChanged raises
 * SelectChangedEvent only when the toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;
using Components.Card;
using UnityEngine.Events;

public class SelectableCardList : MonoBehaviour
{
    [System.Serializable]
    public class SelectChangeEvent : UnityEvent<SelectableCardList> { }
    public SelectChangeEvent SelectChangedEvent = new SelectChangeEvent();

    public CardListSprite CardList;
    public Toggle Toggle;

    public bool IsSelect { get { return Toggle.isOn; } }

    public void OnSelectChanged(bool isSelect)
    {
        if (isSelect)
        {
            SelectChangedEvent.Invoke(this);
        }
    }
}
