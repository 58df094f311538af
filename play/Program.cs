// The start: does the engine's part for the game's scripts. It fills the build-settings asset, registers
// one builder per scene, loads the first scene and runs the typed commands, one per line.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            AppModel.GameConfig config = AppModel.GameConfig.CubeCube;
            bool? skillz = null;
            string scene = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--config" && i + 1 < args.Length)
                {
                    if (!Enum.TryParse(args[++i], true, out config))
                    {
                        Console.Error.WriteLine("unknown config " + args[i]);
                        return 2;
                    }
                }
                else if (args[i] == "--skillz" && i + 1 < args.Length)
                    skillz = args[++i] == "on";
                else
                    scene = args[i];
            }

            Commands.Start(config, skillz);
            SceneManager.LoadScene(scene ?? AppModel.HomeScene);
            EngineHost.Step();
            Console.WriteLine("scene " + EngineHost.ActiveScene);

            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line, Console.Out))
                    break;
            }
            return 0;
        }
    }
}
