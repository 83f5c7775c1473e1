namespace Nornerio.Bamboo.Parsers
{
    /// <summary>
    /// 把一段文本解析为数据对象（JSON 或 EDN）。
    /// </summary>
    public interface IParser
    {
        T Parse<T>(string str);

        bool TryParse<T>(string str, out T ret);
    }
}
