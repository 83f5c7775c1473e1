namespace Nornerio.Bamboo.Pull.Api
{
    /// <summary>
    /// A query plan for client poll.
    /// </summary>
    public interface IApiQuery
    {
        /// <summary>
        /// Gets op name to be queuried
        /// </summary>
        /// <returns></returns>
        Robertluo.Edn.EKeyword Op { get; }

        /// <summary>
        /// Gets arguments to be queried
        /// </summary>
        Robertluo.Edn.EMap Args { get; }

        /// <summary>
        /// Settle the value pull query result. Clear its value first when queried 'now'
        /// </summary>
        /// /// <example>
        ///  [:op/name  :game/score        -> { :op/name   :game/score }
        ///   :op/pull  [:some-attr :an-atter ...] 
        ///  ]
        /// </example>
        Robertluo.Edn.EVector Pull { get; set; }

        /// <summary>
        /// Turn this query plan into edn
        /// </summary>
        /// <returns></returns>
        Robertluo.Edn ToEdn();
    }
}
