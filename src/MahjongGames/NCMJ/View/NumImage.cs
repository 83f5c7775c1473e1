using UnityEngine;
using UnityEngine.UI;

namespace MahjongGames.NCMJ.View
{
    public class NumImage : MonoBehaviour
    {
        [SerializeField]
        private Image[] Images;

        [Tooltip("和对应的数字对应的图片")]
        [SerializeField]
        private Sprite[] numSprites;


        public void SetNum(int num)
        {
            // Digits fill from the rightmost image. The loop stops at zero after the first digit, so 0 shows
            // a single zero, and extra digits beyond the image count are dropped.
            for (int temp = num, i = this.Images.Length - 1; (temp != 0 || i == this.Images.Length - 1) && i >= 0; temp /= 10, i--)
            {
                Images[i].sprite = GetImage(temp % 10);
                Images[i].gameObject.SetActive(true);
            }

            // For a single digit the leading image is hidden. This assumes two images; unused
            // higher slots keep their earlier state.
            if (num < 10)
            {
                Images[0].gameObject.SetActive(false);
            }
        }

        private Sprite GetImage(int num)
        {
            // num must be 0 to 9, with numSprites ordered by digit.
            return numSprites[num];
        }
    }
}
