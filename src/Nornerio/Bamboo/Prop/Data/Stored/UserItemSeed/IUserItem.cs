/*
 * Declares IUserItemSeed, which exposes a StoredItemType, and IUserItemLimitation, which repeats
 * ILimitation's members except CreationMs without extending it.
 */
using System;

namespace Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed
{
    public interface IUserItemSeed
    {
        StoredItemType Type { get; }
    }

    public interface IUserItemLimitation
    {
        string[] BetRange { get; }
        ServerGameType[] Games { get; }
        string[] Platforms { get; }
        long DurationMs { get; }
    }
}
