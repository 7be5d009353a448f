/*
 * Describes a geofence as the app edits it, with its radius kept in kilometres and also exposed in
 * metres. It also defines the settings shape and the request wrapper that send fence settings with
 * an account and session.
 */
using System.Collections.Generic;

namespace RalmeLio
{
    public class Fence
    {
        public int? DBID { get; set; }
        public string Name { get; set; }
        public bool Delete { get; set; } = false;
        public List<string> AlertContacts { get; set; }
        public bool AlertOnEntry { get; set; } = false;
        public bool AlertOnExit { get; set; } = false;
        public List<Location> Path { get; set; } = null;
        public double Radius { get; set; } = 0; //km
        /// <summary>
        /// Converts on each access, with no rounding: Radius 0.25 reads as 250, and writing 1500
        /// stores 1.5.
        /// </summary>
        public double RadiusMetres
        {
            get
            {
                return Radius * 1000; // Return whatever the radius settings are in metres
            }
            set
            {
                Radius = value / 1000; // Store Radius value in KM
            }
        }

        /// <summary>
        /// Makes a shallow copy: AlertContacts and Path are the same list objects as the source's,
        /// so editing one fence's lists changes the other's. Delete is not copied and stays false,
        /// and a null source throws NullReferenceException.
        /// </summary>
        public static Fence Copy(Fence FromFence)
        {
            Fence f = new Fence();
            f.DBID = FromFence.DBID;
            f.AlertOnEntry = FromFence.AlertOnEntry;
            f.AlertOnExit = FromFence.AlertOnExit;
            f.AlertContacts = FromFence.AlertContacts;
            f.Name = FromFence.Name;
            f.Path = FromFence.Path;
            f.Radius = FromFence.Radius;
            return f;
        }
    }
    public class Fencesettings
    {
        public int? ID { get; set; }
        public string Name { get; set; }
        public List<Location> CoOrdinates { get; set; }
        public List<string> AlertContacts { get; set; }
        public double Radiusmi { get; set; }
        public int ZoneSettings { get; set; }
        public int AlertStart { get; set; }
        public int AlertEnd { get; set; }
        public int Layer { get; set; }
        public int Color { get; set; }
        public List<Location> CoordsToRALDATEC { get; set; }
    }

    public class PutFencesRequest
    {
        public int AccountID { get; set; }
        public string SessionID { get; set;  }
        public Fencesettings fencesettings { get; set; }
    }
}
