/*
 * Pairs a command's numeric ID with its display name.
 */
namespace RalmeLio
{
    public class Commands
    {
        public int CommandID { get; set; }
        public string CommandName { get; set; }
    }
}
