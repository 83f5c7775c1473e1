/*
 * Represents one API operation: an op keyword, a pull vector and optional arguments, which ToEdn
 * turns into a single EDN map.
 */
using Nornerio.Bamboo.Pull.Api;
using Robertluo;
using static Robertluo.Edn;

namespace Nornerio.Bamboo.Pull
{
    class ApiQuery : IApiQuery
    {
        /// <summary>
        /// operation name
        /// </summary>
        public EKeyword Op { get; }

        /// <summary>
        /// pull syntax
        /// </summary>
        public EVector Pull { get; set; }

        /// <summary>
        /// parameters for operator
        /// </summary>
        public EMap Args { get; }

        private static readonly Edn OpName = Edn.Kw("op", "name");
        private static readonly Edn OpPull = Edn.Kw("op", "pull");

        public ApiQuery(EKeyword op, EVector pull, EMap parms)
        {
            Op = op;
            Pull = pull;
            Args = parms;
        }

        public Edn ToEdn()
        {
            // When Args is null, the shared empty map is the base. The op name and the pull
            // pattern are then added to it under their own keywords, next to any argument entries.
            var map = (Args ?? PullApiFactory.EMPTY_MAP).Item.Add(OpName, Op).Add(OpPull, Pull);
            return Edn.NewEMap(map);
        }
    }
}
