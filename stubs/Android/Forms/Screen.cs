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
    /// live, with the registered renderers created and given their elements. Alerts are held until
    /// answered. Use it on the main thread.
    /// </summary>
    public static class Screen
    {
        private static readonly List<AlertArguments> alerts = new List<AlertArguments>();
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
        /// What waits for the user's answer: the last alert shown, or null.
        /// </summary>
        public static AlertArguments Question => alerts.LastOrDefault();

        /// <summary>
        /// Answers the question with the button of that text; false if it has none.
        /// </summary>
        public static bool Answer(string button)
        {
            switch (Question)
            {
                case AlertArguments alert when button == alert.Accept || button == alert.Cancel:
                    alerts.Remove(alert);
                    alert.SetResult(button == alert.Accept);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Cancels the question, as back does: an alert answers false; false if none is shown.
        /// </summary>
        public static bool Cancel()
        {
            switch (Question)
            {
                case AlertArguments alert:
                    alerts.Remove(alert);
                    alert.SetResult(false);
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
            }
            Screen.application = application;
            Screen.activity = activity;
            shown = new List<Page>();
            alerts.Clear();
            MessagingCenter.Subscribe<Page, AlertArguments>(activity, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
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
