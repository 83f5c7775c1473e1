/*
 * Runs the client side of a three-seat card round, turning server messages about dealing, seizing,
 * melds, discards and the result into view models sent through PushToView, and sending the local
 * player's choices back through PushToCommRaw or PushToComm. Round state lives in GameData,
 * indexed by server seat, and every seat is converted with ServerSeatIdxToViewIdx before it
 * reaches the view. viewIdxLastSeizeCard records which Out area last showed a loose card, so later
 * meld and win animations can pull that card from the right place. The local seat's table hu-xi is
 * tallied here and replaces the server figure for that seat on display. The round ends only after
 * the game-over animation callback and the balance message have both arrived, in either order;
 * FinishGameIfCan then shows the result and share views or starts the next round at once.
 */
using System;
using System.Collections.Generic;
using GameBase;
using ChinesePokerAI;
using ScripCardType;
using UnityEngine;
using Common.GameModel;
using Common.GameModel.Flag;
using System.Linq;
using Components.Card;
using Components.Card.Updater;
using Components.Activity.Share;
using Components.Avatar;
using Components.Cinematics;
using Components.PerspectiveBalance;
using Components.PlayerInfo;
using Components.WinBalance3D;
using PHZ;

namespace Common
{
    /// <summary>
    /// Seat numbers from messages are server seats, and ServerSeatIdxToViewIdx maps them to screen
    /// seats; the view and card areas are always addressed by view index.
    /// </summary>
    public class ZiPaiRoomController : RoomControllerBase
    {
        /// <summary>
        /// Fixed table size; it sets how many deal messages ReceiveDealCard waits for and how many
        /// seats the reset and result loops visit.
        /// </summary>
        private const int playerCount = 3;

        #region Fields

        /// <summary>
        /// Per-round data shared by every handler. Indexing it with a seat number selects that
        /// server seat's record, and restartGame resets it for the next round.
        /// </summary>
        TGameData GameData = new TGameData();

        /// <summary>
        /// Gates the result views while a share is pending: actions wrapped by WrapWaitShareDone
        /// are held back until sharing finishes.
        /// </summary>
        ShareGameResultController shareCtrler = new ShareGameResultController();

        /// <summary>
        ///     记录发牌张数
        /// </summary>
        private int m_DealCardCount = 0;

        /// <summary>
        ///     上一次抢牌玩家座位号。
        /// </summary>
        private int viewIdxLastSeizeCard;

        /// <summary>
        /// 本局大赢家座位号
        /// </summary>
        private int? bigWinSeatIndex;

        #endregion

        #region Override

        public override void onGameStarted(TGameStartMsg msg)
        {
            base.onGameStarted(msg);
            // Clears any card selection left from an earlier round by giving the selector no
            // target area.
            PushToView(new CardSelectModel
            {
                cardArea = CardAreaType.Null,
                clickMode = true
            });
        }

        #endregion

        #region Override Protocol Handles
        public override void RefreshUserViewOnReceiveMsg(TUpdatePlayerBaseInfoMsg msg)
        {
            // 如果已经开始游戏，则不刷新玩家头像
            if (m_CommDataBase.m_GameStarted)
            {
                // Once play has started the avatars stay frozen, so base-info updates during a
                // round are dropped.
                return;
            }
            base.RefreshUserViewOnReceiveMsg(msg);
        }

        #region 断线重回

        //玩家断线
        public void DisposeRunAway(TRunAway data, long receiveTimeTicks)
        {
            // Only the offline marker for the seat is changed; the same flag is cleared by
            // DisposeReturn.
            PushToView(new OfflineFlag((int)ServerSeatIdxToViewIdx(data.SeatIndex), true, false));
        }

        //玩家重回
        public void DisposeReturn(TReturn data, long receiveTimeTicks)
        {
            PushToView(new OfflineFlag((int)ServerSeatIdxToViewIdx(data.SeatIndex), false, false));
        }

        #endregion

        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            base.didReceiveGameStarted(msg, receiveTimeTicks);

            //更新垃圾话按钮是否可用
            InitUrgePlayerTrashTalkView();


            // Saved so the countdowns in this class can read MsMaxPlayingCardTime later in the
            // round.
            GameData.BeginPlay = msg;
            // Resetting here lets ReceiveDealCard count exactly one message per seat for the new
            // round.
            m_DealCardCount = 0;
            PushToView(new SwitchRight(CardAreaType.Point, 0, true, false, true));
            // Hand dragging stays off until the last card reaches the hand in
            // ReceiveDealCardLastInHand, which turns it back on.
            PushToView(new CardDragModel(CardAreaType.Hand, 0, false));
        }

        public void ReceiveDealCard(TDealCard msg, long receiveTimeTicks)
        {
            // Each deal message adds cards to one seat, so the hands fill up over several messages
            // before any animation runs.
            GameData[msg.SeatIndex].AddHandCardNos(msg.CardNos);
            m_DealCardCount++;
            // The check uses == rather than >=, so the deal animation fires once, on the third
            // message, and extra messages after that only add cards to GameData.
            if (m_DealCardCount == playerCount)
            {
                var cmds = new CardMove[playerCount];
                for (int i = 0; i < playerCount; i++)
                {
                    // The loop index is a server seat, and GameData[i] is read with the same
                    // index, so each hand lands at the matching screen seat.
                    var viewIdx = ServerSeatIdxToViewIdx(i);
                    cmds[i] = new CardMove(CardAreaType.Init, 0, CardInfoFormater.Format(GameData[i].HandCardNos), CardAction.Deal, CardAreaType.Hand, (int) viewIdx, 0);
                }
                // The dealer model is pushed before the card commands so the dealer display is set
                // up when the moves start.
                PushToView(new CardDealerModel(80, isInGameHistroy));
                PushToView(new CardCmds(cmds, isInGameHistroy));
                SetToPlayCard(isInGameHistroy);
            }
        }

        public void ReceiveDealCardLast(TDealCardLast msg, long receiveTimeTicks)
        {
            GameData.DealCardLast = msg;
            // Marks Out slot 3 as the last card source; this is the same slot that
            // ReceiveDealCardLastInHand and ShowCardWhenGameover later move the card out of.
            viewIdxLastSeizeCard = 3;
            PushToView(new CardCmds(CardAreaType.Init, 0, CardInfoFormater.Format(msg.CardNo), CardAction.Deal, CardAreaType.Out, 3, isInGameHistroy));
            // When this config flag is on, the card goes straight into the hand without waiting
            // for the server message. An empty message is passed because ReceiveDealCardLastInHand
            // reads the card from GameData.DealCardLast, which has just been set above.
            if (Configs.getPrivateConfig("autoLastInHand")=="true")
            {
                ReceiveDealCardLastInHand(new TDealCardLastInHand(), receiveTimeTicks);
            }
            // Only the left and right seats are listed for the into-hand and random animation
            // models.
            var players = new TSeatType[]
            {
                TSeatType.TSeatLeft,
                TSeatType.TSeatRight
            };
            PushToView(new CardIntoHandViewModel {applySeats = players });
            PushToView(new RandomAnimPlayerModel
            {
                Category = RdAnimCategory.PlayingCard,
                ApplySeats = players
            });
        }

