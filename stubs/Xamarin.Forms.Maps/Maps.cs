// Stand-in for Xamarin.Forms.Maps (not served here): the members the app calls, with real arithmetic and no drawing.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street, Satellite, Hybrid }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            // Longitude is kept as given here, while Xamarin.Forms.Maps clamps it to -180..180.
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public override string ToString() => $"{Latitude:0.#####},{Longitude:0.#####}";
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        Distance(double meters) { Meters = meters; }

        public double Meters { get; }
        public double Kilometers => Meters / 1000.0;

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000.0);
    }

    public sealed class MapSpan
    {
        const double EarthCircumferenceKm = 40075.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public Distance Radius => Distance.FromKilometers(Math.Min(LatitudeDegrees, LongitudeDegrees) / 2 / 360.0 * EarthCircumferenceKm);

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latDegrees = 2 * radius.Kilometers / EarthCircumferenceKm * 360.0;
            double lonDegrees = latDegrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180.0), 0.0001);
            return new MapSpan(center, latDegrees, lonDegrees);
        }
    }

    public class Pin : Element
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }
        public new object Id { get; set; }
    }

    public class Map : View
    {
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public MapSpan VisibleRegion { get; private set; }
        public MapType MapType { get; set; }
        public bool IsShowingUser { get; set; }
        public bool MoveToLastRegionOnLayoutChange { get; set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            // Sets VisibleRegion at once. In Xamarin.Forms.Maps, MoveToRegion only asks the
            // platform renderer to move, and VisibleRegion changes when the renderer reports it.
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
