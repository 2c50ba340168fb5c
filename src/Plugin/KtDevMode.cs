/*
 * Shows a debug window from a toolbar button where a tester ticks mission events and per-body
 * achievements, fills in text fields, and asks KerbalTimesApi to print preview papers from a
 * KtDevRequest. Update does the stateful work: it runs actions queued by the window, rebuilds the
 * body list when the window opens or the loaded body count changes, reapplies the name filter, and
 * sets or releases an input lock while a text field has focus. OnGUI and Draw draw the window;
 * generating and clearing are queued to run on the next Update. Ticks live in one set of
 * "column|body" keys, which the grid, the column toggles and DoGenerate all read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using KerbalTimes;
using KSP.UI.Screens;
using UnityEngine;

namespace KerbalTimesDevMode
{
    /// <summary>
    /// Startup.Instantly with once set to true creates the addon at game start, and
    /// DontDestroyOnLoad in Awake keeps that single instance across scene changes.
    /// </summary>
    [KSPAddon(KSPAddon.Startup.Instantly, true)]
    public class KtDevMode : MonoBehaviour
    {
        /// <summary>
        /// Compared with KerbalTimesApi.ApiVersion in Draw; a mismatch only shows a warning, and
        /// GENERATE still calls the API.
        /// </summary>
        private const int ExpectedApi = 4;
        private const float W = 580f;
        /// <summary>
        /// The same id must be used to set the lock in Update and to remove it in Update or
        /// OnDestroy.
        /// </summary>
        private const string LockId = "KtDevModeLock";

        /// <summary>
        /// Null while no button is registered; AddButton checks this so the launcher event and
        /// Awake cannot add two buttons.
        /// </summary>
        private ApplicationLauncherButton button;
        private Texture2D icon;
        private bool show;
        /// <summary>
        /// Height 10 is only a seed: OnGUI sets it to 0 on every Layout event so GUILayout.Window
        /// sizes it to the content.
        /// </summary>
        private Rect win = new Rect(20f, 60f, W, 10f);
        private Vector2 scroll;
        /// <summary>
        /// Non-star bodies in FlightGlobals order; null until the first build, which Draw shows as
        /// "Loading bodies...".
        /// </summary>
        private List<CelestialBody> bodies;
        /// <summary>
        /// Filter text last applied by RefreshShown; set to null after a rebuild so it no longer
        /// matches filter and the shown list is recomputed.
        /// </summary>
        private string activeFilter;
        // actions queued from the window, run on the next Update
        private readonly List<Action> pending = new List<Action>();
        // Parallel to `bodies`: display names; `shown` holds the indexes that pass the filter.
        private List<string> labels = new List<string>();
        private List<int> shown = new List<int>();

        /// <summary>
        /// Index-aligned with ColHead. Applicable refers to columns 2, 3 and 7 by position, so
        /// reordering changes which cells the home body hides, and these keys are the prefixes
        /// DoGenerate switches on.
        /// </summary>
        private static readonly string[] ColKey = { "land", "orbit", "soi", "lift", "flag", "dock", "evas", "evag" };
        private static readonly string[] ColHead = { "LAND", "ORBIT", "VISIT", "LIFT", "FLAG", "DOCK", "EVA", "EVA-S" };

        private string filter = "";
        /// <summary>
        /// True at start and whenever the toolbar button opens the window, forcing BuildBodies on
        /// the next Update once a game is loaded.
        /// </summary>
        private bool rebuild = true;
        private int lastCount = -1;   // loaded bodies at the last build; a change triggers a rebuild
        /// <summary>
        /// Kept until BuildBodies finds a body flagged isHomeWorld.
        /// </summary>
        private string home = "Kerbin";
        /// <summary>
        /// Ticked cells as "key|bodyName", for example "orbit|Mun"; ticking the same cell twice
        /// still leaves one entry.
        /// </summary>
        private readonly HashSet<string> sel = new HashSet<string>();

        // live text fields (kept as strings, parsed at generation)
        private string vessel = "Dev One";
        /// <summary>
        /// Parsed through ParseF in DoGenerate, so text that does not parse falls back to that
        /// call's default.
        /// </summary>
        private string crewS = "3";
        private string sciS = "25";
        private string daysS = "5";

        // per-category options the bare checklist cannot express
        private bool firstOn = true;
        private string lName = "Eagle";
        private string lCrew = "2";
        private string rBody = "Mun";
        private string rCount = "2";
        private string cTitle = "Land on the Mun";
        private string cAgent = "Kerbodyne";
        private string cFunds = "45000";
        private string cSci = "20";
        private string cRep = "12";
        private string dPieces = "3";
        private string dParts = "6";
        private string dFunds = "1200";

        // mission events
        private bool launch, space, reentry, splash, plane, rover, sciOn;
        private bool contractOn, debrisOn;
        // optional mission extras
        private bool dockedBack, rescueOn;
        private string status = "";
        /// <summary>
        /// typing is computed on Repaint from the focused control's name; locked records whether
        /// the LockId lock is currently set.
        /// </summary>
        private bool typing, locked;

        // ===== lifecycle ===================================================
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            icon = Ui.MakeIcon();
            // Subscribing covers a launcher that is created or rebuilt later; the direct call
            // covers one that is already ready.
            GameEvents.onGUIApplicationLauncherReady.Add(AddButton);
            GameEvents.onGUIApplicationLauncherDestroyed.Add(RemoveButton);
            if (ApplicationLauncher.Ready) AddButton();
        }

        private void OnDestroy()
        {
            GameEvents.onGUIApplicationLauncherReady.Remove(AddButton);
            GameEvents.onGUIApplicationLauncherDestroyed.Remove(RemoveButton);
            // Removes the button and any held lock so neither outlives this object.
            RemoveButton();
            if (locked) { InputLockManager.RemoveControlLock(LockId); locked = false; }
        }

        // adds the toolbar button once
        private void AddButton()
        {
            if (button != null || !ApplicationLauncher.Ready) return;
            // The window stays hidden until the new button is clicked.
            show = false;
            button = ApplicationLauncher.Instance.AddModApplication(
                () => { show = true; rebuild = true; },   // on
                () => { show = false; },                  // off
                null, null, null, null,
                ApplicationLauncher.AppScenes.FLIGHT | ApplicationLauncher.AppScenes.TRACKSTATION |
                ApplicationLauncher.AppScenes.SPACECENTER | ApplicationLauncher.AppScenes.MAPVIEW,
                icon);
        }

        private void RemoveButton()
        {
            // The launcher instance can already be gone during teardown, and the button is dropped
            // either way.
            if (button != null && ApplicationLauncher.Instance != null) ApplicationLauncher.Instance.RemoveModApplication(button);
            button = null;
        }

        // Run an action on the next frame, outside any OnGUI pass.
        private void Defer(Action a) { pending.Add(a); }

        // ===== lists =======================================================
        private void Update()
        {
            if (pending.Count > 0)
            {
                // The queue is copied and cleared before running, so an action that queues another
                // adds it to the emptied list and it runs on the next frame, not in this loop.
                Action[] queued = pending.ToArray();   // anything queued by these is a next-frame job
                pending.Clear();
                foreach (Action a in queued) a();
            }

            int loaded = FlightGlobals.Bodies != null ? FlightGlobals.Bodies.Count : 0;
            // Rebuilds only inside a loaded game with bodies, and only on the first build, after
            // the window opens, or when the body count differs from lastCount.
            if (HighLogic.CurrentGame != null && loaded > 0 && (bodies == null || rebuild || loaded != lastCount))
            { BuildBodies(); rebuild = false; lastCount = loaded; activeFilter = null; }
            // For example, typing "mu" makes filter differ from activeFilter, so the next Update
            // recomputes shown once and then stops until the text changes again.
            if (bodies != null && activeFilter != filter) { activeFilter = filter; RefreshShown(); }

            // Holds the lock only while the window is shown and a kd_ field has focus, so keys
            // typed into a field do not also drive ship, editor, facility or tracking-station
            // controls.
            bool wantLock = show && typing;
            if (wantLock && !locked) { InputLockManager.SetControlLock(ControlTypes.KSC_FACILITIES | ControlTypes.TRACKINGSTATION_UI | ControlTypes.EDITOR_LOCK | ControlTypes.ALL_SHIP_CONTROLS, LockId); locked = true; }
            else if (!wantLock && locked) { InputLockManager.RemoveControlLock(LockId); locked = false; }
        }

        // non-star bodies, labelled through the Kerbal Times API once it is ready
        private void BuildBodies()
        {
            // New lists are filled and then swapped in together, so labels stays index-aligned
            // with bodies.
            List<CelestialBody> bs = new List<CelestialBody>();
            List<string> lbl = new List<string>();
            foreach (CelestialBody b in FlightGlobals.Bodies)
            {
                if (b.isStar) continue;
                bs.Add(b);
                // Falls back to the raw body name while the API is not ready; labels refresh on
                // the next rebuild.
                lbl.Add(KerbalTimesApi.IsReady ? KerbalTimesApi.BodyLabel(b.bodyName) : b.bodyName);
                // If several bodies are flagged, the last one wins; if none is, the previous home
                // stays.
                if (b.isHomeWorld) home = b.bodyName;
            }
            bodies = bs;
            labels = lbl;
            // drop ticks whose body no longer exists
            HashSet<string> names = new HashSet<string>();
            foreach (CelestialBody b in bs) names.Add(b.bodyName);
            // The body name is the text after the first '|': "flag|Duna" stays only while Duna is
            // still loaded, and keys with no '|' are dropped.
            sel.RemoveWhere(k => { int p = k.IndexOf('|'); return p < 0 || !names.Contains(k.Substring(p + 1)); });
        }

        private void RefreshShown()
        {
            // An empty filter keeps every index; otherwise a body is kept when the text appears,
            // ignoring case, in its label or its bodyName, so "KER" keeps Kerbin.
            shown = new List<int>();
            for (int i = 0; i < bodies.Count; i++)
            {
                if (!string.IsNullOrEmpty(filter) &&
                    labels[i].IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0 &&
                    bodies[i].bodyName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) continue;
                shown.Add(i);
            }
        }

        // inapplicable combinations show as - in the grid
        private bool Applicable(int bodyIndex, int col)
        {
            // home is compared by bodyName, so until BuildBodies finds a home world these cells
            // are hidden for the body named in home's default.
            return !(bodies[bodyIndex].bodyName == home && (col == 2 || col == 3 || col == 7)); // home: no VISIT/LIFT/EVA-S
        }

        // Column-wide select/clear for the entries visible under the filter; skips inapplicable cells.
        private void ToggleColumn(int col)
        {
            // The first pass leaves allOn true only if every applicable shown cell is ticked, and
            // the second pass then clears them all or ticks them all. For example, with three
            // shown bodies and two ticked, one click ticks the third and a second click clears all
            // three. Cells hidden by the filter are never touched.
            bool allOn = true;
            foreach (int bi in shown)
            {
                if (!Applicable(bi, col)) continue;
                if (!sel.Contains(ColKey[col] + "|" + bodies[bi].bodyName)) { allOn = false; break; }
            }
            foreach (int bi in shown)
            {
                if (!Applicable(bi, col)) continue;
                string k = ColKey[col] + "|" + bodies[bi].bodyName;
                if (allOn) sel.Remove(k); else sel.Add(k);
            }
        }

        // ===== generate ====================================================
        // lenient number parse: comma or dot decimals, negatives clamp to 0, bad input gives the default
        private static float ParseF(string s, float def)
        {
            float v;
            // Commas become dots before an invariant parse, so "1,5" gives 1.5, "-3" gives 0, and
            // "abc" or null gives def.
            return float.TryParse((s ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? Mathf.Max(0f, v) : def;
        }

        private void DoGenerate()
        {
            KtDevRequest req = new KtDevRequest();
            req.vessel = vessel.Trim();
            // Rounded and clamped, so "3.6" gives 4 and "20" gives 12.
            req.crew = Mathf.Clamp(Mathf.RoundToInt(ParseF(crewS, 0f)), 0, 12);
            // Science points are sent only when "Processed science" is ticked; otherwise 0.
            req.science = sciOn ? ParseF(sciS, 0) : 0;
            req.days = ParseF(daysS, 0);

            req.launch = launch; req.space = space; req.reentry = reentry;
            req.splash = splash; req.plane = plane; req.rover = rover;
            req.forceFirst = firstOn;
            // A mission paper when anything mission-related is ticked, or when no other paper is chosen.
            bool any = launch || space || reentry || splash || plane || rover || sciOn || sel.Count > 0 || rescueOn || dockedBack;
            // With only "Contract completed" ticked, mission is false and one paper prints; with
            // nothing ticked at all, mission is true so GENERATE always asks for at least one
            // paper.
            req.mission = any || (!contractOn && !debrisOn);
            req.landerName = lName.Trim();
            req.landerCrew = Mathf.Max(0, Mathf.RoundToInt(ParseF(lCrew,  0)));
            req.dockedBack = dockedBack;
            req.rescue = rescueOn; req.rescueBody = rBody.Trim();
            // Blank, unparseable or "0" input all give at least 1 rescued kerbal; debris pieces
            // below follow the same minimum.
            req.rescued = Mathf.Max(1, Mathf.RoundToInt(ParseF(rCount, 1)));

            req.contract = contractOn; req.contractTitle = cTitle.Trim(); req.contractAgent = cAgent.Trim();
            req.contractFunds = ParseF(cFunds,  0); req.contractScience = ParseF(cSci,  0); req.contractRep = ParseF(cRep,  0);

            req.debris = debrisOn; req.debrisPieces = Mathf.Max(1, Mathf.RoundToInt(ParseF(dPieces, 1)));
            req.debrisParts = Mathf.Max(0, Mathf.RoundToInt(ParseF(dParts,  0))); req.debrisFunds = ParseF(dFunds, 0);

            foreach (string key in sel)
            {
                // kv[0] picks the request list and kv[1] is the body; keys that split into more or
                // fewer than two parts, or carry an unknown prefix, add nothing.
                string[] kv = key.Split('|');
                if (kv.Length != 2) continue;
                string body = kv[1];
                switch (kv[0])
                {
                    case "land":   req.landed.Add(body); break;
                    case "orbit":  req.orbited.Add(body); break;
                    case "soi":    req.visited.Add(body); break;
                    case "lift":   req.liftoff.Add(body); break;
                    case "flag":   req.flags.Add(body); break;
                    case "dock":   req.docked.Add(body); break;
                    case "evas":   req.evaSpace.Add(body); break;
                    case "evag":   req.evaSurface.Add(body); break;
                }
            }

            // Counts papers only for the status text; a false return from Generate shows the
            // not-ready message instead.
            int papers = (req.mission ? 1 : 0) + (req.contract ? 1 : 0) + (req.debris ? 1 : 0);
            status = KerbalTimesApi.Generate(req)
                ? (papers > 1 ? papers + " papers printed: close each one to see the next." : "Paper printed.")
                : "Kerbal Times is not ready (load a save first).";
        }

        private void ClearAll()
        {
            sel.Clear();
            // Resets ticks and flags only: text fields and the FIRST! option keep their values.
            launch = space = reentry = splash = plane = rover = sciOn = false;
            contractOn = debrisOn = dockedBack = rescueOn = false;
            status = "";
        }

        // ===== window ======================================================
        private void OnGUI()
        {
            // Clearing typing while hidden lets the next Update release the input lock.
            if (!show) { typing = false; return; }
            Ui.Init();

            // a click outside the window drops text-field focus
            if (Event.current.type == EventType.MouseDown && !win.Contains(Event.current.mousePosition)) GUI.FocusControl("");

            if (Event.current.type == EventType.Layout) win.height = 0;   // let the window re-fit its content
            // GetInstanceID gives this object's window id; Draw fills the window and the returned
            // rect carries any drag.
            win = GUILayout.Window(GetInstanceID(), win, Draw, "", Ui.Window, GUILayout.Width(W));
            // Keeps at least 60 pixels on screen horizontally, so with width 580 x ranges from
            // -520 to the screen width minus 60, and y from 0 to the screen height minus 50.
            win.x = Mathf.Clamp(win.x, 60f - win.width, Screen.width - 60f);
            win.y = Mathf.Clamp(win.y, 0f, Screen.height - 50f);

            if (Event.current.type == EventType.Repaint)
            {
                string focus = GUI.GetNameOfFocusedControl();
                // Only controls named with the kd_ prefix count, so any new text field needs that
                // prefix for the lock to cover it.
                typing = !string.IsNullOrEmpty(focus) && focus.StartsWith("kd_");
            }
        }

        private static bool Check(bool v, string label, float w)
        {
            // Returns the flipped value in the event where the button is clicked and the old value
            // otherwise; callers assign the result back.
            return GUILayout.Button(v ? "[X] " + label : "[  ] " + label, v ? Ui.ChkOn : Ui.Chk, GUILayout.Width(w)) ? !v : v;
        }

        private static string TextBox(string name, string val, float w)
        {
            GUI.SetNextControlName(name);
            // The name set just before the field is what OnGUI reads back for focus; input is
            // capped at 60 characters.
            return GUILayout.TextField(val, 60, Ui.Field, GUILayout.Width(w));
        }

        private void Draw(int id)
        {
            GUILayout.Label("KERBAL TIMES  DEV MODE", Ui.Title);
            GUILayout.Label("Tick what happened, then GENERATE. Preview only: nothing is saved.", Ui.Small);
            if (!KerbalTimesApi.IsReady) GUILayout.Label("Kerbal Times is not running yet. Load a save first.", Ui.Warn);
            if (KerbalTimesApi.ApiVersion != ExpectedApi) GUILayout.Label("Kerbal Times and Dev Mode are different versions. Update both!", Ui.Warn);

            // ---------------- vessel line ----------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("VESSEL", Ui.RowName, GUILayout.Width(60));
            vessel = TextBox("kd_vessel", vessel, 200);
            GUILayout.Space(10);
            GUILayout.Label("CREW", Ui.RowName, GUILayout.Width(40));
            crewS = TextBox("kd_crew", crewS, 40);
            GUILayout.Space(10);
            GUILayout.Label("DAYS", Ui.RowName, GUILayout.Width(40));
            daysS = TextBox("kd_days", daysS, 50);
            GUILayout.EndHorizontal();

            GUILayout.Label("MISSION", Ui.Head);
            GUILayout.BeginHorizontal();
            launch  = Check(launch,  "Launched", 130);
            space   = Check(space,   "Reached space", 130);
            reentry = Check(reentry, "Re-entry", 130);
            splash  = Check(splash,  "Splashed down", 140);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            bool newPlane = Check(plane, "Plane", 130);
            // Plane and Rover are exclusive: ticking one clears the other, while unticking one
            // leaves the other as it was.
            if (newPlane != plane) { plane = newPlane; if (plane) rover = false; }
            bool newRover = Check(rover, "Rover", 130);
            if (newRover != rover) { rover = newRover; if (rover) plane = false; }
            sciOn = Check(sciOn, "Processed science", 140);
            GUILayout.Label("PTS", Ui.RowName, GUILayout.Width(32));
            sciS = TextBox("kd_sci", sciS, 60);
            GUILayout.EndHorizontal();
            firstOn = Check(firstOn, "Claim a FIRST! headline", 200);

            GUILayout.Label("SPLIT MISSION  (Apollo style: a lander goes down with part of the crew)", Ui.Head);
            GUILayout.BeginHorizontal();
            GUILayout.Label("LANDER", Ui.RowName, GUILayout.Width(56));
            lName = TextBox("kd_lname", lName, 120);
            GUILayout.Label("CREW", Ui.RowName, GUILayout.Width(40));
            lCrew = TextBox("kd_lcrew", lCrew, 40);
            dockedBack = Check(dockedBack, "Docked back and came home", 220);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            rescueOn = Check(rescueOn, "Rescue mission", 150);
            GUILayout.Label("FROM", Ui.RowName, GUILayout.Width(40));
            rBody = TextBox("kd_rbody", rBody, 110);
            GUILayout.Label("KERBALS", Ui.RowName, GUILayout.Width(62));
            rCount = TextBox("kd_rcount", rCount, 40);
            GUILayout.EndHorizontal();

            GUILayout.Label("OTHER PAPERS  (printed after the mission paper, one by one)", Ui.Head);
            GUILayout.BeginHorizontal();
            contractOn = Check(contractOn, "Contract completed", 170);
            GUILayout.Label("TITLE", Ui.RowName, GUILayout.Width(44));
            cTitle = TextBox("kd_ctitle", cTitle, 330);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Space(176);
            GUILayout.Label("AGENT", Ui.RowName, GUILayout.Width(48));
            cAgent = TextBox("kd_cagent", cAgent, 100);
            GUILayout.Label("FUNDS", Ui.RowName, GUILayout.Width(48));
            cFunds = TextBox("kd_cfunds", cFunds, 60);
            GUILayout.Label("SCI", Ui.RowName, GUILayout.Width(30));
            cSci = TextBox("kd_csci", cSci, 40);
            GUILayout.Label("REP", Ui.RowName, GUILayout.Width(32));
            cRep = TextBox("kd_crep", cRep, 40);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            debrisOn = Check(debrisOn, "Debris recovered", 170);
            GUILayout.Label("PIECES", Ui.RowName, GUILayout.Width(54));
            dPieces = TextBox("kd_dpieces", dPieces, 40);
            GUILayout.Label("PARTS", Ui.RowName, GUILayout.Width(48));
            dParts = TextBox("kd_dparts", dParts, 40);
            GUILayout.Label("FUNDS", Ui.RowName, GUILayout.Width(48));
            dFunds = TextBox("kd_dfunds", dFunds, 60);
            GUILayout.EndHorizontal();

            // ---------------- body list ----------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("BODIES", Ui.Head, GUILayout.Width(70));
            GUILayout.Label("FILTER", Ui.RowName, GUILayout.Width(52));
            filter = TextBox("kd_filter", filter, 160);
            GUILayout.Label("(click a column title to tick it for all shown)", Ui.Small);
            GUILayout.EndHorizontal();

            // column headers: click a title to toggle the whole column under the filter
            GUILayout.BeginHorizontal();
            GUILayout.Label("", Ui.RowName, GUILayout.Width(110));
            for (int k = 0; k < ColHead.Length; k++)
            {
                // Column toggles change sel immediately inside the GUI pass, unlike CLEAR ALL and
                // GENERATE.
                if (GUILayout.Button(ColHead[k], Ui.ColBtn, GUILayout.Width(48))) ToggleColumn(k);
            }
            GUILayout.EndHorizontal();

            scroll = GUILayout.BeginScrollView(scroll, GUILayout.Height(210));
            if (bodies == null) GUILayout.Label("Loading bodies...", Ui.Small);
            else
            {
                // shown is refreshed in Update, so for one frame after the filter text changes the
                // grid can still list the previous match.
                for (int si = 0; si < shown.Count; si++)
                {
                    int bi = shown[si];
                    string name = bodies[bi].bodyName;
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(labels[bi], Ui.RowName, GUILayout.Width(110));
                    for (int col = 0; col < ColKey.Length; col++)
                    {
                        if (!Applicable(bi, col))
                        {
                            GUILayout.Label("-", Ui.Dash, GUILayout.Width(48));
                            continue;
                        }
                        string key = ColKey[col] + "|" + name;
                        bool on = sel.Contains(key);
                        if (GUILayout.Button(on ? "X" : "", on ? Ui.CellOn : Ui.Cell, GUILayout.Width(48), GUILayout.Height(20)))
                        {
                            // A cell click adds or removes just its own key.
                            if (on) sel.Remove(key); else sel.Add(key);
                        }
                    }
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndScrollView();
            GUILayout.Label("LAND = landed   ORBIT = orbited   VISIT = entered its sphere of influence   LIFT = lifted off from it   FLAG = planted a flag   DOCK = docked there   EVA = spacewalk in orbit   EVA-S = EVA on the surface", Ui.Small);

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("CLEAR ALL", Ui.Btn, GUILayout.Width(120)))
            {
                // drop field focus before acting on the next frame
                GUI.FocusControl("");
                // Clearing focus first makes typing false on the next Repaint, so the input lock
                // is released; ClearAll itself runs in the next Update.
                Defer(ClearAll);
            }

            if (GUILayout.Button("GENERATE NEWSPAPER", Ui.BtnBig))
            {
                GUI.FocusControl("");
                // DoGenerate runs in the next Update and reads the field values as they stand
                // then.
                Defer(DoGenerate);
            }
            GUILayout.EndHorizontal();
            // A single space keeps the status line's height while there is no message.
            GUILayout.Label(status.Length > 0 ? status : " ", Ui.Small);

            // drag by the title strip: everything inside (fields, scroll, buttons) keeps its own clicks
            GUI.DragWindow(new Rect(0, 0, 10000, 26));
        }
    }
}
