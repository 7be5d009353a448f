/*
 * A single log entry with its time, message and kind.
 */
namespace RalmeLio
{
    public class LogModel
    {
        public string LoggedAt { get; set; }
        public string Message { get; set; }
        public LogItemTypeEnum LogType { get; set; }
    }
}
