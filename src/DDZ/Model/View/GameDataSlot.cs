/*
 * A settlement-screen slot that stays hidden until UpdateData gets a value above its threshold. It
 * then counts its text up to that value in 0.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DDZ.Model.View
{
    /// <summary>
    /// 结算界面上的一个显示游戏数据的插槽，例如炸弹个数，春天标志等
    /// </summary>
    public class GameDataSlot : MonoBehaviour
    {
        [SerializeField]
        private Text _txtValue;

        /// <summary>
        /// 是否含有乘X的符号
        /// 如果有的话，就表明当前参入统计的数也会倍乘
        /// </summary>
        [SerializeField] 
        private bool _hasMultiplySign;

        [Cheers.Help("该数据无需显示的阈值，当数值大于该值时，这个游戏数据才在结算屏上显示\n" +
                     "例如炸弹和春天的值为1时，表示没有翻倍，无需显示，因此这两个字段的nullValue为1")]
        [SerializeField]
        private int _nullValue;

        private void Awake()
        {
            _txtValue.text = "";
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        public AnimResult  UpdateData(int value)
        {
            // For example, with _nullValue 1, value 1 hides the slot and returns a default
            // AnimResult. Value 4 shows the slot and animates it to "× 4" when _hasMultiplySign is
            // set.
            bool show = value > _nullValue;
            gameObject.SetActive(show);
            if (show)
            {
                string tempText = (_hasMultiplySign ? "× " : "") + "{0}";
                return UIUtility.PlayNumberAnimationInFixedTime(_txtValue, value, null, tempText, null, 0.5f);
            }

            return default;
        }

        /// <summary>
        /// 自动绑定组件
        /// </summary>
        [Cheers.ClickMe("自动绑定子节点", null, null)]
        public void AutoBinding()
        {
            // Expects a direct child named Value with a Text component. Without one, Find returns
            // null and the GetComponent call throws.
            _txtValue = transform.Find("Value").GetComponent<Text>();
        }
    }
}
