/*
 * Describes a prop arriving for a user, built either from a local source or from one of two server
 * event types. Events built from the server set IsFromServer, map the server's operation type onto
 * PropSource, and use a minimal Property when none is given.
 */
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.ServerEvent;
using PropEvent = Components.ServerEvent.PropEvent;
using PropOpType = Components.ServerEvent.PropOpType;

namespace Components.DataCenter
{
    public class NewPropEvent
    {
        public readonly string Username;
        public readonly PropSource PropSource;
        public readonly Property Prop;
        public readonly bool IsFromServer;

        /// <summary>
        /// Local events take the username from the prop's owner, so the prop and its owner must be
        /// non-null. IsFromServer stays false.
        /// </summary>
        public NewPropEvent(PropSource propSource, Property prop)
        {
            PropSource = propSource;
            Prop = prop;
            Username = prop.owner.userName;
        }

        public NewPropEvent(PropEvent serverEvent, Property prop)
        {
            Username = serverEvent.eventUserName;
            PropSource = Transfer(serverEvent.propOp);
            IsFromServer = true;
            // When no prop is passed, a placeholder that carries only the event's id and name is
            // used.
            Prop = prop ?? new Property { propId = serverEvent.propId, name = serverEvent.propName };
        }

        public NewPropEvent(ServerPropEventData serverEvent, Property prop)
        {
            // Username is null when the event's sender is not a user hyperlink.
            Username = (serverEvent.From as UserHyperlink)?.username;
            PropSource = Transfer(serverEvent.Prop.OperationType);
            IsFromServer = true;
            Prop = prop ?? new Property { propId = serverEvent.propId };
        }
        
        /// <summary>
        /// Both Transfer overloads map matching operations one to one. Unknown values, and any
        /// value not listed, become UnknownServerSource.
        /// </summary>
        private PropSource Transfer(PropOpType opType)
        {
            switch (opType)
            {
                case PropOpType.buy: return PropSource.Buy;
                case PropOpType.reward: return PropSource.Reward;
                case PropOpType.generate: return PropSource.Generate;
                case PropOpType.use: return PropSource.Use;
                case PropOpType.unknow: return PropSource.UnknownServerSource;
                default: return PropSource.UnknownServerSource;
            }
        }

        private PropSource Transfer(PropOperationType opType)
        {
            switch (opType)
            {
                case PropOperationType.Buy: return PropSource.Buy;
                case PropOperationType.Reward: return PropSource.Reward;
                case PropOperationType.Generate: return PropSource.Generate;
                case PropOperationType.Use: return PropSource.Use;
                case PropOperationType.Unknow: return PropSource.UnknownServerSource;
                default: return PropSource.UnknownServerSource;
            }
        }
    }
}
