/*
 * Keeps one prop-broadcast subscription whose scope follows where the user is: hall broadcasts
 * after a login with a new user or the first login, and again when returning home from a room;
 * game-and-server broadcasts on entering the room scene. Each new subscription disposes the
 * previous one, so at most one is live. Every event is pushed to BroadcastView without blocking,
 * its effect level used as the cycle count.
 */
using System;
using Common;
using Components.ServerEvent;
using UniRx;

namespace Components.GlobalScene
{
    public class PropBroadcastCtrler : SubCtrler
    {
        const string TAG = "#prop#" + nameof(PropBroadcastCtrler);

        /// <summary>
        /// Starts true so a Home load right after login does not subscribe again; the login handler
        /// has already subscribed to the hall.
        /// </summary>
        private bool preInHomeScene = true;
        public IDisposable broadcastEventDisposable;

        public PropBroadcastCtrler Init()
        {
            AppController.Instance.onLoginEntrance += OnLoginEntrance;
            SceneLoader.Instance.OnSceneLoadFinish.Subscribe(OnSceneLoadFinish);

            return this;
        }

        private void OnLoginEntrance(bool isChangeUser, bool firstLoginEntrance)
        {
            // A repeat login entrance with the same user keeps the current subscription.
            if (isChangeUser || firstLoginEntrance)
            {
                SubscribePropBraodcastEvents("HALL");
            }
        }

        private void OnSceneLoadFinish(SceneType sceneType)
        {
            // 当进入游戏场景时
            if (sceneType == SceneType.RoomScene)
            {
                preInHomeScene = false;
                SubscribePropBraodcastEvents(AppController.GameSign, AppController.Instance.JoinServerInfo.m_ServerName);
            }
            // 当回到大厅时，重新订阅大厅广播
            else if (sceneType == SceneType.Home && !preInHomeScene)
            {
                preInHomeScene = true;
                SubscribePropBraodcastEvents("HALL");
            }
        }

        private void SubscribePropBraodcastEvents(string game = "HALL", string server = null)
        {
            broadcastEventDisposable?.Dispose();
            // Errors are only logged; the stream then ends and nothing resubscribes until the next
            // login or scene change.
            broadcastEventDisposable = ServerEventComm.SubscribePropBroadcastEvent(game, server)
                .Subscribe(propBroadcastEvent =>
                {
                    PushToViewNoBlocking(new BroadcastView.Model()
                    {
                        message = propBroadcastEvent.msg,
                        cycleCount = propBroadcastEvent.effectLevel
                    });
                }, err => { DebugWrapper.LogErrorFormat("{0}PropBroadcastEvent err:{1}", TAG, err.Message); },
                    () => { });
        }
    }
}