        public void ReceiveDealCardLastInHand(TDealCardLastInHand msg, long receiveTimeTicks)
        {
            // The seat and card are read from this local before Clear is called, and the rest of
            // the method uses only this local.
            var dealCardLast = GameData.DealCardLast;
            GameData.DealCardLast.Clear();
            var viewIdx = ServerSeatIdxToViewIdx(dealCardLast.SeatIndex);
            // From now on, a meld that takes the last-dealt card animates it from this seat's
            // area.
            viewIdxLastSeizeCard = (int) viewIdx;
            PushToView(new CardCmds(CardAreaType.Out, 3, CardInfoFormater.Format(dealCardLast.CardNo), CardAction.DealFast, CardAreaType.Hand, (int) viewIdx, isInGameHistroy));
            // Re-enables the dragging that didReceiveGameStarted turned off, so the player can
            // arrange the hand.
            PushToView(new CardDragModel(CardAreaType.Hand, 0, true));
        }

        public void DisposeSeizeCard(TSeizeCard msg, long receiveTimeTicks)
        {
            var viewIdx = ServerSeatIdxToViewIdx(msg.SeatIndex);
            // A seized card sits in the seizing seat's Out area, so the next Peng, Pao or Chi
            // moves it from here.
            viewIdxLastSeizeCard = (int) viewIdx;
            PushToView(new CardCmds(CardAreaType.Init, 0, CardInfoFormater.Format(msg.CardNo), CardAction.Deal, CardAreaType.Out, (int) viewIdx, isInGameHistroy));
            // Converts milliseconds to seconds, for example 15000 ms becomes a 15 second countdown
            // on non-active seats.
            ShowCountDownProgressWithoutActiveSeat(GameData.BeginPlay.MsMaxPlayingCardTime / 1000.0f);
        }

        public void DisposeBuZhang(TBuZhang msg, long receiveTimeTicks)
        {
            var viewIdx = ServerSeatIdxToViewIdx(msg.SeatIndex);
            // The replacement card takes two steps: from the deck to Out slot 3, then into the
            // seat's hand. viewIdxLastSeizeCard is left unchanged.
            PushToView(new CardCmds(CardAreaType.Init, 0, CardInfoFormater.Format(msg.CardNo), CardAction.Deal, CardAreaType.Out, 3, isInGameHistroy));
            PushToView(new CardCmds(CardAreaType.Out, 3, CardInfoFormater.Format(msg.CardNo), CardAction.Deal, CardAreaType.Hand, (int) viewIdx, isInGameHistroy));
        }

        public void DisposeBaKuai(TBaKuai data, long receiveTimeTicks)
        {
            // The flag is saved before the config check, so GameData holds it even when the effect
            // is hidden.
            GameData[data.SeatIndex].IsBaKuai = data.IsBaKuai;
            if (Configs.getPrivateConfig("ShowBaKuai") != "true")
            {
                return;
            }
            var viewIdx = ServerSeatIdxToViewIdx(data.SeatIndex);
            HideActionSelectView();
            ShowActionEffect((int) viewIdx, CardAction.BaKuai);
        }

