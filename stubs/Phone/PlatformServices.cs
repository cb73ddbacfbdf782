// Phone stand-in: Xamarin.Forms' platform services (what Forms.Init installs on a phone), headless.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    /// <summary>IPlatformServices of an Android phone with no screen: work goes to the phone's main thread.</summary>
    public sealed class PlatformServices : IPlatformServices
    {
        readonly MainThread _main;
        readonly TextWriter _output;

        public PlatformServices(MainThread main, TextWriter output)
        {
            _main = main;
            _output = output;
        }

        public bool IsInvokeRequired => !_main.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always Light here, whereas Xamarin.Forms on Android follows the phone's
        /// dark-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _main.Post(action);

        public Ticker CreateTicker() => new PhoneTicker(_main);

        // The app's assemblies and the stand-ins, so DependencyService finds [assembly: Dependency].
        public Assembly[] GetAssemblies() =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return string.Concat(bytes.Select(b => b.ToString("x2")));
            }
        }

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        // The phone has no network of its own for images: an empty stream.
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            Task.FromResult<Stream>(new MemoryStream());

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore();

        /// <summary>
        /// Only prints the URI, whereas Xamarin.Forms on Android starts an activity to view it.
        /// </summary>
        public void OpenUriAction(Uri uri) => _output.WriteLine("[phone] open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // The System.Threading timer ticks on its own schedule and posts each call to the main
            // thread, unlike Android, where the next run is queued only after the callback has
            // returned true.
            timer = new Timer(_ => _main.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => _output.WriteLine("[phone] the app quit");

        /// <summary>
        /// A fixed answer of at most 100 by 20 within the constraints, where Android measures the
        /// view's native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
    }

    /// <summary>
    /// The animation clock. Each frame advances a whole second, so fades and moves end at their
    /// first frame and the screen settles quickly.
    /// </summary>
    sealed class PhoneTicker : Ticker
    {
        readonly MainThread _main;
        Timer _timer;
        int _posted;

        public PhoneTicker(MainThread main) => _main = main;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref _posted, 1) == 0)
                    _main.Post(() =>
                    {
                        _posted = 0;
                        // Unlike Android's ticker, which reports the time that really passed, the
                        // elapsed time is always 1000 ms here, whatever the 16 ms timer did.
                        SendSignals(1000);
                    });
            }, null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>Screen metrics of a common Android phone.</summary>
    sealed class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed values whatever the host, where Android reads them from the display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    /// <summary>The system styles Android gives Application (Device.Styles keys).</summary>
    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            // Each style is an empty Label style, whereas Android fills these with the theme's
            // text sizes and colors.
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey,
                Device.Styles.BodyStyleKey, Device.Styles.CaptionStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                dictionary[key] = new Style(typeof(Label));
            return dictionary;
        }
    }

    /// <summary>The app's private storage, a folder under the temp directory.</summary>
    sealed class IsolatedStore : IIsolatedStorageFile
    {
        /// <summary>
        /// One folder under the temp directory, kept between runs, in place of Android's per-app
        /// private storage.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "phone-store");

        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
