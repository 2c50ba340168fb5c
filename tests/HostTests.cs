/*
 * Drives the addon through Host's text commands as a player would. Each test gets a fresh game,
 * feeds lines through Play, and checks the printed text or reads stub statics such as toolbar
 * buttons, input locks and focus directly. Play sends Console output to a new StringWriter, so its
 * string holds the stub's papers and the rows that show prints, in the order they happened. Game
 * state carries over between Play calls within a test.
 */
using System;
using System.IO;
using System.Linq;
using KSP.UI.Screens;
using UnityEngine;
using Xunit;

// host and stand-ins hold static state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test plays a fresh game through the example host, as a player's run goes
public class HostTests
{
    /// <summary>
    /// Four bodies, with Kerbol a star and Kerbin the home world, then a save and one toolbar
    /// click, which opens the window.
    /// </summary>
    private static readonly string[] Solar = { "body Kerbol star", "body Kerbin home", "body Mun", "body Minmus", "load", "toolbar" };

    /// <summary>
    /// xUnit builds a new instance for each test, so Start resets the game before every one.
    /// </summary>
    public HostTests() { Host.Start(); }

    // feeds the lines to the host; returns what it printed
    private static string Play(params string[] lines)
    {
        StringWriter o = new StringWriter();
        Console.SetOut(o);
        foreach (string l in lines) Host.Line(l);
        return o.ToString();
    }

    private static string Play(string[] first, params string[] lines) { return Play(first.Concat(lines).ToArray()); }

    [Fact]
    public void ToolbarButtonOpensAndClosesTheWindow()
    {
        Assert.Single(ApplicationLauncher.Instance.buttons);
        Assert.Contains("KERBAL TIMES  DEV MODE", Play("toolbar", "show"));
        Assert.Contains("window is closed", Play("toolbar", "show"));
        Play("toolbar");
        // With the window left open, dropping and remaking the toolbar must end with one button
        // and the window closed.
        GameEvents.onGUIApplicationLauncherDestroyed.Fire();
        GameEvents.onGUIApplicationLauncherReady.Fire();
        Assert.Single(ApplicationLauncher.Instance.buttons);
        Assert.Contains("window is closed", Play("show"));
        Host.Quit();
        Assert.Empty(ApplicationLauncher.Instance.buttons);
    }

    [Fact]
    public void BodyGridTicksCellsColumnsAndFilters()
    {
        Assert.Contains("Loading bodies...", Play("toolbar", "show"));
        // Closes the window again so that the toolbar line in Solar reopens it.
        Play("toolbar");
        string grid = Play(Solar, "show");
        // Kerbin shows '-' labels for three of its eight cells, and click offsets count those
        // labels too.
        Assert.Contains("\nKerbin [] [] - - [] [] [] -\nMun [] [] [] [] [] [] [] []\nMinmus ", grid);
        Assert.DoesNotContain("Kerbol", grid);
        Assert.Contains("\nMun [X] []", Play("click Mun 1", "show"));
        Assert.Contains("\nMun [] []", Play("click Mun 1", "show"));

        // A column header ticks that column for every row that offers it, skipping Kerbin's '-'; a
        // second click clears it.
        string col = Play("click VISIT", "show");
        Assert.Contains("\nKerbin [] [] - -", col);
        Assert.Contains("\nMun [] [] [X]", col);
        Assert.Contains("\nMinmus [] [] [X]", col);
        Assert.Contains("\nMun [] [] []", Play("click VISIT", "show"));

        // FILTER 1 is the field right after the FILTER label. With 'mun' typed only Mun is listed,
        // and LAND ticks just that row.
        string only = Play("click FILTER 1", "type mun", "click LAND", "show");
        Assert.DoesNotContain("\nKerbin", only);
        Assert.DoesNotContain("\nMinmus", only);
        Assert.Contains("\nMun [X]", only);
        Assert.Contains("\nMinmus [] []", Play("click FILTER 1", "type", "show"));
    }

    [Fact]
    public void GeneratePrintsExactlyWhatWasTicked()
    {
        // 'click Kerbin 7' hits the seventh control after the Kerbin label, which is its last
        // button, and the paper lists Kerbin under evaSpace.
        string o = Play(Solar, "click [  ] Launched", "click Mun 1", "click Kerbin 7", "click VESSEL 1", "type Kestrel",
            "click [  ] Contract completed", "click TITLE 1", "type Orbit Kerbin", "click [  ] Debris recovered", "click PIECES 1", "type 2",
            "click GENERATE NEWSPAPER", "show");
        // Values not typed here, such as crew, days and the contract and debris figures, come from
        // the addon's defaults.
        Assert.StartsWith("=== THE KERBAL TIMES: MISSION ===\nvessel: Kestrel\ncrew: 3\ndays: 5\nlaunch: yes\nforceFirst: yes\n" +
            "landed: Mun\nevaSpace: Kerbin\n" +
            "=== THE KERBAL TIMES: CONTRACT ===\ncontractTitle: Orbit Kerbin\ncontractAgent: Kerbodyne\ncontractFunds: 45000\n" +
            "contractScience: 20\ncontractRep: 12\n" +
            "=== THE KERBAL TIMES: DEBRIS ===\ndebrisPieces: 2\ndebrisParts: 6\ndebrisFunds: 1200\nKERBAL TIMES  DEV MODE", o);
        Assert.Contains("\n3 papers printed: close each one to see the next.\n", o);
    }

