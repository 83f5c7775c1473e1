/*
 * Builds a face-down deal pile and hands cards from it to every player's hand layer, with optional
 * animation. InitDealCard fills the pile from a template, then a coroutine deals round-robin,
 * giving real card values only to the local seat. GetNextDealCard supplies cards for both the
 * initial deal and later single draws, and fans out the remaining pile once it shrinks to
 * WarningCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Components;
using Components.Card;
using UnityEngine;

public class PHZDealCardMachine : MonoBehaviour
{
    public GameObject DealCardObject;
    public CardListSprite DealCardList;
    public CardListSprite DealCardLast;

    /// <summary>
    /// Given to every hand layer as its MoveCurve; it reaches 1 at 90 percent of the normalized
    /// time and ends at 1.
    /// </summary>
    public AnimationCurve moveCurve = new AnimationCurve
        (new Keyframe(0, 0, 0, 0), new Keyframe(0.9f, 1, 135f, 45), new Keyframe(1, 1, 0, 0));

    private int m_dealCardIndex;        //当前已经发出去的牌
    public float CardDelyTime;
    public int WarningCount = 6;//剩余牌小于此值时触发动画
    public float ExpandAngle = 5;//扩散时每张牌偏移的角度
    public float ExpandLength = 8;//扩散时每张牌的拉伸长度

    [Tooltip("拖拽阈值基础值（720p分辨率下）")]
    [SerializeField]    float BaseDragThreshold = 5;

    public CardListSprite LastDealCardList { get; private set; }
    private IList<ScripCardType.TScripCardNo> m_HandCards;
    private CardListSprite[] m_HandCardLayers;
    private int m_SelfIndex;
    private bool m_RunAnim = true;

    public void InitDealCard(CardListSprite[] handCardLayers, int selfIndex, IList<ScripCardType.TScripCardNo> cards, Action callback, bool anim)
    {
        m_HandCards = cards;
        m_RunAnim = anim;
        m_HandCardLayers = handCardLayers;
        m_SelfIndex = selfIndex;
        foreach (var handCardLayer in m_HandCardLayers)
        {
            handCardLayer.MoveCurve = moveCurve;
        }

        // Computed once and stored squared, matching the drag component's SqrThreshold.
        var dragThreshold = calcDragThresholdByScreenScale();
        DealCardList.Clear();
        // One sprite for each slot of the pile's capacity, each created with value 0 so it shows
        // no real card.
        var cardSprites = new CardSpriteBase[DealCardList.MaxCardCount];
        for (int i = 0; i < cardSprites.Length; i++)
        {
            cardSprites[i]= InstantiateCard(DealCardList.transform, 0);
            cardSprites[i].DragComponent.SqrThreshold = dragThreshold*dragThreshold;
        }
        DealCardList.AddRange(cardSprites, true);
        m_dealCardIndex = 0;
        // With animation off the coroutine never yields, so Unity runs it to completion inside
        // StartCoroutine and the callback fires before InitDealCard returns.
        StartCoroutine(DealCard(callback));
    }



    public void InitDealLastCard(ScripCardType.TScripCardNo cardNo, Action callback, bool anim)
    {
        DealCard(DealCardLast, cardNo, callback, anim);
    }

    /// <summary>
    /// The anim argument only affects the layout update. Whether the card turns with sound, or is
    /// set straight and the callback invoked at once, follows m_RunAnim from InitDealCard.
    /// </summary>
    public void DealCard(CardListSprite dealCardLayer, ScripCardType.TScripCardNo cardNo, Action callback, bool anim)
    {
        LastDealCardList = dealCardLayer;
        var getCardSprite = GetNextDealCard();
        getCardSprite.Value = (int) cardNo;
        dealCardLayer.AddCard(getCardSprite);
        dealCardLayer.UpdateChildrenTransform(anim);
        if (m_RunAnim)
        {
            PHZAudioSourceMgr.instance().playGetCard();
            StartCoroutine(CoroutineAnimCreator.RotationToTarget(getCardSprite.transform,
                dealCardLayer.CardFlyTime, Vector3.zero, callBack: callback));
        }
        else
        {
            getCardSprite.transform.localRotation = Quaternion.identity;
            if (callback != null)
                callback();
        }
    }

    IEnumerator DealCard(Action callback)
    {
        // The outer loop runs over card positions and the inner one over seats, so each seat gets
        // one card per round. With 3 seats and 20 hand cards, 60 cards leave the pile.
        for (int cardIndex = 0; cardIndex < m_HandCards.Count; cardIndex++)
        {
            for (int playerIndex = 0; playerIndex < m_HandCardLayers.Length; playerIndex++)
            {
                var value = 0;
                if (playerIndex == m_SelfIndex)
                {
                    value = (int)m_HandCards[cardIndex];
                }

                var cardSprite = GetNextDealCard();
                cardSprite.Value = value;
                cardSprite.transform.SetParent(m_HandCardLayers[playerIndex].transform);
                m_HandCardLayers[playerIndex].AddCard(cardSprite);
                m_HandCardLayers[playerIndex].UpdateChildTransform(cardIndex, m_RunAnim);
                if (m_RunAnim)
                {
                    StartCoroutine(CoroutineAnimCreator.RotationToTarget(cardSprite.transform,
                        m_HandCardLayers[playerIndex].CardFlyTime * 0.4f, Vector3.zero));
                    if (playerIndex == m_SelfIndex)
                    {
                        PHZAudioSourceMgr.instance().playDealCard();
                    }
                    yield return new WaitForSeconds(CardDelyTime);
                }
                else
                {
                    cardSprite.transform.localRotation = Quaternion.identity;
                }
            }
        }
        if (m_RunAnim)
        {
            // Waits one more flight time of the first layer, so the last card lands before the
            // callback.
            yield return new WaitForSeconds(m_HandCardLayers[0].CardFlyTime);
        }
        if (callback != null)
        {
            callback();
        }
    }

    private float calcDragThresholdByScreenScale()
    {
        if (FeatureConfig.IsMobile)
        {
            // Scales with screen height relative to 720 but never drops below the base value. At
            // 1440 pixels the threshold is 2 × 5 = 10; at 600 pixels it stays 5. Non-mobile builds
            // use 0.
            return Mathf.Max(1f,Screen.height/720f) * BaseDragThreshold;
        }
        return 0;
    }

    private CardSpriteBase InstantiateCard(Transform parent, int cardNo)
    {
        var cardObj = Instantiate(DealCardObject);
        cardObj.transform.SetParent(parent);
        cardObj.transform.localScale = Vector3.one;
        cardObj.transform.position = DealCardObject.transform.position;
        cardObj.transform.localRotation = Quaternion.identity;
        var spriteDrag = cardObj.GetComponent<CardSpriteBase>();
        spriteDrag.Value = cardNo;
        return spriteDrag;
    }

    /// <summary>
    /// 取出下一张要发的牌
    /// </summary>
    public CardSpriteBase GetNextDealCard()
    {
        var card = DealCardList.Cards[m_dealCardIndex];
        DealCardList.RemoveCard(card, false);
        // An equality check, so the fan-out happens once, on the draw that leaves exactly
        // WarningCount cards.
        if (DealCardList.CardCount == WarningCount)
        {
            ExpandCard();
        }
        return card;
    }

    private void ExpandCard()
    {
        var count = DealCardList.CardCount;
        for (var i = 0; i < count; i++)
        {
            float offset = i - (count - 1)/2.0f;
            // Offsets are centred on zero. With 6 cards they run from -2.5 to 2.5, so with an
            // ExpandLength of 8 the x positions go from 20 to -20, and each later card gets a
            // lower z.
            DealCardList.Cards[i].rectTransform.anchoredPosition3D = new Vector3(-offset*ExpandLength, 0,i*-0.1f);
            // Adds to the current rotation about the local forward axis; with an ExpandAngle of 5
            // the tilt runs from -12.5 to 12.5 degrees.
            DealCardList.Cards[i].transform.Rotate(-Vector3.back, offset * ExpandAngle, Space.Self);
        }
    }
}
