/*
 * Each LateUpdate copies the camera's rotation and puts this object up to radius units from its
 * parent toward the camera, keeping its own height.
 */
using Components.Attributes;
using UnityEngine;

namespace Components.Cam
{
    public class LookAtCameraTool : MonoBehaviour
    {
        [AllowNone]
        public Transform cameraTrans;
        [SerializeField]private float radius = 0f;

        void LateUpdate()
        {
            this.transform.rotation = cameraTrans.rotation;
            this.transform.position = Vector3.MoveTowards(this.transform.parent.position, cameraTrans.position, radius).WithNewY(this.transform.position.y);
        }
    }

}
