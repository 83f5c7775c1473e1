/*
 * Places the spawned effect under the root that belongs to the model's view seat. Its local
 * position and rotation are reset there, and its scale is taken either from the prefab or from an
 * override.
 */
using PDK;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    public class InstantiatingModifyTransformWithSeat : InstantiatingPlayer
    {
        /// <summary>
        /// Indexed by (int)model.viewSeat. Five seat slots are labelled in the inspector.
        /// </summary>
        [SerializeField, ArrayLabel("座位0", "座位1", "座位2", "座位3", "座位4")]
        private Transform[] transformRootForSeat;

        [SerializeField]
        private bool overrideScale;

        [SerializeField]
        private Vector3 scale;

        protected override GameObject ApplyTransformModify(GameObject gameObject, OutCardEffectModel model)
        {
            var tr = gameObject.transform;
            // The world pose is kept while reparenting, but the next two lines overwrite the local
            // pose anyway.
            tr.SetParent(transformRootForSeat[(int)model.viewSeat], true);
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
            tr.localScale = overrideScale ? scale : this.prefab.transform.localScale;
            return gameObject;
        }

    }
}
