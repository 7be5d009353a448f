/*
 * A description and value pair, with one static list shared by the whole process for holding
 * settings.
 */
using System.Collections.Generic;

namespace RalmeLio.Models
{
    public class Setting
    {
        public string Description { get; set; }
        public string Value { get; set; }

        public static List<Setting> Settings { get; set; } = new List<Setting>();
    }
}
