// Stand-in for the SOAP query service and the FileMan database behind it, which the real program
// reaches over the network: an in-memory store read from a text file, answering the calls that
// Mdws2ORM makes. It runs no M code: an entry's ID line stands for what the identifier writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mdws2ORM.QuerySvcService;

namespace Stubs.QuerySvc
{
    public class InMemoryQuerySvc : QuerySvcSoap
    {
        private const string NoData = "-1^No data retrieved\n";

        /// <summary>
        /// file, then iens ("5," or "1,5,"), then field, then the field's lines.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> files =
            new Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>();

        /// <summary>
        /// Loads lines of file^iens^field^value; several lines of one field are word-processing text.
        /// </summary>
        public InMemoryQuerySvc(string dataFile)
        {
            foreach (var line in File.ReadAllLines(dataFile).Where(l => l.Trim().Length > 0))
            {
                var p = line.Split('^', 4);
                var entries = Get(files, p[0]);
                var fields = Get(entries, p[1]);
                Get(fields, p[2]).Add(p.Length > 3 ? p[3] : string.Empty);
            }
        }

        private static V Get<V>(Dictionary<string, V> map, string key) where V : new()
        {
            V value;
            if (!map.TryGetValue(key, out value))
            {
                map[key] = value = new V();
            }
            return value;
        }

        private static FaultTO Fault(string message)
        {
            return new FaultTO { message = message, type = "QuerySvcStandIn" };
        }

        private static string[] SplitFields(string fields)
        {
            return fields.Split(';').Where(f => f.Length > 0 && f != "@").ToArray();
        }

        private static string Ien(string iens)
        {
            return iens.Substring(0, iens.IndexOf(','));
        }

        private static bool StartsWith(Dictionary<string, List<string>> entry, string field, string value)
        {
            return Value(entry, field).StartsWith(value ?? string.Empty, StringComparison.Ordinal);
        }

        private static List<string> Lines(Dictionary<string, List<string>> entry, string field)
        {
            List<string> lines;
            return entry.TryGetValue(field, out lines) ? lines : new List<string>();
        }

