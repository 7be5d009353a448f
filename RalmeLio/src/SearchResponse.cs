/*
 * One search result: a coordinate and address, a success flag, an int source and the raw response
 * text.
 */
namespace RalmeLio
{
    public class SearchResponse
    {
        public int Source { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public string Address { get; set; }
        public bool Success { get; set; }
        public string ResponseData { get; set; }
    }
}
