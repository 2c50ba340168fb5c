// Example host: plays KSP's and Unity's part and the player's hands. Reads one action a line from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using KerbalTimesDevMode;
using KSP.UI.Screens;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Addon GameObjects made by Start, in the order reflection lists their types; Frame, Pass and
    /// Quit message them in that order.
    /// </summary>
    private static List<GameObject> addons = new List<GameObject>();

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Line(line);
        Quit();
    }

    // a fresh game: the addons created as KSP does, then the toolbar made ready
    public static void Start()
    {
        // Resets the shared stub statics, so each run or test starts with no bodies, no save, no
        // locks and no focus.
        FlightGlobals.Bodies = new List<CelestialBody>();
        HighLogic.CurrentGame = null;
        ApplicationLauncher.Ready = false;
        ApplicationLauncher.Instance = new ApplicationLauncher();
        GameEvents.onGUIApplicationLauncherReady = new EventVoid();
        GameEvents.onGUIApplicationLauncherDestroyed = new EventVoid();
        InputLockManager.locks.Clear();
        GUI.FocusControl("");
        addons = new List<GameObject>();
        // Only classes marked KSPAddon with Startup.Instantly become addons, and AddComponent runs
        // each one's Awake at once.
        foreach (Type t in typeof(KtDevMode).Assembly.GetTypes())
        {
            KSPAddon a = t.GetCustomAttribute<KSPAddon>();
            if (a == null || a.startup != KSPAddon.Startup.Instantly) continue;
            GameObject go = new GameObject(t.Name);
            addons.Add(go);
            go.AddComponent(t);
        }
        // This is raised only after every addon's Awake, so handlers added in Awake are called by
        // this Fire.
        ApplicationLauncher.Ready = true;
        GameEvents.onGUIApplicationLauncherReady.Fire();
    }

    public static void Line(string line)
    {
        // For example, 'click Mun 1' gives w[0] 'click' and text 'Mun 1'.
        string[] w = line.Trim().Split(' ');
        string text = line.Trim().Substring(w[0].Length).Trim();
        List<Event> input = new List<Event>();
        switch (w[0])
        {
            case "body":
                FlightGlobals.Bodies.Add(new CelestialBody { bodyName = w[1], isHomeWorld = line.EndsWith(" home"), isStar = line.EndsWith(" star") });
                break;
            case "load":
                HighLogic.CurrentGame = new Game();
                break;
            case "toolbar":
                // Loops over a copy, since a callback that adds or removes a button would
                // otherwise change the list mid-loop.
                foreach (ApplicationLauncherButton b in ApplicationLauncher.Instance.buttons.ToArray()) b.Click();
                break;
            case "click":
                int n, at = text.LastIndexOf(' ');
                // A trailing integer is an offset; without one the offset is 0.
                if (at < 0 || !int.TryParse(text.Substring(at + 1), out n)) n = 0;
                else text = text.Substring(0, at);
                // The offset counts drawn controls after the first match, not later matches. So
                // 'click Mun 1' hits whatever was drawn right after the Mun label, and that can be
                // a field even though fields never match.
                int i = GUI.drawn.FindIndex(d => d.kind != "field" && d.text == text) + n;
                // With no match FindIndex gives -1, so i comes out below n, and no frame runs.
                if (i < n || i >= GUI.drawn.Count) { Console.WriteLine("no control shows " + text); return; }
                Rect r = GUI.drawn[i].rect;
                input.Add(new Event { type = EventType.MouseDown, mousePosition = new Vector2(r.x + r.width / 2, r.y + r.height / 2) });
                break;
            case "type":
                string focus = GUI.GetNameOfFocusedControl();
                // Backspaces over what the focused field showed in the last pass, then types the
                // new text, so the field is replaced; a bare 'type' just empties it.
                string held = GUI.drawn.Where(d => d.kind == "field" && d.name == focus).Select(d => d.text).FirstOrDefault() ?? "";
                foreach (char c in new string('\b', held.Length) + text) input.Add(new Event { type = EventType.KeyDown, character = c });
                break;
            case "show":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Frame(input);
        // The empty second frame lets Update and OnGUI react to the first frame's changes before
        // show reads GUI.drawn.
        Frame(new List<Event>());
        if (w[0] == "show") Show();
    }

    // the game quits: each addon's OnDestroy runs
    public static void Quit()
    {
        foreach (GameObject go in addons) go.SendMessage("OnDestroy");
    }

    // Update, then a Layout pass before each input pass and before the Repaint pass
    private static void Frame(List<Event> input)
    {
        foreach (GameObject go in addons) go.SendMessage("Update");
        // Repaint goes last, so GUI.drawn ends up holding what the Repaint pass drew.
        input.Add(new Event { type = EventType.Repaint });
        foreach (Event e in input)
        {
            Pass(new Event { type = EventType.Layout });
            Pass(e);
        }
    }

    private static void Pass(Event e)
    {
        Event.current = e;
        GUI.drawn.Clear();
        foreach (GameObject go in addons) go.SendMessage("OnGUI");
    }

    // the window as the last pass drew it: a line a row, buttons in [ ], fields in < >
    private static void Show()
    {
        if (GUI.drawn.Count == 0) { Console.WriteLine("(the window is closed)"); return; }
        float y = GUI.drawn[0].rect.y;
        string row = "";
        foreach (var d in GUI.drawn)
        {
            // Each new y starts a printed line. A label 'Mun' and buttons with text '' and 'X' in
            // one row print as 'Mun [] [X]'.
            if (d.rect.y != y) { Console.WriteLine(row.Trim()); row = ""; y = d.rect.y; }
            row += " " + (d.kind == "button" ? "[" + d.text + "]" : d.kind == "field" ? "<" + d.text + ">" : d.text);
        }
        Console.WriteLine(row.Trim());
    }
}
