/*
 * Combines several API queries into one batch query. Its EDN map carries the batch op keyword and
 * a vector of the combined queries' EDN forms. Batch flattens an existing batch's ops before
 * appending the target, so chained calls keep one flat list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Robertluo;
using static Robertluo.Edn;

namespace Nornerio.Bamboo.Pull.Api
{
    class BatchApiQuery : IApiQuery
    {
        /// <summary>
        /// always batch
        /// </summary>
        public EKeyword Op { get; } = Edn.Kw("op", "batch") as EKeyword;

        /// <summary>
        /// 对 _pull 的sanity check,因为要使用list的add 直接间接使用internal object  容易出问题
        /// </summary>
        private EVector _pull = null;
        public EVector Pull {
            get { return _pull; }
            // Pull can't be set from outside: the ops vector is fixed by the constructor, and this
            // setter always throws InvalidOperationException.
            set { throw new InvalidOperationException("Do not set proerty Pull for BatchApiQuery"); } }

        /// <summary>
        /// parameters for operator
        /// </summary>
        public EMap Args { get; }

        private static readonly Edn OpName = Edn.Kw("op", "name");
        private static readonly Edn OpPull = Edn.Kw("batch", "ops");
    

        public BatchApiQuery(EVector pull, EMap args)
        {
            _pull = pull;
            this.Args = args;
        }

        public Edn ToEdn()
        {
            // When Args is null, the shared empty map is used as the base before the op name and
            // ops entries are added.
            var map = (Args ?? PullApiFactory.EMPTY_MAP).Item.Add(OpName, Op).Add(OpPull, Pull);
            return Edn.NewEMap(map);
        }
    }

    static class BatchApiQueryExtension
    {
        public static IApiQuery Batch(this IApiQuery source, IApiQuery target)
        {
            var ops = new List<Edn>();

            if (source is BatchApiQuery) // if already a BatchApiQuery,use its ops instead
            {
                // For example, a.Batch(b).Batch(c) gives ops [a, b, c], not a nested batch. The
                // new batch is created with null Args, so any Args of the source batch are not
                // carried over.
                ops.AddRange((source as BatchApiQuery).Pull.Item);
            }
            else
            {
                ops.Add(source.ToEdn());
            }

            if (target != null)
            {
                ops.Add(target.ToEdn());
            }

            return new BatchApiQuery(Edn.VecOf(ops.ToArray()) as EVector, null);
        }
    }


}
