/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

namespace Mahjong.Controller
{
    public class WeNeedModelHere : MonoBehaviour 
    {
        void Start()
        {

        }

        void Update()
        {

        }

    }
}
