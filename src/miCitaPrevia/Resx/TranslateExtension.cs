using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Resx
{
    /// <summary>
    /// {resource:Translate key}: the AppResources text of the key, in the language chosen.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            return Text == null ? string.Empty : AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? Text;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
