/*
 * Pairs an account ID with a session ID for a device request.
 */
namespace RalmeLio
{
    public class DeviceRequest
    {
        public int AccountID { get; set; }
        public string SessionID { get; set; }
    }
}
