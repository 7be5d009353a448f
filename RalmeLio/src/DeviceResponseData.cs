/*
 * Pairs time and data text with a Status bit field: Status 3 makes IsSent and IsDelivered true,
 * Status 2 only IsDelivered.
 */
using System;
using Newtonsoft.Json;

namespace RalmeLio
{
    public class DeviceResponseData
    {
        public string DateTime { get; set; }
        public string Data { get; set; }
        public int Status { get; set; }
        [JsonIgnore]
        public bool IsSent { get { return ((Status & 0x01) == 0x01); } }
        [JsonIgnore]
        public bool IsDelivered { get { return ((Status & 0x02) == 0x02); } }
    }
}
