// Stand-in for the scene files' serialized objects: the UI objects that each start object's serialized references
// point at (the scene files are the engine's and are not rebuilt). The player shows the screen by printing what
// changes on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class SceneObjects
    {
        // scene name -> builds the objects its start object refers to and sets the references, before it wakes
        static readonly Dictionary<string, Action<GameObject>> Wiring = new Dictionary<string, Action<GameObject>>
        {
            { "ApplicationEntryScenes", WireLoadingScreen },
            { "XiaoXiaoLe", WireMatchThree },
            { "Home", WireHome },
            { "MJSchool", root => WireAudioSources(root, "MJSchool.World.MJSchoolAudioSourceManager") },
            { "RoomPDK", WireRoom }, { "RoomSDH", WireRoom }, { "RoomNCGZ", WireRoom }, { "RoomDDZ", WireRoom }, { "RoomPHZ", WireRoom },
            { "RoomCSMJ", WireRoom }, { "RoomNCMJ", WireRoom }, { "RoomMITEDEX", WireRoom }, { "RoomSITUAN", WireRoom },
            { "GlobalDefault", WireGlobalScene },
        };

        public static void Wire(string scene, GameObject root)
        {
            if (Wiring.TryGetValue(scene, out var wire)) wire(root);
        }

        // The loading screen: a progress bar (its fill image), the status text and the version text.
        static void WireLoadingScreen(GameObject root)
        {
            var entry = root.GetComponent(Scenes.FindType("Common.ApplicationEntryScenes"));
            var barType = Scenes.FindType("Common.UI.ProgressBar");
            if (entry == null || barType == null) return;

            var fill = Child(root, "LoadingFill").AddComponent<Image>();
            var barObject = Child(root, "LoadingProgress");
            barObject.SetActive(false);
            var bar = barObject.AddComponent(barType);
            Set(bar, "_progressImage", fill);
            barObject.SetActive(true);
            var status = Child(root, "LoadingStatus").AddComponent<Text>();
            Set(entry, "loadingProgress", bar);
            Set(entry, "loadingStatus", status);
            Set(entry, "versionTxt", Child(root, "Version").AddComponent<Text>());

            root.AddComponent<LoadingScreenPrinter>().Watch(status, fill.rectTransform);
        }

        // The match-three board: the level map view (its cell layout config, the block and floor prefabs, the roots
        // their views go under) and the restart button's view.
        static void WireMatchThree(GameObject root)
        {
            var mapObject = Child(root, "LevelMap");
            var map = mapObject.AddComponent(Scenes.FindType("Components.Game.MatchThree.View.LevelMapView"));
            Set(map, "LevelMapViewConfig", ScriptableObject.CreateInstance(Scenes.FindType("Components.Game.MatchThree.View.Config.LevelMapViewConfig")));
            Set(map, "BlockViewPrefab", Prefab("MatchThree/BlockView", "Components.Game.MatchThree.View.BlockView"));
            Set(map, "FloorViewPrefab", Prefab("MatchThree/FloorView", "Components.Game.MatchThree.View.FloorView"));
            Set(map, "BlockRoot", Child(mapObject, "Blocks").transform);
            Set(map, "FloorRoot", Child(mapObject, "Floors").transform);

            var restartObject = Child(root, "Restart");
            var button = restartObject.AddComponent<Button>();
            Set(restartObject.AddComponent(Scenes.FindType("Components.Game.MatchThree.View.RestartView")), "ButtonRestart", button);
        }

        // A shipped placeholder prefab's component (Resources/<path>.prefab.json).
        static Component Prefab(string path, string component)
        {
            return Resources.Load<GameObject>(path).GetComponent(Scenes.FindType(component));
        }

        // An audio manager's system (sounds) and background (music) sources: the lobby's, and the mahjong school's (the
        // scene's Awake starts its music).
        static void WireAudioSources(GameObject root, string manager)
        {
            var audio = root.GetComponent(Scenes.FindType(manager));
            if (audio == null) return;
            Set(audio, "m_SystemAudio", Child(root, "SystemAudio").AddComponent<AudioSource>());
            Set(audio, "m_BackgroundAudio", Child(root, "BackgroundAudio").AddComponent<AudioSource>());
        }

        // The lobby: its audio manager's sources, its background music (a blank clip), the login box (the shipped "Login"
        // placeholder) and the reset-password steps (the shipped "Views/ResetPassword*", hidden), under a view holder that
        // subscribes its views as it wakes, with the avatar's touch view, and the camera rig (UI and main
        // camera, the main mix camera that blends a camera for each screen shape, the shadow camera, the lobby's presets).
        static void WireHome(GameObject root)
        {
            WireAudioSources(root, "Common.ServerAudioSourceMgr");
            var views = Child(root, "Views");
            Set(views.AddComponent<Components.ModelingViewRegHelper>(), "autoRegister", true);
            GameObject.Instantiate(Resources.Load<GameObject>("Popups/Login"), views.transform).name = "Login";
            foreach (var reset in new[] { "ResetPasswordInputUserName", "ResetPasswordInputSMSVerifyCode", "ResetPasswordNewPassword",
                         "ResetPasswordSuccByPhoneWindow", "ResetPasswordInputMail", "ResetPasswordOpenMailTip" })
                GameObject.Instantiate(Resources.Load<GameObject>("Views/" + reset), views.transform).name = reset;
            var audio = Child(root, "Home3DAudio").AddComponent<Home3D.Home3DAudioMgr>();
            Set(audio, "backgroundMusic", AudioClip.Create("backgroundMusic", 1, 1, 44100, false));

            var rig = Child(root, "Cameras");
            var cameras = Child(rig, "CameraManager").AddComponent<Components.Cam.CameraManager>();
            Set(cameras, "uiCam", Child(rig, "UICamera").AddComponent<Camera>());
            var main = Child(rig, "MainCamera");
            main.tag = "MainCamera";   // Camera.main
            Set(cameras, "mainCam", main.AddComponent<Camera>());
            main.AddComponent<Cinemachine.CinemachineBrain>();
            var mix = Child(rig, "MainMix").AddComponent<Cinemachine.CinemachineMixingCamera>();
            Set(cameras, "mainMixAdapter", mix);
            Set(cameras, "adapterConfigs", new[]
            {
                new Components.Cam.AspectRatioConfig { aspectRatio = 16f / 9f, camera = VirtualCamera(mix.gameObject, "Wide") },
                new Components.Cam.AspectRatioConfig { aspectRatio = 4f / 3f, camera = VirtualCamera(mix.gameObject, "Narrow") },
            });
            Set(cameras, "mainVirtualShadow", VirtualCamera(rig, "Shadow"));
            var presets = Child(rig, "Presets").AddComponent<Components.Cam.CameraPresets>();
            Set(presets, "cams", new[] { Components.Cam.CameraPresetHelper.Home3D, Components.Cam.CameraPresetHelper.Home3DAvatarCloseup,
                    Components.Cam.CameraPresetHelper.HomeEnterRoom }
                .Select(p => new Components.Cam.CameraPresets.Item { preset = p, camera = VirtualCamera(presets.gameObject, p.ToString()) })
                .ToArray());
            Set(cameras, "presets", presets);

            // The avatar's touch view (double click: the camera close-up and back).
            Child(views, "ThemeAvatarTouch").AddComponent<Home3D.ThemeAvatarTouchUIView>();
        }

        // A virtual camera at priority 0, as the scene sets them: the camera manager gives the one it looks through 10.
        static Cinemachine.CinemachineVirtualCamera VirtualCamera(GameObject parent, string name)
        {
            var vcam = Child(parent, name).AddComponent<Cinemachine.CinemachineVirtualCamera>();
            vcam.Priority = 0;
            return vcam;
        }

        // A game's room: its audio manager's sources (system, music, the players' voices) and clips, all blank; PDK's card
        // coordinates (the hands' default margins and scales); the mahjong tile manager's four hands (south's is the
        // player's own), which the room clears and resets between rounds.
        static void WireRoom(GameObject root)
        {
            var audio = root.GetComponent(Scenes.FindType("AudioSourceMgr"));
            if (audio != null) WireBlankAudio(root, audio);
            var coord = root.GetComponent<RoomCoord>();
            if (coord != null)
            {
                coord.HandCardCoord = new RoomCoord.CardCoord();
                coord.BottomHandCardCoord = new RoomCoord.CardCoord();
            }
            var tiles = root.GetComponent<Mahjong.TileManager>();
            if (tiles != null)
            {
                var hands = Child(root, "Hands").AddComponent<Mahjong.Hands>();
                var seats = new[] { "South", "East", "North", "West" }.Select(w => Child(hands.gameObject, w).AddComponent<Mahjong.TileHand>()).ToArray();
                seats[0].isSelf = true;
                Set(hands, "_hands", seats);
                tiles.Hands = hands;
            }
        }

        // Each audio source field of an audio manager gets a source of its own, each clip a blank clip, each list of clips
        // three blank clips (the code picks one by a level or a sex, 0 to 2).
        static void WireBlankAudio(GameObject root, Component audio)
        {
            for (var t = audio.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType == typeof(AudioSource))
                        f.SetValue(audio, Child(root, f.Name).AddComponent<AudioSource>());
                    else if (f.FieldType == typeof(AudioClip))
                        f.SetValue(audio, AudioClip.Create(f.Name, 1, 1, 44100, false));
                    else if (f.FieldType == typeof(AudioClip[]))
                        f.SetValue(audio, Enumerable.Range(0, 3).Select(i => AudioClip.Create(f.Name + i, 1, 1, 44100, false)).ToArray());
                }
        }

        // The global scene: its reward preview view holds the preview's config (the shipped "RewardPreviewConfig": a blank
        // model for each stored-item type that a preview builder shows), which is loaded with the scene.
        static void WireGlobalScene(GameObject root)
        {
            Resources.Load<Components.RewardPreview.RewardPreviewConfig>("RewardPreviewConfig");
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Set(Component target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
            Debug.LogError($"[Player] {target.GetType().Name} has no field {field}");
        }
    }

    /// <summary>Prints the loading screen as it changes: the status text and the progress the bar's fill shows. The
    /// player prints it itself: the game may switch Unity's log off (AppController does).</summary>
    public class LoadingScreenPrinter : MonoBehaviour
    {
        Text _status;
        RectTransform _fill;
        string _shownStatus;
        int _shownProgress = -1;

        public void Watch(Text status, RectTransform fill)
        {
            _status = status;
            _fill = fill;
        }

        void LateUpdate()
        {
            if (_status == null || _fill == null) return;
            if (_status.text != _shownStatus)
            {
                _shownStatus = _status.text;
                Scenes.Print("[Player] loading: " + _shownStatus);
            }
            int progress = Mathf.RoundToInt(_fill.anchorMax.x * 100f);
            if (progress != _shownProgress)
            {
                _shownProgress = progress;
                Scenes.Print($"[Player] progress: {progress}%");
            }
        }
    }
}
