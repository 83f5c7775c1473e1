/*
 * Drives the per-seat card table view for one room: it maps each seat to a RoomPlayer, moves card
 * sprites from hands into play areas, and shows dealer, offline and remaining-card markers. Every
 * seat-keyed call goes through the indexer, so Players must be ordered by TSeatType value. OutCard
 * pulls cards out of a hand with FindCardsFromHand, refreshes both areas, then hands the callback
 * to DelayCallback. ShowLastHandCards moves the remaining hand into the play area at round end and
 * shifts the own seat's area down. GameStart undoes that shift using the position saved in
 * m_CenterOutCardOrigin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Components;
using Components.Card;
using Components.Networks;
using ChinesePokerAI;
using GameBase;
using String = System.String;
using System.Linq;
using Common;
using UnityEngine.UI;

namespace PDK
{

    public class RoomPlayerManager : MonoBehaviour
    {
        /// <summary>
        /// 报警的牌数
        /// </summary>
        public int m_cardWarnMusicCount = 5;
        #region Inspector variable
        /// <summary>
        /// 所有玩家数据
        /// </summary>
        public RoomPlayer[] Players;
        /// <summary>
        /// Instantiated by ShowLastCardsCount, so it must hold a Text child and an Animator with an
        /// integer Multiple parameter.
        /// </summary>
        public GameObject CardNumPrefab;
        /// <summary>
        /// 是否已经播报音效
        /// </summary>
        bool m_playedWarnMusic;
        #endregion Inspector variable
        #region public properity
        /// <summary>
        /// 获得玩家信息的委托
        /// </summary>
        /// <param name="seat">调用时，选择任意的席位</param>
        public Func<GameBase.TSeatType, GameBase.TCharacterBase> UserInfoDelegate { get; set; }
        #endregion public properity
        private GameBase.TSeatType m_Dealer;
        /// <summary>
        /// 上一个出牌的人
        /// </summary>
        private GameBase.TSeatType m_LastOutCardSeat;
        private GameObject m_LastHitActivePlayer;
        /// <summary>
        /// 自己出牌区的原始位置
        /// </summary>
        private Vector2? m_CenterOutCardOrigin;
        /// <summary>
        /// 手牌卡列表管理器缓存
        /// </summary>
        private HandCardManager m_HandCardManager;
        /// <summary>
        /// 手牌卡列表管理器
        /// </summary>
        public HandCardManager HandCardManager
        {
            get
            {
                // Looked up once from the CENTER player's GameObject and cached, so later reads
                // reuse the same component.
                if (m_HandCardManager == null)
                {
                    m_HandCardManager =
                        this[TSeatType.CENTER].GetComponent<HandCardManager>();
                }
                return m_HandCardManager;
            }
        }
        /// <summary>
        /// 庄家
        /// </summary>
        public TSeatType DealerSeat
        {
            get
            {
                return m_Dealer;
            }
            set
            {
                // Hides the outgoing dealer's flag before switching seats. When the old value is
                // NONE there is no previous flag to clear.
                if (m_Dealer != TSeatType.NONE)
                {
                    // 关闭之前的
                    this[m_Dealer].DealerFlag.SetActive(false);
                }
                m_Dealer = value;
                // 默认开启
                bool active = this[m_Dealer].ContiDealerFlag != null ? (!this[m_Dealer].ContiDealerFlag.gameObject.activeSelf) : true;
                this[m_Dealer].DealerFlag.SetActive(active);

            }
        }
        public RoomPlayer this[TSeatType seat]
        {
            get
            {
                return Players[(int)seat];
            }
        }
        public void Init()
        {
            foreach (var player in Players)
            {
                player.Init();
            }
        }
        public void GameStart()
        {
            foreach(var player in Players)
            {
                player.gameObject.SetActive(true);
            }
            // Undoes the downward shift that ShowLastHandCards applies to the own play area at
            // round end. Before any shift has happened, nothing is saved and there is nothing to
            // restore.
            if (m_CenterOutCardOrigin.HasValue)
            {
                (this[TSeatType.CENTER].OutCardRoot.transform as RectTransform).anchoredPosition = m_CenterOutCardOrigin.Value;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="isAnim"></param>
        public void InitHandCard(bool isAnim)
        {

        }
        public CardListSprite[] GetDealCardLayers()
        {
            // Returns the hand areas in dealing order, starting at the dealer and wrapping over
            // three seats. With the dealer at index 2, the order is Players[2], Players[0],
            // Players[1].
            var result = new CardListSprite[3];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Players[((int)DealerSeat + i) % result.Length].HandCardRoot;
            }
            return result;
        }
        public void RoundComplete()
        {
            foreach (var player in Players)
            {
                // Clears every seat's play area so that no cards from the finished round stay on
                // screen.
                player.OutCardRoot.Clear(true);
            }
        }
        public void SetContinuouslyDealer(TSeatType seat, int count)
        {
            // Shows the consecutive-dealer badge with its count. The DealerSeat setter later reads
            // this badge to decide whether to show the plain dealer flag.
            this[seat].ContiDealerFlag.gameObject.SetActive(true);
            this[seat].ContiDealerFlag.SetDealerCount(count);
        }
        public void RequestOutCard(TRequestPlayCardsMsg msg, bool mustOutSpade3 = false)
        {
        }
        /// <summary>
        /// 显示出牌
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="cardNos"></param>
        public void OutCard(TSeatType seat, TCardNo[] cardNos, bool isAnim, Action callback)
        {
            // The seat's previous play is cleared first so the area shows only this play. The new
            // cards are taken out of the hand, not created anew.
            this[seat].OutCardRoot.Clear(true);
            this[seat].OutCardRoot.AddRange(FindCardsFromHand(seat, cardNos), false);
            this[seat].OutCardRoot.UpdateChildrenTransform(isAnim);
            this[seat].HandCardRoot.UpdateChildrenTransform(isAnim);
            // Below the threshold (default 5, so at 4 cards or fewer), the background change runs
            // once because m_playedWarnMusic is then set. The count warning sound still plays on
            // every later play.
            if (this[seat].HandCardRoot.CardCount < m_cardWarnMusicCount)
            {
                if (m_playedWarnMusic == false)
                {
                    m_playedWarnMusic = true;
                    AudioSourceMgr.instance().playBackground(2);
                }
                PDKAudioSourceMgr.instance().playCardWarnEffect(this[seat].HandCardRoot.CardCount);
            }
            // When animating, the callback waits for the card fly time plus 0.1 s. Otherwise it
            // runs immediately.
            DelayCallback(callback, isAnim, this[seat].OutCardRoot.CardFlyTime + 0.1f);
        }
        /// <summary>
        /// 显示pass牌
        /// </summary>
        /// <param name="seat"></param>
        public void PassCard(TSeatType seat)
        {
            this[seat].OutCardRoot.Clear(true);
        }

        /// <summary>
        /// 手牌数目 
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="count"></param>
        public void RemainCardCount(TSeatType seat, int count, bool isAnim)
        {
            // Only other seats redraw their hand display here. The own seat's hand is left
            // untouched.
            if (seat != TSeatType.CENTER)
            {
                this[seat].ShowHandCard(isAnim);
            }
        }
        /// <summary>
        /// 显示剩余手牌
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="cards"></param>
        public void ShowLastHandCards(TSeatType seat, TCardNo[] cards, bool isAnim)
        {
            this[seat].OutCardRoot.Clear(true);
            // An empty list leaves the area cleared and shows no count marker.
            if (cards.Length == 0)
            {
                return;
            }
            if (seat != TSeatType.CENTER)
            {
                CardListSprite cardList = this[seat].HandCardRoot;
                // Other seats' hand sprites are relabelled in place with the revealed values, in
                // order. If the counts differ, the mismatch is logged and the area stays empty.
                if (cardList.CardCount != cards.Length)
                {
                    TextLog.writeLine(TLogType.ltError, "RoomPlayerManager.ShowLastHandCards:count error!");
                    return;
                }
                for (int i = 0; i < cards.Length; i++)
                {
                    cardList.Cards[i].Value = (int)cards[i];
                }
            }
            else
            {
                // 将自己的出牌区向下移动100 单位高度
                RectTransform outRect = this[seat].OutCardRoot.transform as RectTransform;
                // The first shift saves the untouched position. Repeated calls therefore always
                // land 100 units below the original position instead of stacking.
                if (!m_CenterOutCardOrigin.HasValue)
                {
                    m_CenterOutCardOrigin = outRect.anchoredPosition;
                }
                outRect.anchoredPosition = m_CenterOutCardOrigin.Value + Vector2.down * 100;
            }
            // Moves the whole hand into the play area, including the own seat's hand.
            this[seat].OutCardRoot.AddRange(this[seat].HandCardRoot.Cards, false);
            this[seat].OutCardRoot.UpdateChildrenTransform(isAnim);
            // When animating, the count marker waits until the cards finish flying. Otherwise it
            // appears at once.
            float height = isAnim ? this[seat].OutCardRoot.CardFlyTime : 0;
            StartCoroutine(ShowLastCardsCount(seat, height));
        }
        IEnumerator ShowLastCardsCount(TSeatType seat, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            GameObject cardNum = Instantiate(CardNumPrefab);
            CardListSprite cardList = this[seat].OutCardRoot;
            cardNum.GetComponentInChildren<Text>().text = cardList.CardCount.ToString();
            // The Animator's Multiple value is 0 for one card, 2 when the count equals RoomCoord's
            // MaxCardCount, and 1 otherwise.
            int animType = (cardList.CardCount == 1 ? 0 : (cardList.CardCount == RoomCoord.Instance.MaxCardCount ? 2 : 1));
            cardNum.GetComponent<Animator>().SetInteger("Multiple", animType);
            cardNum.transform.SetParent(cardList.transform, false);
            cardNum.transform.localScale = Vector3.one;
            // The marker sits below the cards and drops further as the scale grows. A CardScale of
            // 1 gives y = -35 * 3 = -105.
            cardNum.transform.localPosition = new Vector3(0, -35 * (this[seat].OutCardRoot.CardScale + 2), 0);
            cardNum.SetActive(true);
        }
        /// <summary>
        /// 从手牌中获取指定牌，并从手牌中删除
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="cardNos"></param>
        /// <returns></returns>
        public List<CardSpriteBase> FindCardsFromHand(TSeatType seat, IEnumerable<TCardNo> cardNos)
        {
            List<CardSpriteBase> list = null;
            // The own seat removes the exact cards by value through HandCardManager. Other seats
            // instead take their last hand sprite for each number and relabel it, so only the
            // count matters there. Last throws if the hand runs out before the list does.
            if (seat == TSeatType.CENTER)
            {
                list = this.HandCardManager.FindAndRemoveCards(cardNos);
            }
            else
            {
                CardListSprite cardList = this[seat].HandCardRoot;
                list = new List<CardSpriteBase>();
                foreach (var no in cardNos)
                {
                    CardSpriteBase lastCard = cardList.Cards.Last();
                    cardList.RemoveCard(lastCard, false);
                    lastCard.Value = (int)no;
                    list.Add(lastCard);
                }
            }
            return list;
        }
        public void OutCardComplete()
        {
        }
        public void TurnHitActive(TSeatType seat)
        {
        }
        #region IGameToMessageBoxListener

        public void GameOver()
        {
        }
        #endregion
        #region inner message handlder

        public void PlayerNetStatusChange(TSeatType seat, bool isOffline)
        {
            this[seat].OfflineFlag.SetActive(isOffline);

        }
        #endregion
        #region utils
        #region private method
        private void DelayCallback(Action callback, bool isAnim, float delaySec)
        {
            // A null callback is ignored. Without animation the callback runs synchronously,
            // before OutCard returns.
            if (callback != null)
            {
                if (isAnim)
                {
                    StartCoroutine(CoroutineAnimCreator.DelayAction(delaySec, callback));
                }
                else
                {
                    callback();
                }
            }
        }
        #endregion

        /// <summary>
        /// 播放操作的语音
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="action"></param>
        public void PlayActionAudio(TSeatType seat, string action)
        {
            this.UserInfoDelegate(seat);
        }

        #endregion utils
    }
}
