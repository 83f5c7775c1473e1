/*
 * Each room message arrives as a list of string fields: field 0 is the tag and field 1 the room
 * name, so every handler reads from field 2 on. Each handler builds its message struct and passes
 * it to PushMsg. Numbers are read with int.Parse, which throws on a malformed field. Played cards
 * go out through sendData as one assembled line.
 */
using System.Collections.Generic;
using GameBase;

namespace PDK
{
    /// <summary>
    /// Room comm of the game: turns each RoomSrvMsgType message into its struct in Message.cs for
    /// the room controller, and sends the cards the controller plays. Card lists arrive as one
    /// field joined by GameImport.csCardsSeparator, except the deal, which lists one card a field.
    /// </summary>
    public class PDKRoomComm : RoomCommBase
    {
        /// <summary>
        /// The base's handlers are registered first. Nothing of this class is registered when
        /// m_Dispatcher is null.
        /// </summary>
        protected override void registerMsgProcs()
        {
            base.registerMsgProcs();
            if (m_Dispatcher != null)
            {
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgMakerCard, didReceiveMarkerCard);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgDealedCards, didReceiveDealedCards);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgRequestToPlayCards, didReceiveRequestToPlayCards);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgPlayerPlayedCards, didReceivePlayedCards);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgPlayerFoldCards, didReceiveFoldCards);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgRoundEnd, didReceiveRoundEnd);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgPlayerRemainCardsCount, didReceiveRemainCardsCount);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgPlayerRemainCards, didReceiveRemainCards);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgGameCompletionInfos, didReceiveGameCompletionInfos);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgGameOver, didReceiveGameOver);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgBaoPai, didReceiveBaoPai);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgXiaYu, didReceiveXiaYu);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgReviewGuide, didReceiveReviewGuide);
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.sgContinuouslyDealer, didReceiveContinuouslyDealer);
            }
        }

        //<sg_Fan_Pai>，<房间名>，<王牌>
        void didReceiveMarkerCard(List<string> strList, long receivedTimeTicks)
        {
            // Only field 2 is read, and its number is cast straight to TCardNo.
            PushMsg(new TMarkerCardMsg() { marderCard = (ChinesePokerAI.TCardNo)int.Parse(strList[2]) });
        }

        //<sg_Fa_Pai>，<房间名>，<座位>，<牌1>，<牌2>...
        void didReceiveDealedCards(List<string> strList, long receivedTimeTicks)
        {
            // stringListToCardNoArray reads from field 3 on, and each of those fields gives one
            // card.
            PushMsg(new TDealedCardsMsg()
            {
                seatIdx = int.Parse(strList[2]),
                cards = GameImport.stringListToCardNoArray(strList, 3),
            });
        }

        //<sg_Da_Pai_Select>，<房间名>，<座位>，<是否首家>，<可出的牌型>，<必须出的牌>
        void didReceiveRequestToPlayCards(List<string> strList, long receivedTimeTicks)
        {
            // Fields 4 and 5 may be missing and then become empty strings. They are kept as raw
            // strings, not parsed here.
            PushMsg(new TRequestPlayCardsMsg()
            {
                seatIdx = int.Parse(strList[2]),
                isFirstPlaying = SysImport.strToBool(strList[3]),
                combinationsStr = strList.Count > 4 ? strList[4] : "",
                mustHitCardsStr = strList.Count > 5 ? strList[5] : "",
            });
        }

        //<sg_Da_Pai>，<房间名>，<座位>，<牌>，<牌型>，<炸弹是否成功>，<被炸的座位>
        void didReceivePlayedCards(List<string> strList, long receivedTimeTicks)
        {
            // Fields 5 and 6 are optional. Without them, isBombSucc is false and bombTarget is -1,
            // the value used here for no target.
            PushMsg(new TPlayedCardsMsg()
            {
                seatIdx = int.Parse(strList[2]),
                cards = GameImport.stringToCardNoArray(strList[3]),
                comb = GameImport.stringToCombination(strList[4]),
                isBombSucc = strList.Count > 5 && SysImport.strToBool(strList[5]),
                bombTarget = strList.Count > 6 ? int.Parse(strList[6]) : -1,
            });
        }

        //<sg_Null_Pai>，<房间名>，<座位>: a play without cards
        void didReceiveFoldCards(List<string> strList, long receivedTimeTicks)
        {
            // A fold arrives as a TPlayedCardsMsg with an empty card array, combination cbUnknown
            // and bombTarget -1; isBombSucc keeps its default false.
            PushMsg(new TPlayedCardsMsg()
            {
                seatIdx = int.Parse(strList[2]),
                cards = new ChinesePokerAI.TCardNo[0],
                comb = ChinesePokerAI.TCardCombination.cbUnknown,
                bombTarget = -1,
            });
        }

        //<sg_Da_Pai_Result>，<房间名>，<赢家座位>，[牌...]
        void didReceiveRoundEnd(List<string> strList, long receivedTimeTicks)
        {
            // Only the winner seat is read; any cards after it are ignored.
            PushMsg(new TRoundCompletionInfo() { winnerSeatIdx = int.Parse(strList[2]) });
        }

        //<sg_CardCount_Hint>，<房间名>，<座位>，<剩余牌数>
        void didReceiveRemainCardsCount(List<string> strList, long receivedTimeTicks)
        {
            PushMsg(new TRemainCardsCountMsg()
            {
                seatIdx = int.Parse(strList[2]),
                remainCount = int.Parse(strList[3]),
            });
        }

        //<sg_Hand_Pai>，<房间名>，<座位>，<牌>
        void didReceiveRemainCards(List<string> strList, long receivedTimeTicks)
        {
            PushMsg(new TRemainCardsMsg()
            {
                seatIdx = int.Parse(strList[2]),
                cards = GameImport.stringToCardNoArray(strList[3]),
            });
        }

        //<sg_Win_Fan>，<房间名>，<赢家座位>，then per seat: <座位>，<剩余牌数>，<倍数>，<是否报牌>，<计分牌数>
        void didReceiveGameCompletionInfos(List<string> strList, long receivedTimeTicks)
        {
            // Seat records start at field 3 and take 5 fields each. The count is integer division,
            // so a trailing partial record is dropped: 13 fields give (13 - 3) / 5 = 2 records, at
            // fields 3–7 and 8–12.
            const int start = 3, fields = 5;
            var infos = new WinFanInfo[(strList.Count - start) / fields];
            for (int i = 0; i < infos.Length; i++)
            {
                int j = start + i * fields;
                infos[i] = new WinFanInfo()
                {
                    seatIndex = int.Parse(strList[j]),
                    cardCount = int.Parse(strList[j + 1]),
                    betNum = int.Parse(strList[j + 2]),
                    isBaoPai = SysImport.strToBool(strList[j + 3]),
                    sumCardCount = int.Parse(strList[j + 4]),
                };
            }
            // The winner seat in field 2 is parsed only after all the records.
            PushMsg(new TGameCompletionInfos() { winnerIdx = int.Parse(strList[2]), winFanInfos = infos });
        }

        void didReceiveGameOver(List<string> strList, long receivedTimeTicks)
        {
            // None of the fields are read.
            PushMsg(new TGameOverMsg());
        }

        //<sg_BaoPai>，<房间名>，<座位>
        void didReceiveBaoPai(List<string> strList, long receivedTimeTicks)
        {
            PushMsg(new TBaoPaiMsg() { seatIdx = int.Parse(strList[2]) });
        }

        //<sg_Xia_Yu>，<房间名>，<赢家座位>，<税>，then per seat: <座位>，<比赛币>
        void didReceiveXiaYu(List<string> strList, long receivedTimeTicks)
        {
            // Seat/money pairs start at field 4: 10 fields give (10 - 4) / 2 = 3 pairs, at fields
            // 4–5, 6–7 and 8–9. An odd leftover field is ignored.
            const int start = 4;
            var moneyInfos = new TXiaYuMoneyInfo[(strList.Count - start) / 2];
            for (int i = 0; i < moneyInfos.Length; i++)
            {
                moneyInfos[i] = new TXiaYuMoneyInfo()
                {
                    seatIndex = int.Parse(strList[start + i * 2]),
                    money = int.Parse(strList[start + i * 2 + 1]),
                };
            }
            // Field 3 holds the tax, parsed apart from the per-seat money.
            PushMsg(new TXiaYuMsg()
            {
                winnerIndex = int.Parse(strList[2]),
                tax = int.Parse(strList[3]),
                moneyInfos = moneyInfos,
            });
        }

        void didReceiveReviewGuide(List<string> strList, long receivedTimeTicks)
        {
            PushMsg(new TReviewGuideMsg());
        }

        //<sg_RemainDealer>，<房间名>，<座位>，<连庄次数>
        void didReceiveContinuouslyDealer(List<string> strList, long receivedTimeTicks)
        {
            // Field 3 is the consecutive-dealer count.
            PushMsg(new TContinuouslyDealerMsg()
            {
                SeatIndex = int.Parse(strList[2]),
                DealerTimes = int.Parse(strList[3]),
            });
        }

        //<cg_Da_Pai>，<房间名>，<座位>，<牌>
        public void requestToPlayCards(TRequestOutCardMsg msg, long receiveTimeTicks)
        {
            // The cards are joined into the one field that cardNoArrayToString builds, the same
            // single-field form that didReceivePlayedCards reads from field 3.
            sendData(CommHelper.Assemble("<cg_Da_Pai>", msg.RoomName, msg.SeatIndex, GameImport.cardNoArrayToString(msg.Cards)));
        }
    }
}
