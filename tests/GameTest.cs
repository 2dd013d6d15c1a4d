using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scene afresh, with player prefs in a file of its own.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Game.Load(1);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Game.Execute(c);
    }

    protected static GameObject Obj(string name) { return Host.Objects.First(o => o.name == name); }
    protected static string Text(string name) { return Obj(name).GetComponent<Text>().text; }
    protected static bool Said(string s) { return Game.Output.Any(l => l.Contains(s)); }
    protected static GameManager GM { get { return GameManager.GM; } }
    protected static Player_Controller Player { get { return GameManager.GM.PC; } }

    /// <summary>Connects, types the name and presses play, then waits until the player stands and has reloaded.</summary>
    protected static void Enter(string name = "Tester")
    {
        Do("wait 4", "name " + name, "click PlayButton", "wait 3");
    }

    /// <summary>A bot that stands still and holds its fire, at that offset from the player.</summary>
    protected static Ai Bot(float x, float z)
    {
        Ai bot = GM.AM.GetChild(0).GetComponent<Ai>();
        bot.Sight = 0f;
        bot.Speed = 0f;
        bot.transform.position = Player.transform.position + new Vector3(x, 0f, z);
        return bot;
    }

    /// <summary>Moves the first pickup of that kind onto the player.</summary>
    protected static void Touch<T>(Transform container) where T : Component
    {
        Transform item = Enumerable.Range(0, container.childCount).Select(container.GetChild).First(t => t.GetComponent<T>() != null);
        item.position = Player.transform.position + new Vector3(0f, 2f, 0f);
        Do("wait 0.1");
    }
}
