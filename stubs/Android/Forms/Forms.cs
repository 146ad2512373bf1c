// Stands in for Xamarin.Forms' Android platform start (Forms.Init): what the platform gives Xamarin.Forms' core.
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using StandIn;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.Dependency(typeof(Deserializer))]
[assembly: Xamarin.Forms.Dependency(typeof(ResourcesProvider))]

namespace Xamarin.Forms
{
    /// <summary>
    /// Sets Xamarin.Forms going on the device: platform services, device info, renderers and the
    /// DependencyService registrations of the loaded assemblies.
    /// </summary>
    public static class Forms
    {
        /// <summary>
        /// The activity that called <see cref="Init"/>.
        /// </summary>
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
#pragma warning disable CS0618
            Context = activity;
#pragma warning restore CS0618
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // Fixed to Tablet in this stub, unlike Android's Xamarin.Forms, which picks phone or
            // tablet from the screen size.
            Device.SetIdiom(TargetIdiom.Tablet);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;

    /// <summary>
    /// The screen as Xamarin.Forms sees it, from the device profile (pixels and density).
    /// </summary>
    internal class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            // Set once from the profile's pixel size; unlike Android, turning the device never
            // updates it here.
            CurrentOrientation = PixelScreenSize.Width > PixelScreenSize.Height ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(DeviceProfile.Current.DisplayWidth, DeviceProfile.Current.DisplayHeight);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => DeviceProfile.Current.Density;
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainThread.IsCurrent;

        /// <summary>
        /// Always Light in this stub, unlike Android, which follows the system's dark mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Android's text sizes, in scaled pixels.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 18;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The size a native view of the element would ask for: its text in the element's font size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = view.GetType().GetProperty("Text")?.GetValue(view) as string ?? view.GetType().GetProperty("Placeholder")?.GetValue(view) as string ?? "";
            var fontSize = view.GetType().GetProperty("FontSize")?.GetValue(view) as double? ?? 14;
            double width = text.Length * fontSize * 0.55;
            int lines = 1;
            // An estimate from the text, unlike Android, which measures the native view: 10
            // characters at size 20 give width 110; with a width constraint of 50 that wraps to
            // ceil(110 / 50) = 3 lines, width 50, height 3 * 20 * 1.4 = 84, plus 20 for an input
            // view or picker.
            if (width > widthConstraint && widthConstraint > 0)
            {
                lines = (int)Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }
            return new SizeRequest(new Size(width, lines * fontSize * 1.4 + (view is InputView || view is Picker ? fontSize : 0)));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

        /// <summary>
        /// Always throws in this stub, unlike Android, which opens the address in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException("This device has no browser.");

        public void QuitApplication() => ActivityThread.Current.Finish();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Action tick = null;
            tick = () =>
            {
                if (callback())
                {
                    MainThread.PostDelayed(tick, interval);
                }
            };
            MainThread.PostDelayed(tick, interval);
        }
    }

    /// <summary>
    /// Animation frames, about sixty a second, on the main thread.
    /// </summary>
    internal class AndroidTicker : Ticker
    {
        private Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => MainThread.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// The app's private files, in the device's data folder.
    /// </summary>
    internal class IsolatedStorage : IIsolatedStorageFile
    {
        private static string Full(string path) => Path.Combine(DeviceProfile.Current.DataFolder, "files", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    /// <summary>
    /// Keeps Application.Properties in the app's files, as the Android platform does.
    /// </summary>
    internal class Deserializer : IDeserializer
    {
        private static string FilePath => Path.Combine(DeviceProfile.Current.DataFolder, "PropertyStore.forms");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(FilePath))
            {
                return Task.FromResult<IDictionary<string, object>>(null);
            }
            using (var stream = File.OpenRead(FilePath))
            using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            {
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                return Task.FromResult<IDictionary<string, object>>((IDictionary<string, object>)serializer.ReadObject(reader));
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            properties = new Dictionary<string, object>(properties);
            using (var stream = File.Create(FilePath))
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(writer, properties);
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The platform's own resources, which Application merges into its own; the app uses none.
    /// </summary>
    internal class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty in this stub, unlike Android, which fills it with the Device.Styles text styles,
        /// so those keys find nothing here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
