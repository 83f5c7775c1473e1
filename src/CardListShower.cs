/*
 * Flips watched card lists while the pointer is near them. Entering this object starts a coroutine
 * that runs every updateRate seconds. It compares the pointer's screen x with each list's screen
 * position, and turns the list's cards 180 degrees about Y on entering or leaving the showBorder
 * band. Exiting stops the polling and flips back any list still turned.
 */
using System.Collections;
using System.Collections.Generic;
using Components.Card;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardListShower : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float showBorder;

    Coroutine m_UpdateFunc;

    /// <summary>
    /// RotateList is a toggle, because rotating twice restores the original facing. These flags
    /// must therefore stay in step with every call to it.
    /// </summary>
    Dictionary<CardListSprite, bool> m_TargetsStatus = new Dictionary<CardListSprite, bool>();
    List<CardListSprite> m_Targets = new List<CardListSprite>();

    /// <summary>
    /// 添加监控对象
    /// </summary>
    /// <param name="target"></param>
	public void AddTarget(CardListSprite target)
    {
        // Duplicate targets are ignored. New targets start unflipped.
        if (m_TargetsStatus.ContainsKey(target))
        {
            return;
        }
        m_Targets.Add(target);
        m_TargetsStatus.Add(target, false);
    }

    /// <summary>
    /// 移除监控
    /// </summary>
    /// <param name="target"></param>
    public void RemoveTarget(CardListSprite target)
    {
        if (!m_TargetsStatus.ContainsKey(target))
        {
            return;
        }
        m_Targets.Remove(target);
        m_TargetsStatus.Remove(target);
    }

    public float updateRate = 0.5f;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_UpdateFunc == null)
        {
            m_UpdateFunc = StartCoroutine(UpdateList());
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_UpdateFunc != null)
        {
            StopCoroutine(m_UpdateFunc);
            m_UpdateFunc = null;
            //恢复原况
            foreach (var item in m_Targets)
            {
                if (m_TargetsStatus[item])
                {
                    RotateList(item);
                    m_TargetsStatus[item] = false;
                }
            }
        }
    }

    private void RotateList(CardListSprite Target)
    {
        foreach (var item in Target.Cards)
        {
            item.transform.Rotate(0, 180, 0);
        }
    }

    [SerializeField]
    private Vector3 mousePos;
    [SerializeField]
    private Vector3 targetPos;

    IEnumerator UpdateList()
    {
        while (true)
        {
            foreach (var item in m_Targets)
            {
                CheckCardList(item);
            }
            yield return new WaitForSeconds(updateRate);
        }       
    }

    private void CheckCardList(CardListSprite Target)
    {
        mousePos = Input.mousePosition;
        targetPos = Camera.main.WorldToScreenPoint(Target.transform.position);

        // Only horizontal distance counts. With showBorder 50, a list at screen x 400 flips while
        // the pointer's x is between 350 and 450, at any height.
        if (Mathf.Abs(targetPos.x - mousePos.x) <= showBorder)
        {//卡牌靠进
            if (!m_TargetsStatus[Target])
            {
                RotateList(Target);
                m_TargetsStatus[Target] = true;
            }
        }
        else
        {
            if (m_TargetsStatus[Target])
            {
                RotateList(Target);
                m_TargetsStatus[Target] = false;
            }
        }
    }
}
