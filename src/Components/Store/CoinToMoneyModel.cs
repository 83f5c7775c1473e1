/*
 * Holds the click action that CoinToMoneyView binds to its button.
 */
using System;
namespace Components.Store
{
    public class CoinToMoneyModel
    {
        public Action onClick;
    }
}
