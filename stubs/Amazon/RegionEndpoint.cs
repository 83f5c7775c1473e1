// Stand-in for the AWS SDK for .NET (Amazon.RegionEndpoint, AWSConfigs): region names only; nothing is reached.
namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint CNNorth1 = new RegionEndpoint("cn-north-1", "China (Beijing)");
        public static readonly RegionEndpoint CNNorthWest1 = new RegionEndpoint("cn-northwest-1", "China (Ningxia)");
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1", "US East (N. Virginia)");

        RegionEndpoint(string systemName, string displayName)
        {
            SystemName = systemName;
            DisplayName = displayName;
        }

        public string SystemName { get; }
        public string DisplayName { get; }

        public override string ToString() => $"{DisplayName} ({SystemName})";
    }

    public static class AWSConfigs
    {
        /// <summary>
        /// Only stores the string here; in the SDK, this setting supplies the default region for
        /// clients created without one.
        /// </summary>
        public static string AWSRegion { get; set; }
    }
}
