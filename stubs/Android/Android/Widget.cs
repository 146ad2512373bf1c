// Stands in for Android's text views, buttons and seek bars (Android.Widget): plain objects that keep what is set on them.
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public Typeface Typeface { get; set; }

        public float TextSize { get; set; }

        public PaintFlags PaintFlags { get; set; }

        public Color TextColor { get; private set; }

        public Color HintTextColor { get; private set; }

        public bool SelectAllOnFocus { get; private set; }

        /// <summary>
        /// Starts true for every text view in this stub, edit fields included, unlike Android,
        /// where a plain TextView or EditText starts with all caps off.
        /// </summary>
        public bool AllCaps { get; private set; } = true;

        public IInputFilter[] Filters { get; private set; } = new IInputFilter[0];

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        public void SetHintTextColor(Color color)
        {
            HintTextColor = color;
        }

        public void SetSelectAllOnFocus(bool selectAllOnFocus)
        {
            SelectAllOnFocus = selectAllOnFocus;
        }

        public void SetAllCaps(bool allCaps)
        {
            AllCaps = allCaps;
        }

        /// <summary>
        /// Only stores the filters; Android's TextView applies them to text set afterwards.
        /// </summary>
        public void SetFilters(IInputFilter[] filters)
        {
            Filters = filters;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class SeekBar : View
    {
        public SeekBar(Context context) : base(context)
        {
        }
    }
}