    [Fact]
    public void GenerateWithNothingTickedOrNoSave()
    {
        Assert.Contains("Kerbal Times is not ready (load a save first).", Play("toolbar", "click GENERATE NEWSPAPER", "show"));
        // With no save, no paper lines print; the notice appears only in the window.
        Assert.DoesNotContain("===", Play("click GENERATE NEWSPAPER"));

        string o = Play("load", "click GENERATE NEWSPAPER", "show");
        Assert.StartsWith("=== THE KERBAL TIMES: MISSION ===\nvessel: Dev One\ncrew: 3\ndays: 5\nforceFirst: yes\nKERBAL", o);
        Assert.Contains("\nPaper printed.\n", o);
    }

    [Fact]
    public void ClearAllDropsTicksAndStatusButKeepsFields()
    {
        string o = Play(Solar, "click [  ] Launched", "click [  ] Rescue mission", "click Mun 1", "click VESSEL 1", "type Kestrel",
            "click GENERATE NEWSPAPER", "click CLEAR ALL", "show");
        Assert.Contains("[[  ] Launched]", o);
        Assert.Contains("[[  ] Rescue mission]", o);
        Assert.Contains("\nMun [] []", o);
        Assert.Contains("VESSEL <Kestrel>", o);
        // The last line is empty because the control drawn under the buttons shows no text once
        // the status is dropped.
        Assert.EndsWith("[CLEAR ALL] [GENERATE NEWSPAPER]\n\n", o);
    }

    [Fact]
    public void FocusedFieldLocksGameControls()
    {
        Play(Solar, "click VESSEL 1");
        // Focusing a field sets the KtDevModeLock lock over all four control types.
        Assert.Equal(ControlTypes.KSC_FACILITIES | ControlTypes.TRACKINGSTATION_UI | ControlTypes.EDITOR_LOCK | ControlTypes.ALL_SHIP_CONTROLS, InputLockManager.locks["KtDevModeLock"]);
        Play("click CLEAR ALL");
        Assert.Equal("", GUI.GetNameOfFocusedControl());
        Assert.Empty(InputLockManager.locks);
        Play("click DAYS 1");
        Assert.NotEmpty(InputLockManager.locks);
        Play("toolbar");
        Assert.Empty(InputLockManager.locks);
    }

    [Fact]
    public void WarnsUntilASaveIsLoaded()
    {
        Assert.Contains("Kerbal Times is not running yet", Play("toolbar", "show"));
        Assert.DoesNotContain("not running", Play("load", "show"));
    }

    [Fact]
    public void NumbersAreLenient()
    {
        string o = Play(Solar, "click CREW 1", "type 20", "click DAYS 1", "type 2,5", "click [  ] Processed science", "click PTS 1", "type -4",
            "click [  ] Rescue mission", "click KERBALS 1", "type lots", "click GENERATE NEWSPAPER");
        // A crew of 20 comes out as 12, '2,5' days as 2.5, and 'lots' rescued as 1. The -4 under
        // PTS leaves no science line, because the stub skips 0.
        Assert.StartsWith("=== THE KERBAL TIMES: MISSION ===\nvessel: Dev One\ncrew: 12\ndays: 2.5\nforceFirst: yes\nrescue: yes\nrescueBody: Mun\nrescued: 1\n", o);
    }

    [Fact]
    public void PlaneAndRoverExcludeEachOther()
    {
        Assert.Contains("[[  ] Plane] [[X] Rover]", Play(Solar, "click [  ] Plane", "click [  ] Rover", "show"));
        Assert.Contains("[[X] Plane] [[  ] Rover]", Play("click [  ] Plane", "show"));
    }

    [Fact]
    public void BodyLeavingTheGameDropsItsTicks()
    {
        Play(Solar, "click Mun 1", "click Minmus 1");
        // Mun is removed from FlightGlobals without the addon's involvement. Adding it again
        // brings its row back unticked, and the paper keeps only Minmus.
        FlightGlobals.Bodies.RemoveAll(b => b.bodyName == "Mun");
        Assert.DoesNotContain("\nMun", Play("show"));
        string o = Play("body Mun", "click GENERATE NEWSPAPER", "show");
        Assert.Contains("\nlanded: Minmus\n", o);
        Assert.Contains("\nMun [] []", o);
    }
}
