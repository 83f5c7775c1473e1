using System;

namespace GameBase
{
    /// <summary>
    /// A CommBase for a plain connection (the chat server): it tells onTNetStateInfo of each state
    /// change, and RegisterMsg hands each response of a type to a callback.
    /// </summary>
    public class CommBaseSimple : CommBase
    {
        public Action<TNetStateInfo> onTNetStateInfo;

        public override void didReceiveNetState(TNetStateInfo netStateInfo)
        {
            if (onTNetStateInfo != null)
            {
                onTNetStateInfo(netStateInfo);
            }
        }

        /// <summary>
        /// header defaults to T's CommHeader, channel to the dispatcher's default channel.
        /// </summary>
        public void RegisterMsg<T>(Action<T> onReceived, string header, DispatchMessage.TChannel? channel) where T : IResponse
        {
            if (m_Dispatcher == null)
            {
                return;
            }
            header = header ?? CommHelper.FetchHeader<T>();
            m_Dispatcher.registerMsgProc(header, (strList, ticks) => onReceived(CommHelper.Parse<T>(strList, ticks)),
                channel ?? DispatchMessage.TChannel.chDefault);
        }
    }
}
