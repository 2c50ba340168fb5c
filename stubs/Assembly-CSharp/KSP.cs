// Stand-in for Kerbal Space Program's game assembly (Assembly-CSharp.dll): the addon loader's attribute,
// game events, the toolbar, input locks and the loaded bodies, with only the members the addon and the host use.
using System;
using System.Collections.Generic;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public class KSPAddon : Attribute
{
    /// <summary>
    /// Only Instantly exists here, unlike KSP, whose Startup also names scenes such as MainMenu and
    /// Flight.
    /// </summary>
    public enum Startup { Instantly }

    public readonly Startup startup;
    public readonly bool once;

    public KSPAddon(Startup startup, bool once) { this.startup = startup; this.once = once; }
}

public delegate void Callback();

public class EventVoid
{
    public delegate void OnEvent();

    private readonly List<OnEvent> handlers = new List<OnEvent>();

    public void Add(OnEvent evt) { handlers.Add(evt); }
    public void Remove(OnEvent evt) { handlers.Remove(evt); }
    public void Fire() { foreach (OnEvent h in handlers.ToArray()) h(); }
}

public static class GameEvents
{
    public static EventVoid onGUIApplicationLauncherReady = new EventVoid();
    public static EventVoid onGUIApplicationLauncherDestroyed = new EventVoid();
}

[Flags]
public enum ControlTypes : ulong { KSC_FACILITIES = 1, TRACKINGSTATION_UI = 2, EDITOR_LOCK = 4, ALL_SHIP_CONTROLS = 8 }

public static class InputLockManager
{
    // held locks by id
    public static readonly Dictionary<string, ControlTypes> locks = new Dictionary<string, ControlTypes>();

    public static void SetControlLock(ControlTypes types, string id) { locks[id] = types; }
    public static void RemoveControlLock(string id) { locks.Remove(id); }
}

public class CelestialBody
{
    public string bodyName;
    public bool isStar, isHomeWorld;
}

public static class FlightGlobals
{
    public static List<CelestialBody> Bodies = new List<CelestialBody>();
}

public class Game
{
}

public static class HighLogic
{
    // null until a save is loaded
    public static Game CurrentGame;
}

namespace KSP.UI.Screens
{
    public class ApplicationLauncher
    {
        [Flags]
        public enum AppScenes { FLIGHT = 1, TRACKSTATION = 2, SPACECENTER = 4, MAPVIEW = 8 }

        public static bool Ready;
        public static ApplicationLauncher Instance;
        public readonly List<ApplicationLauncherButton> buttons = new List<ApplicationLauncherButton>();

        /// <summary>
        /// Only onTrue and onFalse are kept. The hover, enable and disable callbacks, the scenes
        /// and the texture are ignored, whereas KSP shows the button with that texture in those
        /// scenes.
        /// </summary>
        public ApplicationLauncherButton AddModApplication(Callback onTrue, Callback onFalse, Callback onHover, Callback onHoverOut,
            Callback onEnable, Callback onDisable, AppScenes scenes, Texture texture)
        {
            ApplicationLauncherButton b = new ApplicationLauncherButton(onTrue, onFalse);
            buttons.Add(b);
            return b;
        }

        public void RemoveModApplication(ApplicationLauncherButton b) { buttons.Remove(b); }
    }

    // a toggle: clicked off to on calls onTrue, on to off calls onFalse
    public class ApplicationLauncherButton
    {
        private readonly Callback onTrue, onFalse;
        private bool on;

        public ApplicationLauncherButton(Callback onTrue, Callback onFalse) { this.onTrue = onTrue; this.onFalse = onFalse; }

        public void Click()
        {
            on = !on;
            Callback c = on ? onTrue : onFalse;
            if (c != null) c();
        }
    }
}
