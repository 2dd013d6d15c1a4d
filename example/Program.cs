// The start: loads the scene, turns each command line from standard input into the player's touches,
// runs the frames, and prints the texts on screen that changed, the panels that opened or closed and where
// the player stands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the scene from text commands. Load must run before Execute, Click or Watch, because it
/// fills the three dictionaries below and points Console.Out at the capture.
/// </summary>
public static class Game
{
    /// <summary>
    /// The objects whose showing and hiding Watch reports. Load throws if any of these names
    /// matches no object in Host.Objects.
    /// </summary>
    static readonly string[] Panels = { "LobbyMenu", "MainMenu", "PlayMenu", "WeaponMenu", "ServerPanel", "Model", "ExitConfirm",
        "RandomAmmo", "GoldAdButton", "PlayAdButton", "Grenade", "Dynamite", "Trap" };
    static Dictionary<string, GameObject> panels;
    /// <summary>
    /// The last reported active state for each panel name. The field below holds the last seen text
    /// for each Text or TextMesh component. Together they let Watch print only changes.
    /// </summary>
    static Dictionary<string, bool> shown;
    static Dictionary<Component, string> texts;

    /// <summary>What the commands since the last Load or Flush printed.</summary>
    public static List<string> Output = new List<string>();

    /// <summary>What the stand-ins print (an ad shown, an analytics hit) joins the output in its place.</summary>
    class Capture : System.IO.TextWriter
    {
        public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } }
        public override void WriteLine(string value) { Output.Add(When() + value); }
    }

    /// <summary>
    /// Game time padded to seven characters; for example, Time.time 3.5 gives "[   3.50s] ".
    /// </summary>
    static string When() { return "[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture).PadLeft(7) + "s] "; }

    public static int Main(string[] args)
    {
        // Kept before Load swaps Console.Out for the capture, so the echo and the results still
        // reach the real console.
        System.IO.TextWriter stdout = Console.Out;
        // A SEED value in the environment fixes the random rolls, so runs repeat. If SEED is
        // missing or can't be parsed, the tick count is used.
        Load(int.TryParse(Environment.GetEnvironmentVariable("SEED"), out int seed) ? seed : Environment.TickCount);
        foreach (string l in Output) stdout.WriteLine("  " + l);
        Output.Clear();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            stdout.WriteLine("> " + line.Trim());
            // A line with leading spaces splits into an empty first word and is answered as an
            // unknown command.
            bool go = Execute(line.TrimEnd());
            foreach (string l in Output) stdout.WriteLine("  " + l);
            Output.Clear();
            if (!go) break;
        }
        // Player prefs are written on leaving, as Unity does on quitting.
        PlayerPrefs.Save();
        return 0;
    }

    public static void Load(int seed)
    {
        Scene.Load(seed);
        if (!(Console.Out is Capture)) Console.SetOut(new Capture());
        panels = Panels.ToDictionary(n => n, n => Host.Objects.First(o => o.name == n));
        shown = new Dictionary<string, bool>();
        texts = new Dictionary<Component, string>();
        Output.Clear();
        // One frame runs before the first Watch. On that first Watch, only open panels and
        // non-empty texts are printed.
        Host.Frame();
        Watch();
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same under any locale; bad input throws.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command; false when the game should end.</summary>
    public static bool Execute(string line)
    {
        string[] a = line.Split(' ');
        // "click PlayButton" gives a[0] "click" and rest "PlayButton". A bare "name" gives rest
        // "", which clears the field.
        string rest = line.Length > a[0].Length ? line.Substring(a[0].Length + 1) : "";
        JoystickConnecter joystick = GameObject.Find("JoyStick_Connecter").GetComponent<JoystickConnecter>();
        switch (a[0])
        {
            case "name":
                Host.Objects.First(o => o.name == "NameInput").GetComponent<InputField>().text = rest;
                break;
            case "click":
                Click(rest);
                break;
            case "move":
                // "move 1 0 2" pushes the stick right before every frame for 2 s, then releases
                // it.
                Frames(Number(a[3]), () => joystick.Move(new Vector2(Number(a[1]), Number(a[2]))));
                joystick.MoveEnd();
                break;
            case "fire":
                Frames(Number(a[1]), joystick.Fire);
                joystick.dFire();
                break;
            case "key":
                // Enum.Parse is case-sensitive and throws on an unknown key name.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1]);
                Host.Key(key, true);
                Frames(Number(a[2]), null);
                Host.Key(key, false);
                break;
            case "tap":
                Host.Tap(Number(a[1]), Number(a[2]));
                Frames(Time.deltaTime, null);
                break;
            case "wait":
                Frames(Number(a[1]), null);
                break;
            case "pause":
                Host.Background(Number(a[1]));
                Output.Add("back from " + a[1] + " s in the background");
                Frames(Time.deltaTime, null);
                break;
            case "quit":
                return false;
            default:
                Output.Add("unknown command: " + a[0]);
                return true;
        }
        if (Host.Quit) Output.Add("the game quit");
        Player_Controller pc = GameManager.GM == null ? null : GameManager.GM.PC;
        if (pc != null)
            Output.Add("player " + pc.name + " at " + pc.transform.position + (pc.Alive ? "" : ", dead"));
        return !Host.Quit;
    }

    /// <summary>Presses a button, as the event system does: only while it is shown and enabled.</summary>
    public static bool Click(string name)
    {
        // Takes the first match, so when two active objects share a name, the earlier one in
        // Host.Objects is pressed.
        Button b = Host.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(x => x != null && x.enabled);
        if (b == null)
        {
            Output.Add("no button " + name + " is shown and enabled");
            return false;
        }
        b.onClick.Invoke();
        // One frame runs after the listeners, so their effects show in this command's output.
        Frames(Time.deltaTime, null);
        return true;
    }

    static void Frames(float seconds, Action each)
    {
        // The 0.001 s margin keeps float drift from adding a frame. With deltaTime 0.02 and 0.1 s,
        // t may reach 0.0999 after five frames, which would otherwise run a sixth. A quit ends the
        // loop at once.
        for (float t = 0f; t < seconds - 0.001f && !Host.Quit; t += Time.deltaTime)
        {
            each?.Invoke();
            Host.Frame();
            Watch();
        }
    }

    /// <summary>Notes the panels that opened or closed and the texts on screen that changed.</summary>
    static void Watch()
    {
        string when = When();
        foreach (var p in panels)
        {
            bool now = p.Value != null && p.Value.activeInHierarchy;
            bool seen = shown.TryGetValue(p.Key, out bool was);
            if (seen && was == now) continue;
            shown[p.Key] = now;
            // A panel first seen closed is recorded without printing. A change, or a first sight
            // of an open panel, is printed.
            if (seen || now) Output.Add(when + p.Key + (now ? " opened" : " closed"));
        }
        foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy).ToList())
        {
            Component c = (Component)go.GetComponent<Text>() ?? go.GetComponent<TextMesh>();
            if (c == null) continue;
            string text = c is Text t ? t.text : ((TextMesh)c).text;
            bool seen = texts.TryGetValue(c, out string old);
            if (seen && old == text) continue;
            texts[c] = text;
            // A text first seen empty is recorded without printing.
            if (!seen && text.Length == 0) continue;
            // A button's caption sits on a child named Text, so it is reported under the button's
            // name, as in PlayButton: "Play". Clones lose their "(Clone)" suffix.
            string label = go.name == "Text" ? go.transform.parent.name : go.name.Replace("(Clone)", "");
            // Newlines are escaped, so each change stays on one output line.
            Output.Add(when + label + ": \"" + text.Replace("\n", "\\n") + "\"");
        }
    }
}
