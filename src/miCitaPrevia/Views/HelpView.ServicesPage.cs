/*
 * Builds the services section of the help page as a scrollable vertical list in which each heading
 * label is followed by its explanatory body label. Both label kinds take their style from
 * resources looked up by key, so their look is set by the resource dictionaries rather than here.
 */
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class HelpView : ContentPage
    {
        /// <summary>
        /// Holds only page-building code and keeps no state, so any instance yields the same
        /// content.
        /// </summary>
        private sealed class HelpContentTemplate
        {
            /// <summary>
            /// Each call constructs a new view tree, so repeated calls return separate instances
            /// rather than one shared page.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Children are laid out top to bottom in list order, so each heading must come
                // right before the body it introduces; the ScrollView lets the long texts scroll
                // when they exceed the screen height.
                return new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children =
                        {
                            CreateTitleLabel("Servicios"),
                            CreateBodyLabel("Desde este apartado podrá seleccionar los distintos servicios de los que se compone la aplicación."),
                            CreateTitleLabel("Datos Administrativos"),
                            CreateBodyLabel("Muestra la información relativa a datos administrativos. Médico asignado, enfermería y datos de su centro."),
                            CreateTitleLabel("Solicitud de citas"),
                            CreateBodyLabel("Podrá solicitar cita para los distintos tipos de profesionales que se muestran."),
                            CreateTitleLabel("Próximas citas"),
                            CreateBodyLabel("Se mostrará en este apartado las citas futuras que tenga concertadas, mostrándole la fecha, hora, tipo de cita, medio, profesional y centro de la misma. Asimismo podrá anular la que desee liberando asi el hueco ocupado y ayudando a no crear lista de espera."),
                            CreateTitleLabel("Anulación de citas"),
                            CreateBodyLabel("Para borrar una cita, utilice el icono con forma de papelera correspondiente con la que desee borrar."),
                            CreateTitleLabel("Modificación del teléfono de contacto para citas telefónicas"),
                            CreateBodyLabel("Para modificar el teléfono de contacto de una cita telefónica, utilice el icono con forma de teléfono correspondiente con la que desee borrar.")
                        }
                    }
                };
            }

            /// <summary>
            /// The style is bound as a dynamic resource, so a change to "TitleStyleCALLAREL" in the
            /// resource dictionaries is picked up at runtime. If no resource has that key, the
            /// label keeps its default style.
            /// </summary>
            private static Label CreateTitleLabel(string text)
            {
                var label = new Label { Text = text };
                label.SetDynamicResource(VisualElement.StyleProperty, "TitleStyleCALLAREL");
                // The 20-unit top margin sets each section apart from the body text above it.
                label.Margin = new Thickness(0.0, 20.0, 0.0, 0.0);
                return label;
            }

            /// <summary>
            /// Body labels get no margin, so each sits directly under its heading.
            /// </summary>
            private static Label CreateBodyLabel(string text)
            {
                var label = new Label { Text = text };
                label.SetDynamicResource(VisualElement.StyleProperty, "BodyStyleCALLAREL");
                return label;
            }
        }
    }
}
