using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// A saved game: the round's basic data and the data of each ball, poly and power-up, written with
/// BinaryFormatter to a file under Application.persistentDataPath.
/// </summary>
[Serializable]
public class PlaygroundData
{
    public Playground.PlaygroundBasicData playgroundBasicData;
    public List<Ball.BallData> ballDatas;
    public List<Poly.PolyData> polyDatas;
    public List<PowerUp.PowerupData> powerupDatas;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "playground.dat");

    public static void SaveData(Playground plg)
    {
        var data = new PlaygroundData
        {
            playgroundBasicData = new Playground.PlaygroundBasicData(plg),
            ballDatas = plg.balls.Select(b => new Ball.BallData(b)).ToList(),
            polyDatas = plg.items.OfType<Poly>().Select(p => new Poly.PolyData(p)).ToList(),
            powerupDatas = plg.items.OfType<PowerUp>().Select(p => new PowerUp.PowerupData(p)).ToList()
        };
        Directory.CreateDirectory(Application.persistentDataPath);
        using (var file = File.Create(FilePath))
        {
            new BinaryFormatter().Serialize(file, data);
        }
    }

    /// <summary>
    /// The saved game, or null when there is none.
    /// </summary>
    public static PlaygroundData LoadSavedData()
    {
        if (File.Exists(FilePath) == false) return null;
        using (var file = File.OpenRead(FilePath))
        {
            return (PlaygroundData)new BinaryFormatter().Deserialize(file);
        }
    }

    public static void ClearSavedData()
    {
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }
    }
}
