// Stands in for Android's home-screen launcher and the device's screen and touch: it starts the app, prints the screen as text and takes taps and typing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn.Launcher
{
    /// <summary>
    /// Reads one command a line from standard input; after each it waits until the app is idle and
    /// prints the screen, one element a line, then <see cref="EndMarker"/>.
    /// </summary>
    public static class Program
    {
        public const string EndMarker = "--END--";

        private static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(200);
        private static readonly TimeSpan Cap = TimeSpan.FromSeconds(5);

        private static readonly string[] Help =
        {
            "tap <target>                 tap a button, a tappable element, a field or a list row (by its text)",
            "row <list> = <n or text>     tap row n (from 0) of a list, or the row showing that text",
            "type <target> = <text>       type the text into a field (it replaces what is there)",
            "pick <target> = <item>       pick an item in a picker",
            "toggle <target>              toggle a switch",
            "refresh <list>               pull the list down to refresh it",
            "answer <button>              answer the alert shown",
            "back                         the device's back button",
            "sleep / resume               the app goes to the background / comes back",
            "wait <seconds>               the device's clock runs ahead: due timers fire, their work finishes",
            "show                         print the screen",
            "quit                         end",
            "A target is an element's x:Name or the text it shows.",
        };

        private static TextWriter screen;
        private static Type launcherActivity;

        public static int Main()
        {
            screen = Console.Out;
            Console.SetOut(Console.Error);
            launcherActivity = Assembly.Load("BrameVel.Droid").GetTypes()
                .First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            MainThread.Start();
            Launch();
            MainThread.WaitForIdle(Settle, Cap);
            Print(null, false);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                {
                    return 0;
                }
                if (line.Length == 0)
                {
                    continue;
                }
                string error = null;
                try
                {
                    error = Run(line);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                MainThread.WaitForIdle(Settle, Cap);
                Print(error, line == "help");
            }
            return 0;
        }

        /// <summary>
        /// Starts the app's launcher activity, as a tap on its icon does, and waits until it shows a
        /// page (the idle wait follows).
        /// </summary>
        private static void Launch()
        {
            MainThread.Post(() => Android.App.Application.Context.StartActivity(new Intent(Android.App.Application.Context, launcherActivity)));
            var started = System.Diagnostics.Stopwatch.StartNew();
            while (MainThread.Invoke(() => Screen.Page == null) && started.Elapsed < TimeSpan.FromSeconds(30))
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        private static void Print(string error, bool help)
        {
            var text = new StringBuilder();
            if (error != null)
            {
                text.AppendLine("error - " + Quote(error));
            }
            if (help)
            {
                Array.ForEach(Help, h => text.AppendLine("help - " + Quote(h)));
            }
            text.Append(MainThread.Invoke(() => new ScreenText().Render()));
            text.AppendLine(EndMarker);
            screen.Write(text.ToString());
            screen.Flush();
        }

        /// <summary>
        /// Runs a command; returns why it could not be done, or null.
        /// </summary>
        private static string Run(string line)
        {
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string target = rest, value = null;
            int equals = rest.IndexOf(" = ", StringComparison.Ordinal);
            if (equals >= 0)
            {
                target = rest.Substring(0, equals).Trim();
                value = rest.Substring(equals + 3);
            }
            switch (verb)
            {
                case "show":
                case "help":
                    return null;
                case "wait":
                    MainThread.Advance(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)), Cap);
                    return null;
                case "sleep":
                    return MainThread.Invoke(() => Act(() => ActivityThread.Pause()));
                case "resume" when MainThread.Invoke(() => ActivityThread.Current == null):
                    Launch();
                    return null;
                case "resume":
                    return MainThread.Invoke(() => Act(() => ActivityThread.Resume()));
                case "back":
                    return MainThread.Invoke(() => Act(() =>
                    {
                        if (!Screen.Cancel())
                        {
                            ActivityThread.Current.OnBackPressed();
                        }
                    }));
                case "answer":
                    return MainThread.Invoke(() => Screen.Answer(rest) ? null : "no answer " + Quote(rest) + " is shown");
                case "tap":
                case "toggle":
                case "refresh":
                    return MainThread.Invoke(() => new ScreenText().Act(verb, target, null));
                case "row":
                case "type":
                case "pick":
                    if (value == null)
                    {
                        return "write: " + verb + " <target> = <value>";
                    }
                    return MainThread.Invoke(() => new ScreenText().Act(verb, target, value));
                default:
                    return "unknown command " + Quote(verb) + "; help lists them";
            }
        }

        private static string Act(Action action)
        {
            action();
            return null;
        }

        internal static string Quote(string text) => JsonConvert.ToString(text ?? "");
    }

    /// <summary>
    /// The screen as the user sees it: the shown elements in order, with their names and texts.
    /// </summary>
    internal class ScreenText
    {
        private static readonly FieldInfo NamesField = typeof(NameScope).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly Dictionary<object, string> names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        private readonly List<(Element Element, string Text)> shown = new List<(Element, string)>();
        private readonly StringBuilder lines = new StringBuilder();

        public ScreenText()
        {
            if (Screen.Root != null)
            {
                Walk(Screen.Root, false);
            }
        }

        public string Render()
        {
            var text = new StringBuilder();
            var page = Screen.Page;
            text.AppendLine(page == null ? "page none \"\"" : "page " + page.GetType().Name + " " + Program.Quote(page.Title));
            text.Append(lines);
            switch (Screen.Question)
            {
                case AlertArguments alert:
                    text.AppendLine("alert - " + Program.Quote(alert.Title) + " message " + Program.Quote(alert.Message)
                        + " buttons " + JsonConvert.SerializeObject(new[] { alert.Accept, alert.Cancel }.Where(b => b != null)));
                    break;
            }
            string[] signals = { "off", "green", "red", "blue" };
            text.AppendLine("led - " + Program.Quote(signals[PanelLed.Signal + 1]));
            var manager = (ActivityManager)Android.App.Application.Context.GetSystemService(Context.ActivityService);
            text.AppendLine("locktask - " + Program.Quote(manager.IsInLockTaskMode ? "on" : "off"));
            return text.ToString();
        }

        /// <summary>
        /// Does what a touch (or typing) on the target does; returns why it could not, or null.
        /// </summary>
        public string Act(string verb, string target, string value)
        {
            var element = Find(target);
            if (element == null)
            {
                return "nothing named or showing " + Program.Quote(target);
            }
            for (Element e = element; e != null; e = e.Parent)
            {
                // A device ignores a touch on a disabled element without a word. Here, a disabled
                // target, or one inside a disabled element, makes the command fail with a message
                // naming the target.
                if (e is VisualElement v && !v.IsEnabled)
                {
                    return Program.Quote(target) + " is disabled";
                }
            }
            switch (verb)
            {
                case "tap":
                    return Tap(element);
                case "toggle" when element is Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                // Nothing is dragged here. SendRefreshing directly starts the refresh that a pull
                // past the list's top starts on a device.
                case "refresh" when element is ListView list && list.IsPullToRefreshEnabled:
                    ((IListViewController)list).SendRefreshing();
                    return null;
                case "row" when element is ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    int index = int.TryParse(value, out int n) ? n : Enumerable.Range(0, cells.Count).FirstOrDefault(i => RowText(cells[i]).Contains(value), -1);
                    if (index < 0 || index >= cells.Count)
                    {
                        return "the list has no row " + Program.Quote(value);
                    }
                    list.NotifyRowTapped(index, cells[index]);
                    return null;
                case "type" when element is InputView input:
                    Focus(input);
                    // On a device each key changes the text and raises TextChanged. Here the whole
                    // value, cut to MaxLength, is set at once and raises it a single time.
                    input.Text = input.MaxLength < value.Length ? value.Substring(0, input.MaxLength) : value;
                    return null;
                case "pick" when element is Picker picker:
                    if (!picker.Items.Contains(value))
                    {
                        return "the picker has no item " + Program.Quote(value);
                    }
                    picker.SelectedIndex = picker.Items.IndexOf(value);
                    return null;
                default:
                    return "cannot " + verb + " " + Program.Quote(target) + " (" + element.GetType().Name + ")";
            }
        }

        /// <summary>
        /// A touch goes to the element, or else to the nearest element around it that takes touches.
        /// </summary>
        private string Tap(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                switch (e)
                {
                    case Button button:
                        ((IButtonController)button).SendClicked();
                        return null;
                    case Switch toggle:
                        toggle.IsToggled = !toggle.IsToggled;
                        return null;
                    case InputView input:
                        Focus(input);
                        return null;
                    case Picker _:
                        // On a device a tap on a picker opens its item list. Here it opens
                        // nothing, and pick sets SelectedIndex directly.
                        return "a picker opens no dialog here; use pick";
                    case Cell cell when cell.Parent is ListView list:
                        var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                        list.NotifyRowTapped(cells.IndexOf(cell), cell);
                        return null;
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        // Every TapGestureRecognizer on the view fires here, whatever its
                        // NumberOfTapsRequired. On a device, a single tap fires only those that
                        // need one tap.
                        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            tap.SendTapped(view);
                        }
                        return null;
                }
            }
            return "nothing takes a tap at " + Program.Quote(shown.First(s => s.Element == element).Text);
        }

        private static void Focus(VisualElement element)
        {
            foreach (var other in Screen.Root.Descendants().OfType<VisualElement>().Where(e => e.IsFocused && e != element))
            {
                ((IElementController)other).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        /// <summary>
        /// The shown element of that name, or else showing that text (exactly, then ignoring case).
        /// </summary>
        private Element Find(string target)
        {
            return shown.Where(s => names.TryGetValue(s.Element, out var name) && name == target).Select(s => s.Element).FirstOrDefault()
                ?? shown.Where(s => s.Text == target).Select(s => s.Element).FirstOrDefault()
                ?? shown.Where(s => string.Equals(s.Text, target, StringComparison.OrdinalIgnoreCase)).Select(s => s.Element).FirstOrDefault();
        }

        private void Walk(Element element, bool inRow)
        {
            // Only IsVisible and Opacity hide an element here. An element covered by another, or
            // scrolled out of view, is still listed and can still be targeted, unlike on a real
            // screen.
            if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0))
            {
                return;
            }
            if (NameScope.GetNameScope(element) is NameScope scope)
            {
                foreach (DictionaryEntry pair in (IDictionary)NamesField.GetValue(scope))
                {
                    names[pair.Key] = (string)pair.Value;
                }
            }
            if (element is IPageContainer<Page> container)
            {
                Walk(container.CurrentPage, inRow);
                return;
            }
            string text = Describe(element, out string kind, out string extras);
            shown.Add((element, text));
            if (kind != null && !inRow)
            {
                lines.AppendLine(kind + " " + (names.TryGetValue(element, out var name) ? name : "-") + " " + Program.Quote(text) + extras);
            }
            if (element is ListView list)
            {
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                for (int i = 0; i < cells.Count; i++)
                {
                    Walk(cells[i], true);
                    lines.AppendLine("  row " + i + " " + Program.Quote(RowText(cells[i])));
                }
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, inRow);
            }
        }

        /// <summary>
        /// What the element shows, as text; kind is null for elements not listed on their own line.
        /// </summary>
        private static string Describe(Element element, out string kind, out string extras)
        {
            extras = element is VisualElement v && !v.IsEnabled ? " disabled" : "";
            kind = null;
            switch (element)
            {
                case Label label:
                    kind = "text";
                    return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                case Button button:
                    kind = "button";
                    return button.Text;
                case InputView input:
                    kind = "field";
                    extras += " placeholder " + Program.Quote((input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder) + ((input as Entry)?.IsPassword == true ? " password" : "")
                        + (input.IsFocused ? " focused" : "");
                    return (input as Entry)?.IsPassword == true ? new string('\u2022', input.Text?.Length ?? 0) : input.Text;
                case Switch toggle:
                    kind = "switch";
                    return toggle.IsToggled ? "on" : "off";
                case Picker picker:
                    kind = "picker";
                    extras += " title " + Program.Quote(picker.Title) + " items " + JsonConvert.SerializeObject(picker.Items);
                    return picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                case Slider slider:
                    kind = "slider";
                    return slider.Value.ToString(CultureInfo.InvariantCulture);
                case ListView list:
                    kind = "list";
                    extras += list.IsRefreshing ? " refreshing" : "";
                    return list.Header as string;
                case VisualElement image when image.GetType().GetProperty("Source")?.GetValue(image) is ImageSource source:
                    kind = "image";
                    extras += image is View tappable && tappable.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? " tap" : "";
                    return source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source.GetType().Name;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    kind = "tappable";
                    return string.Join(" | ", view.Descendants().OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)));
                default:
                    return null;
            }
        }

        /// <summary>
        /// The texts a list row shows, joined by " | ".
        /// </summary>
        private string RowText(Cell cell)
        {
            var texts = new List<string>();
            void Collect(Element element)
            {
                if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0))
                {
                    return;
                }
                string text = Describe(element, out string kind, out _);
                if ((kind == "text" || kind == "button") && !string.IsNullOrEmpty(text))
                {
                    texts.Add(text);
                }
                foreach (var child in ((IElementController)element).LogicalChildren)
                {
                    Collect(child);
                }
            }
            Collect(cell);
            return string.Join(" | ", texts);
        }
    }
}
