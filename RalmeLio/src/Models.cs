/*
 * Plain data classes and two interfaces used across the app. Only ChannelModel and Rawdataday
 * carry behaviour: ChannelModel copies a channel's status from another instance, and Rawdataday
 * converts a raw record into the Data waypoint type that the history lists and map use.
 */
using System;
using System.Collections.Generic;

namespace RalmeLio
{
    public class BaseModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class AppUserLocations
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public bool Show { get; set; }
    }

    public class AuxDataModel
    {
        public string Image { get; set; }
        public string Text { get; set; }
    }

    public class CameraModel
    {
        public List<ChannelModel> Channels { get; set; }
    }

    public class ChannelModel
    {
        public int CamID { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// Only Status is copied; CamID is left unchanged.
        /// </summary>
        public void UpdateChannel(ChannelModel Channel)
        {
            Status = Channel.Status;
        }
    }

    public class Rawdataday
    {
        /// <summary>
        /// Nullable, unlike the DateTime of the event classes below; ToWaypoint supplies a default
        /// when it is missing.
        /// </summary>
        public DateTime? DateTime { get; set; }
        public string Location { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public int Speed { get; set; }
        public int Heading { get; set; }
        public MessageType msgtype { get; set; }

        public Data ToWaypoint()
        {
            // A null DateTime becomes default(DateTime), which is DateTime.MinValue in year 1, so
            // the waypoint still gets a date value.
            return new Data() { Lat = Lat, Lon = Lon, Speed = Speed, Heading = Heading, Location = Location, msgtype = msgtype, dt = DateTime ?? default(System.DateTime) };
        }
    }

    public class Profilingevent
    {
        public DateTime DateTime { get; set; }
        public string Location { get; set; }
        public int Type { get; set; }
    }

    public class Outofjourneyevent
    {
        public DateTime DateTime { get; set; }
        public string Location { get; set; }
        public int Type { get; set; }
    }

    public class ArmRequest
    {
        public int AccountID { get; set; }
        public string SessionID { get; set; }
        public int DBID { get; set; }
        public bool Arm { get; set; }
    }

    public class EntryPopupClosedArgs : EventArgs
    {
        public string Text { get; set; }
    }

    public interface ILocation
    {
    }

    /// <summary>
    /// Implemented per platform and found through the Xamarin.Forms DependencyService.
    /// </summary>
    public interface IDeviceDisplay
    {
        string GetOSVersion();
    }
}
