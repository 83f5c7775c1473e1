/*
 * Declares three steps of a phase over data of type T; PlayCo returns an IEnumerator, so it can
 * run as a coroutine.
 */
using System;
using System.Collections;

namespace Components.Balance
{
    public interface IBalancePhase<T>
    {
        void Initialize();
        IEnumerator PlayCo(T data, Action<Mahjong.Balance.BalanceModel> nextCallback);
        void End();
    }
}
