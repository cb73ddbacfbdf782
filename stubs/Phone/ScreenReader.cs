// Phone stand-in: reads the page shown into plain text, numbering what a user can act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    enum NodeKind { Text, Note, Group, Button, Link, Item, Entry, Editor, Switch, CheckBox, Swipe, Toolbar }

    /// <summary>One thing on the screen. Actionable nodes get a number.</summary>
    sealed class Node
    {
        public NodeKind Kind;
        public string Text;
        public object Target;
        public object Owner;
        public int Index;
        public List<Node> Children = new List<Node>();
        public int Number;

        /// <summary>Shown before the kind (e.g. "swipe") and after the text (e.g. "(selected)").</summary>
        public string Prefix, Suffix;

        public bool Actionable => Kind != NodeKind.Text && Kind != NodeKind.Note && Kind != NodeKind.Group;

        /// <summary>The text the line shows after the number and kind.</summary>
        public string Shown;
    }

    /// <summary>Walks the visible element tree of a page, as a renderer would draw it.</summary>
    sealed class ScreenReader
    {
        // Item views made for CollectionView/CarouselView items, kept while the item stays.
        static readonly ConditionalWeakTable<ItemsView, List<(object Item, DataTemplate Template, View View)>> ItemViews =
            new ConditionalWeakTable<ItemsView, List<(object, DataTemplate, View)>>();

        readonly List<Node> _actions = new List<Node>();
        readonly List<object> _refreshables = new List<object>();
        readonly List<CarouselView> _carousels = new List<CarouselView>();
        readonly StringBuilder _text = new StringBuilder();

        public IReadOnlyList<Node> Actions => _actions;
        public IReadOnlyList<object> Refreshables => _refreshables;
        public IReadOnlyList<CarouselView> Carousels => _carousels;
        public string Text => _text.ToString();

        /// <summary>Reads the page in view; containers are the pages holding it (e.g. its NavigationPage).</summary>
        public static ScreenReader Read(Page page, IEnumerable<Page> containers)
        {
            var reader = new ScreenReader();
            var nodes = new List<Node>();
            // Toolbar items show in a NavigationPage's bar, when the page has one.
            var holders = containers.ToList();
            if (holders.OfType<NavigationPage>().Any() && NavigationPage.GetHasNavigationBar(page))
                foreach (var p in holders.Where(h => !(h is NavigationPage)).Concat(new[] { page }))
                    foreach (var item in p.ToolbarItems)
                        nodes.Add(new Node { Kind = NodeKind.Toolbar, Text = Clean(item.Text) ?? ImageName(item.IconImageSource) ?? "menu", Target = item });
            nodes.AddRange(reader.Walk(page is ContentPage cp ? (Element)cp.Content : page));
            reader._text.AppendLine("== " + (Clean(page.Title) ?? page.GetType().Name) + " ==");
            foreach (var node in nodes)
                reader.Emit(node, 0);
            return reader;
        }

        // ---- walking ----

        List<Node> Walk(Element element)
        {
            var nodes = new List<Node>();
            if (element == null)
                return nodes;
            // Opacity 0 hides an element and its taps here. On Android a fully transparent view is
            // still laid out and still takes touches.
            if (element is VisualElement ve && (!ve.IsVisible || ve.Opacity <= 0))
                return nodes;

            var inner = Content(element);
            if (element is View view && !(element is Button) && !(element is ImageButton)
                && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                var link = new Node { Kind = NodeKind.Link, Target = view, Children = inner };
                link.Text = FallbackName(view);
                nodes.Add(link);
                return nodes;
            }
            return inner;
        }

        List<Node> Content(Element element)
        {
            var nodes = new List<Node>();
            if (element.GetType().Name == "SfTextInputLayout")
                return TextInputLayoutNodes(element);
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (text == null && label.GestureRecognizers.Count > 0)
                        text = FallbackName(label, label.Text);
                    if (text != null)
                        nodes.Add(new Node { Kind = NodeKind.Text, Text = text });
                    break;
                case Button button:
                    nodes.Add(new Node { Kind = NodeKind.Button, Text = Clean(button.Text) ?? FallbackName(button, button.Text), Target = button });
                    break;
                case ImageButton imageButton:
                    nodes.Add(new Node { Kind = NodeKind.Button, Text = FallbackName(imageButton), Target = imageButton });
                    break;
                case Entry entry:
                    nodes.Add(Input(NodeKind.Entry, entry, entry.IsPassword, null));
                    break;
                case Editor editor:
                    nodes.Add(Input(NodeKind.Editor, editor, false, null));
                    break;
                case Switch sw:
                    nodes.Add(new Node { Kind = NodeKind.Switch, Text = sw.IsToggled ? "on" : "off", Target = sw });
                    break;
                case CheckBox checkBox:
                    nodes.Add(new Node { Kind = NodeKind.CheckBox, Text = checkBox.IsChecked ? "[x]" : "[ ]", Target = checkBox });
                    break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        nodes.Add(new Node { Kind = NodeKind.Note, Text = "(loading…)" });
                    break;
                case WebView web:
                    // Shows the URL, or the HTML with tags stripped and cut at 200 characters, in
                    // place of the page Android would load and render.
                    nodes.Add(new Node { Kind = NodeKind.Note, Text = "(web page: " + WebText(web.Source) + ")" });
                    break;
                // Images give no text here, where Android draws them. An image's name shows only
                // through FallbackName on a tappable view.
                case Image _:
                    break;
                case ListView list:
                    nodes.AddRange(ListViewNodes(list));
                    break;
                case CarouselView carousel:
                    nodes.AddRange(CarouselNodes(carousel));
                    break;
                case ItemsView items:
                    nodes.AddRange(ItemsViewNodes(items));
                    break;
                // Drawn as nothing here, unlike Android, which shows the indicator dots.
                case IndicatorView _:
                    break;
                case SwipeView swipe:
                    nodes.AddRange(Walk(swipe.Content));
                    foreach (var items in new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems })
                        if (items != null)
                            foreach (var item in items)
                                nodes.AddRange(SwipeNodes(item));
                    break;
                case RefreshView refresh:
                    if (refresh.IsEnabled)
                    {
                        _refreshables.Add(refresh);
                        nodes.Add(new Node { Kind = NodeKind.Note, Text = refresh.IsRefreshing ? "(refreshing…)" : "(pull to refresh)" });
                    }
                    nodes.AddRange(Walk(refresh.Content));
                    break;
                case Layout layout:
                    // In an AbsoluteLayout, an opaque child filling it hides the children before it.
                    var covered = layout is AbsoluteLayout ? layout.Children.ToList().FindLastIndex(Covers) : -1;
                    // On Android the children before a covering one are still drawn beneath it.
                    // Only this exact full-size, opaque case drops them here, and any other
                    // overlap, in this or another layout, lists every child.
                    foreach (var child in layout.Children.Skip(Math.Max(covered, 0)))
                        nodes.AddRange(Walk(child));
                    break;
                default:
                    var own = OwnText(element);
                    if (own != null)
                        nodes.Add(new Node { Kind = NodeKind.Text, Text = own });
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        nodes.AddRange(Walk(child));
                    break;
            }
            return nodes;
        }

        static bool Covers(Element element) =>
            element is VisualElement ve && ve.IsVisible && ve.Opacity >= 1 && ve.BackgroundColor.A >= 1
            && AbsoluteLayout.GetLayoutFlags(ve) == AbsoluteLayoutFlags.All
            && AbsoluteLayout.GetLayoutBounds(ve) == new Rectangle(0, 0, 1, 1);

        static Node Input(NodeKind kind, InputView input, bool password, string hint)
        {
            var placeholder = Clean(input.Placeholder) ?? hint;
            var value = input.Text ?? "";
            if (password)
                value = new string('•', value.Length);
            var text = (placeholder != null ? "\"" + placeholder + "\": " : "") + value.Replace("\n", " / ");
            if (!input.IsEnabled || input.IsReadOnly)
                text += " (read-only)";
            return new Node { Kind = kind, Text = text, Target = input };
        }

        // The Syncfusion text input layout: its hint labels the entry inside, its error shows below.
        List<Node> TextInputLayoutNodes(Element layout)
        {
            var nodes = new List<Node>();
            var hint = Clean(Property(layout, "Hint") as string);
            var input = Property(layout, "InputView") as View;
            foreach (var name in new[] { "LeadingView", "InputView", "TrailingView" })
            {
                var view = Property(layout, name) as View;
                if (view == null || !view.IsVisible)
                    continue;
                if (view == input && view is InputView iv && view.IsVisible && view.Opacity > 0 && !view.GestureRecognizers.Any())
                    nodes.Add(Input(view is Editor ? NodeKind.Editor : NodeKind.Entry, iv, (view as Entry)?.IsPassword ?? false, hint));
                else
                    nodes.AddRange(Walk(view));
            }
            if (Property(layout, "HasError") is bool hasError && hasError)
            {
                var error = Clean(Property(layout, "ErrorText") as string);
                if (error != null)
                    nodes.Add(new Node { Kind = NodeKind.Text, Text = "! " + error });
            }
            return nodes;
        }

        List<Node> SwipeNodes(object item)
        {
            var nodes = new List<Node>();
            switch (item)
            {
                case SwipeItem swipeItem:
                    if (swipeItem.IsVisible)
                        nodes.Add(new Node { Kind = NodeKind.Swipe, Text = Clean(swipeItem.Text) ?? ImageName(swipeItem.IconImageSource) ?? "swipe action", Target = swipeItem });
                    break;
                case SwipeItemView itemView:
                    if (!itemView.IsVisible)
                        break;
                    var inner = Walk(itemView.Content);
                    if (itemView.Command != null)
                        nodes.Add(new Node { Kind = NodeKind.Swipe, Text = FallbackName(itemView), Target = itemView, Children = inner });
                    else
                    {
                        foreach (var node in ActionableDescendants(inner))
                            node.Prefix = "swipe";
                        nodes.Add(new Node { Kind = NodeKind.Group, Children = inner });
                    }
                    break;
            }
            return nodes;
        }

        List<Node> ListViewNodes(ListView list)
        {
            var nodes = new List<Node>();
            if (list.IsPullToRefreshEnabled && list.RefreshAllowed)
            {
                _refreshables.Add(list);
                nodes.Add(new Node { Kind = NodeKind.Note, Text = list.IsRefreshing ? "(refreshing…)" : "(pull to refresh)" });
            }
            nodes.AddRange(Walk(list.HeaderElement));
            var cells = list.TemplatedItems;
            // Every cell is read, not just those that fit on the screen. Android's ListView
            // creates rows only for the part in view.
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                var inner = CellNodes(cell);
                var item = new Node { Kind = NodeKind.Item, Target = cell.BindingContext, Owner = list, Index = i, Children = inner };
                item.Text = Clean(cell.BindingContext?.ToString()) ?? "item";
                if (list.SelectionMode == ListViewSelectionMode.None || !cell.IsEnabled)
                    item.Kind = NodeKind.Group;
                if (list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext))
                    item.Suffix = "(selected)";
                nodes.Add(item);
            }
            nodes.AddRange(Walk(list.FooterElement));
            return nodes;
        }

        List<Node> CellNodes(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    return Walk(viewCell.View);
                case SwitchCell switchCell:
                    return new List<Node> { new Node { Kind = NodeKind.Text, Text = Clean(switchCell.Text) ?? "" },
                        new Node { Kind = NodeKind.Text, Text = switchCell.On ? "on" : "off" } };
                case EntryCell entryCell:
                    return new List<Node> { new Node { Kind = NodeKind.Text, Text = (Clean(entryCell.Label) ?? "") + ": " + entryCell.Text } };
                case TextCell textCell:
                    var nodes = new List<Node>();
                    if (Clean(textCell.Text) != null)
                        nodes.Add(new Node { Kind = NodeKind.Text, Text = Clean(textCell.Text) });
                    if (Clean(textCell.Detail) != null)
                        nodes.Add(new Node { Kind = NodeKind.Text, Text = Clean(textCell.Detail) });
                    return nodes;
                default:
                    return new List<Node>();
            }
        }

        List<Node> ItemsViewNodes(ItemsView items)
        {
            var nodes = new List<Node>();
            var structured = items as StructuredItemsView;
            if (structured != null)
                nodes.AddRange(HeaderFooter(items, structured.Header, structured.HeaderTemplate));
            var list = Items(items.ItemsSource);
            if (list.Count == 0)
            {
                nodes.AddRange(HeaderFooter(items, items.EmptyView, items.EmptyViewTemplate));
            }
            else
            {
                var selectable = items as SelectableItemsView;
                // Each item gets its own view, made once and kept per index in ItemViews.
                // Android's RecyclerView makes views only for items in view and reuses them while
                // scrolling.
                for (var i = 0; i < list.Count; i++)
                {
                    var view = ItemView(items, list, i);
                    var inner = Walk(view);
                    var node = new Node { Kind = NodeKind.Item, Target = list[i], Owner = items, Index = i, Children = inner };
                    node.Text = Clean(list[i]?.ToString()) ?? "item";
                    if (selectable == null || selectable.SelectionMode == SelectionMode.None)
                        node.Kind = NodeKind.Group;
                    else if (Equals(selectable.SelectedItem, list[i]) || (selectable.SelectedItems?.Contains(list[i]) ?? false))
                        node.Suffix = "(selected)";
                    nodes.Add(node);
                }
            }
            if (structured != null)
                nodes.AddRange(HeaderFooter(items, structured.Footer, structured.FooterTemplate));
            CleanItemViews(items, list.Count);
            return nodes;
        }

        List<Node> CarouselNodes(CarouselView carousel)
        {
            var list = Items(carousel.ItemsSource);
            if (list.Count == 0)
                return HeaderFooter(carousel, carousel.EmptyView, carousel.EmptyViewTemplate);
            // Only the item at the clamped position is read. On Android, a carousel with peek
            // insets also shows parts of its neighbours.
            var position = Math.Max(0, Math.Min(carousel.Position, list.Count - 1));
            var nodes = new List<Node>();
            if (list.Count > 1)
            {
                if (carousel.IsSwipeEnabled)
                    _carousels.Add(carousel);
                nodes.Add(new Node { Kind = NodeKind.Note, Text = "(page " + (position + 1) + " of " + list.Count + ")" });
            }
            nodes.AddRange(Walk(ItemView(carousel, list, position)));
            return nodes;
        }

        List<Node> HeaderFooter(ItemsView owner, object content, DataTemplate template)
        {
            if (content == null && template == null)
                return new List<Node>();
            if (content is View view)
            {
                if (view.Parent == null)
                    owner.AddLogicalChild(view);
                return Walk(view);
            }
            if (template != null)
            {
                var made = Make(template, content, owner);
                return made == null ? new List<Node>() : Walk(made);
            }
            var text = Clean(content.ToString());
            return text == null ? new List<Node>() : new List<Node> { new Node { Kind = NodeKind.Text, Text = text } };
        }

        static View Make(DataTemplate template, object item, ItemsView owner)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, owner);
            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
                return null;
            view.BindingContext = item;
            owner.AddLogicalChild(view);
            return view;
        }

        static View ItemView(ItemsView owner, IList<object> items, int index)
        {
            var cache = ItemViews.GetOrCreateValue(owner);
            var item = items[index];
            var template = owner.ItemTemplate;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, owner);
            while (cache.Count <= index)
                cache.Add((null, null, null));
            var cached = cache[index];
            if (cached.View != null && ReferenceEquals(cached.Item, item) && cached.Template == template)
                return cached.View;
            if (cached.View != null)
                owner.RemoveLogicalChild(cached.View);
            View view;
            if (template == null)
            {
                view = new Label { Text = item?.ToString() };
                view.BindingContext = item;
                owner.AddLogicalChild(view);
            }
            else
            {
                view = Make(template, item, owner);
            }
            cache[index] = (item, template, view);
            return view;
        }

        static void CleanItemViews(ItemsView owner, int count)
        {
            var cache = ItemViews.GetOrCreateValue(owner);
            while (cache.Count > count)
            {
                var last = cache[cache.Count - 1];
                if (last.View != null)
                    owner.RemoveLogicalChild(last.View);
                cache.RemoveAt(cache.Count - 1);
            }
        }

        static IList<object> Items(IEnumerable source)
        {
            var list = new List<object>();
            if (source != null)
                foreach (var item in source)
                    list.Add(item);
            return list;
        }

        // ---- printing ----

        void Emit(Node node, int indent)
        {
            switch (node.Kind)
            {
                case NodeKind.Text:
                case NodeKind.Note:
                    Line(indent, node.Text);
                    break;
                case NodeKind.Group:
                    foreach (var child in node.Children)
                        Emit(child, indent);
                    break;
                default:
                    if (node.Kind == NodeKind.Item || node.Kind == NodeKind.Link || node.Children.Count > 0)
                    {
                        var summary = Summary(node.Children);
                        if (summary.Length == 0 && node.Kind == NodeKind.Item && node.Children.Count > 0)
                        {
                            // The item's view has its own tappable parts that hold all its text.
                            foreach (var child in node.Children)
                                Emit(child, indent);
                            break;
                        }
                        Number(node, indent, summary.Length > 0 ? summary : node.Text);
                        foreach (var child in ActionableDescendants(node.Children))
                            Emit(child, indent + 1);
                    }
                    else
                    {
                        Number(node, indent, node.Text);
                    }
                    break;
            }
        }

        void Number(Node node, int indent, string shown)
        {
            _actions.Add(node);
            node.Number = _actions.Count;
            node.Shown = shown;
            var disabled = node.Target is VisualElement ve && !ve.IsEnabled
                || node.Target is MenuItem mi && !mi.IsEnabled;
            Line(indent, "[" + node.Number + "] " + (node.Prefix != null ? node.Prefix + " " : "") + KindName(node.Kind) + ": " + shown
                + (node.Suffix != null ? " " + node.Suffix : "") + (disabled ? " (disabled)" : ""));
        }

        static string KindName(NodeKind kind)
        {
            switch (kind)
            {
                case NodeKind.Toolbar: return "menu";
                default: return kind.ToString().ToLowerInvariant();
            }
        }

        static string Summary(List<Node> nodes)
        {
            var parts = new List<string>();
            Collect(nodes, parts);
            return string.Join(" | ", parts);
        }

        static void Collect(List<Node> nodes, List<string> parts)
        {
            foreach (var node in nodes)
            {
                if (node.Kind == NodeKind.Text)
                    parts.Add(node.Text);
                else if (node.Kind == NodeKind.Group)
                    Collect(node.Children, parts);
            }
        }

        static IEnumerable<Node> ActionableDescendants(List<Node> nodes)
        {
            foreach (var node in nodes)
            {
                if (node.Actionable)
                    yield return node;
                else if (node.Kind == NodeKind.Group)
                    foreach (var inner in ActionableDescendants(node.Children))
                        yield return inner;
            }
        }

        void Line(int indent, string text)
        {
            _text.Append(' ', indent * 2).AppendLine(text);
        }

        // ---- texts ----

        static string LabelText(Label label)
        {
            if (label.FormattedText != null && label.FormattedText.Spans.Count > 0)
                return Clean(string.Concat(label.FormattedText.Spans.Select(s => s.Text)));
            return Clean(label.Text);
        }

        static string OwnText(Element element)
        {
            var property = element.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance);
            return property?.PropertyType == typeof(string) ? Clean(property.GetValue(element) as string) : null;
        }

        static object Property(object target, string name) =>
            target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(target);

        static string FallbackName(Element element, string glyphs = null)
        {
            var name = Clean(AutomationProperties.GetName(element)) ?? Clean(AutomationProperties.GetHelpText(element));
            if (name != null)
                return Icon(glyphs) == "icon" ? name : name + " (" + Icon(glyphs) + ")";
            if (element is Label label)
                return LabelText(label) ?? Icon(label.Text);
            if (element is ImageButton imageButton)
                return Clean(element.AutomationId) ?? ImageName(imageButton.Source) ?? "image";
            if (element is Image image)
                return Clean(element.AutomationId) ?? ImageName(image.Source) ?? "image";
            if (element is Button button)
                return Clean(element.AutomationId) ?? ImageName(button.ImageSource) ?? Icon(glyphs);
            return Clean(element.AutomationId) ?? "icon";
        }

        /// <summary>An icon-font glyph with no name: "icon" and its code, e.g. "icon f00d".</summary>
        static string Icon(string glyphs)
        {
            var codes = (glyphs ?? "").Where(c => c >= '\uE000' && c <= '\uF8FF').Select(c => ((int)c).ToString("x4")).ToList();
            return codes.Count == 0 ? "icon" : "icon " + string.Join(" ", codes);
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return Clean(file.File);
                case UriImageSource uri: return uri.Uri?.ToString();
                case FontImageSource font: return Clean(font.Glyph) ?? "icon";
                default: return null;
            }
        }

        static string WebText(WebViewSource source)
        {
            switch (source)
            {
                case UrlWebViewSource url: return url.Url;
                case HtmlWebViewSource html:
                    var text = System.Text.RegularExpressions.Regex.Replace(html.Html ?? "", "<[^>]*>", " ");
                    text = Clean(System.Net.WebUtility.HtmlDecode(text)) ?? "";
                    return text.Length > 200 ? text.Substring(0, 200) + "…" : text;
                default: return "blank";
            }
        }

        /// <summary>Drops icon-font glyphs (private use area), folds lines; null when nothing is left.</summary>
        public static string Clean(string text)
        {
            if (text == null)
                return null;
            var sb = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                // Private-use glyphs are dropped from all text here, where Android draws whatever
                // the view's font has for them. Icon keeps their codes only where a name is
                // needed.
                if (c >= '\uE000' && c <= '\uF8FF')
                    continue;
                if (char.IsHighSurrogate(c) && i + 1 < text.Length)
                {
                    var cp = char.ConvertToUtf32(c, text[i + 1]);
                    if (cp >= 0xF0000)
                    {
                        i++;
                        continue;
                    }
                }
                sb.Append(c);
            }
            var lines = sb.ToString().Replace("\r", "").Split('\n')
                .Select(l => string.Join(" ", l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)))
                .Where(l => l.Length > 0);
            var result = string.Join(" / ", lines);
            return result.Length == 0 ? null : result;
        }
    }
}
