/*
 * A host-suit token in the scene that can show with or without its shadow and spawn a throw effect
 * parented to itself.
 */
using UnityEngine;

namespace SDH.View
{
    public class HostObject : MonoBehaviour
    {
        public GameObject shadowObj;

        public GameObject throwEffectPrefab;

        public Vector3 throwEffectOffset;

        public void Reset(bool showShadow)
        {
            if (shadowObj != null)
            {
                shadowObj.SetActive(showShadow);
            }
            gameObject.SetActive(true);
        }

        public void PlayThrowEffect()
        {
            if (throwEffectPrefab != null)
            {
                var fx = Instantiate(throwEffectPrefab, transform.position, transform.rotation);
                fx.transform.SetParent(transform);
                fx.transform.localPosition = throwEffectOffset;
                fx.transform.localRotation = Quaternion.identity;
                // Parenting kept world scale, so the prefab's own local scale is reapplied to make
                // the effect scale with the token.
                fx.transform.localScale = throwEffectPrefab.transform.localScale;
            }
        }
    }
}
