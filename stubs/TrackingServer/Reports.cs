// Stand-in for the tracking server (a server that commands trackers, not available here): reports made from a ReportRequest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TrackingServer
{
    public static class Reports
    {
        static readonly string[] DateFormats = { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "MM/dd/yyyy", "MM/dd/yyyy HH:mm:ss" };

        /// <summary>Answers a ReportRequest with a ReportResult; on success the PDF is kept under ReportGUID for the Report URL.</summary>
        public static JObject Make(State s, Session session, JObject request)
        {
            JToken report = s.Account["Reports"].FirstOrDefault(r => (int)r["ReportID"] == ((int?)request["Report"] ?? -1));
            if (report == null) return Fail("Unknown report.");
            if (!ParseDate((string)request["StartDate"], out DateTime from) || !ParseDate((string)request["EndDate"], out DateTime to) || to < from)
            {
                return Fail("Please give a valid start and end date.");
            }
            if ((to - from).TotalDays > 62) return Fail("Reports cover at most 62 days.");
            int assetID = (int?)request["AssetID"] ?? 0;
            List<JObject> devices = assetID > 0 ? s.Devices.Where(d => (int)d["dbID"] == assetID).ToList() : s.Devices;
            if (devices.Count == 0) return Fail("Unknown device.");
            string format = (string)request["Format"] ?? "pdf";
            if (!format.Equals("pdf", StringComparison.OrdinalIgnoreCase)) return Fail("Only pdf reports are available.");

            List<string> lines = new List<string>
            {
                (string)report["ReportName"],
                "Account: " + s.Account["AccountName"] + "    Device: " + (devices.Count == 1 ? (string)devices[0]["Name"] : "All devices"),
                "From " + from.ToString("dd/MM/yyyy") + " to " + to.ToString("dd/MM/yyyy") + "    Generated " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"),
                ""
            };
            int type = (int)report["Type"];
            int before = lines.Count;
            if (type == 3)
            {
                HashSet<string> names = new HashSet<string>(devices.Select(d => (string)d["Name"]));
                foreach (JObject b in s.FenceBreaches(from, to).Where(b => names.Contains((string)b["Name"])))
                {
                    lines.Add(b["Name"] + "  " + b["FenceName"] + "  in " + b["Entry"] + " (" + b["StreetAddressEntry"] + ")  out " +
                              (string.IsNullOrEmpty((string)b["Exit"]) ? "-" : (string)b["Exit"]));
                }
            }
            else
            {
                double totalMiles = 0;
                foreach (JObject dev in devices)
                {
                    for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
                    {
                        List<Fix> fixes = s.Day(dev, day);
                        if (fixes.Count == 0) continue;
                        if (type == 2)
                        {
                            foreach (Fix f in fixes.Where(f => f.Msg == State.MsgStop))
                            {
                                lines.Add(f.Time.ToString("dd/MM/yyyy HH:mm") + "  " + dev["Name"] + "  stopped at " + s.AddressNear(f.Lat, f.Lon));
                            }
                            continue;
                        }
                        TimeSpan driving = TimeSpan.FromSeconds(fixes.GroupBy(f => f.Journey).Sum(j => (j.Last().Time - j.First().Time).TotalSeconds));
                        totalMiles += fixes.Last().Miles;
                        lines.Add(day.ToString("dd/MM/yyyy") + "  " + dev["Name"] + "  journeys: " + fixes.Select(f => f.Journey).Distinct().Count() +
                                  "  distance: " + fixes.Last().Miles.ToString("0.0", CultureInfo.InvariantCulture) + " mi  driving: " +
                                  (int)driving.TotalHours + "h " + driving.Minutes.ToString("00") + "m  max speed: " + fixes.Max(f => f.SpeedMph) + " mph");
                    }
                }
                if (type != 2) lines.Add("Total distance: " + totalMiles.ToString("0.0", CultureInfo.InvariantCulture) + " mi");
            }
            if (lines.Count == before || (type == 1 && lines.Count == before + 1)) lines.Add("No activity in this period.");

            string guid = Guid.NewGuid().ToString();
            s.Reports[guid] = (session.Guid, Files.Pdf(lines));
            return new JObject
            {
                ["Success"] = true, ["Message"] = "", ["Type"] = report["Type"], ["Report"] = report["ReportName"], ["ReportGUID"] = guid
            };
        }

        static JObject Fail(string message) => new JObject { ["Success"] = false, ["Message"] = message, ["Type"] = 0, ["Report"] = null, ["ReportGUID"] = null };

        static bool ParseDate(string text, out DateTime date)
        {
            text = (text ?? "").Trim();
            return DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ||
                   DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }
}
