// Stand-in for Xamarin.CommunityToolkit: written from this app's callers
// (Xamarin/CommunityToolkit/Initializer/XCTInitCaller.cs, xct:AvatarView in Views/FavoritesView.xaml
// and Views/Soporte/SoporteViewSelectPatient.xaml, and the namespaces some files import).
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>Nothing to set up: the toolkit's views need no platform start.</summary>
        public static void Init()
        {
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>A round badge showing a short text (the app's initials) on a colour.</summary>
    public class AvatarView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AvatarView), null, propertyChanged: OnLookChanged);
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(AvatarView), Color.Default, propertyChanged: OnLookChanged);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(AvatarView), Color.Default, propertyChanged: OnLookChanged);
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(AvatarView), null, propertyChanged: OnLookChanged);
        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(double), typeof(AvatarView), 40d, propertyChanged: OnLookChanged);
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(AvatarView), 20d, propertyChanged: OnLookChanged);

        /// <summary>
        /// Unlike the toolkit's AvatarView, which can also show an image through its Source
        /// property, this stub has no image at all and only draws Text in a label inside a framed
        /// box.
        /// </summary>
        readonly Label label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
        readonly Frame frame = new Frame { Padding = 0, HasShadow = false };

        public AvatarView()
        {
            frame.Content = label;
            Content = frame;
            frame.WidthRequest = frame.HeightRequest = Size;
            frame.CornerRadius = (float)CornerRadius;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public double Size
        {
            get => (double)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        static void OnLookChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var avatar = (AvatarView)bindable;
            avatar.label.Text = avatar.Text;
            avatar.label.TextColor = avatar.TextColor;
            avatar.label.FontFamily = avatar.FontFamily;
            avatar.frame.BackgroundColor = avatar.Color;
            avatar.frame.WidthRequest = avatar.frame.HeightRequest = avatar.Size;
            avatar.frame.CornerRadius = (float)avatar.CornerRadius;
        }
    }
}

// Imported by some of the app's files, which use nothing from them.
namespace Xamarin.CommunityToolkit.Extensions
{
    /// <summary>
    /// The toolkit's real Extensions and Converters namespaces hold its extension methods and value
    /// converters; here each holds only an empty class, so any use of one of those members would
    /// not compile.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Xamarin.CommunityToolkit.Converters
{
    internal static class NamespaceMarker
    {
    }
}
