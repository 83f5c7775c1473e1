// Stand-in for the Unity player: loads the first scene (MainScene), runs the frames of the engine stand-in's player
// loop for --frames N or --seconds S, and builds each scene the code asks SceneManager for from the table in Scenes.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 600;
            float seconds = -1f;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--frames") frames = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
            Scenes.Install();
            Scenes.Start();
            if (seconds > 0) frames = (int)Math.Ceiling(seconds / EngineLoop.DefaultDeltaTime);
            for (int f = 0; f < frames && !Application.QuitRequested; f++) EngineLoop.Frame();
            Console.WriteLine($"[Player] ran {Time.frameCount} frames ({Time.time:F2} s), active scene {SceneManager.GetActiveScene().name}");
            return 0;
        }
    }
}
