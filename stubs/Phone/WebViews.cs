// Phone stand-in: what the WebView renderer tells the app. Each WebView on a page shown (visible
// or not, as Android makes them all) "loads" its source: Navigating, then Navigated with success.
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace PhoneStandIn
{
    public sealed partial class Phone
    {
        readonly ConditionalWeakTable<Element, object> _rendered = new ConditionalWeakTable<Element, object>();

        /// <summary>Gives the page's WebViews, now and when added later, a renderer.</summary>
        void RenderWebViews(Page page)
        {
            if (_rendered.TryGetValue(page, out _))
                return;
            _rendered.Add(page, null);
            page.DescendantAdded += (sender, e) =>
            {
                if (e.Element is WebView added)
                    RenderWebView(added);
            };
            foreach (var webView in ((IElementController)page).Descendants().OfType<WebView>().ToList())
                RenderWebView(webView);
        }

        void RenderWebView(WebView webView)
        {
            if (_rendered.TryGetValue(webView, out _))
                return;
            _rendered.Add(webView, null);
            webView.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Load(webView);
            };
            Load(webView);
        }

        void Load(WebView webView)
        {
            var source = webView.Source;
            if (source == null)
                return;
            _main.Post(() =>
            {
                if (webView.Source != source)
                    return;
                var url = (source as UrlWebViewSource)?.Url ?? "about:blank";
                var controller = (IWebViewController)webView;
                controller.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url));
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
            });
        }
    }
}
