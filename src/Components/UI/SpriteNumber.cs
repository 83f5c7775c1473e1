using UnityEngine;

namespace Components.UI
{
    /// <summary>
    /// A number drawn with one digit sprite per place: digits[0] shows the highest place, places past the number's
    /// length are hidden.
    /// </summary>
    public class SpriteNumber : MonoBehaviour
    {
        [SerializeField] private Sprite[] digitSprites = new Sprite[10];
        [SerializeField] private SpriteRenderer[] digits = new SpriteRenderer[0];

        public void SetNumber(int number)
        {
            var text = Mathf.Abs(number).ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i].enabled = i < text.Length;
                if (i < text.Length)
                {
                    digits[i].sprite = digitSprites[text[i] - '0'];
                }
            }
        }
    }
}
