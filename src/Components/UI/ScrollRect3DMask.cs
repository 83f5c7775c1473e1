/*
 * Pairs a UI area with 3D objects that Toggle shows or hides together; ScrollRectContainer decides
 * which from the area's position.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.UI;

namespace Components.UI
{
    //增加3D遮罩
    public class ScrollRect3DMask : MonoBehaviour
    {
        [SerializeField] public RectTransform uiArea;
        [SerializeField] GameObject[] mask3DGameObjects;

        public void Toggle(bool isVisible)
        {
            mask3DGameObjects.ForEach(x => x.SetActive(isVisible));
        }
    }
}
