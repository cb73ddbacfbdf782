// Phone stand-in: what the Android head's MainActivity does for this app (the head's dependency
// services, the fingerprint sensor, the camera and push notifications), then LoadApplication(App).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using miCitaPrevia.Events;
using OneSignalSDK.Xamarin;
using Plugin.Fingerprint;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace PhoneStandIn
{
    public sealed partial class Phone
    {
        /// <summary>Starts the phone with miCitaPrevia's App loaded, as the start does.</summary>
        public static Phone Start(TextWriter output) => Start(output, () => new miCitaPrevia.App(), phone => phone.SetUpHead());

        void SetUpHead()
        {
            // The head's services: EventTrackerDroid, registered by its [assembly: Dependency]
            // or, failing that, here as MainActivity would.
            var head = typeof(miCitaPrevia.Droid.Resource).Assembly;
            if (DependencyService.Get<IEventTracker>() == null)
            {
                var tracker = head.GetTypes().FirstOrDefault(t => typeof(IEventTracker).IsAssignableFrom(t) && !t.IsAbstract);
                if (tracker != null)
                    DependencyService.RegisterSingleton((IEventTracker)Activator.CreateInstance(tracker, true));
            }

            CrossFingerprint.Prompt = Fingerprint;
            ZXingScannerPage.ReadCode = Camera;
            PageNote = page => page is ZXingScannerPage && _camera != null ? "[camera] aim it at a code: scan <code>" : null;
            ExtraCommand = (verb, rest) =>
                verb == "push" ? _main.Invoke(() => Push(rest))
                : verb == "scan" ? _main.Invoke(() => ScanCode(rest)) ?? ""
                : null;
        }

        // The sensor's dialog: the next command touches the sensor, fails or cancels.
        Task<bool> Fingerprint(Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration config)
        {
            var answer = new TaskCompletionSource<bool>();
            Ask(new ChoicePrompt("[fingerprint] " + (ScreenReader.Clean(config?.Title) ?? ""),
                new[] { ScreenReader.Clean(config?.Reason) },
                new[] { "touch the sensor (ok)", "fail", "cancel" },
                index => answer.TrySetResult(index == 0),
                () => answer.TrySetResult(false)));
            return answer.Task;
        }

        TaskCompletionSource<string> _camera;

        // The camera of a scanner page: "scan <code>" reads a code; leaving the page reads none.
        Task<string> Camera(ZXingScannerPage page)
        {
            var read = new TaskCompletionSource<string>();
            _camera = read;
            void Left(object sender, EventArgs e)
            {
                page.Disappearing -= Left;
                if (_camera == read)
                    _camera = null;
                read.TrySetResult(null);
            }
            page.Disappearing += Left;
            return read.Task;
        }

        string ScanCode(string code)
        {
            var camera = _camera;
            if (camera == null)
                return "the camera is not open";
            if (code.Length == 0)
                return "scan what? (scan <code>)";
            _camera = null;
            camera.TrySetResult(code);
            return null;
        }

        // A push notification arrives and the user opens it: its additional data is the JSON given.
        string Push(string json)
        {
            OneSignal.Default.Open(json.Length == 0 ? null : json);
            return "";
        }
    }
}
