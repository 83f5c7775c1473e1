/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

namespace Common
{
    public class NCMJCommReq : MonoBehaviour
    {
        void Start()
        {
	
        }
	
        void Update()
        {
	
        }
    }	
}
