/*
 * Builds a bare test avatar for one character on this GameObject, wearing only skin, eyes and
 * eyelashes, with an editor-assigned animator controller. Make picks the configured skin mesh and
 * material when the runtime has that material, and falls back to the category default otherwise.
 * It then rebuilds the avatar through AvatarPlayer.Refresh and swaps the animator controller.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Components.Avatar
{
    public class AvatarEmotionMaker : MonoBehaviour
    {
        public AvatarCharacter character;
        public RuntimeAnimatorController editorAnimator;

        public string skinMesh = "skin_0";
        public string skinMat = "mat0";

        private AvatarPlayer _avt;

        /// <summary>
        /// Reuses the cached player, else an AvatarPlayer already on this object, else adds a new
        /// one, so repeated Make calls share one component.
        /// </summary>
        private AvatarPlayer avatar
        {
            get
            {
                if (_avt != null)
                {
                    return _avt;
                }
                _avt = GetComponent<AvatarPlayer>();
                if (_avt != null)
                {
                    return _avt;
                }
                _avt = gameObject.AddComponent<AvatarPlayer>();
                return _avt;
            }
        }

        [Cheers.ClickMe]
        public void Make()
        {
            var runtime = AvatarRuntimeManager.Load(character);
            // skinMesh and skinMat are used only when the runtime really has that material pair;
            // otherwise the character's default skin item is used.
            bool hasSpecTexture = runtime.materials.HasMaterial(skinMesh, skinMat);
            AvatarItemSet itemSet = new AvatarItemSet();
            AvatarItem skinItem;
            if (hasSpecTexture)
            {
                skinItem = new AvatarItem
                {
                    category = AvatarCategory.Skin,
                    meshId = skinMesh,
                    matId = skinMat,
                    character = character
                };
            }
            else
            {
                skinItem = AvatarItemSet.DefaultCategoryItem(AvatarCategory.Skin, runtime);
            }
            itemSet.SetItem(skinItem);
            itemSet.SetItem(AvatarItemSet.DefaultCategoryItem(AvatarCategory.Eyes, runtime));
            itemSet.SetItem(AvatarItemSet.DefaultCategoryItem(AvatarCategory.Eyelashes, runtime));

            // Leftover children are destroyed only when the player reports it is not valid, so a
            // valid avatar is refreshed in place.
            if (!avatar.isValid && transform.childCount > 0)
            {
                transform.DestroyChildren();
            }
            avatar.Refresh(character, itemSet);
            // The Animator on the spawned model object is removed at once. The one on this
            // GameObject then receives editorAnimator, leaving a single animator that uses the
            // editor controller.
            DestroyImmediate(avatar.avatar.GetComponent<Animator>());
            avatar.GetComponent<Animator>().runtimeAnimatorController = editorAnimator;
        }
    }
}
