// Stand-in for Unity Cloud User Reporting (Unity.Cloud.UserReporting): the user report and its parts, held as set.
using System.Collections.Generic;

namespace Unity.Cloud.UserReporting
{
    public class UserReport
    {
        public string Summary { get; set; }
        public List<UserReportNamedValue> DeviceMetadata { get; set; } = new List<UserReportNamedValue>();
        public List<UserReportNamedValue> Dimensions { get; set; } = new List<UserReportNamedValue>();
        public List<UserReportNamedValue> Fields { get; set; } = new List<UserReportNamedValue>();
        public List<UserReportAttachment> Attachments { get; set; } = new List<UserReportAttachment>();
        public List<UserReportScreenshot> Screenshots { get; set; } = new List<UserReportScreenshot>();
    }

    public struct UserReportNamedValue
    {
        public UserReportNamedValue(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    public struct UserReportAttachment
    {
        public string Name { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public string DataBase64 { get; set; }
    }

    public struct UserReportScreenshot
    {
        public int FrameNumber { get; set; }
        public string DataBase64 { get; set; }
    }
}
