using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// Implicit numbering: Duration is 0 and is the default. Appending is the only change that
    /// keeps existing numbers stable.
    /// </summary>
    public enum TimeType
    {
        [CommField(Kw.NsSeed.TimeType.Duration)] Duration,
        [CommField(Kw.NsSeed.TimeType.Absolute)] Absolute,
        [CommField(Kw.NsSeed.TimeType.WithDay)] WithDay,

        // The same values under the names other callers use: UD an absolute time, DD a time of
        // the purchase day.
        UD = Absolute,
        DD = WithDay,
    }
}
