/*
 * Shows the button only when FeatureConfig.IsWindows is true, and on click calls
 * NORNERIO2DLauncher.GotoNORNERIO2D.
 */
using Components;
using Components.UI;
using Home2;
using UnityEngine;

namespace Home3D
{
    public class GoTo2DButtonView : MonoBehaviour
    {
        [SerializeField]
        private FlagView btn;
        private void Start() {
            btn.Show(FeatureConfig.IsWindows, -1);
            btn.SetSingleListener(() => 
            {
                NORNERIO2DLauncher.GotoNORNERIO2D();
            });
        }
    }
}
