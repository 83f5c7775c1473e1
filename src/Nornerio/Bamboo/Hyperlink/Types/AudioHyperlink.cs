/*
 * Holds an audio hyperlink's three bound fields and gives it value equality, so two instances
 * parsed from the same data compare and hash alike. ToString builds a dash-joined label.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Nornerio.Bamboo.Prop.Data.Stored;

namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 音频链接对象。
    /// </summary>
    [Serializable]
    public class AudioHyperlink : IHyperlink
    {
        [Parsers.CommField("hyperlink/audio")]
        public string audio;
        
        [Parsers.CommField("region/id")]
        public string regionId;
        
        [Parsers.CommField("user/avatar-gender")]
        public StoredAvatarGenderType gender;

        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            // Example: audio "a1", regionId "r2" and gender Null give "a1-r2"; an empty or null
            // regionId and a Null gender are left out together with their dashes.
            var strBuilder = new StringBuilder();
            strBuilder.Append(audio);

            if (!string.IsNullOrEmpty(regionId))
            {
                strBuilder.Append("-");
                strBuilder.Append(regionId);
            }
            
            if (gender != StoredAvatarGenderType.Null)
            {
                strBuilder.Append("-");
                strBuilder.Append(gender.ToString());
            }
            return strBuilder.ToString();
        }

        protected bool Equals(AudioHyperlink other)
        {
            // Compares all three fields, so a null and an empty regionId differ here although
            // ToString prints both the same way.
            return audio == other.audio && regionId == other.regionId && gender == other.gender;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same type, so an instance of a derived class is never equal to a
            // base instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((AudioHyperlink) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing; null
            // strings contribute 0.
            unchecked
            {
                var hashCode = this.audio != null ? this.audio.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (this.regionId != null ? this.regionId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int) this.gender;
                return hashCode;
            }
        }
    }
}
