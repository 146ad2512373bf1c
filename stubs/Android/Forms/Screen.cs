// Stands in for Xamarin.Forms' Android platform at run time: it shows the application's pages, their renderers and alerts.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace StandIn
{
    /// <summary>
    /// What the app shows, followed after each piece of main-thread work: the shown pages get
    /// Appearing and Disappearing, are laid out at the screen's size, and their elements are made
    /// live, with the registered renderers created and given their elements. Alerts and action
    /// sheets are held until answered. Use it on the main thread.
    /// </summary>
    public static class Screen
    {
        private static readonly List<object> alerts = new List<object>();
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private static List<Page> shown = new List<Page>();
        private static Xamarin.Forms.Application application;
        private static Activity activity;

        /// <summary>
        /// The page at the root of the screen: the top modal page, or else the main page; null while
        /// no activity shows the application.
        /// </summary>
        public static Page Root => ActivityThread.Current == activity ? shown.FirstOrDefault() : null;

        /// <summary>
        /// The innermost page shown (a navigation page's current page).
        /// </summary>
        public static Page Page => ActivityThread.Current == activity ? shown.LastOrDefault() : null;

        /// <summary>
        /// What waits for the user's answer: the last alert (AlertArguments) or action sheet
        /// (ActionSheetArguments) shown, or else the native dialog over the activity, or null.
        /// </summary>
        public static object Question => alerts.Count > 0 ? alerts[alerts.Count - 1] : ActivityThread.Dialog;

        /// <summary>
        /// The renderer created for the element, or null.
        /// </summary>
        public static IVisualElementRenderer RendererOf(VisualElement element) =>
            renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>
        /// Answers the question with the button (or row) of that text; false if it has none.
        /// </summary>
        public static bool Answer(string button)
        {
            switch (Question)
            {
                case AlertArguments alert when button == alert.Accept || button == alert.Cancel:
                    alerts.Remove(alert);
                    alert.SetResult(button == alert.Accept);
                    return true;
                case ActionSheetArguments sheet when sheet.Buttons.Contains(button) || button == sheet.Cancel || button == sheet.Destruction:
                    alerts.Remove(sheet);
                    sheet.SetResult(button);
                    return true;
                case AlertDialog dialog:
                    int row = dialog.Items == null ? -1 : System.Array.IndexOf(dialog.Items, button);
                    if (row >= 0)
                    {
                        dialog.Click(row);
                        return true;
                    }
                    foreach (var pair in dialog.Buttons.Where(pair => pair.Value == button))
                    {
                        dialog.Click(pair.Key);
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Cancels the question, as back does: an alert answers false, an action sheet null, and a
        /// dialog closes; false if none is shown.
        /// </summary>
        public static bool Cancel()
        {
            switch (Question)
            {
                case AlertArguments alert:
                    alerts.Remove(alert);
                    alert.SetResult(false);
                    return true;
                case ActionSheetArguments sheet:
                    alerts.Remove(sheet);
                    sheet.SetResult(null);
                    return true;
                case Dialog dialog:
                    dialog.Dismiss();
                    return true;
                default:
                    return false;
            }
        }

        internal static void Load(Xamarin.Forms.Application application, Activity activity)
        {
            if (Screen.activity != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(Screen.activity, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Screen.activity, Page.ActionSheetSignalName);
            }
            Screen.application = application;
            Screen.activity = activity;
            shown = new List<Page>();
            alerts.Clear();
            MessagingCenter.Subscribe<Page, AlertArguments>(activity, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(activity, Page.ActionSheetSignalName, (page, sheet) => alerts.Add(sheet));
            MainThread.Idle -= Update;
            MainThread.Idle += Update;
            Update();
        }

        private static void Update()
        {
            if (ActivityThread.Current != activity || application.MainPage == null)
            {
                return;
            }
            var chain = new List<Page>();
            for (Page page = application.MainPage.Navigation.ModalStack.LastOrDefault() ?? application.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                chain.Add(page);
            }
            if (!chain.SequenceEqual(shown))
            {
                var gone = shown.Except(chain).Reverse().ToList();
                var come = chain.Except(shown).ToList();
                shown = chain;
                gone.ForEach(page => page.SendDisappearing());
                Enable(chain[0]);
                come.ForEach(page => page.SendAppearing());
            }
            var screen = new Rectangle(Point.Zero, Device.Info.ScaledScreenSize);
            if (chain[0].Bounds != screen)
            {
                chain[0].Layout(screen);
            }
            Enable(chain[0]);
        }

        /// <summary>
        /// Makes the element and those shown in it live, as the platform's renderers do.
        /// </summary>
        private static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
                if (!renderers.TryGetValue(visual, out _) && Registrar.Registered.GetHandlerTypeForObject(visual) is System.Type type && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                {
                    var renderer = (IVisualElementRenderer)System.Activator.CreateInstance(type, activity);
                    renderers.Add(visual, renderer);
                    renderer.SetElement(visual);
                }
            }
            if (element is IPageContainer<Page> container)
            {
                Enable(container.CurrentPage);
                return;
            }
            if (element is ITemplatedItemsView<Cell> list)
            {
                var cells = list.TemplatedItems;
                for (int i = 0; i < cells.Count; i++)
                {
                    Enable(cells[i]);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Enable(child);
            }
        }
    }
}
