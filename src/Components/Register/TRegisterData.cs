/*
 * Request fields for a register; each CommField attribute names the request key its field is bound
 * to. Clear sets every string to null and Sex to sxUnknown, so one instance can be refilled.
 */
using GameBase;
using Nornerio.Bamboo.Parsers;

namespace Components.Register
{
    /// <summary>
    /// What a register sends; fields marked CommField go into the request under their bound name.
    /// </summary>
    public class TRegisterData : Components.ResetPassword.Request
    {
        [CommField("username")]
        public string UserName;
        [CommField("password")]
        public string Password;
        [CommField("region-code")]
        public string RegionCode;
        /// <summary>
        /// Sex carries no CommField, unlike every other field here.
        /// </summary>
        public TSex Sex;
        [CommField("vcode-key")]
        public string Token;
        [CommField("id-card")]
        public string Identifer;
        [CommField("real-name")]
        public string RealName;
        [CommField("game")]
        public string GameSign;
        [CommField("udid")]
        public string UDID;

        public void Clear()
        {
            UserName = Password = RegionCode = Token = Identifer = RealName = GameSign = UDID = null;
            Sex = TSex.sxUnknown;
        }
    }
}
