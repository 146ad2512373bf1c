using Xamarin.Forms;

namespace BrameVel.CustomRenderers
{
    /// <summary>
    /// Controls the Android renderers draw in the app's font and colours.
    /// </summary>
    public class ExtendedEntry : Entry
    {
    }

    public class ExtendedEditor : Editor
    {
    }

    public class ExtendedButton : Button
    {
    }

    public class ExtendedDatePicker : DatePicker
    {
    }

    public class ExtendedPicker : Picker
    {
    }

    public class ExtendedSlider : Slider
    {
    }

    /// <summary>
    /// Scroll view of the header's room name.
    /// </summary>
    public class CustomScrollView : ScrollView
    {
    }
}
