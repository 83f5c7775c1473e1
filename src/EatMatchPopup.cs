/*
 * A popup that lists card groups as toggle rows and reports which row the player picks. UpdateView
 * destroys the old rows, then builds one SelectableCardList per card-number array from the
 * prefabs, parents it under ListGroup and subscribes to its selection. OnCardListSelectChanged
 * raises SelectChangedEvent with this popup and the row's position. Show and Hide switch the
 * GameObject and drive an optional Animator's Visible flag, and Hide also clears the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Components.Card;
using UnityEngine.Events;

public class EatMatchPopup : MonoBehaviour
{
    [System.Serializable]
    public class SelectChangeEvent : UnityEvent<EatMatchPopup, int> { }
    [SerializeField]
    ScripCardSprite CardPrefab;
    [SerializeField]
    SelectableCardList CardListPrefab;
    [SerializeField]
    ToggleGroup ListGroup;
    private List<SelectableCardList> m_CardList = new List<SelectableCardList>();

    /// <summary>
    /// 吃牌动画控制器
    /// </summary>
    Animator m_Animator;
    /// <summary>
    /// With no Animator attached the field stays null, so the lookup repeats on each access and
    /// Show/Hide skip the animation.
    /// </summary>
    Animator Animator
    {
        get
        {
            if (m_Animator == null)
            {
                m_Animator = GetComponent<Animator>();
            }
            return m_Animator;
        }
    }

    public SelectableCardList Selection
    {
        get; private set;
    }

    /// <summary>
    /// 吃牌选择变化事件
    /// </summary>
    public SelectChangeEvent SelectChangedEvent;


    /// <summary>
    /// 弹框是否可视
    /// </summary>
    public bool Visible
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        if (Animator != null) Animator.SetBool("Visible", true);
    }

    public void UpdateView(IEnumerable<ScripCardType.TScripCardNo[]> list)
    {
        Clear();
        foreach (var cards in list)
        {
            SelectableCardList sl = InstantiateCardList(cards);
            // false keeps the row's local layout under the group instead of its world position.
            sl.transform.SetParent(ListGroup.transform, false);
            sl.CardList.UpdateChildrenTransform(false);
            sl.SelectChangedEvent.AddListener(OnCardListSelectChanged);
            // Sharing one ToggleGroup keeps at most one row switched on.
            sl.Toggle.group = ListGroup;
            m_CardList.Add(sl);
        }
    }

    /// <summary>
    /// 隐藏弹框
    /// </summary>
    public void Hide()
    {
        Clear();
        if (this.gameObject.activeSelf)
        {
            if (Animator != null) Animator.SetBool("Visible", false);
            this.gameObject.SetActive(false);
        }
    }

    void Clear()
    {
        foreach (var l in m_CardList)
        {
            l.Toggle.onValueChanged.RemoveAllListeners();
            l.CardList.Clear(true);
            Destroy(l.gameObject);
        }
        m_CardList.Clear();
        Selection = null;
    }

    public void OnCardListSelectChanged(SelectableCardList list)
    {
        // Picking the row that is already selected raises nothing.
        if (list == Selection)
        {
            return;
        }
        Selection = list;
        // The index is the row's position in the sequence given to UpdateView; the third array
        // gives 2.
        SelectChangedEvent.Invoke(this, m_CardList.IndexOf(Selection));
    }

    private SelectableCardList InstantiateCardList(ScripCardType.TScripCardNo[] cardNos)
    {
        var sl = Instantiate(CardListPrefab);
        CardSpriteBase[] cards = new CardSpriteBase[cardNos.Length];
        for (int i = 0; i < cardNos.Length; i++)
        {
            cards[i] = Instantiate(CardPrefab);
            cards[i].Value = (int)cardNos[i];
            cards[i].transform.localRotation = Quaternion.identity;
        }
        sl.CardList.AddRange(cards, false);
        return sl;
    }
}
