/*
 * A named device with its Data records, identifiers, and per-device date format, distance unit and
 * type. These are non-nullable enums, unlike the nullable ones on AccountObj.
 */
using System;
using System.Collections.Generic;

namespace RalmeLio
{
	public class Devices
	{
        public String Name { get; set; }
        public List<Data> data { get; set; }
        public int DBID { get; set; }
        public string Account { get; set; }
        public string UID { get; set; }
        public RalmeLio.DateFormat Culture { get; set; }
        public RalmeLio.DistanceUnits Units { get; set; }
        public RalmeLio.DeviceTypes DeviceType { get; set; }
    }
}
