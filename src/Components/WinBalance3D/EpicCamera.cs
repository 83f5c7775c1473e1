/*
 * Moves the camera through a short shot sequence on the winning seat. It starts on a mid shot,
 * switches to a close-up after epicFarTime, then returns to a mid shot after epicNearTime; with
 * the defaults the close-up lasts from 0.2 s to 1.2 s. The caller must start PlayEpicShot as a
 * coroutine.
 */
using System.Collections;
using Cheers;
using Components.Cam;
using GameBase;
using UnityEngine;
using ViewComponents.Interface;

namespace Components.WinBalance3D
{
    public class EpicCamera : MonoBehaviour
    {
        public Transform[] seatPivots;

        public float epicFarTime = 0.2f;
        
        public float epicNearTime = 1f;

        public IEnumerator PlayEpicShot(TSeatType seat)
        {
            ToShot(seat, CameraPresetHelper.RoomAvatarWinMidShot);
            yield return new WaitForSeconds(epicFarTime);

            ToShot(seat, CameraPresetHelper.RoomAvatarWinCloseup);
            yield return new WaitForSeconds(epicNearTime);
            
            ToShot(seat, CameraPresetHelper.RoomAvatarWinMidShot);
        }

        private void ToShot(TSeatType seat, CameraPreset cam)
        {
            // The seat enum value indexes seatPivots, so the array order must match TSeatType.
            CameraManager.FindInstance.FreeLook(cam, true, seatPivots[(int)seat]);
        }
        
        public void ResetShot()
        {
            CameraManager.FindInstance.ResetLook();
        }
    }
}
