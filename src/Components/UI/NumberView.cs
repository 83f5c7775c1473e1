using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// A number written into a Text. Two colours given to SetColor paint it top to bottom through
    /// the text's TextVerticalGradientColor; one colour paints the text itself.
    /// </summary>
    public class NumberView : MonoBehaviour
    {
        public Text text;

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        public void Show(long number)
        {
            Show(true);
            text.text = number.ToString();
        }

        public void Clear()
        {
            text.text = string.Empty;
        }

        public void SetColor(Color[] colors)
        {
            var gradient = text.GetComponent<TextVerticalGradientColor>();
            if (gradient != null && colors.Length > 1)
            {
                gradient.SetColor(colors[0], colors[1]);
            }
            else
            {
                text.color = colors[0];
            }
        }
    }
}
