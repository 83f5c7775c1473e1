/*
 * Keeps the latest model and forwards SetActive calls to its callback. This lets a GameObjectGroup
 * change entrance visibility through IActiveDelegate instead of toggling this object.
 */
using System.Threading.Tasks;
using Components;

namespace Home3D
{
    /// <summary>
    /// 入口显示隐藏代理
    /// </summary>
    public class EntraneVisibilityDelegateView : ModelingView<EntranceVisibilityDelegateModel>, IActiveDelegate
    {
        private EntranceVisibilityDelegateModel m_model;
        public override Task UpdateView(EntranceVisibilityDelegateModel model)
        {
            m_model = model; 
            return Task.CompletedTask;
        }

        /// <summary>
        /// UpdateView must have run first, since m_model is set only there.
        /// </summary>
        public void SetActive(bool active)
        {
            m_model.SetEntranceVisibilityDelegate(active);
        }
    }
}