        private static string Value(Dictionary<string, List<string>> entry, string field)
        {
            return Lines(entry, field).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// The entries of a file; null with a fault when the store does not hold it.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<string>>> Entries(string file, out FaultTO fault)
        {
            Dictionary<string, Dictionary<string, List<string>>> entries;
            fault = files.TryGetValue(file, out entries) ? null : Fault("File " + file + " does not exist");
            return entries;
        }

        /// <summary>
        /// The entries directly under iens that match, chosen and ordered as the lister does; null
        /// with a fault when the request cannot be served.
        /// </summary>
        private List<KeyValuePair<string, Dictionary<string, List<string>>>> Select(string file, string iens,
            string number, string from, string index, string screen, Func<Dictionary<string, List<string>>, bool> match, out FaultTO fault)
        {
            var entries = Entries(file, out fault);
            if (fault != null)
            {
                return null;
            }
            // The FileMan lister runs a screen as M code on each candidate entry. This stub cannot
            // run it, so it faults on any non-empty screen.
            if (!string.IsNullOrEmpty(screen))
            {
                fault = Fault("Screens are not supported by the stand-in");
                return null;
            }
            var byB = index == "B";
            // The FileMan lister accepts any cross-reference of the file. Here only B and ien
            // order (# or no index) work, and any other index gives a fault.
            if (!byB && !string.IsNullOrEmpty(index) && index != "#")
            {
                fault = Fault("Index " + index + " is not supported by the stand-in");
                return null;
            }

            var parent = string.IsNullOrEmpty(iens) ? "," : iens;
            var selected = entries.Where(e => e.Key.Substring(e.Key.IndexOf(',')) == parent && match(e.Value));
            if (byB)
            {
                // Sorts .01 values as ordinal text, so 10 comes before 9. FileMan's B index
                // follows M collation instead, which puts canonic numbers first and in numeric
                // order.
                selected = selected.OrderBy(e => Value(e.Value, ".01"), StringComparer.Ordinal).ThenBy(e => double.Parse(Ien(e.Key)));
                if (!string.IsNullOrEmpty(from))
                {
                    selected = selected.Where(e => string.CompareOrdinal(Value(e.Value, ".01"), from) > 0);
                }
            }
            else
            {
                selected = selected.OrderBy(e => double.Parse(Ien(e.Key)));
                if (!string.IsNullOrEmpty(from))
                {
                    selected = selected.Where(e => double.Parse(Ien(e.Key)) > double.Parse(from));
                }
            }
            if (!string.IsNullOrEmpty(number) && number != "*")
            {
                selected = selected.Take(int.Parse(number));
            }
            return selected.ToList();
        }

        public TextArray ddrLister(string file, string iens, string fields, string flags, string maxrex, string from, string part, string xref, string screen, string identifier)
        {
            FaultTO fault;
            var entries = Select(file, iens, maxrex, from, xref, screen, e => StartsWith(e, ".01", part), out fault);
            if (fault != null)
            {
                return new TextArray { fault = fault };
            }

            var requested = SplitFields(fields);
            var text = entries.Select(e =>
            {
                var pieces = new[] { Ien(e.Key) }.Concat(requested.Select(f => Value(e.Value, f)));
                if (!string.IsNullOrEmpty(identifier))
                {
                    pieces = pieces.Concat(new[] { Value(e.Value, "ID") });
                }
                return string.Join("^", pieces);
            });
            return new TextArray { text = text.ToArray() };
        }

        public TextArray ddrGetsEntry(string file, string iens, string flds, string flags)
        {
            FaultTO fault;
            var entries = Entries(file, out fault);
            if (fault != null)
            {
                return new TextArray { fault = fault };
            }
            Dictionary<string, List<string>> entry;
            if (!entries.TryGetValue(iens, out entry))
            {
                return new TextArray { text = new string[0] };
            }

            var text = new List<string> { "[Data]" };
            foreach (var field in SplitFields(flds))
            {
                var lines = Lines(entry, field);
                var prefix = file + "^" + iens + "^" + field + "^";
                if (lines.Count > 1)
                {
                    text.Add(prefix + "[WORD PROCESSING]");
                    text.AddRange(lines);
                    text.Add("$$END$$");
                }
                else if (Value(entry, field).Length > 0 || !flags.Contains("N"))
                {
                    text.Add(prefix + Value(entry, field));
                }
            }
            return new TextArray { text = text.ToArray() };
        }

        public TaggedTextArray runRpc(string rpcName, string[] paramValues, int[] paramTypes, bool[] paramEncrypted)
        {
            var p = paramValues;
            FaultTO fault = null;
            var text = new StringBuilder();
            switch (rpcName)
            {
                case "DSIC DDR LISTER":
                    var listed = Select(p[0], p[1], p[4], p[5], p[7], p[8], e => StartsWith(e, ".01", p[6]), out fault);
                    if (fault != null)
                    {
                        break;
                    }
                    foreach (var e in listed)
                    {
                        var prefix = p[0] + "^" + Ien(e.Key) + "^";
                        foreach (var field in SplitFields(p[2]))
                        {
                            text.Append(prefix + field + "^" + Value(e.Value, field) + "\n");
                        }
                        if (!string.IsNullOrEmpty(p[9]))
                        {
                            text.Append(prefix + "ID^" + Value(e.Value, "ID") + "\n");
                        }
                    }
                    break;
                case "DSIC DDR GETS ENTRY DATA":
                    var entries = Entries(p[0], out fault);
                    Dictionary<string, List<string>> entry;
                    if (entries != null && entries.TryGetValue(p[1], out entry))
                    {
                        foreach (var field in SplitFields(p[2]))
                        {
                            foreach (var line in Lines(entry, field).DefaultIfEmpty(string.Empty))
                            {
                                if (line.Length > 0 || !p[3].Contains("N"))
                                {
                                    text.Append(p[0] + "^" + p[1] + "^" + field + "^" + line + "\n");
                                }
                            }
                        }
                    }
                    break;
                case "DSIC DDR FINDER":
                    var lookIn = string.IsNullOrEmpty(p[2]) ? ".01" : p[2];
                    var found = Select(p[0], p[1], p[3], "", p[5], p[6],
                        e => p[7].Contains("X") ? Value(e, lookIn) == p[4] : StartsWith(e, lookIn, p[4]), out fault);
                    if (fault != null)
                    {
                        break;
                    }
                    foreach (var e in found)
                    {
                        text.Append(Ien(e.Key) + "^" + Value(e.Value, ".01") + "\n");
                    }
                    break;
                default:
                    fault = Fault("The RPC " + rpcName + " is not known to the stand-in");
                    break;
            }

            if (fault != null)
            {
                return new TaggedTextArray { fault = fault };
            }
            return new TaggedTextArray { results = new[] { new TaggedText { text = text.Length > 0 ? text.ToString() : NoData } } };
        }

        /// <summary>
        /// Checks only that a password and a site code were given and keeps no session, unlike the
        /// service, which signs the visitor on to the site.
        /// </summary>
        public UserTO visitSite(string pwd, string sitecode, string userSitecode, string userName, string DUZ, string SSN, string context)
        {
            if (string.IsNullOrEmpty(pwd) || string.IsNullOrEmpty(sitecode))
            {
                return new UserTO { fault = Fault("A password and a site code are required") };
            }
            return new UserTO();
        }

        public TaggedTextArray disconnect()
        {
            return new TaggedTextArray();
        }

        /// <summary>
        /// In this stub each of these throws NotSupportedException, whereas the service answers the
        /// call.
        /// </summary>
        public RegionArray getVHA() { throw new NotSupportedException(); }
        public DataSourceArray connect(string sitelist) { throw new NotSupportedException(); }
        public UserTO login(string username, string pwd, string context) { throw new NotSupportedException(); }
        public TaggedPatientArrays match(string target) { throw new NotSupportedException(); }
        public PatientTO select(string DFN) { throw new NotSupportedException(); }
        public TextTO getVariableValue(string arg) { throw new NotSupportedException(); }
        public UserArray cprsUserLookup(string target) { throw new NotSupportedException(); }
        public UserTO userLookup(string duz) { throw new NotSupportedException(); }
        public TaggedText siteHasPatch(string patchId) { throw new NotSupportedException(); }
        public TaggedTextArray sitesHavePatch(string sitelist, string patchId) { throw new NotSupportedException(); }
        public TaggedTextArray getSites() { throw new NotSupportedException(); }
        public string getVersion() { throw new NotSupportedException(); }
        public SiteTO addDataSource(string id, string name, string datasource, string port, string modality, string protocol, string region) { throw new NotSupportedException(); }
        public TextTO getFacadeVersion() { throw new NotSupportedException(); }
        public SiteArray setVha(string sitesFileName) { throw new NotSupportedException(); }
        public TextArray getRpcs() { throw new NotSupportedException(); }
    }
}
