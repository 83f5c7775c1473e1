/*
 * Each time the object is enabled, writes one configured sprite-mask interaction to every assigned
 * particle renderer, skipping empty slots, so the particles react to sprite masks as configured.
 */
using UnityEngine;

namespace Components.PlayerList
{
    public class ParticleMaskUpdater : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystemRenderer[] targets;

        [SerializeField]
        private SpriteMaskInteraction mask;

        private void OnEnable()
        {
            foreach(var target in targets)
            {
                if(target != null)
                {
                    target.maskInteraction = mask;
                }
            }
        }
    }
}
