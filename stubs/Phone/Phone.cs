// Phone stand-in: the phone the app runs on. It installs Xamarin.Forms' platform services, runs
// the app on its main thread, shows each page as plain text and takes typed commands (listed in
// Program.cs). For tests: Phone.Start(output) starts the app as the start does, Do(command) runs a
// command and returns what was printed (ending with the new screen), Screen() reads the screen,
// Stop() ends it. One phone at a time per process: Xamarin.Forms' state is static.
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Switch = Xamarin.Forms.Switch;

namespace PhoneStandIn
{
    public sealed partial class Phone : IDisposable
    {
        /// <summary>How long the main thread must stay idle for the screen to count as settled.</summary>
        public static TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(250);

        /// <summary>The longest a command waits for the screen to settle.</summary>
        public static TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(30);

        readonly MainThread _main;
        readonly Transcript _out;
        readonly TextWriter _consoleBefore;
        readonly HttpWatch _http = new HttpWatch();
        readonly List<Prompt> _prompts = new List<Prompt>();
        readonly List<Exception> _crashes = new List<Exception>();
        List<Page> _chain = new List<Page>();
        List<Page> _popups = new List<Page>();
        ScreenReader _last;
        bool _stopped;

        /// <summary>What the app threw on the main thread (a real phone would have closed the app).</summary>
        public IReadOnlyList<Exception> Crashes
        {
            get { lock (_crashes) return _crashes.ToList(); }
        }

        /// <summary>The phone's language (the app takes its own from it on first run).</summary>
        public static string Language { get; set; } = "es-ES";

        /// <summary>A line the phone adds under a page (e.g. the camera of a scanner page), or null.</summary>
        internal Func<Page, string> PageNote { get; set; }

        /// <summary>Extra commands of the start (e.g. push): null when the verb is not theirs, "" when done, else an error.</summary>
        internal Func<string, string, string> ExtraCommand { get; set; }

        Phone(TextWriter output)
        {
            _consoleBefore = Console.Out;
            _out = new Transcript(output);
            Console.SetOut(_out);
            _main = new MainThread(new CultureInfo(Language))
            {
                Error = Crash,
                AfterWork = Track,
                PendingOutside = () => _http.InFlight + Xamarin.Essentials.SecureStorage.Pending + (int)ThreadPool.PendingWorkItemCount,
            };
        }

        /// <summary>The phone's main thread (tests may look at the app's state on it).</summary>
        public MainThread MainThread => _main;

        /// <summary>
        /// Sets up the phone (platform services, main thread, dialogs), builds the app on the main
        /// thread as an Android activity's LoadApplication would, and waits until it has settled.
        /// </summary>
        public static Phone Start(TextWriter output, Func<Application> createApp, Action<Phone> setUp = null)
        {
            var phone = new Phone(output);
            try
            {
                phone.InstallPlatform();
                setUp?.Invoke(phone);
                phone._main.Invoke(() =>
                {
                    var app = createApp();
                    Application.Current = app;
                    app.SendStart();
                });
                phone.Settle();
                phone._out.Write(phone.Screen());
                phone.StartText = phone._out.Take();
                return phone;
            }
            catch
            {
                phone.Stop();
                throw;
            }
        }

        /// <summary>What was printed while the phone started, ending with the first screen.</summary>
        public string StartText { get; private set; }

