/*
 * A latitude and longitude pair, held as doubles.
 */
namespace RalmeLio
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
