using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the example host with its own data folder, which goes when the test ends.
sealed class Game : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory("shooter").FullName;
    readonly Host host;

    public Game(string data = null)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (data != null)
            File.WriteAllText(Path.Combine(folder, "Data.txt"), data);
        host = new Host(folder);
    }

    public static GameManager GM => GameManager.INST;

    public string Data => File.ReadAllText(Path.Combine(folder, "Data.txt"));

    // Runs the commands and returns the screen after the last.
    public string Run(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands)
        {
            screen = host.Run(command);
        }
        return screen;
    }

    public static Game InStage()
    {
        Game game = new Game();
        game.Run("click ButtonPlay", "click ButtonStart", "wait 1");
        return game;
    }

    // Stage 2 cleared with this score, then on to the results scene.
    public string ToResults(int score)
    {
        Run("click ButtonPlay", "click ButtonStart", "hold F6 1");
        GM.Score = score;
        GM.time[1] = 75;
        GM.time[2] = 50;
        GM.StageClear = true;
        return Run("wait 500", "click ButtonStart", "wait 500");
    }

    // An enemy made as a spawner makes it, placed relative to the player.
    public static Enemy Spawn(string name, float x, float z, float yaw = 0)
    {
        GM.CreatEnemy(name, GM.PlayerTr.position + new Vector3(x, 0, z), Quaternion.Euler(0, yaw, 0));
        return GM.EnemyMap[GM.EnemyMap.Count - 1];
    }

    public static bool Shown(string name) => GameObject.Find(name) != null;

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }
}
