/*
 * Spins this object every frame by Speed degrees per second around its local axes.
 */
using UnityEngine;

namespace NORNERIO
{
    public class SimpleRotate : MonoBehaviour
    {
        public Vector3 Speed;
        void Update()
        {
            this.transform.Rotate(Speed * Time.deltaTime);
        }
    }
}
