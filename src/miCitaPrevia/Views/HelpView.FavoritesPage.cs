/*
 * Builds the help content about favorites as a scrollable column of Spanish title and body labels,
 * served through a shared DataTemplate. CreateHelpContent assembles the column, and CreateTitle
 * and CreateBody create each label and attach a style by resource key. The page constructor only
 * loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpView : ContentPage
    {
        /// <summary>
        /// The template holds only the factory, so each content request builds a new label tree and
        /// no view instance is shared between hosts.
        /// </summary>
        internal static DataTemplate HelpTemplate { get; } = new DataTemplate(CreateHelpContent);

        public HelpView ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Returns object because the DataTemplate factory signature is Func&lt;object&gt;.
        /// </summary>
        private static object CreateHelpContent()
        {
            var layout = new StackLayout();
            layout.Children.Add(CreateTitle("Modo de funcionamiento"));
            layout.Children.Add(CreateTitle("Modelo de agenda"));
            layout.Children.Add(CreateBody("La aplicación se comporta como una agenda telefónica habitual salvo que, en vez de guardar números de teléfonos, guarda CIPs."));
            layout.Children.Add(CreateBody("La primera vez que use la aplicación debería usar su propio CIP y, será, a partir de este, del que cuelguen el resto de CIPs favoritos que usted seleccione."));
            layout.Children.Add(CreateTitle("Añadir favoritos"));
            layout.Children.Add(CreateBody("En la barra de navegación superior encontrará un icono con estilo de persona y un signo de más en su parte izquierda, Use este icono para añadir favoritos."));
            layout.Children.Add(CreateTitle("Borrar favoritos"));
            layout.Children.Add(CreateBody("Para borrar un favorito, deslízelo hacia la iquierda, le aparecerá un botón para su borrado."));
            layout.Children.Add(CreateTitle("¿Dónde se guardan los favoritos?"));
            layout.Children.Add(CreateBody("Los favoritos se guardan en los servidores del CALLAREL, permitiendo así, su uso desde cualquier dispositivo desde donde use la app.."));

            // Wrapping in a ScrollView lets the body text scroll when it is taller than the
            // screen.
            return new ScrollView { Content = layout };
        }

        private static Label CreateTitle(string text)
        {
            var label = new Label { Text = text };
            // A dynamic resource is resolved from the resource dictionaries by key and follows
            // later changes to that entry.
            label.SetDynamicResource(VisualElement.StyleProperty, "TitleStyleCALLAREL");
            // The 20-unit top margin separates each section from the text above it.
            label.Margin = new Thickness(0, 20, 0, 0);
            return label;
        }

        private static Label CreateBody(string text)
        {
            var label = new Label { Text = text };
            // Body labels get no margin, so each one sits directly under the label before it.
            label.SetDynamicResource(VisualElement.StyleProperty, "BodyStyleCALLAREL");
            return label;
        }
	}
}
