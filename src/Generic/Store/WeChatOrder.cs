namespace Generic.Store
{
    /// <summary>
    /// The signed prepay order that the WeChat app SDK pays.
    /// </summary>
    public class WeChatOrder : IOrder
    {
        public string orderid { get; set; }
        public string bussinessid { get; set; }
        public string appid;
        public string partnerid;
        public string prepayid;
        public string noncestr;
        public long timestamp;
        public string sign;
        public string package;
    }
}
