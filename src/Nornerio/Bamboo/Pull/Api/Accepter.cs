using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Pull.Api
{
    /// <summary>
    /// Pairs an accept type with the parser to use for it; both are fixed once constructed.
    /// </summary>
    public class Accepter: IAccepter
    {
        public Accepter(AcceptType acceptType, IParser parser)
        {
            AcceptType = acceptType;
            Parser = parser;
        }

        public IParser Parser
        {
            get;
            private set;
        }

        public AcceptType AcceptType
        {
            get;
            private set;
        }
    }
}
