/*
 * SetDealerCount writes only the number into a serialized Text, and does nothing when that Text is
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PDK15
{
    /// <summary>
    /// 连庄标记：显示某个座位连续坐庄的次数（“连N”）。
    /// </summary>
    public class ContinuouslyDealerFlag : MonoBehaviour
    {
        [SerializeField]
        Text countText;

        public void SetDealerCount(int count)
        {
            if (countText != null)
            {
                countText.text = count.ToString();
            }
        }
    }
}
