/*
 * Reports whether a command send succeeded, with an accompanying message.
 */
namespace RalmeLio
{
    public class SendCommandObj
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
