// Stand-in for the tracking server (a server that commands trackers, not available here): the URLs the app's ApiAccess calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TrackingServer
{
    public static class Server
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";
        const string MobileApi = "/api/MobileApp/";
        const string Expired = "Your session has expired or is not valid. Please log in again.";

        /// <summary>Builds and starts a server with fresh state from the data file (default: data.json beside the binary).
        /// Pass port 0 (http://127.0.0.1:0) to get a free port; BaseUrl(app) then tells which.</summary>
        public static WebApplication Start(string url = DefaultUrl, string dataFile = null)
        {
            State state = new State(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            WebApplication app = builder.Build();
            MapRoutes(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>The address the started server listens on, e.g. "http://127.0.0.1:5080/" (the app's ApiUrl).</summary>
        public static string BaseUrl(WebApplication app) => app.Urls.First().TrimEnd('/') + "/";

        sealed class Call
        {
            public HttpContext Http;
            public string Body;
            public Session Session;
            public string Query(string key) => Http.Request.Query[key].ToString();
            public int Int(string key) => int.TryParse(Query(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : int.MinValue;
            public bool Bool(string key) => bool.TryParse(Query(key), out bool v) && v;
            public string Base => Http.Request.Scheme + "://" + Http.Request.Host;
        }

        static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8);
        static IResult Text(int status, string text) => Results.Text(text, "text/plain", Encoding.UTF8, status);
        static IResult Result(bool success, string message) => Json(new JObject { ["Success"] = success, ["Message"] = message });
        static bool Same(string a, string b) => string.Equals((a ?? "").Trim(), b, StringComparison.OrdinalIgnoreCase);

        static void Map(WebApplication app, State state, string method, string path, bool auth, Func<Call, IResult> handler)
        {
            app.MapMethods(path, new[] { method }, async (HttpContext http) =>
            {
                string body;
                using (StreamReader reader = new StreamReader(http.Request.Body)) body = await reader.ReadToEndAsync();
                lock (state)
                {
                    Call call = new Call { Http = http, Body = body };
                    if (auth && (call.Session = state.FindSession(call.Query("AccountID"), call.Query("SessionID"))) == null) return Text(StatusCodes.Status401Unauthorized, Expired);
                    return handler(call);
                }
            });
        }

        static void MapRoutes(WebApplication app, State s)
        {
            JObject acc = s.Account;

            Map(app, s, "GET", MobileApi + "Login", false, c =>
            {
                if (!Same(c.Query("AccountName"), (string)acc["AccountName"]) || !Same(c.Query("AccountUserName"), (string)acc["Username"]) ||
                    c.Query("AccountPassword") != (string)acc["Password"])
                {
                    return Text(StatusCodes.Status401Unauthorized, "Invalid account name, user name or password.");
                }
                Session session = s.NewSession();
                JObject login = new JObject
                {
                    ["AccountID"] = s.AccountID, ["SessionID"] = session.Id, ["SessionGUID"] = session.Guid, ["mSessionGUID"] = session.Guid,
                    ["TrackingPanelUrl"] = c.Base + "/tracking/", ["AccountName"] = acc["AccountName"], ["Username"] = acc["Username"]
                };
                login.Merge(s.Settings);
                login.Merge(s.Texts);
                login["Groups"] = acc["Groups"].DeepClone();
                login["Account"] = new JObject { ["AccountID"] = s.AccountID, ["AccountName"] = acc["AccountName"], ["JMDSite"] = acc["JMDSite"] };
                return Json(login);
            });

            Map(app, s, "POST", MobileApi + "UpdatePushToken", true, c => { s.PushTokens[c.Query("Serial")] = c.Query("PushToken"); return Json(true); });

            Map(app, s, "GET", MobileApi + "GetDeviceData", true, c => Json(new JObject
            {
                ["AccountID"] = s.AccountID, ["SessionID"] = c.Session.Id, ["Devices"] = new JArray(s.Devices.Select(s.LiveDevice))
            }));

            Map(app, s, "POST", MobileApi + "ArmDevice", true, c =>
            {
                JObject dev = s.Device(c.Int("DBID"));
                if (dev == null || !(bool)dev["ArmEnable"]) return Json(false);
                dev["MotionAlarmEnabled"] = c.Bool("Arm");
                return Json(true);
            });

            Map(app, s, "POST", MobileApi + "SetStartAlert", true, c =>
            {
                JObject dev = s.Device(c.Int("DevicedbId"));
                if (dev == null) return Result(false, "Unknown device.");
                bool set = c.Bool("Set");
                dev["StartAlert"] = set ? 1 : 0;
                return Result(true, (set ? "Start alert set for " : "Start alert cleared for ") + dev["Name"] + ".");
            });

            Map(app, s, "GET", MobileApi + "GetHistory", true, c => History(s, c, (dev, date) => new JArray(s.Day(dev, date).Select(f => s.DataPoint(dev, f)))));
            Map(app, s, "GET", MobileApi + "GetHistoryV2", true, c => History(s, c, (dev, date) => new JArray(s.DayOverview(dev, date))));

            Map(app, s, "GET", MobileApi + "GetOtherUsers", true, c =>
            {
                double[] me = LatLon(c.Query("Lat"), c.Query("Lon"));
                bool anywhere = me == null || (me[0] == 0 && me[1] == 0);
                return Json(new JArray(acc["OtherUsers"].Select(u => new JObject
                {
                    ["ID"] = u["ID"], ["Name"] = u["Name"], ["Lat"] = u["Lat"], ["Lon"] = u["Lon"],
                    ["Show"] = anywhere || State.Km(me[0], me[1], (double)u["Lat"], (double)u["Lon"]) < 50
                })));
            });

            Map(app, s, "POST", MobileApi + "UpdateDevice", true, c =>
            {
                JObject dev = s.Device(c.Int("DevicedbID"));
                JObject settings = Parse(c.Body);
                if (dev == null || settings == null) return Json(false);
                if (settings["Name"] != null && string.IsNullOrWhiteSpace((string)settings["Name"])) return Json(false);
                foreach (string key in new[] { "Name", "Driver", "Odometer", "Notes", "MaxSpeed", "LowBatteryLevel", "DSTEnabled", "TimeOffset", "AlertContacts" })
                {
                    if (settings[key] != null && settings[key].Type != JTokenType.Null) dev[key] = settings[key].DeepClone();
                }
                return Json(true);
            });

            Map(app, s, "POST", MobileApi + "UpdateAccount", true, c =>
            {
                JObject account = Parse(c.Body);
                if (account == null) return Json(false);
                foreach (string key in new[] { "Lang", "DistanceUnits", "DateFormat" })
                {
                    if (account[key] != null && account[key].Type == JTokenType.Integer) s.Settings[key] = account[key];
                }
                return Json(true);
            });

            Map(app, s, "POST", MobileApi + "ChangePassword", true, c =>
            {
                if (c.Query("OldPassword") != (string)acc["Password"] || string.IsNullOrEmpty(c.Query("NewPassword"))) return Json(false);
                acc["Password"] = c.Query("NewPassword");
                return Json(true);
            });

            Map(app, s, "GET", MobileApi + "GetRouteV2", true, c =>
            {
                double[] from = LatLon(c.Query("Start")), to = LatLon(c.Query("Finish"));
                if (from == null || to == null) return Text(StatusCodes.Status400BadRequest, "Start and Finish must be given as latitude,longitude.");
                int steps = (int)Math.Clamp(Math.Ceiling(State.Km(from[0], from[1], to[0], to[1]) / 0.2), 1, 100);
                return Json(new JArray(Enumerable.Range(0, steps + 1).Select(i => new JObject
                {
                    ["Latitude"] = Math.Round(from[0] + (to[0] - from[0]) * i / steps, 6),
                    ["Longitude"] = Math.Round(from[1] + (to[1] - from[1]) * i / steps, 6)
                })));
            });

            Map(app, s, "GET", MobileApi + "GetDeviceCommands", true, c =>
            {
                JObject dev = s.Device(c.Int("DBID"));
                return dev == null ? Text(StatusCodes.Status404NotFound, "Unknown device.") : Json(s.CommandsFor(dev));
            });

            Map(app, s, "POST", MobileApi + "SendCommand", true, c =>
            {
                JObject dev = s.Device(c.Int("DBID"));
                if (dev == null) return Result(false, "Unknown device.");
                JToken command = s.CommandsFor(dev).FirstOrDefault(x => (int)x["CommandID"] == c.Int("CommandID"));
                if (command == null) return Result(false, "This command is not available for " + dev["Name"] + ".");
                string password = (string)dev["CommandPassword"];
                if (!string.IsNullOrEmpty(password) && c.Query("CommandPassword") != password) return Result(false, (string)s.Texts["CommandPasswordIncorrectText"]);
                string name = (string)command["CommandName"];
                int id = (int)dev["dbID"];
                if (!s.Sent.ContainsKey(id)) s.Sent[id] = new List<SentCommand>();
                s.Sent[id].Add(new SentCommand
                {
                    At = DateTime.Now, Name = name,
                    Reply = (string)acc["Commands"].First(x => (int)x["CommandID"] == (int)command["CommandID"])["Reply"]
                });
                dev["LastCommandText"] = name + " sent at " + DateTime.Now.ToString("HH:mm");
                return Result(true, (string)s.Texts["CommandSentText"]);
            });

            // Each sent command shows as sent (Status 1); after 3 s the tracker has it (Status 3) and its reply is listed too.
            Map(app, s, "GET", MobileApi + "GetDeviceMessagingData", true, c =>
            {
                JObject dev = s.Device(c.Int("AssetID"));
                if (dev == null) return Text(StatusCodes.Status404NotFound, "Unknown device.");
                JArray list = new JArray();
                s.Sent.TryGetValue((int)dev["dbID"], out List<SentCommand> sent);
                foreach (SentCommand cmd in (sent ?? new List<SentCommand>()).OrderByDescending(x => x.At))
                {
                    bool delivered = DateTime.Now - cmd.At >= TimeSpan.FromSeconds(3);
                    if (delivered) list.Add(new JObject { ["DateTime"] = cmd.At.AddSeconds(3).ToString(State.TimeFormat), ["Data"] = "Reply: " + cmd.Reply, ["Status"] = 3 });
                    list.Add(new JObject { ["DateTime"] = cmd.At.ToString(State.TimeFormat), ["Data"] = cmd.Name, ["Status"] = delivered ? 3 : 1 });
                }
                return Json(list);
            });

            // Camera channel Status: 1 = not streaming, 0 = streaming (started by CameraStreamStart).
            Map(app, s, "GET", MobileApi + "CheckLiveView", true, c =>
            {
                JObject dev = Camera(s, c.Int("AssetID"));
                if (dev == null) return Text(StatusCodes.Status404NotFound, "This device has no camera.");
                int id = (int)dev["dbID"];
                return Json(new JObject
                {
                    ["AssetID"] = id, ["Name"] = dev["Name"], ["StreamUrl"] = c.Base + "/" + dev["Sim"]["StreamUrl"],
                    ["Channels"] = new JArray(dev["Sim"]["Cameras"].Select(cam => new JObject
                    {
                        ["CamID"] = cam["CamID"], ["Name"] = cam["Name"],
                        ["Status"] = s.Streaming.TryGetValue(id, out HashSet<int> on) && on.Contains((int)cam["CamID"]) ? 0 : 1,
                        ["StreamUrl"] = c.Base + "/" + dev["Sim"]["StreamUrl"] + "/" + cam["CamID"]
                    }))
                });
            });

            Map(app, s, "POST", MobileApi + "CameraStreamStart", true, c =>
            {
                JObject dev = Camera(s, c.Int("AssetID"));
                if (dev == null || !dev["Sim"]["Cameras"].Any(cam => (int)cam["CamID"] == c.Int("CamID"))) return Json(false);
                int id = (int)dev["dbID"];
                if (!s.Streaming.ContainsKey(id)) s.Streaming[id] = new HashSet<int>();
                s.Streaming[id].Add(c.Int("CamID"));
                return Json(true);
            });

            Map(app, s, "POST", MobileApi + "RequestCameraViewURL", true, c =>
            {
                JObject dev = Camera(s, c.Int("AssetID"));
                return dev == null ? Text(StatusCodes.Status404NotFound, "This device has no camera.") : Json(c.Base + "/" + dev["Sim"]["StreamUrl"] + "?os=" + c.Int("OS"));
            });

            Map(app, s, "GET", MobileApi + "GetFences", true, c => Json(s.Fences));

            // fencesettings.Radiusmi carries the app's radius in km; -99 means delete. ZoneSettings: 1 = alert on entry, 2 = on exit.
            Map(app, s, "POST", MobileApi + "UpdateFence", false, c =>
            {
                JObject request = Parse(c.Body);
                if (request == null || request["fencesettings"] is not JObject fs) return Text(StatusCodes.Status400BadRequest, "A PutFencesRequest with fencesettings is expected.");
                if (s.FindSession((string)request["AccountID"], (string)request["SessionID"]) == null) return Text(StatusCodes.Status401Unauthorized, Expired);
                int? id = fs["ID"]?.Type == JTokenType.Integer ? (int?)fs["ID"] : null;
                JObject fence = id == null ? null : s.Fences.FirstOrDefault(f => (int)f["DBID"] == id);
                if ((double?)fs["Radiusmi"] == -99) return Json(fence != null && s.Fences.Remove(fence));
                if (string.IsNullOrWhiteSpace((string)fs["Name"]) || !(fs["CoOrdinates"] is JArray path) || path.Count == 0) return Json(false);
                if (fence == null)
                {
                    if (id != null && id != 0) return Json(false);
                    fence = new JObject { ["DBID"] = s.Fences.Select(f => (int)f["DBID"]).DefaultIfEmpty(0).Max() + 1 };
                    s.Fences.Add(fence);
                }
                int zone = (int?)fs["ZoneSettings"] ?? 0;
                fence["Name"] = fs["Name"];
                fence["AlertContacts"] = fs["AlertContacts"] is JArray contacts ? contacts.DeepClone() : new JArray();
                fence["AlertOnEntry"] = (zone & 1) != 0;
                fence["AlertOnExit"] = (zone & 2) != 0;
                fence["Path"] = new JArray(path.Select(p => new JObject { ["Latitude"] = p["Latitude"], ["Longitude"] = p["Longitude"] }));
                fence["Radius"] = (double?)fs["Radiusmi"] ?? 0;
                return Json(true);
            });

            Map(app, s, "GET", MobileApi + "GetFenceAlerts", true, c => Json(s.FenceBreaches(DateTime.Today.AddDays(-1), DateTime.Today)));

            Map(app, s, "GET", MobileApi + "Search", true, c =>
            {
                string value = c.Query("Value").Trim();
                string[] words = value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                JToken hit = words.Length == 0 ? null : s.Addresses.FirstOrDefault(a =>
                    words.All(w => ((string)a["Address"]).Contains(w, StringComparison.OrdinalIgnoreCase)));
                if (hit == null)
                {
                    return Json(new JObject { ["Source"] = 0, ["Lat"] = 0, ["Lon"] = 0, ["Address"] = "", ["Success"] = false, ["ResponseData"] = "No match for '" + value + "'." });
                }
                return Json(new JObject { ["Source"] = 1, ["Lat"] = hit["Lat"], ["Lon"] = hit["Lon"], ["Address"] = hit["Address"], ["Success"] = true, ["ResponseData"] = hit["Address"] });
            });

            Map(app, s, "GET", MobileApi + "GetPushInfo", true, c => Json(new JObject
            {
                ["types"] = acc["PushTypes"].DeepClone(),
                ["Value"] = s.PushValues.TryGetValue(c.Query("Serial"), out int value) ? value : (int)acc["PushValue"]
            }));

            Map(app, s, "POST", MobileApi + "SavePushSettings", true, c =>
            {
                int value = c.Int("Value");
                if (value < 0) return Json(false);
                s.PushValues[c.Query("Serial")] = value;
                return Json(true);
            });

            Map(app, s, "POST", MobileApi + "TachoCheck", true, c =>
            {
                string search = c.Query("search").Replace(" ", "");
                if (search.Length == 0) return Json("Please enter a tachograph card number.");
                JToken card = acc["TachoCards"].FirstOrDefault(x => ((string)x["Serial"]).Contains(search, StringComparison.OrdinalIgnoreCase));
                if (card == null) return Json("No tachograph card matching '" + search + "' was found.");
                DateTime expiry = DateTime.ParseExact((string)card["Expiry"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                return Json("Card " + card["Serial"] + " (" + card["Driver"] + ") " + (expiry >= DateTime.Today ? "is valid until " : "expired on ") + expiry.ToString("dd/MM/yyyy") + ".");
            });

            // The tracking panel (TrackingPanelUrl): report types, report requests and the report PDFs, authorised by the login's session GUID.
            Map(app, s, "GET", "/tracking/GetBaseReportTypes", false, c =>
                s.FindByGuid(c.Query("GUID")) == null ? Text(StatusCodes.Status401Unauthorized, Expired) : Json(acc["Reports"]));

            Map(app, s, "POST", "/tracking/GetReport", false, c =>
            {
                JObject request = Parse(c.Body);
                Session session = s.FindByGuid((string)request?["GUID"]);
                if (session == null) return Text(StatusCodes.Status401Unauthorized, Expired);
                return Json(Reports.Make(s, session, request));
            });

            Map(app, s, "GET", "/tracking/Report", false, c =>
            {
                Session session = s.FindByGuid(c.Query("GUID"));
                if (session == null) return Text(StatusCodes.Status401Unauthorized, Expired);
                if (!s.Reports.TryGetValue(c.Query("ReportGuid"), out var report) || report.Owner != session.Guid) return Text(StatusCodes.Status404NotFound, "Unknown report.");
                return c.Bool("Download") ? Results.File(report.Pdf, "application/pdf", "report.pdf") : Results.Bytes(report.Pdf, "application/pdf");
            });

            // What RequestCameraViewURL and CheckLiveView point at: a small page standing in for the live video.
            Map(app, s, "GET", "/stream/{id:int}/{cam:int?}", false, c =>
            {
                JObject dev = Camera(s, int.Parse((string)c.Http.Request.RouteValues["id"]));
                if (dev == null) return Text(StatusCodes.Status404NotFound, "No camera here.");
                string cam = c.Http.Request.RouteValues["cam"] as string;
                string channels = string.Join("", dev["Sim"]["Cameras"].Where(x => cam == null || x["CamID"].ToString() == cam)
                    .Select(x => "<li>" + WebUtility.HtmlEncode((string)x["Name"]) + "</li>"));
                return Results.Content("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Live view</title></head><body><h1>Live view: " +
                    WebUtility.HtmlEncode((string)dev["Name"]) + "</h1><ul>" + channels + "</ul><p>Stream stand-in, " +
                    DateTime.Now.ToString(State.TimeFormat) + "</p></body></html>", "text/html", Encoding.UTF8);
            });

            app.MapGet("/icons/{**path}", () => Results.Bytes(Files.BlankPng, "image/png"));
            app.MapFallback((HttpContext http) => http.Request.Path.Value.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
                ? Results.Bytes(Files.BlankPng, "image/png")
                : Text(StatusCodes.Status404NotFound, "The tracking server stand-in has no " + http.Request.Method + " " + http.Request.Path + "."));
        }

        static IResult History(State s, Call c, Func<JObject, DateTime, JArray> make)
        {
            JObject dev = s.Device(c.Int("DevicedbId"));
            if (dev == null) return Text(StatusCodes.Status404NotFound, "Unknown device.");
            if (!DateTime.TryParseExact(c.Query("Date"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)) return Text(StatusCodes.Status400BadRequest, "Date must be yyyy-MM-dd.");
            return Json(make(dev, date));
        }

        static JObject Camera(State s, int id)
        {
            JObject dev = s.Device(id);
            return dev != null && (bool)dev["isCamera"] && dev["Sim"]["Cameras"] != null ? dev : null;
        }

        static JObject Parse(string body)
        {
            try { return JObject.Parse(body); } catch (JsonException) { return null; }
        }

        /// <summary>"lat,lon" (or two values); the app writes numbers in the phone's culture, so "53,48,-2,23" is read too.</summary>
        static double[] LatLon(string lat, string lon = null)
        {
            string[] parts = lon == null ? (lat ?? "").Split(',') : new[] { lat, lon };
            if (parts.Length == 4) parts = new[] { parts[0] + "." + parts[1], parts[2] + "." + parts[3] };
            if (parts.Length != 2) return null;
            double[] result = new double[2];
            for (int i = 0; i < 2; i++)
            {
                if (!double.TryParse(parts[i].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result[i])) return null;
            }
            return result;
        }
    }
}
