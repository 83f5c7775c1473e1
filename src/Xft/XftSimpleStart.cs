/*
 * Holds two effect helpers. XftMagicChainDemo also runs in edit mode. Each frame it stretches the
 * effect's "line" scale to the distance to Target and turns the effect to face Target.
 * XftSimpleStart makes a copy of YourEffect at the origin on each left click and activates it;
 * nothing here destroys the copies.
 */
using UnityEngine;

namespace Xft
{
    [ExecuteInEditMode]
    public class XftMagicChainDemo : MonoBehaviour
    {
        public XffectComponent MagicChain; 
        public Transform Target; 
        private void Update()
        { 
            // Example: Target 5 units away gives scale (1, 5), stretching only the second axis.
            float dis = (Target.transform.position - MagicChain.transform.position).magnitude; 
            Vector2 scale = new Vector2(1, dis); 
            MagicChain.SetScale(scale, "line"); 
            Vector3 direction = Target.transform.position - MagicChain.transform.position;
            MagicChain.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        } 
        private void OnGUI()
        { 
            GUI.Label(new Rect(150, 0, 350, 25), "move around Sphere2 in the editor to see how it works!");  
        }
    }

    public class XftSimpleStart : MonoBehaviour
    {
        public XffectComponent YourEffect; 
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Each click adds a new copy; earlier copies are left in the scene.
                GameObject go = Instantiate(YourEffect.gameObject, Vector3.zero, Quaternion.identity);
                XffectComponent xftCmp = go.GetComponent<XffectComponent>();
                xftCmp.Active();
            }
        }

        private void OnGUI()
        { 
            GUI.Label(new Rect(150, 0, 350, 25), "just click mouse button to instantiate a new Effect!");  
        }
    }
}
