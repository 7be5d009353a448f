/*
 * Push-notification settings: Value is a bit mask, and each PushModel pairs one Bit with its
 * description.
 */
using System.Collections.Generic;

namespace RalmeLio
{
    public class PushSettingsModel
    {
        public List<PushModel> types { get; set; }
        public int Value { get; set; }
    }

    public class PushModel
    {
        public int Bit { get; set; }
        public string Desc { get; set; }
    }
}
