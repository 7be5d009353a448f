/*
 * Models one day of vehicle activity in a shape meant for Json.NET: day totals for distance, times
 * and speeds, fuel figures, a per-journey breakdown with map polylines, raw and out-of-journey
 * data, and style event counts. DayOverview is the root, and Fuelinfo, Fuelvalue, Journeyoverview,
 * Polyline and Point hang from it through its properties. Journeyoverview also carries
 * display-only fields marked JsonIgnore. Json.NET neither reads nor writes these fields, so they
 * stay null after deserialization until other code fills them.
 */
using System;
using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace RalmeLio
{
    public class DayOverview
    {
        public Fuelinfo FuelInfo { get; set; }
        public DateTime Date { get; set; }
        public float Mileage { get; set; }
        public int IdleTime { get; set; }
        public int StopTime { get; set; }
        public int SpeedingTime { get; set; }
        public int TotalTime { get; set; }
        public int TransitTime { get; set; }
        public int DriveTime { get; set; }
        public int EngineRunTime { get; set; }
        public int MaxSpeed { get; set; }
        public int AvgSpeed { get; set; }
        public string ActivityBarHex { get; set; }
        public Fuelvalue FuelValue { get; set; }
        public Journeyoverview[] JourneyOverview { get; set; }
        /// <summary>
        /// Json.NET fills object-typed members with whatever the JSON holds: JToken objects for
        /// arrays and objects, or plain values. Code that reads them must check the type before
        /// using it.
        /// </summary>
        public object[] DriverIDOverview { get; set; }
        public Rawdataday[] RawDataDay { get; set; }
        public Outofjourneyevent[] OutOfJourneyEvents { get; set; }
        public object[] IdleEvents { get; set; }
        public float BusinessMileage { get; set; }
        public float PrivateMileage { get; set; }
        public int OOHStart { get; set; }
        public int OOHEnd { get; set; }
        public object DaysOOH { get; set; }
        public int StyleAEvents { get; set; }
        public int StyleBEvents { get; set; }
        public int StyleCEvents { get; set; }
        public Profilingevent[] ProfilingEvents { get; set; }
        public object FMSData { get; set; }
        /// <summary>
        /// Unlike Journeyoverview.Waypoints, this list is not JsonIgnore'd, so it is read from and
        /// written to JSON like the other members.
        /// </summary>
        public System.Collections.Generic.List<Data> AllWaypoints { get; set; }
    }

    public class Fuelinfo
    {
        public float Co2gkm { get; set; }
        public float Miles { get; set; }
        public float IdleTimeHours { get; set; }
        public float Mpl { get; set; }
        public float IdleLitresperHour { get; set; }
        public float CostPerLitre { get; set; }
        public float MileageFuelUsageLitres { get; set; }
        public float IdleFuelUsageLitres { get; set; }
        public float MileageFuelUsageCost { get; set; }
        public float IdleFuelUsageCost { get; set; }
        public float TotalFuelUsageCost { get; set; }
        public float TotalFuelUsageLitres { get; set; }
        public float TotalCo2kg { get; set; }
    }

    public class Fuelvalue
    {
        public DateTime ValidFrom { get; set; }
        public float Value { get; set; }
        public object Symbol { get; set; }
        public int Type { get; set; }
    }

    /// <summary>
    /// One journey within the day. Its serialized members mirror many of the day totals at journey
    /// level, and the JsonIgnore'd members below hold values prepared for display.
    /// </summary>
    public class Journeyoverview
    {
        public bool IsPrivacy { get; set; }
        public Polyline[] PolyLine { get; set; }
        public float Mileage { get; set; }
        public int IdleTime { get; set; }
        public int SpeedingTime { get; set; }
        public int StopTime { get; set; }
        public int MaxSpeed { get; set; }
        public float MaxVoltage { get; set; }
        public bool GenuineJourney { get; set; }
        public bool VoltageForJourney { get; set; }
        public int AvgSpeed { get; set; }
        public int JourneyStartInt { get; set; }
        public int JourneyEndInt { get; set; }
        public int DriveTime { get; set; }
        public float IdleFuelUsage { get; set; }
        public float FuelCost { get; set; }
        public float FuelUsageCost { get; set; }
        public int TotalTime { get; set; }
        public float BusinessMileage { get; set; }
        public float PrivateMileage { get; set; }
        public bool BusinessJourney { get; set; }
        public float OdometerStart { get; set; }
        public float OdometerEnd { get; set; }
        public bool StillMoving { get; set; }
        public int StyleAEvents { get; set; }
        public int StyleBEvents { get; set; }
        public int StyleCEvents { get; set; }
        public int TT_RouteID { get; set; }
        public int TT_RouteTime { get; set; }
        public float TT_RouteDistance { get; set; }
        public object TT_RoutePoints { get; set; }

        /// <summary>
        /// JsonIgnore keeps StartTime through EndImage out of serialization in both directions.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string StartTime { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string EndTime { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string StartAddress { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string EndAddress { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public System.Collections.Generic.List<Data> Waypoints { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public ImageSource StartImage { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public ImageSource EndImage { get; set; }

    }

    /// <summary>
    /// A run of points drawn in one colour. Points resolves to RalmeLio.Point, not the
    /// Xamarin.Forms type.
    /// </summary>
    public class Polyline
    {
        public Point[] Points { get; set; }
        public string Color { get; set; }
        public int SLO { get; set; }
    }

    /// <summary>
    /// Inside namespace RalmeLio this type wins over Xamarin.Forms.Point from the using directive,
    /// so that one needs full qualification in this file.
    /// </summary>
    public class Point
    {
        /// <summary>
        /// Coordinates are float here but double in Location. Converting from Location loses
        /// precision: 51.123456789 becomes roughly 51.12346.
        /// </summary>
        public float Latitude { get; set; }
        public float Longitude { get; set; }
    }
}
