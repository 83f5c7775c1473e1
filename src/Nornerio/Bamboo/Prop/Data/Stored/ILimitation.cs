/*
 * Limits shared by stored items: creation and duration values, bet range, games and platforms.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public interface ILimitation
    {
        long CreationMs { get; }
        long DurationMs { get; }
        string[] BetRange { get; }
        ServerGameType[] Games { get; }
        string[] Platforms { get; }
    }
}
