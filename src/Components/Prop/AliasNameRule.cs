/*
 * Validates an alias by counting each Chinese character as two letters, then requiring 4 to 10
 * letters or digits in total.
 */
using System.Text.RegularExpressions;

namespace Components.Prop
{
    public static class AliasNameRule
    {
        public const string RuleText = "2-5个中文/4-10个英文";

        public static bool IsValid(string rawStr)
        {
            // Three Chinese characters become six letters and pass.
            var markChinaToABC = Regex.Replace(rawStr, "[一-龥]", "aa");
            return Regex.IsMatch(markChinaToABC, "^[a-zA-Z0-9]{4,10}\\z");
        }
    }
}
