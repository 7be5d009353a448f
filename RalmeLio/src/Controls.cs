/*
 * Empty subclasses of Xamarin.Forms controls, giving distinct types that styles or renderers can
 * target.
 */
using Xamarin.Forms;

namespace RalmeLio
{
    public class CMBlackButton : Button { }

    public class CMBlueButton : Button { }

    public class CMBorderTextbox : Entry { }

    public class CMLabel : Label { }

    public class CMPicker : Picker { }
}
