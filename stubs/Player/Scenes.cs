// Stand-in for the Unity player's build settings: the scenes in build order, and for each the components that its
// start object holds (the scene files themselves are the engine's and are not rebuilt).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
            { "Home", new[] { "Home.HomeController" } },
            // the poker rooms (RoomScene, chosen by game type): the views manager that starts the room's controller
            { "RoomPDK", new[] { "Components.ViewsManager" } },
            { "RoomSDH", new[] { "Components.ViewsManager" } },
            { "RoomNCGZ", new[] { "Components.ViewsManager" } },
            { "RoomDDZ", new[] { "Components.ViewsManager" } },
            // the global scene, loaded beside the others: the voice clips' database (App.Init reads its Instance)
            { "GlobalDefault", new[] { "Components.ResourceDatabase.AudioDatabase" } },
        };

        // the build settings: scene names by build index (the indices of 008_Components/Resources/ScenesConfig.json)
        static readonly string[] Order = { "MainScene", "ApplicationEntryScenes", "Home", "RoomPDK", "RoomSDH", "RoomNCGZ", "RoomDDZ", "GlobalDefault" };

        public static void Install()
        {
            SceneManager.BuildScenes.Clear();
            SceneManager.BuildScenes.AddRange(Order);
            SceneManager.SceneBuilder = Build;
        }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public static void Start()
        {
            Console.WriteLine("[Player] start scene " + First);
            Build(First);
        }

        public static void Build(string scene)
        {
            if (!Table.TryGetValue(scene, out var components))
            {
                Console.WriteLine($"[Player] scene {scene} has no start object");
                return;
            }
            System.Reflection.Assembly.Load("Game"); // the project's code, as the player loads its scripts
            var root = new GameObject(scene);
            root.SetActive(false); // the scene's references are set before Awake, as when a scene file is read
            foreach (var name in components)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
                if (type == null) { Console.WriteLine($"[Player] scene {scene}: no component {name} in the build"); continue; }
                Wire(root.AddComponent(type), 2);
            }
            root.SetActive(true);
        }

        // The scene file's references: each empty serialized field of a component type that the scene must fill
        // (not marked AllowNone) gets a blank child object holding that component.
        static void Wire(Component component, int depth)
        {
            if (depth == 0) return;
            for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    bool optional = f.GetCustomAttributes(false).Any(a => a.GetType().Name.StartsWith("AllowNone"));
                    if (!serialized || optional || f.IsInitOnly || f.GetValue(component) != null) continue;
                    if (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(component.transform, false);
                    var part = child.AddComponent(f.FieldType);
                    f.SetValue(component, part);
                    Watch(component.name + "." + f.Name, part);
                    Wire(part, depth - 1);
                }
        }

        // Prints what the scene shows as it changes: a text's words, an image's fill.
        static void Watch(string label, Component part)
        {
            string last = null;
            Func<string> read = part is UnityEngine.UI.Text text ? () => text.text
                : part is UnityEngine.UI.Image image ? () => $"{Mathf.RoundToInt(image.rectTransform.anchorMax.x * 100)}%" : (Func<string>)null;
            if (read == null) return;
            last = read();
            EngineLoop.LateUpdated += () =>
            {
                if (part == null) return;
                var now = read();
                if (now != last) Console.WriteLine($"[Player] {label}: {now}");
                last = now;
            };
        }
    }
}
