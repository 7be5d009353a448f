// Stand-in for the tracking server (a server that commands trackers, not available here): its in-memory state and simulation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TrackingServer
{
    public sealed class Session
    {
        public string Id;
        public string Guid;
        public int AccountID;
    }

    public sealed class SentCommand
    {
        public DateTime At;
        public string Name;
        public string Reply;
    }

    /// <summary>One position of a generated day (history, journeys, fence alerts and reports all come from these).</summary>
    public sealed class Fix
    {
        public DateTime Time;
        public double Lat, Lon, Miles;
        public int Heading, SpeedMph, Msg, Journey;
    }

    /// <summary>Everything one server instance knows; loaded fresh from the data file on each Start.</summary>
    public sealed class State
    {
        // MessageType values as the app numbers them (Start 0, Stop 1, InTransit 2); data.json holds the other enums as integers.
        public const int MsgStart = 0, MsgStop = 1, MsgInTransit = 2;
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly string[] NotForApp = { "Sim", "Icon" };

        public JObject Account;
        public JObject Settings;
        public JObject Texts;
        public List<JObject> Devices;
        public List<JObject> Fences;
        public JArray Addresses;
        public Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public Dictionary<string, int> PushValues = new Dictionary<string, int>();
        public Dictionary<string, string> PushTokens = new Dictionary<string, string>();
        public Dictionary<int, List<SentCommand>> Sent = new Dictionary<int, List<SentCommand>>();
        public Dictionary<int, HashSet<int>> Streaming = new Dictionary<int, HashSet<int>>();
        public Dictionary<string, (string Owner, byte[] Pdf)> Reports = new Dictionary<string, (string, byte[])>();
        readonly Dictionary<int, double> mProgress = new Dictionary<int, double>();
        readonly Random mRandom = new Random(17);

        public State(string dataFile)
        {
            JObject root = JObject.Parse(File.ReadAllText(dataFile));
            Account = (JObject)root["Account"];
            Settings = (JObject)Account["Settings"];
            Texts = (JObject)Account["Texts"];
            Addresses = (JArray)root["Addresses"];
            Fences = Account["Fences"].Children<JObject>().ToList();
            JObject defaults = (JObject)Account["DeviceDefaults"];
            Devices = new List<JObject>();
            foreach (JObject d in Account["Devices"].Children<JObject>())
            {
                JObject device = (JObject)defaults.DeepClone();
                device.Merge(d, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                string icon = (string)device["Icon"] ?? "car";
                device["IconLocationListBase"] = icon + "_list.png";
                device["IconLocationList"] = "%BASEAPI%/icons/list/" + icon + "_list.png";
                device["IconLocationMapBase"] = icon + "_map.png";
                device["IconLocationMap"] = "%BASEAPI%/icons/map/" + icon + "_map.png";
                if (device["LastCommTime"] == null)
                {
                    device["LastCommTime"] = DateTime.Now.AddMinutes(-3).ToString(TimeFormat);
                    device["LastGPSFix"] = device["LastCommTime"];
                }
                Devices.Add(device);
                mProgress[(int)device["dbID"]] = 0;
            }
        }

        public int AccountID => (int)Account["AccountID"];

        public JObject Device(int dbID) => Devices.FirstOrDefault(d => (int)d["dbID"] == dbID);

        public Session FindSession(string accountID, string sessionID)
        {
            if (sessionID != null && Sessions.TryGetValue(sessionID, out Session s) && s.AccountID.ToString(CultureInfo.InvariantCulture) == accountID)
            {
                return s;
            }
            return null;
        }

        public Session FindByGuid(string guid) => string.IsNullOrEmpty(guid) ? null : Sessions.Values.FirstOrDefault(s => s.Guid == guid);

        public Session NewSession()
        {
            Session s = new Session { Id = Guid.NewGuid().ToString("N"), Guid = Guid.NewGuid().ToString(), AccountID = AccountID };
            Sessions[s.Id] = s;
            return s;
        }

        /// <summary>A device as the app reads it (CMDevice), with its live position advanced a little on each call.</summary>
        public JObject LiveDevice(JObject device)
        {
            int id = (int)device["dbID"];
            JObject sim = (JObject)device["Sim"];
            bool moving = (bool)sim["Moving"];
            DateTime now = DateTime.Now;
            if (moving)
            {
                double p = mProgress[id] + 0.015;
                if (p >= 2) p -= 2;
                mProgress[id] = p;
                // 0..1 runs along the track, 1..2 runs back.
                var (lat, lon, heading) = Along(Track(device), p <= 1 ? p : 2 - p);
                if (p > 1) heading = (heading + 180) % 360;
                double km = Km((double)device["Lat"], (double)device["Lon"], lat, lon);
                device["Lat"] = Math.Round(lat, 6);
                device["Lon"] = Math.Round(lon, 6);
                device["Heading"] = (int)heading;
                device["SpeedKPH"] = 35 + mRandom.Next(25);
                device["Odometer"] = Math.Round((double)device["Odometer"] + km * 0.621371, 1);
                device["MotionStatus"] = 1;
                if ((int)device["StartAlert"] == 1) device["StartAlert"] = 2;
            }
            else if ((bool)sim["Online"])
            {
                // A parked tracker's fix wanders by a few metres.
                double[] home = Track(device)[0];
                device["Lat"] = Math.Round(home[0] + (mRandom.NextDouble() - 0.5) * 0.00006, 6);
                device["Lon"] = Math.Round(home[1] + (mRandom.NextDouble() - 0.5) * 0.00006, 6);
                device["SpeedKPH"] = 0;
                device["MotionStatus"] = 0;
            }
            if ((bool)sim["Online"])
            {
                device["LastCommTime"] = now.ToString(TimeFormat);
                device["LastGPSFix"] = now.AddSeconds(-2).ToString(TimeFormat);
            }
            device["Address"] = AddressNear((double)device["Lat"], (double)device["Lon"]);
            device["StatusIconBase"] = moving ? "moving.png" : (bool)sim["Online"] ? "stopx.png" : "heartbeat.png";
            device["StatusIcon"] = "%BASEAPI%/icons/status/" + (string)device["StatusIconBase"];
            device["AuxDataInfo"] = new JArray(
                new JObject { ["Image"] = "ignition", ["Text"] = moving ? "Ignition on" : "Ignition off" },
                new JObject { ["Image"] = "odometer", ["Text"] = ((double)device["Odometer"]).ToString("N0", CultureInfo.InvariantCulture) + " mi" },
                new JObject { ["Image"] = "driver", ["Text"] = string.IsNullOrEmpty((string)device["Driver"]) ? "No driver" : (string)device["Driver"] });
            return ForApp(device);
        }

        public static JObject ForApp(JObject o)
        {
            JObject copy = (JObject)o.DeepClone();
            foreach (string key in NotForApp) copy.Remove(key);
            return copy;
        }

        public List<double[]> Track(JObject device) => device["Sim"]["Track"].Select(p => new[] { (double)p[0], (double)p[1] }).ToList();

        public JArray CommandsFor(JObject device)
        {
            HashSet<int> ids = new HashSet<int>(device["Sim"]["CommandIDs"].Select(x => (int)x));
            return new JArray(Account["Commands"].Where(c => ids.Contains((int)c["CommandID"]))
                .Select(c => new JObject { ["CommandID"] = c["CommandID"], ["CommandName"] = c["CommandName"] }));
        }

        /// <summary>The positions a device logged on a date: two or three journeys along its track, the same each time the date is asked for.</summary>
        public List<Fix> Day(JObject device, DateTime date)
        {
            List<Fix> fixes = new List<Fix>();
            int id = (int)device["dbID"];
            List<double[]> track = Track(device);
            Random rnd = new Random(id * 7919 + date.Year * 400 + date.DayOfYear);
            int[] starts = { 7 * 60 + 30, 12 * 60 + 15, 17 * 60 };
            int journeys = 2 + rnd.Next(2);
            double miles = 0;
            for (int j = 0; j < journeys; j++)
            {
                DateTime start = date.Date.AddMinutes(starts[j] + rnd.Next(40));
                int n = 10 + rnd.Next(8);
                Fix prev = null;
                for (int i = 0; i < n; i++)
                {
                    double f = (double)i / (n - 1);
                    var (lat, lon, heading) = Along(track, j % 2 == 0 ? f : 1 - f);
                    if (i > 0 && i < n - 1)
                    {
                        lat += (rnd.NextDouble() - 0.5) * 0.0004;
                        lon += (rnd.NextDouble() - 0.5) * 0.0004;
                    }
                    Fix fix = new Fix
                    {
                        Time = start.AddMinutes(i).AddSeconds(rnd.Next(20)),
                        Lat = Math.Round(lat, 6),
                        Lon = Math.Round(lon, 6),
                        Heading = (int)(j % 2 == 0 ? heading : (heading + 180) % 360),
                        Msg = i == 0 ? MsgStart : i == n - 1 ? MsgStop : MsgInTransit,
                        Journey = j
                    };
                    if (fix.Time > DateTime.Now) return fixes;
                    if (prev != null)
                    {
                        double step = Km(prev.Lat, prev.Lon, fix.Lat, fix.Lon) * 0.621371;
                        miles += step;
                        fix.SpeedMph = i == n - 1 ? 0 : (int)Math.Round(step / (fix.Time - prev.Time).TotalHours);
                    }
                    fix.Miles = Math.Round(miles, 2);
                    fixes.Add(fix);
                    prev = fix;
                }
            }
            return fixes;
        }

        /// <summary>A position as the app's Data reads it.</summary>
        public JObject DataPoint(JObject device, Fix f) => new JObject
        {
            ["Lat"] = f.Lat, ["Lon"] = f.Lon, ["Speed"] = f.SpeedMph, ["Heading"] = f.Heading,
            ["BatteryLevel"] = 100, ["Altitude"] = 40, ["GPSValid"] = true, ["GPSAccuracy"] = 8, ["Accuracy"] = 8, ["Temp"] = 18,
            ["dt"] = f.Time.ToString("yyyy-MM-ddTHH:mm:ss"), ["msgtype"] = f.Msg, ["postype"] = 0,
            ["Location"] = AddressNear(f.Lat, f.Lon), ["Distance"] = f.Miles, ["DevType"] = device["DeviceType"]
        };

        /// <summary>One DayOverview (GetHistoryV2): the journeys of the day and its raw positions, which the journeys index.</summary>
        public JObject DayOverview(JObject device, DateTime date)
        {
            List<Fix> fixes = Day(device, date);
            JArray raw = new JArray(fixes.Select(f => { JObject o = DataPoint(device, f); o["DateTime"] = o["dt"]; return o; }));
            JArray journeys = new JArray();
            int drive = 0;
            foreach (IGrouping<int, int> j in Enumerable.Range(0, fixes.Count).GroupBy(i => fixes[i].Journey))
            {
                int first = j.First(), last = j.Last();
                List<Fix> part = fixes.GetRange(first, last - first + 1);
                int seconds = (int)(fixes[last].Time - fixes[first].Time).TotalSeconds;
                double mileage = Math.Round(fixes[last].Miles - fixes[first].Miles, 2);
                drive += seconds;
                journeys.Add(new JObject
                {
                    ["JourneyStartInt"] = first, ["JourneyEndInt"] = last, ["Mileage"] = mileage, ["BusinessMileage"] = mileage,
                    ["PrivateMileage"] = 0, ["BusinessJourney"] = true, ["GenuineJourney"] = true, ["IsPrivacy"] = false,
                    ["DriveTime"] = seconds, ["TotalTime"] = seconds, ["IdleTime"] = 0, ["StopTime"] = 0, ["SpeedingTime"] = 0,
                    ["MaxSpeed"] = part.Max(f => f.SpeedMph), ["AvgSpeed"] = seconds > 0 ? (int)(mileage / (seconds / 3600.0)) : 0,
                    ["StillMoving"] = fixes[last].Msg != MsgStop,
                    ["PolyLine"] = new JArray(new JObject
                    {
                        ["Color"] = "#1E90FF", ["SLO"] = 0,
                        ["Points"] = new JArray(part.Select(f => new JObject { ["Latitude"] = f.Lat, ["Longitude"] = f.Lon }))
                    })
                });
            }
            int total = date.Date == DateTime.Today ? (int)(DateTime.Now - DateTime.Today).TotalSeconds : 86400;
            return new JObject
            {
                ["Date"] = date.Date.ToString("yyyy-MM-ddT00:00:00"),
                ["Mileage"] = fixes.Count > 0 ? fixes.Last().Miles : 0,
                ["BusinessMileage"] = fixes.Count > 0 ? fixes.Last().Miles : 0, ["PrivateMileage"] = 0,
                ["DriveTime"] = drive, ["TransitTime"] = drive, ["EngineRunTime"] = drive, ["TotalTime"] = total,
                ["StopTime"] = Math.Max(0, total - drive), ["IdleTime"] = 0, ["SpeedingTime"] = 0,
                ["MaxSpeed"] = fixes.Count > 0 ? fixes.Max(f => f.SpeedMph) : 0,
                ["AvgSpeed"] = drive > 0 ? (int)((fixes.Count > 0 ? fixes.Last().Miles : 0) / (drive / 3600.0)) : 0,
                ["ActivityBarHex"] = "",
                ["JourneyOverview"] = journeys, ["RawDataDay"] = raw,
                ["DriverIDOverview"] = new JArray(), ["OutOfJourneyEvents"] = new JArray(), ["IdleEvents"] = new JArray(), ["ProfilingEvents"] = new JArray()
            };
        }

        /// <summary>Fence entries and exits found in the devices' positions over the given days (FenceBreach shape).</summary>
        public List<JObject> FenceBreaches(DateTime from, DateTime to)
        {
            List<JObject> result = new List<JObject>();
            foreach (JObject device in Devices)
            {
                for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
                {
                    List<Fix> fixes = Day(device, day);
                    foreach (JObject fence in Fences)
                    {
                        JObject open = null;
                        bool wasInside = false;
                        foreach (Fix f in fixes)
                        {
                            bool inside = Inside(fence, f.Lat, f.Lon);
                            if (inside && !wasInside)
                            {
                                open = new JObject
                                {
                                    ["DBID"] = result.Count + 1, ["Name"] = device["Name"], ["FenceName"] = fence["Name"],
                                    ["Entry"] = f.Time.ToString(TimeFormat), ["StreetAddressEntry"] = AddressNear(f.Lat, f.Lon),
                                    ["Exit"] = "", ["StreetAddressExit"] = ""
                                };
                                result.Add(open);
                            }
                            else if (!inside && wasInside && open != null)
                            {
                                open["Exit"] = f.Time.ToString(TimeFormat);
                                open["StreetAddressExit"] = AddressNear(f.Lat, f.Lon);
                            }
                            wasInside = inside;
                        }
                    }
                }
            }
            return result;
        }

        public static bool Inside(JObject fence, double lat, double lon)
        {
            List<double[]> path = fence["Path"].Select(p => new[] { (double)p["Latitude"], (double)p["Longitude"] }).ToList();
            if (path.Count == 0) return false;
            if (path.Count < 3) return Km(path[0][0], path[0][1], lat, lon) <= (double)fence["Radius"];
            bool inside = false;
            for (int i = 0, j = path.Count - 1; i < path.Count; j = i++)
            {
                if ((path[i][0] > lat) != (path[j][0] > lat) &&
                    lon < (path[j][1] - path[i][1]) * (lat - path[i][0]) / (path[j][0] - path[i][0]) + path[i][1])
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        public string AddressNear(double lat, double lon)
        {
            JToken best = Addresses.OrderBy(a => Km((double)a["Lat"], (double)a["Lon"], lat, lon)).First();
            double km = Km((double)best["Lat"], (double)best["Lon"], lat, lon);
            return km < 0.25 ? (string)best["Address"] : "Near " + (string)best["Address"];
        }

        /// <summary>The point at fraction f (0..1) of a track's length, and the heading of that stretch.</summary>
        public static (double Lat, double Lon, double Heading) Along(List<double[]> track, double f)
        {
            if (track.Count == 1) return (track[0][0], track[0][1], 0);
            double[] legs = new double[track.Count - 1];
            for (int i = 0; i < legs.Length; i++) legs[i] = Km(track[i][0], track[i][1], track[i + 1][0], track[i + 1][1]);
            double want = Math.Clamp(f, 0, 1) * legs.Sum();
            int leg = 0;
            while (leg < legs.Length - 1 && want > legs[leg]) want -= legs[leg++];
            double t = legs[leg] > 0 ? Math.Min(1, want / legs[leg]) : 0;
            double[] a = track[leg], b = track[leg + 1];
            return (a[0] + (b[0] - a[0]) * t, a[1] + (b[1] - a[1]) * t, Bearing(a[0], a[1], b[0], b[1]));
        }

        public static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180;
            double h = Math.Pow(Math.Sin((lat2 - lat1) * r / 2), 2) +
                       Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin((lon2 - lon1) * r / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }

        public static double Bearing(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180;
            double y = Math.Sin((lon2 - lon1) * r) * Math.Cos(lat2 * r);
            double x = Math.Cos(lat1 * r) * Math.Sin(lat2 * r) - Math.Sin(lat1 * r) * Math.Cos(lat2 * r) * Math.Cos((lon2 - lon1) * r);
            return (Math.Atan2(y, x) / r + 360) % 360;
        }
    }
}
