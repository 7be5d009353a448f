/*
 * Carries a time offset and a daylight-saving switch held as an int.
 */
namespace RalmeLio
{
    public class TimeZoneObj
    {
        public double Offset { get; set; }
        public int DSTEnabled { get; set; }
    }
}
