/*
 * Shows a direct event's prop in 3D. When the model carries prop data, propConfig builds that prop
 * under targetRoot and the target takes the prop's name; otherwise the text mesh shows the event
 * message. DestroyView clears that text after the base cleanup.
 */
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

namespace Components.ServerEvent.View
{
    public class PropEventViewDelegate : DefaultEventViewDelegate
    {
        [SerializeField]
        [Components.EditorExtension.ShowAs("道具外观配置表")]
        private Components.Prop.PropAndRewardObjectConfig propConfig;

        [SerializeField]
        [Components.EditorExtension.ShowAs("拉取失败时显示")]
        private TextMesh txtMessage;

        protected override void Init3DTarget(DirectEventViewModel model)
        {
            var prop = model.PropData;
            if (prop == null)
            {
                txtMessage.text = model.Message;
                return;
            }
            
            propConfig.CreateProp(prop, targetRoot);
            Init3DTargetName(prop.name);
        }

        public override void DestroyView()
        {
            base.DestroyView();
            txtMessage.text = string.Empty;
        }
    }
}
