/*
 * In club rooms outside replays, listens to the server's new-prop events for other non-viewer
 * players who hold a table seat. It pushes a got-prop model for Generate and Reward events and a
 * use-prop model for Use events, each tagged with the seat type as index. Both subscriptions live
 * in one CompositeDisposable, which is replaced on each game start. It is disposed on Dispose and
 * when entering the room back from balance.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Components.DataCenter;
using UniRx;
using UnityEngine;

namespace Components.ServerEvent
{
    public class PropEventModelController : GameModelControllerBase
    {
        static readonly string TAG = "#PropEventModelController# ";

        CompositeDisposable PropEventDisposable;

        /// <summary>
        /// Sources that count as getting a prop; Use is handled by the second subscription.
        /// </summary>
        List<PropSource> propOps = new List<PropSource> {PropSource.Generate, PropSource.Reward};

            
        /// <summary>
        /// Only the room type and the replay flag decide support; game is not read.
        /// </summary>
        public static bool IsSupport(string game, RoomType roomType, bool isReplay)
        {
            return roomType == RoomType.ClubRoom && !isReplay;
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposePropEvent();
        }

        public override void StartGame(GameBase.TGameStartViewCmd cmd, long receiveTimeTicks)
        {
            // With no other users it returns before disposing, so subscriptions from an earlier
            // start stay active.
            if (!RoomData.otherUsersName.Any())
            {
                return;
            }

            // Dropping the old subscriptions first keeps repeated starts from pushing each event
            // twice.
            DisposePropEvent();

            PropEventDisposable = new CompositeDisposable();

            // 用新道具事件的方式 展示其他用户获得的道具
            App.dataUpdater.NewPropEventFromServer
                .Where(pe => propOps.Contains(pe.PropSource))
                .Where(pe => RoomData.otherNotViewerUserNames.Contains(pe.Username))
                .Subscribe(newPropEvent =>
                {
                    var seatIdx = RoomData.getSeatIdx(newPropEvent.Username);
                    // Players not seated at the table are skipped.
                    if (!RoomData.getIsOnTableSeat(seatIdx))
                    {
                        return;
                    }

                    PushToViewNoBlocking(new OtherPlayerGotPropViewModel
                    {
                        model = new OtherNewPropEventModel() { Property = newPropEvent.Prop, UserName = newPropEvent.Username },
                        index = (int) RoomData.SeatIndexToSeatType(seatIdx),
                    });
                }, err => DebugWrapper.LogErrorFormat(TAG + "newPropEvent err:{0}", err.Message))
                .AddTo(PropEventDisposable);

            App.dataUpdater.NewPropEventFromServer.Where(pe => pe.PropSource == PropSource.Use)
                .Where(pe => RoomData.otherNotViewerUserNames.Contains(pe.Username))
                .Subscribe(usePropEvent =>
                    {
                        var seatIdx = RoomData.getSeatIdx(usePropEvent.Username);
                        if (!RoomData.getIsOnTableSeat(seatIdx))
                        {
                            return;
                        }

                        PushToViewNoBlocking(new OtherPlayerUsePropViewModel
                        {
                            model = new OtherNewPropEventModel() { Property = usePropEvent.Prop, UserName = usePropEvent.Username },
                            index = (int) RoomData.SeatIndexToSeatType(seatIdx),
                        });
                    },
                    err => DebugWrapper.LogErrorFormat(TAG + "usePropEvent err:{0}", err.Message))
                .AddTo(PropEventDisposable);
        }

        public override void EnterRoom(GameModelEvents.EnterRoom cmd, long receiveTimeTicks)
        {
            if (cmd.IsBackFromBalance)
            {
                DisposePropEvent();
            }
        }

        /// <summary>
        /// Null-checked and cleared, so it is safe to call more than once.
        /// </summary>
        void DisposePropEvent()
        {
            if (PropEventDisposable != null)
            {
                PropEventDisposable.Dispose();
                PropEventDisposable = null;
            }
        }

        void PushToViewNoBlocking(object model)
        {
            // Pushes through SafePush with false as the second argument.
            SafePush(model , false);
        }
    }
}
