/*
 * On a scene switch, compares the model's source and destination with a configured SwitchEvent. On
 * a match, it calls Clean on each entry of cleaners that resolves to an ICleaner. SceneType.Null
 * in either configured field matches any scene.
 */
using System.Threading.Tasks;
using ViewComponents.Runtime.Script.Ext;

namespace Components.SceneSwitch
{
    public class SwitchSceneView : ModelingView<SwitchSceneViewModel>
    {
        [UnityEngine.SerializeField]
        private SwitchEvent applyOn;
        [UnityEngine.SerializeField]
        private UnityEngine.Object[] cleaners;

        public override Task UpdateView(SwitchSceneViewModel model)
        {
            if (applyOn.Match(model.Source, model.Destination))
                cleaners.ForEach(r => r.ParseComponent<ICleaner>()?.Clean());
            return Task.CompletedTask;
        }

        [System.Serializable]
        private struct SwitchEvent
        {
            public SceneType Source;
            public SceneType Destination;

            public bool Match(SceneType source, SceneType dest)
            {
                return IsMatch(Source, source) && IsMatch(Destination, dest);
            }

            /// <summary>
            /// Example: a configured Source of Null with Destination X matches a switch from any
            /// scene into X, but not a switch into Y.
            /// </summary>
            private static bool IsMatch(SceneType source, SceneType dest)
            {
                return source == SceneType.Null || source == dest;
            }
        }
    }

    public class SwitchSceneViewModel
    {
        public SceneType Source;
        public SceneType Destination;

        public SwitchSceneViewModel(SceneType source, SceneType destination)
        {
            Source = source;
            Destination = destination;
        }
    }
}
