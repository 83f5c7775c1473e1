// Stand-in for SimpleJson (namespace SimpleJson2): the part files import the namespace and take nothing from it;
// it holds SimpleJson's JsonObject, a plain dictionary.
using System.Collections.Generic;

namespace SimpleJson2
{
    public class JsonObject : Dictionary<string, object>
    {
    }
}