        public void DisposeButtCard(TButtCard data, long receiveTimeTicks)
        {
            var viewIdx = ServerSeatIdxToViewIdx(data.SeatIndex);
            var cardMoves = new CardMove[2];
            // The taken card moves from whichever Out area showed it last (a seizing or discarding
            // seat) into the pung seat's Out area.
            cardMoves[0] = new CardMove(CardAreaType.Out, viewIdxLastSeizeCard, CardInfoFormater.Format(data.CardNo), CardAction.Peng, CardAreaType.Out, (int) viewIdx, 0);
            // Two copies of the same card number come from the hand to complete the triple in the
            // Out area.
            cardMoves[1] = new CardMove(CardAreaType.Hand, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo}), CardAction.Peng, CardAreaType.Out,
                (int) viewIdx);
            HideActionSelectView();
            PushToView(new CardCmds(cardMoves, isInGameHistroy));
            ShowActionEffect((int) viewIdx, CardAction.Peng);
            // After the effect, the whole triple moves from Out into the seat's Point area, where
            // exposed melds are kept.
            PushToView(new CardCmds(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo, data.CardNo}), CardAction.Peng, CardAreaType.Point,
                (int) viewIdx, isInGameHistroy));

            if (data.SeatIndex == selfSeatIdx)
            {
                // Only the local seat's tally is kept here. Card numbers above 10 count as big: a
                // Peng of card 12 adds 3 and a Peng of card 5 adds 1.
                GameData.SelfTableHuXi += ((int) data.CardNo > 10) ? 3 : 1;
            }
        }

        public void DisposeWeiCard(TWeiCard data, long receiveTimeTicks)
        {
            var actionType = data.IsChouWei ? CardAction.ChouWei : CardAction.Wei;
            var viewIdx = ServerSeatIdxToViewIdx(data.SeatIndex);
            var cardMoves = new CardMove[2];
            // Unlike Peng, the single card comes from the player's own Out area, because a Wei is
            // made with a card the player revealed.
            cardMoves[0] = new CardMove(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(data.CardNo), actionType, CardAreaType.Out, (int) viewIdx, 0);
            cardMoves[1] = new CardMove(CardAreaType.Hand, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo}), actionType, CardAreaType.Out, (int) viewIdx);
            HideActionSelectView();
            PushToView(new CardCmds(cardMoves, isInGameHistroy));
            ShowActionEffect((int) viewIdx, actionType);
            PushToView(new CardCmds(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(new[] { data.CardNo, data.CardNo, data.CardNo }), actionType, CardAreaType.Point,
                (int) viewIdx, isInGameHistroy));

            if (data.SeatIndex == selfSeatIdx)
            {
                // A Wei or ChouWei adds 6 for a big card and 3 for a small one.
                GameData.SelfTableHuXi += ((int) data.CardNo > 10) ? 6 : 3;
            }
        }

        public void DisposePaoCard(TPaoCard data, long receiveTimeTicks)
        {
            var viewIdx = ServerSeatIdxToViewIdx(data.SeatIndex);
            var cardMoves = new CardMove[2];
            cardMoves[0] = new CardMove(CardAreaType.Out, viewIdxLastSeizeCard, CardInfoFormater.Format(data.CardNo), CardAction.Pao, CardAreaType.Out, (int) viewIdx, 0);
            // For a pao out of the hand the three matching cards leave the hand; for any other pao
            // type they come from an existing triple in the Point area.
            var discardCardArea = data.PaoType == TPaoType.ptHandCard ? CardAreaType.Hand : CardAreaType.Point;
            cardMoves[1] = new CardMove(discardCardArea, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo, data.CardNo}), CardAction.Pao, CardAreaType.Out,
                (int) viewIdx);
            HideActionSelectView();
            PushToView(new CardCmds(cardMoves, isInGameHistroy));
            ShowActionEffect((int) viewIdx, CardAction.Pao);

            // Four copies are moved to Point, replacing the triple or hand cards with one
            // four-card group.
            PushToView(new CardCmds(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo, data.CardNo, data.CardNo}), CardAction.Pao,
                CardAreaType.Point, (int) viewIdx, isInGameHistroy));

            if (data.SeatIndex == selfSeatIdx)
            {
                var isBigCard = ((int) data.CardNo > 10);
                // Pao types other than the two checked below keep this base of 3 whatever the card
                // size.
                var huxi = 3;
                if (data.PaoType == TPaoType.ptActive)
                {
                    // Active pao gives 6 for a big card and 5 for a small one; a pao out of the
                    // hand gives 9 or 6.
                    huxi = isBigCard ? 6 : 5;
                }
                else if (data.PaoType == TPaoType.ptHandCard)
                {
                    huxi = isBigCard ? 9 : 6;
                }
                GameData.SelfTableHuXi += huxi;
            }
        }

        public void DisposeTiCard(TTiCard data, long receiveTimeTicks)
        {
            var viewIdx = ServerSeatIdxToViewIdx(data.SeatIndex);
            CardMove[] cardMoves;
            // ttHand4 means all four cards were in the hand, so a single move brings them out; no
            // Out card is involved.
            if (data.TiType == TTiType.ttHand4)
            {
                cardMoves = new[]
                {
                    new CardMove(CardAreaType.Hand, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo, data.CardNo, data.CardNo}), CardAction.Ti,
                        CardAreaType.Out, (int) viewIdx)
                };
            }
            else
            {
                cardMoves = new CardMove[2];
                cardMoves[0] = new CardMove(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(data.CardNo), CardAction.Ti, CardAreaType.Out, (int) viewIdx, 0);
                // In the other cases the fourth card comes from the player's own Out area, and the
                // triple comes from the hand for ttHand3 or from the Point area otherwise.
                var discardCardArea = data.TiType == TTiType.ttHand3 ? CardAreaType.Hand : CardAreaType.Point;
                cardMoves[1] = new CardMove(discardCardArea, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo, data.CardNo}), CardAction.Ti,
                    CardAreaType.Out, (int) viewIdx);
            }
            HideActionSelectView();
            PushToView(new CardCmds(cardMoves, isInGameHistroy));
            ShowActionEffect((int) viewIdx, CardAction.Ti);
            PushToView(new CardCmds(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(new[] {data.CardNo, data.CardNo, data.CardNo, data.CardNo}), CardAction.Ti,
                CardAreaType.Point, (int) viewIdx, isInGameHistroy));

            if (data.SeatIndex == selfSeatIdx)
            {
                var isBigCard = ((int)data.CardNo > 10);
                // A ti over a Wei adds 6 whatever the card size; every other ti type adds 12 for a
                // big card and 9 for a small one.
                var huxi = 6;
                if (data.TiType != TTiType.ttWei)
                {
                    huxi = isBigCard ? 12 : 9;
                }
                GameData.SelfTableHuXi += huxi;
            }
        }

        public void DisposeEatCard(TEatCard data, long receiveTimeTicks)
        {
            var viewIdx = ServerSeatIdxToViewIdx(data.SeatIndex);

            // The first entry of EatTypeTree is the main chow. The others are extra groups shown
            // as Bi in the loop below.
            var cards = CardHelper.EatTypeToCardList(data.CardNo, data.EatTypeTree[0]);
            // The combination is passed through CardsAI.UnsetExcept with the eaten card, and the
            // result is the list of cards that leave the hand.
            var handCards = CardsAI.UnsetExcept(cards, new[] { data.CardNo });

            var cardMoves = new CardMove[2];
            cardMoves[0] = new CardMove(CardAreaType.Out, viewIdxLastSeizeCard, CardInfoFormater.Format(data.CardNo), CardAction.Chi, CardAreaType.Out, (int) viewIdx, 0);
            cardMoves[1] = new CardMove(CardAreaType.Hand, (int) viewIdx, CardInfoFormater.Format(handCards), CardAction.Chi, CardAreaType.Out, (int) viewIdx, 0);
            HideActionSelectView();
            PushToView(new CardCmds(cardMoves, isInGameHistroy));
            ShowActionEffect((int) viewIdx, CardAction.Chi);
            // SetCardToFirst puts the eaten card at the front of the group shown in the Point
            // area.
            PushToView(new CardCmds(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(CardHelper.SetCardToFirst(cards, data.CardNo)), CardAction.Chi, CardAreaType.Point,
                (int) viewIdx, isInGameHistroy));

            // Each further entry is a Bi group built entirely from hand cards, including a copy of
            // the eaten card. Each gets its own move, effect and transfer to Point.
            for (var i = 1; i < data.EatTypeTree.Length; i++)
            {
                cards = CardHelper.EatTypeToCardList(data.CardNo, data.EatTypeTree[i]);
                cards = CardHelper.SetCardToFirst(cards, data.CardNo);
                cardMoves = new[]
                {
                    new CardMove(CardAreaType.Hand, (int) viewIdx, CardInfoFormater.Format(cards), CardAction.Bi, CardAreaType.Out, (int) viewIdx, 0)
                };
                PushToView(new CardCmds(cardMoves, isInGameHistroy));
                ShowActionEffect((int) viewIdx, CardAction.Bi);

                PushToView(new CardCmds(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(cards), CardAction.Chi, CardAreaType.Point, (int) viewIdx, isInGameHistroy));
            }

            if (data.SeatIndex == selfSeatIdx)
            {
                var isBigCard = ((int)data.CardNo > 10);
                foreach (var type in data.EatTypeTree)
                {
                    // Every group in the tree is checked. Only the 2-7-10 shape, or a top, middle
                    // or trail chow of the matching low card number, scores. Each scoring group
                    // adds 6 for a big card and 3 for a small one, so two scoring groups of a
                    // small card add 6.
                    if (type == TEatType.et2710 || (type==TEatType.etTop && 
                                                    (data.CardNo == TScripCardNo.scDa_1 ||data.CardNo== TScripCardNo.scXiao_1) ||
                                                    (type == TEatType.etMiddle && (data.CardNo == TScripCardNo.scDa_2 || data.CardNo == TScripCardNo.scXiao_2)) ||
                                                    (type == TEatType.etTrail && (data.CardNo == TScripCardNo.scDa_3 || data.CardNo == TScripCardNo.scXiao_3))))
                    {
                        GameData.SelfTableHuXi += isBigCard ? 6 : 3;
                    }
                }
            }
        }

        public void DisposeDaCard(TDaCard data, long receiveTimeTicks)
        {
            // Runs for every seat before the seat-specific handling below.
            OutCardHook(data.SeatIndex);

            if (data.SeatIndex == selfSeatIdx)
            {
                // Leaving choose-hit mode makes any later tap in the hand selector do nothing,
                // because the callback from didReceiveChooseHit checks this flag.
                GameData.IsInChooseHit = false;
                PushToView(new CardSelectModel(CardAreaType.Hand, 0, null));
            }
            var viewIdx = ServerSeatIdxToViewIdx(data.SeatIndex);

            // A card played from the hand goes to the Out area and becomes the last source for
            // later melds, and the action countdown restarts.
            if (data.IsHandCard)
            {
                ShowActionEffect((int) viewIdx, CardAction.Out, data.CardNo);
                viewIdxLastSeizeCard = (int) viewIdx;
                PushToView(new CardCmds(CardAreaType.Hand, (int) viewIdx, CardInfoFormater.Format(data.CardNo), CardAction.Out, CardAreaType.Out, (int) viewIdx, isInGameHistroy));
                ShowCountDownProgressWithoutActiveSeat(GameData.BeginPlay.MsMaxPlayingCardTime / 1000.0f);
            }
            else
            {
                // A card already in the Out area that nobody took is moved into that seat's
                // discard pile.
                PushToView(new CardCmds(CardAreaType.Out, (int) viewIdx, CardInfoFormater.Format(data.CardNo), CardAction.DisCard, CardAreaType.Discard, (int) viewIdx, isInGameHistroy));
            }
        }

        public void didReceiveChooseHit(TChooseHit data, long receiveTimeTicks)
        {
            // A seat index of -1 is not filtered out, so such a message enters choose-hit mode on
            // every client.
            if (data.seatIndex != selfSeatIdx && data.seatIndex != -1)
            {
                return;
            }
            GameData.IsInChooseHit = true;
            PushToView(new CardSelectModel(CardAreaType.Hand, 0, (card) =>
            {
                // The hand selector stays installed after the turn ends. This guard stops a tap
                // from sending a play outside choose-hit mode or while delegated play is on.
                if (!GameData.IsInChooseHit || isInDelegate)
                {
                    return;
                }
                // The server's actionKey is echoed back so the play is matched to this request.
                PushToCommRaw(CombinationProtocol.HitCard(roomName, selfSeatIdx, (TScripCardNo) card, data.actionKey)); // 发送：抓牌后继续游戏
            }));
        }

        public void ReceiveSelectAction(TSelectAction action, long receiveTimeTicks) // 用于显示 吃 碰 抢 取消 胡
        {
            // Runs before the replay and seat checks, so the wait state is reset even when no bar
            // is shown.
            ResetWaitOtherUser(false);
            if (isInGameHistroy)
            {
                return;
            }
            if (action.SeatIndex != selfSeatIdx || isInDelegate)
            {
                return;
            }
            // The allowed time always comes from the round settings, whatever ActionTime the
            // message carried.
            action.ActionTime = GameData.BeginPlay.MsMaxPlayingCardTime;
            // Elapsed time since receipt is subtracted, so a late message shows less time. For
            // example, 15000 ms allowed and 4000 ms already passed leaves 11000 ms.
            var remainTimeInSecond = action.ActionTime - SysImport.ticksRoundToMilliseconds(DateTime.Now.Ticks - action.ReceiveTimeTicks);
            // An expired action is not shown unless the message says it can always be taken.
            if (remainTimeInSecond <= 0 && !action.AlwaysCanAction)
            {
                return;
            }
            // The bar gets an absolute expiry time on the unscaled clock. With 11000 ms left at
            // unscaledTime 200, it expires at 211.
            PushToView(new OperationBarModel((remainTimeInSecond / 1000f + Time.unscaledTime), action.AlwaysCanAction, action.CanButt, action.CanWin, action.CanEat, action.CanCancel,
                (op) =>
                {
                    switch (op)
                    {
                        case OperationBar.Operation.Eat:
                            // Eat opens a second picker instead of sending straight away. The bar
                            // stays until a group is picked, then the picker callback sends
                            // EatCard and hides both views.
                            PushToView(new EataMatchModel(action.CardNo, action.EatTypeTree, eatTypes =>
                            {
                                // The picker must return at least three eat types, because three
                                // slots are always read and sent.
                                var eatType1 = eatTypes[0];
                                var eatType2 = eatTypes[1];
                                var eatType3 = eatTypes[2];
                                PushToCommRaw(CombinationProtocol.EatCard(roomName, selfSeatIdx, action.CardNo, eatType1, eatType2, eatType3, action.ActionKey)); // 发送：选择吃的牌
                                HideActionSelectView();
                            }));
                            // This return skips the HideActionSelectView call after the switch, so
                            // the bar remains while the player picks a group.
                            return;
                        case OperationBar.Operation.Bump:
                            PushToCommRaw(CombinationProtocol.ButtCard(roomName, selfSeatIdx, action.CardNo, action.ActionKey)); // 发送： 碰
                            break;
                        case OperationBar.Operation.Win:
                            PushToCommRaw(CombinationProtocol.WinCard(roomName, selfSeatIdx, action.CardNo, action.ActionKey)); // 发送： 胡
                            break;
                        default:
                            // Any other operation, such as cancel, sends the null action for this
                            // action key.
                            PushToCommRaw(CombinationProtocol.NullCard(roomName, selfSeatIdx, action.ActionKey)); // 发送： 取消胡、碰、吃
                            break;
                    }
                    HideActionSelectView();
                }));
            ShowCountDownProgressWithoutActiveSeat(remainTimeInSecond / 1000.0f);
        }

        private void ShowCountDownProgressWithoutActiveSeat(float remainTimeInSecond)
        {
            var model = new CountdownModel();
            // All four seat expiry times are -1, so no seat gets its own timer; only the shared
            // remaining time below is shown.
            model.expireTimeList = new float[]
            {
                -1,
                -1,
                -1,
                -1
            };
            // Keeps the countdown on screen even when no seat is active.
            model.clearWhenNotActiveSeat = false;
            model.remainTimeWhenNotActiveSeat = remainTimeInSecond;
            model.gameType = AppController.GameType;
            model.SeatModel = RoomCommDataBase.GetRoomSeatModel();
            PushToView(model);
        }

        public void ReceiveSelectActionCancel(TSelectActionCancel data, long receiveTimeTicks)
        {
            if (data.SeatIndex != selfSeatIdx)
            {
                return;
            }
            HideActionSelectView();
        }

        private void HideActionSelectView()
        {
            // Both the action bar and the eat picker are closed, so this method also dismisses a
            // picker that is half done.
            PushToView(new OperationBarModel(false));
            PushToView(new EataMatchModel(false));
        }

        private void ShowActionEffect(int viewIdx, CardAction action, TScripCardNo cardNo = TScripCardNo.scBack)
        {
            // The view index is cast to TSeatType to find the player, whose region and avatar sex
            // are then passed to the action model.
            var info = m_CommDataBase.getPlayerInfoByTSeatType((TSeatType) viewIdx);
            var regionId = info.m_Region.regionID;
            var sex = info.AvatarSex;
            // When no card is given, cardNo is scBack, so only DisposeDaCard passes a real card
            // face to the effect.
            PushToView(new CardActionModel(viewIdx, action, isInGameHistroy, regionId, sex, cardNo: cardNo, gameSign: AppController.GameSign));
        }

        #endregion
        public override void updateActivePlayer(TUpdateActivePlayerMsg msg, long receiveTimeTicks)
        {
            base.updateActivePlayer(msg, receiveTimeTicks);
            // Keeps the common data's current-turn seat in view coordinates.
            m_CommDataBase.currentHitTurnSeatType = ServerSeatIdxToViewIdx(msg.SeatIndex);
        }

        public override void didReceiveUpdateAllPlayerCountdown(TUpdateAllPlayerCountdownMsg msg, long receiveTimeTicks)
        {
            base.didReceiveUpdateAllPlayerCountdown(msg, receiveTimeTicks);
            var model = msg.ToViewModel(ServerSeatIdxToViewIdx, null);
            // The active seat is saved even when the model is not pushed below.
            m_CommDataBase.CurrentPokerCountdownSeatType = model.GetActiveSeatAndTime().seat;

            model.clearWhenNotActiveSeat = false;
            // A countdown where every seat has timed out is not sent, so the last shown timer
            // stays as it is.
            if (!model.GetActiveSeatAndTime().IsAllTimeOut)
            {
                PushToView(model);
            }
        }
        public override void didReceiveServerDelegate(TPlayerDelegateMsg msg, long receiveTimeTicks)
        {
            var info = m_CommDataBase.getPlayerInfoBySeatIdx(msg.SeatIndex);
            if (info != null)
            {
                // The delegation flag is stored for any seat whose info exists; the rest of the
                // method applies only to the local seat.
                info.m_IsInSvrDelegate = msg.IsDelegate;
            }
            if (msg.SeatIndex != selfSeatIdx)
            {
                return;
            }
            // Hand dragging follows the base class's isInDelegate state.
            PushToView(new CardDragModel(CardAreaType.Hand, 0, !isInDelegate));
            GAImportRoom.DelegatePlaying(msg.IsDelegate);
            PushToView(new DelegatePlayingModel(msg.IsDelegate,(int)ServerSeatIdxToViewIdx(msg.SeatIndex),() =>
            {
                // The model's callback lets the player cancel delegated play by sending a delegate
                // request with IsDelegate false.
                PushToComm(new TRequestDelegateMsg
                {
                    RoomName = m_CommDataBase.m_RoomName,
                    SeatIndex = m_CommDataBase.m_SeatIdx,
                    IsDelegate = false
                });
            }));
        }
        /// <summary>
        ///     更新成绩通知
        /// </summary>
        /// <param name="msg"></param>
        public void DisposeTableHuXi(TTableHuXi msg, long receiveTimeTicks)
        {
            //保存胡息到数据中
            GameData[msg.SeatIndex].TableHuXi = msg.HuXiCount;
            // The server count has already been stored for every seat. For the local seat only,
            // the displayed number is swapped for the local tally built by the meld handlers.
            if (msg.SeatIndex == selfSeatIdx)
            {
                msg.HuXiCount = GameData.SelfTableHuXi;
            }

            var viewIdx = ServerSeatIdxToViewIdx(msg.SeatIndex);
            PushToView(new PlayerScoreModel((int) viewIdx, msg.HuXiCount));
        }

        public void DisposeWinMingTang(TWinMingTang data, long receiveTimeTicks)
        {
            GameData.WinMingTang = data;
        }

        public void DisposeShengCard(TShengCards data, long receiveTimeTicks)
        {
            GameData.BaseCardNos.Clear();
            // The list is cleared before adding, so a repeated message replaces the base cards and
            // does not add to them.
            GameData.BaseCardNos.AddRange(data.CardNos);
        }

        public void DisposeWinCard(TWinCard data, long receiveTimeTicks)
        {
            // -1 means no fan-pao seat. A view index is set only when the config enables fan pao
            // and the win counts as fan pao for three players.
            data.FanPaoViewIndex = -1;
            if (Configs.getPrivateConfig("HasFanPao") == "true" && data.isFanPao(playerCount))
            {
                data.FanPaoViewIndex=(int)ServerSeatIdxToViewIdx(data.FanPaoSeatIndex);
            }
            GameData.WindCard = data;
            // Passing true here, unlike false in ReceiveSelectAction, is left to the base
            // implementation.
            ResetWaitOtherUser(true);
        }

        public void DisposeHandCard(THandCard data, long receiveTimeTicks)
        {
            var playerData = GameData.PlayerGameDatas[data.SeatIndex];
            // The hand is cleared and refilled, so this message holds the full hand rather than a
            // change to it.
            playerData.ClearHandCard();
            playerData.AddHandCardNos(data.CardNos);
        }

        public void DisposeHandWeiCard(THandWeiCard data, long receiveTimeTicks)
        {
            // Stored for the result screen, where ShowCardWhenGameover reveals these hidden
            // triples for other seats.
            GameData.PlayerGameDatas[data.SeatIndex].HandWeiCard = data;
        }

        public void DisposeHandTiCard(THandTiCard data, long receiveTimeTicks)
        {
            GameData.PlayerGameDatas[data.SeatIndex].HandTiCard = data;
        }

        public void Receive(TFanXing data, long time)
        {
            // Entries are added for each message and never removed here.
            GameData.FanXing.Add(data);
        }

        public void Receive(TFanXingMoney data, long time)
        {
            // The stored copy uses view indices, but the money loop below uses the original server
            // indices to find each player.
            GameData.FanXingMoney = new TFanXingMoney()
            {
                datas = Array.ConvertAll(data.datas,(d)=>new TFanXingMoney.Data
                {
                    SeatIndex = (int)ServerSeatIdxToViewIdx(d.SeatIndex),
                    Money = d.Money
                })
            };

            foreach (var parData in data.datas)
                m_CommDataBase.getPlayerInfoBySeatIdx(parData.SeatIndex)?.ChangeWuxingInGame(parData.Money);
        }

        public void DisposeWinPaiXing(TWinPaiXing data, long receiveTimeTicks)
        {
            // The stored WindCard must already be set, because the winner's view seat below is
            // read from it.
            GameData.WinPaiXing = data;
            ResetCountdown();
            HideActionSelectView();
            PushToView(new DelegatePlayingModel(false, 0, null));

            PushToView(new CardIntoHandViewModel
            {
                Reset = true,
                applySeats = new[]
                {
                    TSeatType.TSeatLeft,
                    TSeatType.TSeatRight
                }
            });
            PushToView(new RandomAnimPlayerModel
            {
                Reset = true
            });

            var winIdx = ServerSeatIdxToViewIdx(GameData.WindCard.SeatIndex);
            // When the game-over animation ends, this callback marks the result as done and tries
            // to finish. Nothing more happens until the balance message has also set its flag.
            var msg = new ZiPaiGameOverModel((int)winIdx, GameData, () =>
            {
                isGameResultDone = true;
                FinishGameIfCan();
            });
            // Using the next-game shortcut sets isNeedIgnoreBalance, which makes FinishGameIfCan
            // start the next round instead of showing the result views.
            msg.NextGameModel = m_CommDataBase.GetNextGameModel(winIdx != TSeatType.TSeatMy, () =>
            {
                isNeedIgnoreBalance = true;
            }, true);
            // The view calls ShowCardWhenGameover with its own CardManager to build the reveal
            // animation.
            msg.showCard = ShowCardWhenGameover;
            PushToView(msg);
        }

        public void DisposeWinNone(TWinNone data, long receiveTimeTicks)
        {
            // With no winner the saved balance summary is dropped.
            m_CommDataBase.m_BalanceSimpleModel = null;
            ResetWaitOtherUser(true);
            ResetCountdown();
            HideActionSelectView();
            PushToView(new DelegatePlayingModel(false, 0, null));

            PushToView(new CardIntoHandViewModel
            {
                Reset = true,
                applySeats = new[]
                {
                    TSeatType.TSeatLeft,
                    TSeatType.TSeatRight
                }
            });
            PushToView(new RandomAnimPlayerModel
            {
                Reset = true
            });
            // No winner is passed and no game data. The callback is GameFinish itself, so this
            // path does not wait for isGameResultDone or isBalanceMsgDone.
            PushToView(new ZiPaiGameOverModel(-1, null, GameFinish));
        }

        private bool Find(Dictionary<int, List<Components.Card.ICardObject>>.ValueCollection cardLists, int value, int count, bool canUseCardBack)
        {
            foreach (var cards in cardLists)
            {
                // A group matches when its size equals count and its first card has the wanted
                // value; only the first card of each group is checked.
                if (cards.Count==count && cards[0].Value==value)
                {
                    return true;
                }
            }
            // Second pass: any group of the right size whose first card value is 0 also counts.
            // ShowCardWhenGameover enables this only for seats other than TSeatMy.
            if (canUseCardBack)
            {
                foreach (var cards in cardLists)
                {
                    if (cards.Count == count && cards[0].Value == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private ZiPaiGameOverCardAnim ShowCardWhenGameover(CardManager cardManager)
        {
            var cardAnim=new ZiPaiGameOverCardAnim();
            var msg = GameData.WindCard;
            var viewIdx = ServerSeatIdxToViewIdx(msg.SeatIndex);
            var card = msg.CardNo;
            // When set, the win uses the last-dealt card and skips the hand and Out reveal below.
            var showCardFromDealLastCard = false;
            var targetArea = CardAreaType.Win;
            var targetIdx = (int)viewIdx;
            switch (msg.HuType)
            {
                case THuType.htNormal:
                case THuType.htTianHu:
                    // The last-dealt card is animated only when DealCardLast still holds a seat
                    // index of zero or more.
                    if (GameData.DealCardLast.SeatIndex >= 0)
                    {
                        cardAnim.dealLastCard = new CardCmds(CardAreaType.Out, 3, CardInfoFormater.Format(GameData.DealCardLast.CardNo), CardAction.Deal, CardAreaType.Hand,
                            (int)viewIdx, false);
                    }
                    showCardFromDealLastCard = true;
                    break;
                case THuType.htTi:
                    // A ti win shows the four-card group in the Point area moving to the win area.
                    cardAnim.showWinCardFromPoint = new CardCmds(CardAreaType.Point, (int)viewIdx, CardInfoFormater.Format(new[] { card, card, card, card }),
                        CardAction.Win, targetArea, targetIdx, false);
                    break;
                case THuType.htWei:
                    cardAnim.showWinCardFromPoint = new CardCmds(CardAreaType.Point, (int)viewIdx, CardInfoFormater.Format(new[] { card, card, card }),
                        CardAction.Win, targetArea, targetIdx, false);
                    break;
                case THuType.htPao:
                case THuType.htButtPao:
                case THuType.htWeiPao:
                    // For pao wins the cards already in the Point area are grouped by groupId, so
                    // whole melds can be matched.
                    var pointCards = cardManager.GetCardArea(CardAreaType.Point, (int)viewIdx).Cards;
                    var pointCardListMap = new Dictionary<int, List<Components.Card.ICardObject>>();//key==groupId,value==cards
                    foreach (var item in pointCards)
                    {
                        int groupId = item.ValueInCards.groupId;
                        if (!pointCardListMap.ContainsKey(groupId))
                        {
                            pointCardListMap.Add(groupId, new List<Components.Card.ICardObject>());
                        }
                        pointCardListMap[groupId].Add(item);
                    }
                    // A four-card group is tried first, then a triple. With a triple, the winning
                    // card also comes from the last source Out area. If neither is found, the hand
                    // reveal below is used.
                    if (Find(pointCardListMap.Values, (int)card, 4, viewIdx != TSeatType.TSeatMy))
                    {
                        cardAnim.showWinCardFromPoint = new CardCmds(CardAreaType.Point, (int)viewIdx, CardInfoFormater.Format(new[] { card, card, card, card }),
                            CardAction.Win, targetArea, targetIdx, false);
                    }
                    else if (Find(pointCardListMap.Values, (int)card, 3, viewIdx != TSeatType.TSeatMy))
                    {
                        cardAnim.showWinCardFromPoint = new CardCmds(CardAreaType.Point, (int)viewIdx, CardInfoFormater.Format(new[] { card, card, card }),
                            CardAction.Win, targetArea, targetIdx, false);
                        // The fourth card comes from whichever Out area last showed a loose card.
                        cardAnim.showWinCardFromOut = new CardCmds(CardAreaType.Out, viewIdxLastSeizeCard, CardInfoFormater.Format(card),
                       CardAction.Win, targetArea, targetIdx, false);
                    }
                    break;
            }

            var sourceArea = CardAreaType.HandShow;
            // Runs for the hu types not handled above, and for pao wins where no group was found.
            if (!showCardFromDealLastCard && cardAnim.showWinCardFromPoint==null)
            {
                // The cards for the hu type, minus the winning card, move from HandShow. The
                // winning card itself comes from the last source Out area.
                var handCards = CardHelper.HuTypeToCardList(card, msg.HuType);
                handCards=CardsAI.UnsetExcept(handCards, new[] { card });
                cardAnim.showWinCardFromHand = new CardCmds(sourceArea, (int)viewIdx, CardInfoFormater.Format(handCards),
                    CardAction.Win, targetArea, targetIdx, false);
                cardAnim.showWinCardFromOut = new CardCmds(CardAreaType.Out, viewIdxLastSeizeCard, CardInfoFormater.Format(card),
                    CardAction.Win, targetArea, targetIdx, false);
            }

            var showHandCard = Configs.getPrivateConfigBool("ShowHandCardsInBalance");
            var cardMoves = new List<CardMove>();
            for (int i = 0; i < playerCount; i++)
            {
                var playerData = GameData[i];
                var serverIdx = ServerSeatIdxToViewIdx(i);
                // The local seat is always revealed; other seats only when ShowHandCardsInBalance
                // is on.
                if (showHandCard||serverIdx==TSeatType.TSeatMy)
                {
                    if (serverIdx == TSeatType.TSeatMy)
                    {
                        // No cards are listed for the local seat, because the view already holds
                        // its face-up hand.
                        cardMoves.Add(new CardMove(CardAreaType.Hand, (int)serverIdx, null, CardAction.Show, sourceArea, (int)serverIdx));
                    }
                    else if (playerData.HandCardNos!=null && playerData.HandCardNos.Count>0)
                    {
                        // Another seat's hand is revealed only when GameData holds a non-empty
                        // list for it.
                        cardMoves.Add(new CardMove(CardAreaType.Hand, (int)serverIdx, CardInfoFormater.Format(playerData.HandCardNos), CardAction.Show, sourceArea,
              (int)serverIdx));
                    }
                    if (serverIdx != TSeatType.TSeatMy)
                    {
                        // Hidden Wei triples and Ti quads of other seats are shown in their Point
                        // area, three or four copies per stored card number.
                        if (!playerData.HandWeiCard.CardNos.IsNullOrEmpty())
                        {
                            foreach (var cardNo in playerData.HandWeiCard.CardNos)
                            {
                                cardMoves.Add(new CardMove(CardAreaType.Point, (int)serverIdx, CardInfoFormater.Format(new[] { cardNo, cardNo, cardNo }),
                                    CardAction.Show, CardAreaType.Point,
                                    (int)serverIdx));
                            }
                        }
                        if (!playerData.HandTiCard.CardNos.IsNullOrEmpty())
                        {
                            foreach (var cardNo in playerData.HandTiCard.CardNos)
                            {
                                cardMoves.Add(new CardMove(CardAreaType.Point, (int)serverIdx, CardInfoFormater.Format(new[] { cardNo, cardNo, cardNo, cardNo }),
                                    CardAction.Show, CardAreaType.Point,
                                    (int)serverIdx));
                            }
                        }
                    }
                }
            }
            cardAnim.showHandCard = new CardCmds(cardMoves.ToArray(), isInGameHistroy);
            // Remaining deck cards are shown only when DisposeShengCard stored some.
            if (GameData.BaseCardNos.Count>0)
            {
                cardAnim.showBaseCard = new CardCmds(CardAreaType.Init, 0, CardInfoFormater.Format(GameData.BaseCardNos),
                    CardAction.Show, CardAreaType.Base, 0, isInGameHistroy);
            }
            return cardAnim;
        }

        public void DisposeFenDing(TFenDing data, long receiveTimeTicks)
        {
            GameData.FenDing = data;
        }

        public void DisposeChangeMoney(TGameWinMoneyInfoMsg data, long receiveTimeTicks)
        {
            for (var i = 0; i < data.moneyInfos.Length; i++)
            {
                // Amounts are read in server seat order, and the cast to int applies to each
                // stored value.
                GameData[i].ChangeMoney = (int)data.moneyInfos[i];
            }
        }

        public override long GetSelfWinWuxing()
        {
            // Uses the same seat index as GameData, taken from common data rather than
            // selfSeatIdx.
            return GameData[m_CommDataBase.m_SeatIdx].ChangeMoney;
        }

        public override void didReceiveGameTax(TGameTaxMsg msg, long receiveTimeTicks)
        {
            base.didReceiveGameTax(msg, receiveTimeTicks);
            GameData.Tax = msg.Tax;
        }
        public void didReceivedBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            RecordGameTime();
            // This flag and isGameResultDone together gate the end of the round, so the call below
            // does nothing if the animation is still running.
            isBalanceMsgDone = true;
            SaveBalanceSimpleModel();
            FinishGameIfCan();
        }

        private void SaveBalanceSimpleModel()
        {
            // The multiple uses the same fan-pao adjusted count as the balance rows.
            m_CommDataBase.m_BalanceSimpleModel = new BalanceSimpleModel
            {
                unitName = WinCountUnitName,
                multiple = GetWinCount(selfSeatIdx),
                moneyChange = GameData[selfSeatIdx].ChangeMoney,
                isWinner = GameData.WindCard.SeatIndex == selfSeatIdx
            };
        }

        /// <summary>
        /// Label for the total row, also used as the unit in the saved balance summary.
        /// </summary>
        const string WinCountUnitName = "总";
        /// <summary>
        /// Set by the game-over animation callback, cleared by FinishGameIfCan.
        /// </summary>
        bool isGameResultDone = false;
        /// <summary>
        /// Set by didReceivedBalance, cleared by FinishGameIfCan.
        /// </summary>
        bool isBalanceMsgDone = false;
        /// <summary>
        /// Set by the next-game shortcut on the game-over view; makes FinishGameIfCan skip the
        /// result views once.
        /// </summary>
        bool isNeedIgnoreBalance = false;

        /// <summary>
        /// Several result rules below depend on this: tun count source, the self-draw flag, the
        /// unit label, share visibility and the fan-pao flag.
        /// </summary>
        private bool isBYZP { get { return AppController.GameSign == "3DBYZP"; } }
        private void ShowMingTangView()
        {
            var tunCount = GameData.FinalTunCount;
            if (isBYZP)
            {
                // For BYZP the count comes from the ming-tang total divided by the room multiple,
                // using integer division: 125 with a multiple of 10 gives 12.
                tunCount = GameData.WinMingTang.TotalBetCount / (int)m_CommDataBase.serverInfo.m_Multiple;
            }
            var winSeatIdx = GameData.WindCard.SeatIndex;
            var showZiMo = !isBYZP;

            var msg = new TPHZWinBalanceMsg
            {
                WinIdx = (int)ServerSeatIdxToViewIdx(GameData.WindCard.SeatIndex),
                WinPlayer = m_CommDataBase.getPlayerInfoBySeatIdx(GameData.WindCard.SeatIndex),
                playerModel = m_CommDataBase.GetPlayerModel(winSeatIdx, PlayerModel.Status.Joined),
                GameData = GameData,
                ShowZiMoFlag = showZiMo,
                TotalWinCount = tunCount,
                Unit = isBYZP ? "舵" : "囤"
            };
            var winPlayer = m_CommDataBase.getPlayerInfoBySeatIdx(winSeatIdx);
            // The winner's chip change is set here, before MakeInfoChangesModel reads the winner's
            // old money for the display.
            winPlayer.m_WonChip = GameData[winSeatIdx].ChangeMoney;
            msg.playerModel.forceWuxing = winPlayer.MakeInfoChangesModel().oldMoney;

            var isSelf = winSeatIdx == selfSeatIdx;
            // The count is compared against a per-game threshold. bigWinSeatIndex is reset on
            // every call and set only for a big win, and the balance rows read it later.
            var isBigWin = tunCount >= Configs.GetBigWinThreshold(AppController.GameSign);
            bigWinSeatIndex = null;
            if (isBigWin)
            {
                bigWinSeatIndex = GameData.WindCard.SeatIndex;
            }

            bool sideShareTrigger = false;
            if (isBigWin)
            {
                // By default a big win by someone else shows the share prompt to the other
                // players.
                sideShareTrigger = !isSelf;
                if (Configs.getPrivateConfigBool("HasFanPao"))
                {
                    var isHasPao = GameData.WindCard.isFanPao(TOnlineGameInfos.instance().minPlayerCount);
                    if (Configs.getPrivateConfigBool("checkFanPaoFromMingtang"))
                    {
                        isHasPao &= GameData.WinMingTang.ContainsMingTang("DianPao");
                    }
                    // When a pao happened, only the seat that fed it keeps the prompt; the
                    // remaining losers lose it.
                    if (isHasPao && selfSeatIdx != GameData.WindCard.FanPaoSeatIndex)
                    {
                        sideShareTrigger = false;
                    }
                }
            }

            // For games other than BYZP the prompt always shows. For BYZP it shows for the winner,
            // or for another player when sideShareTrigger allows it.
            bool showShareTrigger = isSelf || sideShareTrigger || !isBYZP;

            if (showShareTrigger)
            {
                // The share model names the winner. CanShare enables sharing before the win view
                // is pushed.
                shareCtrler.Init(PushToView, new object[] { new BigWinShareModel(msg.WinPlayer.m_Name, AppController.GameSign, true) });
                shareCtrler.CanShare = true;
                PushToView(new ZiPaiWinBalanceModel(
                    msg,
                    shareCtrler.WrapWaitShareDone(new Action(delegate
                    {
                        // 分享完成之后
                        PushToView(new ZiPaiWinBalanceModel(false));
                        PushToView(new BigWinShareModel(false));
                        ShowBalanceView();
                    })),
                    null, isBigWin: isBigWin));
            }
            else
            {
                ShowBalanceView();
            }
        }

        private void ShowBalanceView()
        {
            // Switches the intro model to the balance state before the balance view is shown.
            PushToView(new GameIntroModel(GameIntroModel.State.Balance, false));

            PushToView(new BalanceSecondModel
            {
                isShow = true,
                seatModel = new PlayerSeatModel
                {
                    seatType = PlayerSeatType.Clockwis,
                    playerCount = TOnlineGameInfos.instance().minPlayerCount
                },
                playerBalanceSecondModels = getPlayerBalanceSecondModels(),
                tax = m_CommDataBase.serverInfo.m_Tax,
                onContinueGame = shareCtrler.WrapWaitShareDone(new Action(delegate
                {
                    // Continuing closes the balance view and ends the round through GameFinish,
                    // held back while a share is pending.
                    PushToView(new BalanceSecondModel { isShow = false });
                    GameFinish();
                    GAImportRoom.NextGameByClickBG();
                })),
                nextGameModel = m_CommDataBase.GetNextGameModel(true, new Action(() =>
                 {
                     // The next-game shortcut skips OnBalanceFinish and starts a new round
                     // directly.
                     PushToView(new BalanceSecondModel { isShow = false });
                     FastStartNextGame();
                     GAImportRoom.NextGameInBalance();
                 }), false),
                onReturn = ReturnToHome
            });
        }

        private bool IsHasPao()
        {
            // A win counts as fan pao from WindCard. When checkFanPaoFromMingtang is on, the
            // ming-tang list must also contain DianPao.
            bool isHasPao = GameData.WindCard.isFanPao(TOnlineGameInfos.instance().minPlayerCount);
            if (Configs.getPrivateConfigBool("checkFanPaoFromMingtang"))
            {
                isHasPao &= GameData.WinMingTang.ContainsMingTang("DianPao");
            }
            return isHasPao;
        }

        private List<PlayerBalanceSecondModel> getPlayerBalanceSecondModels()
        {
            // This local hides the class constant; the row count comes from the online game info,
            // and each index is used as a view seat.
            var playerCount = TOnlineGameInfos.instance().minPlayerCount;
            var result = new List<PlayerBalanceSecondModel>();
            bool isHasPao = IsHasPao();
            for (int i = 0; i < playerCount; ++i)
            {
                var playerBalanceSecondModel = GetSinglePlayerBalanceSecondModel((TSeatType)i, isHasPao);
                result.Add(playerBalanceSecondModel);
            }
            return result;
        }

        private PlayerBalanceSecondModel GetSinglePlayerBalanceSecondModel(TSeatType playerSeatType, bool hasPao)
        {
            var playerBalanceSecondModel = new PlayerBalanceSecondModel();
            playerBalanceSecondModel.seat = playerSeatType;
            // Maps the view seat to a server seat, which indexes GameData and player info from
            // here on.
            var playerSortType = GameImport.getMapSeatIdx(selfSeatIdx, playerSeatType);
            var playerInfo = m_CommDataBase.getPlayerInfoBySeatIdx(playerSortType);
            if (playerInfo != null)
            {
                var playerWinCount = GameData[playerSortType].ChangeMoney;
                playerInfo.m_WonChip = playerWinCount;
                // A seat with no change in money is marked as a draw.
                if (playerWinCount == 0)
                {
                    playerBalanceSecondModel.isDraw = true;
                }
                playerBalanceSecondModel.playerModelBeforeBalance = m_CommDataBase.GetPlayerModel(playerSortType, PlayerModel.Status.Joined);
                playerBalanceSecondModel.playerInfoChangesModel = playerInfo.MakeInfoChangesModel();
                if (playerBalanceSecondModel.playerModelBeforeBalance.info != null)
                {
                    if (AppController.GameSign == GameSigns.HGW)
                    {
                        // For HGW the current wuxing is shown as is. For other games the change is
                        // subtracted to show the amount before balance: 1500 with a change of 300
                        // shows 1200.
                        playerBalanceSecondModel.playerModelBeforeBalance.forceWuxing = playerBalanceSecondModel.playerModelBeforeBalance.info.UserInfo.wuxing;
                    }
                    else
                    {
                        playerBalanceSecondModel.playerModelBeforeBalance.forceWuxing = playerBalanceSecondModel.playerModelBeforeBalance.info.UserInfo.wuxing -
                                                                                        playerBalanceSecondModel.playerInfoChangesModel.moneyChange;
                    }
                }
            }
            // A null bigWinSeatIndex never equals a seat, so no row is flagged as big win unless
            // ShowMingTangView set it.
            var isBigWin = playerSortType == bigWinSeatIndex;
            playerBalanceSecondModel.isWon = GameData.WinSeatIndex == playerSortType;
            playerBalanceSecondModel.isBigWin = isBigWin;

            if (isBigWin)
            {
                playerBalanceSecondModel.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.BigWin));
            }
            if (m_CommDataBase.m_MakerSeatIdx == playerSortType)
            {
                playerBalanceSecondModel.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.Banker));
            }
            // The fan-pao flag is shown only in BYZP, on the seat that fed the pao.
            if (hasPao && GameData.WindCard.FanPaoSeatIndex == playerSortType && isBYZP)
            {
                playerBalanceSecondModel.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.FanPao));
            }
            playerBalanceSecondModel.balanceItems.Add(new BalanceItem("总", GetWinCount(playerSortType)));

            return playerBalanceSecondModel;
        }

        /// <summary>
        /// 根据是否胡牌得到当前玩家最终赢得、输掉的囤数
        /// </summary>
        /// <param name="seatIdx"></param>
        /// <returns></returns>
        private long GetWinCount(int seatIdx)
        {
            // Without HasFanPao the winner gets twice the final count and each loser loses it:
            // FinalTunCount 12 gives +24 and -12.
            bool isWin = GameData.WinSeatIndex == seatIdx;
            long tunCount = isWin ? GameData.FinalTunCount * 2 : -GameData.FinalTunCount;
            var fanPaoSeatIdx = GameData.WindCard.FanPaoSeatIndex;
            var isHasPao = IsHasPao();
            if (Configs.getPrivateConfigBool("HasFanPao"))
            {
                // With HasFanPao the count is first divided by the room multiple. Multiple 2 turns
                // +24 into +12 and -12 into -6.
                tunCount /= (int)m_CommDataBase.serverInfo.m_Multiple;
                if (isHasPao)
                {
                    if (isWin)
                    {
                        // With a pao the winner's share is halved again, 12 to 6, matching the 6
                        // that the feeding seat loses.
                        tunCount /= 2;//赢家要扣除和胡的人一样的囤数
                    }
                    else if (fanPaoSeatIdx != seatIdx)//胡的话，只算食牌＋1＋自摸＊2的囤数，输给自摸玩家的值 == tunCount/2
                    {
                        // A loser who did not feed the pao ends with 0, so the values still add
                        // up: +6, -6 and 0.
                        tunCount = 0;//毫无关系的玩家输的囤数为0
                    }
                }
            }
            return tunCount;
        }

        private void FinishGameIfCan()
        {
            // Both flags must be set. Whichever of the animation callback or the balance message
            // arrives second runs this branch.
            if (isGameResultDone && isBalanceMsgDone)
            {
                if (isNeedIgnoreBalance)
                {
                    FastStartNextGame();
                    GAImportRoom.NextGameInGameResult();
                }
                else
                {
                    ShowMingTangView();
                }
                // The three flags are cleared after use, so the next round starts the handshake
                // again.
                isNeedIgnoreBalance = false;
                isGameResultDone = false;
                isBalanceMsgDone = false;
            }
        }

        private void ResetGameView()
        {
            // Clears every card area, the countdown and each seat's score label for the next
            // round.
            PushToView(new CardCmds { reset = true });
            ResetCountdown();
            for (int i = 0; i < playerCount; i++)
            {
                PushToView(new PlayerScoreModel(i, 0));
            }
        }

        private void GameFinish()
        {
            // GameFinish and FastStartNextGame both reset the view first. They differ only in
            // ending through OnBalanceFinish or starting the next round directly.
            ResetGameView();
            OnBalanceFinish();
        }

        private void FastStartNextGame()
        {
            ResetGameView();
            StartNextGame();
        }

        public override void restartGame()
        {
            base.restartGame();
            if (GameData != null)
            {
                // Resets round data when the base class restarts the game.
                GameData.Restart();
            }
        }

        protected override string UrgeTrashTalkId()
        {
            // BYZP gets its own trash-talk id; other games use the base id.
            if (AppController.GameSign == GameSigns.BYZP)
            {
                //八叶
                return "8";
            }
            return base.UrgeTrashTalkId();
        }

        protected override string ReplayTrashTalkId()
        {
            // Same game check as UrgeTrashTalkId, with a different id for the replay variant.
            if (AppController.GameSign == GameSigns.BYZP)
            {
                //八叶
                return "9";
            }
            return base.ReplayTrashTalkId();
        }
    }
}
