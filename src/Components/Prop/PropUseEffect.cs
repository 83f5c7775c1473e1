/*
 * Holds the outcome of using or recycling a prop. PropUsed supplies names and the after-use link
 * downstream, and PropCreated drives the win-win guide.
 */
using Nornerio.Bamboo.Chatroom;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.ServerEvent.Data;
using System.Collections.Generic;
using Nornerio.Bamboo.Appraise;

namespace Components.Prop
{
    public class PropUseEffect
    {
        public Property PropUsed;

        public List<PropertyReward> FinalRewards;

        public UserPropInfo OldUserPropInfo;

        public UserPropInfo NewUserPropInfo;

        public Property[] PropCreated;

        public IEnumerable<PropertyReward> Tasks;

		public string optionName;
    }
}
