// Stand-in for the Kerbal Times mod's API (KerbalTimes.dll): it prints each paper asked for as plain text,
// made from the request alone, where the mod would lay out a newspaper.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace KerbalTimes
{
    public class KtDevRequest
    {
        public string vessel;
        public int crew;
        public float science, days;
        public bool launch, space, reentry, splash, plane, rover, forceFirst, mission;
        public string landerName;
        public int landerCrew;
        public bool dockedBack, rescue;
        public string rescueBody;
        public int rescued;
        public bool contract;
        public string contractTitle, contractAgent;
        public float contractFunds, contractScience, contractRep;
        public bool debris;
        public int debrisPieces, debrisParts;
        public float debrisFunds;
        public List<string> landed = new List<string>(), orbited = new List<string>(), visited = new List<string>(), liftoff = new List<string>();
        public List<string> flags = new List<string>(), docked = new List<string>(), evaSpace = new List<string>(), evaSurface = new List<string>();
    }

    public static class KerbalTimesApi
    {
        public static bool IsReady { get { return HighLogic.CurrentGame != null; } }
        public static int ApiVersion { get { return 4; } }

        public static string BodyLabel(string name) { return name; }

        // prints the mission, contract and debris papers asked for; false when no save is loaded
        public static bool Generate(KtDevRequest r)
        {
            if (!IsReady) return false;
            if (r.mission) Print("MISSION", r, f => !f.StartsWith("contract") && !f.StartsWith("debris") && f != "mission"
                && (!f.StartsWith("lander") || r.dockedBack) && (!f.StartsWith("rescue") || r.rescue));
            if (r.contract) Print("CONTRACT", r, f => f.StartsWith("contract") && f != "contract");
            if (r.debris) Print("DEBRIS", r, f => f.StartsWith("debris") && f != "debris");
            return true;
        }

        // a line for each field of the paper, leaving out those that are empty, zero or off
        private static void Print(string paper, KtDevRequest r, Func<string, bool> ofPaper)
        {
            Console.WriteLine("=== THE KERBAL TIMES: " + paper + " ===");
            foreach (FieldInfo f in typeof(KtDevRequest).GetFields())
            {
                object v = f.GetValue(r);
                IEnumerable<string> list = v as IEnumerable<string>;
                string s = list != null ? string.Join(", ", list) : Convert.ToString(v, CultureInfo.InvariantCulture);
                if (!ofPaper(f.Name) || string.IsNullOrEmpty(s) || s == "0" || s == "False") continue;
                Console.WriteLine(f.Name + ": " + (s == "True" ? "yes" : s));
            }
        }
    }
}
