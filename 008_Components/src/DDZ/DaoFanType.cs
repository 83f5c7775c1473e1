namespace DDZ
{
    /// <summary>
    /// 倒/跟/反的选择。Disabled 是不能选（不倒），比它大的才是选了加倍；
    /// 编号也是 DaoFanConfig 里图片数组的下标。
    /// </summary>
    public enum DaoFanType
    {
        Disabled = 0,
        Dao = 1,   // 倒
        Gen = 2,   // 跟
        Fan = 3,   // 反
    }
}
