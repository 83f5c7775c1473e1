/*
 * Sets up touch handling for the theme avatar and its camera whenever the Home or Room scene
 * finishes loading and whenever the app status changes. Each Refresh resets the close-up flag and
 * pushes a touch UI model that is shown only while the game status is Idle. It also resets the
 * theme camera rotation for the current context, which is Room when in game and Home otherwise. A
 * touch plays a greeting, a double click toggles between a far and a close-up camera preset, and a
 * drag forwards its rotation angle to the rotate view.
 */
using System;
using Components.Cam;
using Components.DataCenter;
using Components.Sound;
using DG.Tweening;
using Home3D;
using Home3D.View;
using UniRx;
using UnityEngine;

namespace Components.GlobalScene
{
    public class ThemeAvatarCamCtrler : SubCtrler
    {
        /// <summary>
        /// Close-up toggle. It is reset to false on every Refresh, so the first double click after
        /// a refresh picks the close-up preset.
        /// </summary>
        private bool camCloseup = false;

        public ThemeAvatarCamCtrler Init()
        {
            // Only Home and Room scene loads trigger a refresh; other scene types are filtered
            // out.
            SceneLoader.Instance.OnSceneLoadFinish.Where(x => x == SceneType.Home || x == SceneType.RoomScene).Subscribe(
                (sceneType) =>
                {
                    Refresh();
                });
            App.database.OnAppStatusChanged += _ => { Refresh(); };
            return this;
        }

        private void Refresh()
        {
            camCloseup = false;
            PushToView(new ThemeAvatarTouchUIView.Model
            {
                isShow = App.database.CurrentGameStatus == GameStatus.Idle,
                onTouch = () =>
                {
                    PushToView(new Home3DAvatarShowView.Model
                    {
                        showType = Home3DAvatarShowView.ShowType.greeting
                    });
                },
                onDoubleClick = () =>
                {
                    // The flag is flipped before the preset is chosen, so false becomes true and
                    // the close-up preset is used.
                    camCloseup = !camCloseup;

                    SingletonSceneMonoBehaviour<CameraManager>.FindInstance.FreeLook(GetThemeAvatarCamPreset(camCloseup), false, null);
                },
                onDragRotate = (rotateAngle) =>
                {
                    PushToView(new ThemeCamRotateView.Model
                    {
                        context = App.database.NowUserScene.IsInGame
                            ? ThemeCamRotateContext.Room
                            : ThemeCamRotateContext.Home,
                        rotateAngle = rotateAngle
                    });
                }
            });
            // Resets rotation on each refresh so an angle left from dragging does not carry over
            // into the new scene or status.
            PushToView(new ThemeCamRotateView.Model
            {
                context = App.database.NowUserScene.IsInGame
                    ? ThemeCamRotateContext.Room
                    : ThemeCamRotateContext.Home,
                isReset = true
            });
        }

        /// <summary>
        /// Picks the preset from the scene context and the camCloseup field. In game it gives
        /// RoomGameReadyFarShot or RoomGameReady; otherwise it gives Home3D or Home3DAvatarCloseup.
        /// </summary>
        private CameraPreset GetThemeAvatarCamPreset(bool isCamCloseup)
        {
            if (App.database.NowUserScene.IsInGame)
            {
                if (!camCloseup)
                {
                    return CameraPresetHelper.RoomGameReadyFarShot;
                }
                else
                {
                    return CameraPresetHelper.RoomGameReady;
                }
            }
            else
            {
                if (!camCloseup)
                {
                    return CameraPresetHelper.Home3D;
                }
                else
                {
                    return CameraPresetHelper.Home3DAvatarCloseup;
                }
            }
        }
    }
}
