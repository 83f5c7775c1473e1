// Stand-in for BestHTTP (BestHTTP.Cookies.Cookie): a name and value sent in the request's Cookie header.
namespace BestHTTP.Cookies
{
    public sealed class Cookie
    {
        public Cookie(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }

        public override string ToString() => Name + "=" + Value;
    }
}
