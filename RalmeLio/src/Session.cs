/*
 * Pairs a session identifier with the time of its last connection.
 */
using System;

namespace RalmeLio
{
    public class Session
    {
        public string Session_ID { get; set; }
        public DateTime LastConnect { get; set; }
    }
}