        void InstallPlatform()
        {
            Device.PlatformServices = new PlatformServices(_main, _out);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            _http.Listen();

            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Ask(new AlertPrompt(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Ask(new ActionSheetPrompt(args)));
        }

        /// <summary>Shows a prompt over the page; the next command answers it.</summary>
        internal void Ask(Prompt prompt)
        {
            lock (_prompts)
                _prompts.Add(prompt);
        }

        Prompt CurrentPrompt
        {
            get { lock (_prompts) return _prompts.FirstOrDefault(); }
        }

        void Answered(Prompt prompt)
        {
            lock (_prompts)
                _prompts.Remove(prompt);
        }

        void Crash(Exception ex)
        {
            lock (_crashes)
                _crashes.Add(ex);
            var frames = (ex.StackTrace ?? "").Split('\n').Take(6).Select(l => l.TrimEnd());
            _out.WriteLine("[phone] the app crashed: " + ex.GetType().FullName + ": " + ex.Message + "\n" + string.Join("\n", frames));
        }

        /// <summary>Pumps the main thread until it has settled.</summary>
        public void Settle()
        {
            if (!_main.WaitSettled(Quiet, MaxWait))
                _out.WriteLine("[phone] still busy after " + MaxWait.TotalSeconds + " s");
        }

        // ---- pages ----

        static IReadOnlyList<Page> ModalStack(Application app) =>
            app?.MainPage?.Navigation?.ModalStack ?? (IReadOnlyList<Page>)Array.Empty<Page>();

        /// <summary>Rg.Plugins.Popup pages: drawn over the page under them, which stays shown.</summary>
        static bool IsPopup(Page page)
        {
            for (var type = page.GetType(); type != null; type = type.BaseType)
                if (type.FullName == "Rg.Plugins.Popup.Pages.PopupPage")
                    return true;
            return false;
        }

        /// <summary>The popups at the top of the modal stack, bottom first.</summary>
        static List<Page> Popups(Application app) =>
            ModalStack(app).Reverse().TakeWhile(IsPopup).Reverse().ToList();

        /// <summary>The pages shown under the popups, outermost first: the main page or top modal, down to the page in view.</summary>
        static List<Page> TopChain(Application app)
        {
            var chain = new List<Page>();
            var modals = ModalStack(app);
            var page = modals.Take(modals.Count - Popups(app).Count).LastOrDefault() ?? app?.MainPage;
            while (page != null && !chain.Contains(page))
            {
                chain.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            return chain;
        }

        static IEnumerable<Page> AllPages(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            var children = page is NavigationPage nav ? nav.Pages
                : page is IPageContainer<Page> ? ((IElementController)page).LogicalChildren.OfType<Page>()
                : Enumerable.Empty<Page>();
            foreach (var child in children.ToList())
                foreach (var inner in AllPages(child))
                    yield return inner;
        }

        /// <summary>
        /// What a renderer does after each change: pages become platform-enabled (so their dialogs
        /// show) and get Appearing/Disappearing when the page in view changes.
        /// </summary>
        void Track()
        {
            var app = Application.Current;
            if (app?.MainPage == null || _stopped)
                return;
            foreach (var page in new[] { app.MainPage }.Concat(ModalStack(app)).SelectMany(AllPages))
            {
                var controller = (IVisualElementController)page;
                if (!controller.IsPlatformEnabled)
                    controller.IsPlatformEnabled = true;
            }

            var chain = TopChain(app);
            if (!chain.SequenceEqual(_chain))
            {
                var old = _chain;
                _chain = chain;
                foreach (var page in Enumerable.Reverse(old).Where(p => !chain.Contains(p)))
                    page.SendDisappearing();
                foreach (var page in chain.Where(p => !old.Contains(p)))
                {
                    RenderWebViews(page);
                    page.SendAppearing();
                }
            }
            var popups = Popups(app);
            if (!popups.SequenceEqual(_popups))
            {
                var old = _popups;
                _popups = popups;
                foreach (var page in Enumerable.Reverse(old).Where(p => !popups.Contains(p)))
                    page.SendDisappearing();
                foreach (var page in popups.Where(p => !old.Contains(p)))
                {
                    RenderWebViews(page);
                    page.SendAppearing();
                }
            }
        }

        // ---- screen ----

        /// <summary>The current screen as text (the page in view, or the open prompt).</summary>
        public string Screen() => _main.Invoke(Render);

        string Render()
        {
            var app = Application.Current;
            var chain = app == null ? new List<Page>() : TopChain(app);
            var popup = app == null ? null : Popups(app).LastOrDefault();
            var page = popup ?? chain.LastOrDefault();
            _last = null;
            if (page == null)
                return "== (no page) ==\n";
            var prompt = CurrentPrompt;
            if (prompt != null)
                return "== " + (ScreenReader.Clean(page.Title) ?? page.GetType().Name) + " ==\n" + prompt.Show();
            try
            {
                _last = ScreenReader.Read(page, popup != null ? new List<Page>() : chain.Take(chain.Count - 1));
            }
            catch (Exception ex)
            {
                // A renderer that throws takes the app down on a phone.
                Crash(ex);
                return "== " + (ScreenReader.Clean(page.Title) ?? page.GetType().Name) + " ==\n[phone] the page could not be drawn\n";
            }
            var note = PageNote?.Invoke(page);
            return note == null ? _last.Text : _last.Text + note + "\n";
        }

        // ---- commands ----

        /// <summary>Runs one typed command, waits until the phone settles and returns what was printed.</summary>
        public string Do(string command)
        {
            command = (command ?? "").Trim();
            if (_stopped)
                return "[phone] the phone is off\n";
            if (command.Length == 0)
                return _out.Take();
            _out.WriteLine("> " + command);
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string error = null;
            var showScreen = true;
            try
            {
                switch (verb)
                {
                    case "tap": error = WhenEnabled(() => Tap(rest)); break;
                    case "type": error = WhenEnabled(() => Type(rest)); break;
                    case "toggle": error = WhenEnabled(() => Toggle(rest)); break;
                    case "pull": error = _main.Invoke(Pull); break;
                    case "swipe": error = _main.Invoke(() => Swipe(rest)); break;
                    case "back": _main.Invoke(Back); break;
                    case "screen": break;
                    case "wait":
                        if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds > 0)
                            Thread.Sleep(TimeSpan.FromSeconds(Math.Min(seconds, 600)));
                        break;
                    default:
                        error = ExtraCommand?.Invoke(verb, rest) ?? "unknown command: " + verb
                            + " (commands: tap, type, toggle, pull, swipe, back, push, scan, screen, wait)";
                        if (error.Length == 0)
                            error = null;
                        break;
                }
            }
            catch (Exception ex)
            {
                Crash(ex);
            }
            if (error != null)
            {
                _out.WriteLine("[phone] " + error);
                showScreen = false;
            }
            if (showScreen)
            {
                Settle();
                _out.Write(Screen());
            }
            return _out.Take();
        }

        const string Disabled = " is disabled";

        /// <summary>
        /// Runs the command on the main thread; while its element is disabled (e.g. for the second
        /// after a tap) it waits a little and tries again, as a user would.
        /// </summary>
        string WhenEnabled(Func<string> command)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                var error = _main.Invoke(command);
                if (error == null || !error.EndsWith(Disabled) || clock.Elapsed > TimeSpan.FromSeconds(3))
                    return error;
                Thread.Sleep(100);
            }
        }

