/*
 * After the base delay, instantiates the prefab and lets subclasses place it. It then schedules
 * the object's destruction after destroyDuration, fires the seat's audio event and vibrates.
 */
using GameBase;
using PDK;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    using UObject = UnityEngine.Object;

    public class InstantiatingPlayer : DelayGameActionPlayer
    {
        [SerializeField]
        protected GameObject prefab;

        [SerializeField]
        private float destroyDuration;

        protected override void DelayPlay(OutCardEffectModel model)
        {
            var instantiating = InstantiatePrefab();
            // Destroy is applied to the object that ApplyTransformModify returns, so an override
            // must return the instance it was given.
            UObject.Destroy(ApplyTransformModify(instantiating, model), destroyDuration);
            audioEvent?.Invoke(model.viewSeat);
            PlayVibration();
        }

        /// <summary>
        /// By default the instance stays where Instantiate put it.
        /// </summary>
        protected virtual GameObject ApplyTransformModify(GameObject gameObject, OutCardEffectModel model)
        {
            return gameObject;
        }

        private GameObject InstantiatePrefab()
        {
            return UnityEngine.Object.Instantiate(prefab);
        }
    }
}
