/*
 * One alert entry: database ID, message type, time kept as text, message and colour string.
 */
namespace RalmeLio
{
    public class AlertObj
    {
        public int DBID { get; set; }
        public MessageType AlertType { get; set; }
        public string AlertTime { get; set; }
        public string Message { get; set; }
        public string Color { get; set; }
    }
}
