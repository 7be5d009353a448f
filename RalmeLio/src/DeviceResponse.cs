/*
 * Wraps a device list together with its account and session identifiers.
 */
using System.Collections.Generic;

namespace RalmeLio
{
    public class DeviceResponse
    {
        public int AccountID { get; set; }
        public string SessionID { get; set; }
        public List<CMDevice> Devices { get; set; }
    }
}
