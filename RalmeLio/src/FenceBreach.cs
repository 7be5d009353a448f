/*
 * Records one fence entry and exit by name, with the entry and exit values and both street
 * addresses kept as text.
 */
namespace RalmeLio
{
    public class FenceBreach
    {
        public int DBID { get; set; }
        public string Name { get; set; }
        public string FenceName { get; set; }
        public string Entry { get; set; }
        public string Exit { get; set; }
        public string StreetAddressEntry { get; set; }
        public string StreetAddressExit { get; set; }
    }
}
