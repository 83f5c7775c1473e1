using UnityEngine.UI;

namespace Common
{
    public static class TextExtensions
    {
        /// <summary>
        /// Adds delta to the number the text shows; an empty text counts as 0. A text that is not a
        /// number throws, as MoneyChangeView.AddMoney does.
        /// </summary>
        public static void AddNumber(this Text text, long delta)
        {
            var txt = text.text;
            var number = string.IsNullOrEmpty(txt) ? 0 : long.Parse(txt);
            text.text = (number + delta).ToString();
        }
    }
}
