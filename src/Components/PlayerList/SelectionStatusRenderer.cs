/*
 * Shows whether a player entry is selected by toggling an effect object and tinting the name
 * background, then forwards the same call to extra renderers resolved in Awake; Destroy reaches
 * only those extras.
 */
using Components.UI.PlayerList;
using XUI;
using UnityEngine;
using UnityEngine.UI;
using UserPropInfo = Nornerio.Bamboo.Prop.Data.UserPropInfo;
using System.Linq;
using Components.User;
using ViewComponents.Runtime.Script.Ext;

namespace Components.PlayerList
{
    public class SelectionStatusRenderer : MonoBehaviour,ISelectionStatusRenderer
    {

        [SerializeField] GameObject selectFxObj;
        [SerializeField] Image nameBgImg;
        [SerializeField] Color nameBgSelectColor;
        [SerializeField] Color nameBgUnSelectColor;

        [SerializeField] Object[] extraRenderers;
        ISelectionStatusRenderer[] ExtraRenderers;
        void Awake()
        {
            // Each listed Object is turned into an ISelectionStatusRenderer, and entries that give
            // null are dropped.
            ExtraRenderers = extraRenderers.Select(obj => obj.ParseComponent<ISelectionStatusRenderer>()).Where(obj => obj != null).ToArray();
        }

        public void Show(IUserInfoAdapter info,bool isSelected)
        {
            if (selectFxObj != null)
            {
                selectFxObj.SetActive(isSelected);
            }

            if (nameBgImg != null)
            {
                nameBgImg.color = isSelected ? nameBgSelectColor : nameBgUnSelectColor;
            }

            // Before Awake this array is null and the forwarding is skipped.
            ExtraRenderers?.ForEach(obj =>
            {
                obj.Show(info, isSelected);
            });
        }

        public void Destroy()
        {
            ExtraRenderers?.ForEach(obj =>
            {
                obj.Destroy();
            });
        }
    }


}
