/*
 * Data for one avatar-join honor presentation: seat, user info, honors and event delay.
 */
using System;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;

namespace Components.Honor
{
    public class HonorViewModel
    {
        public int ViewSeatTypeIndex;
        public UserPropInfo RawInfo;
        public UserItem[] Honors;
        public TimeSpan Delay;
    }
}
