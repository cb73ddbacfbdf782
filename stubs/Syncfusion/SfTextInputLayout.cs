// Stand-in for Syncfusion.XForms.TextInputLayout.SfTextInputLayout (Syncfusion.Core.XForms):
// written from this app's callers (the XAML in Views/ sets the properties below).
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }

    /// <summary>
    /// Shows the hint above the input view (an Entry or Editor, with the trailing view beside it)
    /// and the error text below it while HasError is set. All are plain Forms views, so they sit
    /// in the logical tree like any other child. The character counter and the password eye are
    /// drawn by the real control's renderer; here those properties are only kept.
    /// </summary>
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty InputViewProperty =
            BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: OnRowChanged);
        public static readonly BindableProperty TrailingViewProperty =
            BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: OnRowChanged);
        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout), null, propertyChanged: OnShownChanged);
        public static readonly BindableProperty HasErrorProperty =
            BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfTextInputLayout), false, propertyChanged: OnShownChanged);
        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(SfTextInputLayout), null, propertyChanged: OnShownChanged);
        /// <summary>
        /// ContainerType and OutlineCornerRadius have no change handler here and are only stored.
        /// Syncfusion's control draws a filled box, an outline with that corner radius, or no
        /// container, as ContainerType says.
        /// </summary>
        public static readonly BindableProperty ContainerTypeProperty =
            BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);
        public static readonly BindableProperty ContainerBackgroundColorProperty =
            BindableProperty.Create(nameof(ContainerBackgroundColor), typeof(Color), typeof(SfTextInputLayout), Color.Default, propertyChanged: OnShownChanged);
        public static readonly BindableProperty OutlineCornerRadiusProperty =
            BindableProperty.Create(nameof(OutlineCornerRadius), typeof(double), typeof(SfTextInputLayout), 4d);
        public static readonly BindableProperty ShowCharCountProperty =
            BindableProperty.Create(nameof(ShowCharCount), typeof(bool), typeof(SfTextInputLayout), false);
        public static readonly BindableProperty CharMaxLengthProperty =
            BindableProperty.Create(nameof(CharMaxLength), typeof(int), typeof(SfTextInputLayout), int.MaxValue);
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty =
            BindableProperty.Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), typeof(SfTextInputLayout), false);

        readonly Label hint = new Label();
        readonly StackLayout row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly Label error = new Label { IsVisible = false };

        public SfTextInputLayout()
        {
            hint.SetDynamicResource(Label.TextColorProperty, "SfTextInputLayoutHintColor");
            error.SetDynamicResource(Label.TextColorProperty, "SfTextInputLayoutErrorTextColor");
            Content = new StackLayout { Spacing = 0, Children = { hint, row, error } };
        }

        public View InputView
        {
            get => (View)GetValue(InputViewProperty);
            set => SetValue(InputViewProperty, value);
        }

        public View TrailingView
        {
            get => (View)GetValue(TrailingViewProperty);
            set => SetValue(TrailingViewProperty, value);
        }

        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        public ContainerType ContainerType
        {
            get => (ContainerType)GetValue(ContainerTypeProperty);
            set => SetValue(ContainerTypeProperty, value);
        }

        public Color ContainerBackgroundColor
        {
            get => (Color)GetValue(ContainerBackgroundColorProperty);
            set => SetValue(ContainerBackgroundColorProperty, value);
        }

        public double OutlineCornerRadius
        {
            get => (double)GetValue(OutlineCornerRadiusProperty);
            set => SetValue(OutlineCornerRadiusProperty, value);
        }

        public bool ShowCharCount
        {
            get => (bool)GetValue(ShowCharCountProperty);
            set => SetValue(ShowCharCountProperty, value);
        }

        public int CharMaxLength
        {
            get => (int)GetValue(CharMaxLengthProperty);
            set => SetValue(CharMaxLengthProperty, value);
        }

        public bool EnablePasswordVisibilityToggle
        {
            get => (bool)GetValue(EnablePasswordVisibilityToggleProperty);
            set => SetValue(EnablePasswordVisibilityToggleProperty, value);
        }

        static void OnShownChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (SfTextInputLayout)bindable;
            layout.hint.Text = layout.Hint;
            layout.error.Text = layout.ErrorText;
            layout.error.IsVisible = layout.HasError;
            // In this stub ContainerBackgroundColor colours only the input row. Syncfusion's
            // control fills the drawn container with it, the hint area included.
            layout.row.BackgroundColor = layout.ContainerBackgroundColor;
        }

        static void OnRowChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (SfTextInputLayout)bindable;
            layout.row.Children.Clear();
            if (layout.InputView != null)
                layout.row.Children.Add(layout.InputView);
            if (layout.TrailingView != null)
                layout.row.Children.Add(layout.TrailingView);
        }
    }
}
