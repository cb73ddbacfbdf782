/*
 * Builds, in code, the "Options" section of the help page as a scrollable column of Spanish
 * labels: a section title, then "Security" and "Notifications" headings, each followed by body
 * text. Headings use the TitleStyleSCS resource and body paragraphs use BodyStyleSCS. The
 * biometrics paragraph is chosen per platform, so iOS users read about TouchID/FaceID and Android
 * users read about the fingerprint reader. LoadDataTemplate creates a new view tree on each call,
 * so no controls are shared between uses.
 */
namespace miCitaPrevia.Views
{
    public partial class HelpView : global::Xamarin.Forms.ContentPage
    {
        
        private sealed partial class OptionsHelpTemplate {
            internal object LoadDataTemplate()
            {
                // The ScrollView wraps the whole column so that long paragraphs stay reachable on
                // small screens.
                var scrollView = new global::Xamarin.Forms.ScrollView();
                // Thickness takes left, top, right and bottom, so this is 10 on three sides and 40
                // at the bottom, which leaves room below the last paragraph.
                var content = new global::Xamarin.Forms.StackLayout { Margin = new global::Xamarin.Forms.Thickness(10.0, 10.0, 10.0, 40.0) };

                // The 20-unit top margin, repeated on every heading, separates each heading from
                // the text above it.
                var optionsTitle = new global::Xamarin.Forms.Label { Text = "Opciones", Margin = new global::Xamarin.Forms.Thickness(0.0, 20.0, 0.0, 0.0) };
                // SetDynamicResource looks the style up by key and applies it again if that
                // resource changes later, unlike assigning a Style object once.
                optionsTitle.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "TitleStyleSCS");
                content.Children.Add(optionsTitle);

                var securityTitle = new global::Xamarin.Forms.Label { Text = "Seguridad", Margin = new global::Xamarin.Forms.Thickness(0.0, 20.0, 0.0, 0.0) };
                securityTitle.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "TitleStyleSCS");
                content.Children.Add(securityTitle);

                // Holds one alternative view per platform name, and only the entry for the running
                // platform is shown.
                var biometrics = new global::Xamarin.Forms.OnPlatform<global::Xamarin.Forms.View>();

                var iosLabel = new global::Xamarin.Forms.Label { Text = "Si su dispositivo cuenta con la tecnología TouchID o FaceID y está debidamente configurada, podrá activar su uso desde la pantalla de configuración" };
                iosLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "BodyStyleSCS");
                var iosStack = new global::Xamarin.Forms.StackLayout();
                iosStack.Children.Add(iosLabel);
                biometrics.Platforms.Add(new global::Xamarin.Forms.On
                {
                    // The entry is picked by matching this name against the runtime platform
                    // string "iOS".
                    Platform = new System.Collections.Generic.List<string>(1) { "iOS" },
                    Value = iosStack
                });

                var androidLabel = new global::Xamarin.Forms.Label { Text = "Si su dispositivo cuenta con la tecnología de huella dactilar y está debidamente configurada, podrá activar su uso desde la pantalla de configuración" };
                androidLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "BodyStyleSCS");
                var androidStack = new global::Xamarin.Forms.StackLayout();
                androidStack.Children.Add(androidLabel);
                biometrics.Platforms.Add(new global::Xamarin.Forms.On
                {
                    Platform = new System.Collections.Generic.List<string>(1) { "Android" },
                    Value = androidStack
                });

                // OnPlatform converts implicitly to the View registered for the current platform,
                // so only one of the two stacks is added.
                content.Children.Add(biometrics);

                var passwordLabel = new global::Xamarin.Forms.Label { Text = "Asignar contraseña. Puede asignar una contraseña para el acceso a la aplicación" };
                passwordLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "BodyStyleSCS");
                content.Children.Add(passwordLabel);

                var privacyLabel = new global::Xamarin.Forms.Label { Text = "También se encuentra en este apartado información relativa a la Política de Privacidad, ayuda, soporte, etc." };
                privacyLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "BodyStyleSCS");
                content.Children.Add(privacyLabel);

                var notificationsTitle = new global::Xamarin.Forms.Label { Text = "Notificaciones", Margin = new global::Xamarin.Forms.Thickness(0.0, 20.0, 0.0, 0.0) };
                notificationsTitle.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "TitleStyleSCS");
                content.Children.Add(notificationsTitle);

                var notificationsLabel = new global::Xamarin.Forms.Label { Text = "Puede activar o desactivar notificaciones desde esta opción. Tener en cuenta que las notificaciones también pueden ser desactivadas desde las opciones correspondientes de su sistema operativo" };
                notificationsLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "BodyStyleSCS");
                content.Children.Add(notificationsLabel);

                // The filled column becomes the scroll view's only child, and the scroll view is
                // the root returned to the caller.
                scrollView.Content = content;
                return scrollView;
            }
        }
    }
}
