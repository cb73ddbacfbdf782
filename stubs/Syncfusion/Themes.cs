// Stand-in for Syncfusion.XForms.Themes (Syncfusion.Core.XForms): written from this app's callers
// (Styles/LightTheme.xaml and Styles/DarkTheme.xaml).
using Xamarin.Forms;

namespace Syncfusion.XForms.Themes
{
    /// <summary>
    /// The dictionary the app merges a theme and its own Sf* colour keys into; lookups go through
    /// Forms' merged dictionaries, so the app's keys override the theme's.
    /// </summary>
    public class SyncfusionThemeDictionary : ResourceDictionary
    {
    }

    /// <summary>Default colours that SfTextInputLayout reads, for a light screen.</summary>
    public class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            Add("SfTextInputLayoutHintColor", Color.FromHex("#757575"));
            Add("SfTextInputLayoutErrorTextColor", Color.FromHex("#B00020"));
        }
    }

    /// <summary>Default colours that SfTextInputLayout reads, for a dark screen.</summary>
    public class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            Add("SfTextInputLayoutHintColor", Color.FromHex("#BDBDBD"));
            Add("SfTextInputLayoutErrorTextColor", Color.FromHex("#CF6679"));
        }
    }
}
