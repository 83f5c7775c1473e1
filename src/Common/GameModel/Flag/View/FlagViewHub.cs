/*
 * Base class for per-seat flag views. Each subclass maps its model to a seat index and an integer
 * value, and Show applies that value to the seat's FlagView through four parallel inspector
 * arrays. The value is looked up separately in each array, so an array shorter than the value
 * skips that aspect.
 */
using Components;
using Components.AnimEntry;
using Components.UI;
using UnityEngine;
using Components.PlayerInfo;

namespace Common.GameModel.Flag.View
{
    public abstract class FlagViewHub<T> : ModelingViewInTime<T>, IPlayerInfoSubView
	{
        [Header("人物信息归一化的初始化：")]
        [SerializeField]
        string viewPath = string.Empty;
        [Header("index")]
        [SerializeField]
        FlagView[] vFlags;

        [Header("value")]
        [SerializeField] bool[] boolActive;
        [SerializeField] string[] sInfo;
        [SerializeField] Sprite[] spInfo;
        [SerializeField] Color[] cInfo;


        /// <summary>
        /// value selects one entry from each array. With boolActive {false, true} and sInfo {"",
        /// "A"}, value 1 makes the flag visible and sets its text to "A". Indexes past the end of
        /// vFlags are ignored.
        /// </summary>
        protected void Show(int index, int value)
        {
            if (index >= vFlags.Length)
                return;

            if(value < boolActive.Length)
                vFlags[index].Show(boolActive[value], -1);
            if(value < sInfo.Length)
                vFlags[index].Show(sInfo[value]);
            if(value < spInfo.Length)
                vFlags[index].Show(spInfo[value]);
            if (value < cInfo.Length)
                vFlags[index].Show(cInfo[value]);
        }

        public virtual void Init(Transform trans, int playerCount)
        {
            vFlags = new FlagView[playerCount];
            for (var i = 0; i < playerCount; i++)
            {
                // A slot with no child at viewPath gets a null entry.
                vFlags[i] = trans.GetChild(i).Find(viewPath)?.GetComponent<FlagView>();
            }
        }

    }
}
