/*
 * Builds a pull command as an EDN map and returns its text; both Create overloads go through
 * PullCmd, which puts the op name and pull content first and then appends the caller's extra
 * pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.Prop.Data;
using Robertluo;

namespace Components.Parsers.EDN.Pull
{
    public static class Payload
    {
        public static string Create(string op, Edn pullContent, params Pair[] arguments)
        {
            return PullCmd(op, pullContent, arguments).ToString();
        }

        public static string Create(string op, Edn pullContent, IEnumerable<Pair> arguments)
        {
            return PullCmd(op, pullContent, arguments).ToString();
        }

        private static Edn PullCmd(string op, Edn pullContent, IEnumerable<Pair> arguments)
        {
            Pair[] cmdArgs =
            {
                new Pair(Edn.Kw("op", "name"), EdnHelper.ParseKw(op)),
                new Pair(Edn.Kw("op", "pull"), pullContent)
            };
            // A null sequence leaves only the two fixed pairs, and null entries inside it are
            // skipped rather than added to the map.
            var args = arguments == null ? cmdArgs : cmdArgs.Concat(arguments.Where(a => a != null)).ToArray();
            return Edn.MapOf(args);
        }
    }
}
