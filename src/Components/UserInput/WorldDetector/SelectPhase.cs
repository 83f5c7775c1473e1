namespace Components.UserInput.WorldDetector
{
    public enum SelectPhase
    {
        /// <summary>
        /// 未选中或选中失败
        /// </summary>
        Null,
        /// <summary>
        /// 开始选中
        /// </summary>
        Begin,
        /// <summary>
        /// 选中中
        /// </summary>
        Selecting,
        /// <summary>
        /// 选中结束
        /// </summary>
        End
    }
}