        Node Find(string what, out string error)
        {
            error = null;
            var actions = _last?.Actions ?? new List<Node>();
            if (int.TryParse(what, out var number))
            {
                if (number >= 1 && number <= actions.Count)
                    return actions[number - 1];
                error = "no element " + number + " on the screen";
                return null;
            }
            var found = actions.FirstOrDefault(n => string.Equals(n.Shown, what, StringComparison.OrdinalIgnoreCase))
                ?? actions.FirstOrDefault(n => n.Shown != null && n.Shown.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
            if (found == null)
                error = "nothing on the screen shows \"" + what + "\"";
            return found;
        }

        string AnswerPrompt(Prompt prompt, string what)
        {
            var choices = prompt.Choices;
            var index = -1;
            if (int.TryParse(what, out var number))
                index = number - 1;
            else
            {
                index = choices.ToList().FindIndex(c => string.Equals(c, what, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    index = choices.ToList().FindIndex(c => c != null && c.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (index < 0 || index >= choices.Count)
                return "no choice \"" + what + "\" (choose 1-" + choices.Count + ")";
            Answered(prompt);
            prompt.Choose(index);
            return null;
        }

        string Tap(string what)
        {
            if (what.Length == 0)
                return "tap what? (tap <n> or tap <text>)";
            var prompt = CurrentPrompt;
            if (prompt != null)
                return AnswerPrompt(prompt, what);
            var node = Find(what, out var error);
            if (node == null)
                return error;
            if (node.Target is VisualElement ve && !ve.IsEnabled || node.Target is MenuItem mi && !mi.IsEnabled)
                return "element " + node.Number + Disabled;
            switch (node.Kind)
            {
                case NodeKind.Button:
                    if (node.Target is ImageButton imageButton)
                        imageButton.SendClicked();
                    else
                        ((IButtonController)node.Target).SendClicked();
                    break;
                case NodeKind.Link:
                    var view = (View)node.Target;
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    break;
                case NodeKind.Toolbar:
                    ((IMenuItemController)node.Target).Activate();
                    break;
                case NodeKind.Swipe:
                    if (node.Target is SwipeItem swipeItem)
                        swipeItem.OnInvoked();
                    else
                        ((SwipeItemView)node.Target).OnInvoked();
                    break;
                case NodeKind.Item:
                    SelectItem(node);
                    break;
                case NodeKind.Switch:
                case NodeKind.CheckBox:
                    return Toggle(what);
                case NodeKind.Entry:
                case NodeKind.Editor:
                    return "to write in element " + node.Number + ": type " + node.Number + " <text>";
            }
            return null;
        }

        static void SelectItem(Node node)
        {
            switch (node.Owner)
            {
                case ListView list:
                    var cell = list.TemplatedItems[node.Index];
                    list.NotifyRowTapped(node.Index, cell);
                    break;
                case SelectableItemsView items:
                    if (items.SelectionMode == SelectionMode.Multiple)
                    {
                        if (items.SelectedItems.Contains(node.Target))
                            items.SelectedItems.Remove(node.Target);
                        else
                            items.SelectedItems.Add(node.Target);
                    }
                    else
                    {
                        items.SelectedItem = node.Target;
                    }
                    break;
            }
        }

        string Type(string rest)
        {
            if (CurrentPrompt != null)
                return "a dialog is open: answer it first (tap <n>)";
            var space = rest.IndexOf(' ');
            var what = space < 0 ? rest : rest.Substring(0, space);
            var text = space < 0 ? "" : rest.Substring(space + 1);
            if (what.Length == 0)
                return "type what? (type <n> <text>)";
            var node = Find(what, out var error);
            if (node == null)
                return error;
            if (!(node.Target is InputView input))
                return "element " + node.Number + " is not an entry";
            if (!input.IsEnabled)
                return "element " + node.Number + Disabled;
            if (input.IsReadOnly)
                return "element " + node.Number + " is read-only";
            if (input.MaxLength >= 0 && text.Length > input.MaxLength)
                text = text.Substring(0, input.MaxLength);
            var controller = (IElementController)input;
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            controller.SetValueFromRenderer(InputView.TextProperty, text);
            if (input is Entry entry)
                entry.SendCompleted();
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            if (input is Editor editor)
                editor.SendCompleted();
            return null;
        }

        string Toggle(string what)
        {
            if (CurrentPrompt != null)
                return "a dialog is open: answer it first (tap <n>)";
            var node = Find(what, out var error);
            if (node == null)
                return error;
            switch (node.Target)
            {
                case VisualElement ve when !ve.IsEnabled && (ve is Switch || ve is CheckBox):
                    return "element " + node.Number + Disabled;
                case Switch sw:
                    ((IElementController)sw).SetValueFromRenderer(Switch.IsToggledProperty, !sw.IsToggled);
                    return null;
                case CheckBox box:
                    ((IElementController)box).SetValueFromRenderer(CheckBox.IsCheckedProperty, !box.IsChecked);
                    return null;
                default:
                    return "element " + node.Number + " is not a switch";
            }
        }

        string Pull()
        {
            if (CurrentPrompt != null)
                return "a dialog is open: answer it first (tap <n>)";
            var target = _last?.Refreshables.FirstOrDefault();
            switch (target)
            {
                case RefreshView refresh:
                    if (!refresh.IsEnabled || refresh.IsRefreshing)
                        return null;
                    ((IElementController)refresh).SetValueFromRenderer(RefreshView.IsRefreshingProperty, true);
                    return null;
                case ListView list:
                    if (list.IsRefreshing)
                        return null;
                    ((IElementController)list).SetValueFromRenderer(ListView.IsRefreshingProperty, true);
                    list.SendRefreshing();
                    return null;
                default:
                    return "nothing to pull on this screen";
            }
        }

        /// <summary>Swipes the carousel on screen: left shows the next page, right the previous one.</summary>
        string Swipe(string direction)
        {
            if (CurrentPrompt != null)
                return "a dialog is open: answer it first (tap <n>)";
            var carousel = _last?.Carousels.FirstOrDefault();
            if (carousel == null)
                return "nothing to swipe on this screen";
            var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
            int step;
            switch (direction.ToLowerInvariant())
            {
                case "left": step = 1; break;
                case "right": step = -1; break;
                default: return "swipe left (next page) or swipe right (previous page)";
            }
            var position = carousel.Position + step;
            if (carousel.Loop)
                position = (position + count) % count;
            if (position < 0 || position >= count)
                return null;
            ((IElementController)carousel).SetValueFromRenderer(CarouselView.PositionProperty, position);
            return null;
        }

        /// <summary>The hardware back key, as Android's activity passes it to Forms.</summary>
        void Back()
        {
            var prompt = CurrentPrompt;
            if (prompt != null)
            {
                Answered(prompt);
                prompt.Dismiss();
                return;
            }
            var app = Application.Current;
            var root = ModalStack(app).LastOrDefault() ?? app?.MainPage;
            if (root == null || root.SendBackButtonPressed())
                return;
            if (ModalStack(app).Any())
                app.MainPage.Navigation.PopModalAsync();
            else
                _out.WriteLine("[phone] back on the first page: the app goes to the background");
        }

        // ---- stopping ----

        public void Stop()
        {
            if (_stopped)
                return;
            _stopped = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            _main.Stop();
            _http.Dispose();
            Application.ClearCurrent();
            // What the end of the app's process clears: Forms' message subscribers and the push SDK.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            OneSignalSDK.Xamarin.OneSignal.Reset();
            Console.SetOut(_consoleBefore);
        }

        public void Dispose() => Stop();
    }

    /// <summary>
    /// Counts the app's HTTP requests in flight (their answers come back to the main thread), from
    /// HttpClient's own events: RequestStart is written on the sending thread before the send
    /// returns, RequestStop once the answer has been read.
    /// </summary>
    sealed class HttpWatch : System.Diagnostics.Tracing.EventListener
    {
        readonly object _gate = new object();
        int _inFlight;
        bool _listening;

        public int InFlight
        {
            get { lock (_gate) return _inFlight; }
        }

        public void Listen() => _listening = true;

        protected override void OnEventSourceCreated(System.Diagnostics.Tracing.EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, System.Diagnostics.Tracing.EventLevel.Informational);
        }

        protected override void OnEventWritten(System.Diagnostics.Tracing.EventWrittenEventArgs e)
        {
            if (!_listening)
                return;
            lock (_gate)
            {
                if (e.EventName == "RequestStart")
                    _inFlight++;
                // A request sent before this phone started is not counted when it stops.
                else if (e.EventName == "RequestStop" && _inFlight > 0)
                    _inFlight--;
            }
        }
    }
}
