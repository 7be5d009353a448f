/*
 * Extends the Xamarin.Forms map with app-level state: markers, fences, replay waypoints, a route,
 * and flags for traffic and start-stop display. It announces each change through its own events,
 * which carry the new data. FitTo computes a centre and a radius in kilometres for a set of
 * points. The Route setter moves the view using those values, so FitTo should run before a route
 * is assigned. Distances come from a flat-earth approximation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RalmeLio
{
    public class CMMap : Map
    {
        List<Fence> mFences = new List<Fence>();
        bool mCentered;
        bool mIsTrafficVisible;
        bool mIsFollowingMe;

        public event MapFeaturesHandler MapFeaturesUpdated;
        public event HistoryUpdatedHandler HistoryUpdated;
        public event RouteUpdatedHandler RouteUpdated;
        public event FencesUpdatedHandler FencesUpdated;

        public event DeviceSelectedHandler DeviceSelected;
        public event EventHandler MapCleared;
        public event FenceSelectedHandler FenceSelected;
        public event CenterChangedHandler CenterChanged;

        /// <summary>
        /// Separate from the base Pins collection; Clear empties Pins only, not this list.
        /// </summary>
        public List<CMMarker> Markers { get; set; }

        public bool IsReplayMap { get; set; }
       
        /// <summary>
        /// Stores the flag without raising any event.
        /// </summary>
        public bool IsFollowingMe
        {
            get
            {
                return mIsFollowingMe;
            }
            set
            {
                if(mIsFollowingMe != value)
                {
                    mIsFollowingMe = value;
                }
            }
        }

        /// <summary>
        /// Raises MapCleared with null event arguments.
        /// </summary>
        public void Clear()
        {
            Pins.Clear();
            if(MapCleared != null)
            {
                MapCleared(this, null);
            }
        }

        /// <summary>
        /// Looks up a device in App.Api.Devices by exact Name. When none matches, First throws and
        /// the catch swallows the exception, so DeviceSelected is simply not raised. If several
        /// devices share a name, the first in the list wins.
        /// </summary>
        public void SelectDevice(string Name)
        {
            try
            {
                CMDevice Device = App.Api.Devices.First(x => x.Name == Name);
                if (Device != null)
                {
                    if(DeviceSelected != null)
                    {
                        DeviceSelected(Device);
                    }
                    
                }
            }
            catch (Exception)
            {
            }
        }

        bool mIsStartStopOnly;

        /// <summary>
        /// Each change of either feature flag sends both flags together, so the handler always gets
        /// the full state.
        /// </summary>
        public bool IsTrafficVisible
        {
            get
            {
                return mIsTrafficVisible;
            }
            set
            {
                if(mIsTrafficVisible != value)
                {
                    mIsTrafficVisible = value;
                    if(MapFeaturesUpdated != null)
                    {
                        MapFeaturesUpdated(mIsTrafficVisible, mIsStartStopOnly);
                    }
                }
            }
        }

        public bool IsStartStopOnly
        {
            get
            {
                return mIsStartStopOnly;
            }
            set
            {
                if(mIsStartStopOnly != value)
                {
                    mIsStartStopOnly = value;
                    if (MapFeaturesUpdated != null)
                    {
                        MapFeaturesUpdated(mIsTrafficVisible, mIsStartStopOnly);
                    }
                    // Also re-sends the current waypoints, which may be null, after the start-stop
                    // flag changes.
                    if(HistoryUpdated != null)
                    {
                        HistoryUpdated(mHistory);
                    }
                }
            }
        }


        /// <summary>
        /// CenterChanged fires only on the first call for this map. Every call moves the view to a
        /// 1-mile radius around Location.
        /// </summary>
        public void SetCenter(Position Location)
        {
            if (!mCentered)
            {
                mCentered = true;
                if(CenterChanged != null)
                {
                    CenterChanged(Location);
                }
            }

            this.MoveToRegion(MapSpan.FromCenterAndRadius(Location, Xamarin.Forms.Maps.Distance.FromMiles(1)));
        }
        Data[] mHistory;
        /// <summary>
        /// Reassigning the same array reference raises nothing, but a new array with equal contents
        /// does raise HistoryUpdated.
        /// </summary>
        public Data[] Waypoints
        {
            get
            {
                return mHistory;
            }
            set
            {
                if(mHistory != value)
                {
                    mHistory = value;
                    if(HistoryUpdated != null)
                    {
                        HistoryUpdated(mHistory);
                    }
                }
            }
        }

        List<Location> mRoute;

        public List<Location> Route
        {
            get
            {
                return mRoute;
            }
            // Raises RouteUpdated on every assignment, even of the same list or null. A non-null
            // route then moves the view to Center, using Radius as kilometres; both values are
            // left over from the previous FitTo.
            set
            {
                mRoute = value;
                if(RouteUpdated != null)
                {
                    RouteUpdated(mRoute);
                }
                if (mRoute != null)
                {
                    this.MoveToRegion(MapSpan.FromCenterAndRadius(Center, Xamarin.Forms.Maps.Distance.FromKilometers(Radius)));
                }
            }
        }

        public List<Fence> Fences
        {
            get
            {
                return mFences;
            }
            // Raises FencesUpdated on every assignment, with no equality check.
            set
            {
                mFences = value;
                if (FencesUpdated != null)
                {
                    FencesUpdated(mFences);
                }
            }
        }

        /// <summary>
        /// FitTo writes Center and Radius (in kilometres), and the Route setter reads them.
        /// </summary>
        public Position Center
        {
            get;
            set;
        } 

        public double Radius
        {
            get;
            set;
        }

        /// <summary>
        /// Sets Center to the middle of the points' bounds and Radius to the farthest corner plus 20%,
        /// in kilometres, the way the map pages fit their pins.
        /// </summary>
        public void FitTo(List<Location> Points)
        {
            // An empty list makes Min throw InvalidOperationException, so callers need at least
            // one point.
            double lMinLat = Points.Min(x => x.Latitude);
            double lMaxLat = Points.Max(x => x.Latitude);
            double lMinLon = Points.Min(x => x.Longitude);
            double lMaxLon = Points.Max(x => x.Longitude);
            double lLat = (lMinLat + lMaxLat) / 2.0;
            double lLon = (lMinLon + lMaxLon) / 2.0;
            // For example, points at latitudes 0 and 2 on longitude 0 give a centre of (1, 0).
            // Each corner is then about 111.3 km away, so Radius is about 133.6 km.
            Radius = Math.Max(Math.Max(GetDistance(lLat, lLon, lMinLat, lMinLon), GetDistance(lLat, lLon, lMinLat, lMaxLon)),
                Math.Max(GetDistance(lLat, lLon, lMaxLat, lMinLon), GetDistance(lLat, lLon, lMaxLat, lMaxLon))) * 1.2;
            Center = new Position(lLat, lLon);
        }

        /// <summary>
        /// Equatorial Earth radius in kilometres; DegToRadian is pi/180.
        /// </summary>
        const double EarthRadiusKm = 6378.0;
        const double DegToRadian = 0.017453292519943295;

        // Returns the distance between two latitude/longitude points in kilometres.
        public static double GetDistance(double Lat1, double Long1, double Lat2, double Long2)
        {
            double RadLatitude1 = Lat1 * DegToRadian;
            double RadLatitude2 = Lat2 * DegToRadian;
            // Equirectangular approximation: the longitude gap is scaled by the cosine of the
            // first latitude, then combined with the latitude gap by Pythagoras. For example,
            // (0,0) to (0,1) gives about 0.01745 × 6378 ≈ 111.3 km.
            double x = LongitudeDifference(Long2, Long1) * DegToRadian * Math.Cos(RadLatitude1);
            double y = (RadLatitude2 - RadLatitude1);
            return Math.Sqrt((x * x) + (y * y)) * EarthRadiusKm;
        }

        // Returns the smallest difference between two degrees of longitude.
        static double LongitudeDifference(double degrees1, double degrees2)
        {
            // Takes the wrap-around gap. For example, 170 and -170 give 340, which folds to 20.
            double difference = Math.Abs(degrees1 - degrees2) % 360.0;
            if (difference > 180.0) difference = 360.0 - difference;
            return difference;
        }
    }
}
