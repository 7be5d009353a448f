using System.Text.RegularExpressions;

namespace RalmeLio
{
    /// <summary>
    /// Turns the install's UID into the text shown to a person: groups of four characters.
    /// </summary>
    public static class NameUIDConverter
    {
        public static string Convert(string UID)
        {
            return Regex.Replace(UID ?? "", ".{4}(?!$)", "$0-");
        }
    }
}
