// Stand-in for the Unity player's build settings: the scenes in build order, and for each the components that its
// start object holds (the scene files themselves are the engine's and are not rebuilt).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Scenes
    {
        public const string First = "MainScene";

        // scene name -> the full names of the components its root object holds
        public static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
        {
            { "MainScene", new[] { "Common.MainScene" } },
            { "ApplicationEntryScenes", new[] { "Common.ApplicationEntryScenes" } },
            // the lobby and the global scene: the views manager that starts the scene's controller
            { "Home", new[] { "Home.HomeController", "Common.ServerAudioSourceMgr", "Components.ViewsManager" } },
            { "GlobalDefault", new[] { "Components.ViewsManager" } },
            // each game's room (RoomScene, chosen by game type): the scene managers its room code reaches through their Instance
            // (the game's audio manager; PDK's RoomCoord; the mahjong tile managers), and the views manager that starts the
            // room's controller
            { "RoomPDK", new[] { "PDKAudioSourceMgr", "RoomCoord", "Components.ViewsManager" } },
            { "RoomSDH", new[] { "SDH.SDHAudioSourceMgr", "Components.ViewsManager" } },
            { "RoomNCGZ", new[] { "NCGZ.NCGZAudioManager", "Components.ViewsManager" } },
            { "RoomDDZ", new[] { "DDZ.View.DDZAudioSourceMgr", "Components.ViewsManager" } },
            // the local games (GameLoader.EnterLocalGame): match-three and the pedometer
            { "XiaoXiaoLe", new[] { "Game.MatchThreeAppInitView" } },
            { "JiBuQi", new[] { "DefaultNamespace.PedometerAppInitView" } },
            // the mahjong school (AppController.GoToMJSchool): its audio manager, the quiz room's scene and views manager
            { "MJSchool", new[] { "MJSchool.World.MJSchoolAudioSourceManager", "Components.ViewsManager", "MJSchool.World.MJSchoolRoomScene" } },
            // the other games' rooms
            { "RoomPHZ", new[] { "PHZAudioSourceMgr", "Components.ViewsManager" } },
            { "RoomCSMJ", new[] { "CSMJ.Room.CSMJAudioSourceManager", "Mahjong.TileManager", "Mahjong.TileInputManager", "Components.ViewsManager" } },
            { "RoomNCMJ", new[] { "NCMJ.Audio.NCMJAudioSourceManager", "Mahjong.TileManager", "Mahjong.TileInputManager", "Components.ViewsManager" } },
            { "RoomMITEDEX", new[] { "MITEDEX.MITEDEXAudioSourceManager", "Mahjong.TileManager", "Mahjong.TileInputManager", "Components.ViewsManager" } },
            { "RoomSITUAN", new[] { "SITUAN.SITUANAudioManager", "Components.ViewsManager" } },
        };

        // the build settings: scene names by build index (the indices of Resources/ScenesConfig.json)
        static readonly string[] Order = { "MainScene", "ApplicationEntryScenes", "Home", "RoomPDK", "RoomSDH", "RoomNCGZ", "RoomDDZ", "GlobalDefault", "XiaoXiaoLe", "JiBuQi",
            "MJSchool", "RoomPHZ", "RoomCSMJ", "RoomNCMJ", "RoomMITEDEX", "RoomSITUAN" };

        public static void Install()
        {
            Built.Clear();
            Printed.Clear();
            SceneManager.BuildScenes.Clear();
            SceneManager.BuildScenes.AddRange(Order);
            SceneManager.SceneBuilder = Build;
        }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public static void Start()
        {
            Debug.Log("[Player] start scene " + First);
            Build(First);
        }

        public static void Build(string scene)
        {
            Built.Add(scene);
            if (!Table.TryGetValue(scene, out var components))
            {
                Print($"[Player] loaded scene {scene} (no start object)");
                return;
            }
            System.Reflection.Assembly.Load("Game"); // the project's code, as the player loads its scripts
            // Built inactive, as a scene file is read: the components wake once their serialized references are set.
            var root = new GameObject(scene);
            root.SetActive(false);
            foreach (var name in components)
            {
                var type = FindType(name);
                if (type == null) { Debug.LogError($"[Player] scene {scene}: no component {name} in the build"); continue; }
                root.AddComponent(type);
            }
            SceneObjects.Wire(scene, root);
            Print("[Player] loaded scene " + scene);
            root.SetActive(true);
        }

        /// <summary>The scenes loaded so far, in order.</summary>
        public static readonly List<string> Built = new List<string>();

        /// <summary>The player's own lines (what it shows), also printed while the game has Unity's log switched off;
        /// kept in Printed. The console gets them while Debug.WriteToConsole is on.</summary>
        public static readonly List<string> Printed = new List<string>();

        public static void Print(string line)
        {
            Printed.Add(line);
            if (Debug.WriteToConsole) Console.WriteLine(line);
        }

        /// <summary>A part type by full name. The parts' assembly (Game) is loaded on first use, so it is named when no
        /// loaded assembly has the type.</summary>
        public static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                   ?? Type.GetType(name + ", Game");
        }
    }
}
