/*
 * Sets the home avatar and camera from a model with three states. EnteringRoom frees the camera
 * into the room preset and plays a standing victory gesture with a laugh. EnteredRoom clears the
 * avatar. The avatar touch area is active only in the EnterHome state. The update runs
 * synchronously and returns a completed task.
 */
#pragma warning disable CS0618  //Suppress obsolete warning

using System.Threading.Tasks;
using Components;
using Components.Avatar;
using Components.Cam;
using UnityEngine;

namespace Home2
{
    public class HomePlayerEnterRoomView : ModelingView<HomePlayerEnterRoomView.Model>
    {
        [SerializeField] private AvatarPlayer m_avatar;
        [SerializeField] private GameObject m_avatarToucher;

        public override Task UpdateView(Model model)
        {
            if (model.status == Model.Status.EnteredRoom)
            {
                m_avatar.Clear();
            }
            else if (model.status == Model.Status.EnteringRoom)
            {
                // Looks up the scene's CameraManager at call time instead of caching it.
                var cameraMgr = SingletonSceneMonoBehaviour<CameraManager>.FindInstance;
                cameraMgr.FreeLook(CameraPresetHelper.HomeEnterRoom);
                m_avatar.anim.Play(AvatarAnimMix.Make(
                    gesture: AvatarGesture.Victory,
                    stance: AvatarStance.Standing,
                    emotion: AvatarEmotion.Laugh
                ));
            }

            // This check runs for every status, so both room states hide the toucher.
            var showToucher = model.status == Model.Status.EnterHome;
            m_avatarToucher.SetActive(showToucher);

            return Task.CompletedTask;
        }

        public class Model
        {
            public Status status { get; private set; }

            /// <summary>
            /// Each access creates a new Model; outside the class, status can only be set through
            /// these factories because its setter is private.
            /// </summary>
            public static Model EnteringRoom => new Model { status = Status.EnteringRoom };
            public static Model EnteredRoom => new Model { status = Status.EnteredRoom };
            public static Model EnteredHome => new Model { status = Status.EnterHome };

            public enum Status
            {
                EnteringRoom,
                EnteredRoom,
                EnterHome,
            }
        }
    }
}
