/*
 * Holds an operation's outcome as a success flag and message.
 */
namespace RalmeLio
{
  public class AlertMessageModel
  {
    public bool Success { get; set; }
    public string Message { get; set; }
  }
}
