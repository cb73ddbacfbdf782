/*
 * Starts a Prism application on the Unity container and sets up its pages, theme and first screen.
 * Prism calls RegisterTypes first, which maps each page to a navigation key. OnInitialized then
 * gets the event tracker, loads the XAML and applies a theme that matches the system appearance.
 * It re-applies the theme whenever that appearance changes, sets the app properties and registers
 * the component license. Last, it navigates to the favorites page inside the custom navigation
 * page. The only shared theme state is the application's merged resource dictionaries, which
 * setActiveTheme rebuilds on each call.
 */
using System;
using miCitaPrevia.Events;
using Prism;
using Prism.Ioc;
using miCitaPrevia.ViewModels;
using miCitaPrevia.Views;
using miCitaPrevia.Views.Soporte;
using Prism.Unity;
using Xamarin.Forms;
using miCitaPrevia.Helpers;
using Syncfusion.Licensing;
using Prism.Navigation;
using Prism.Plugin.Popups;
using static Xamarin.Forms.Device;

namespace miCitaPrevia
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Static so code without a container reference can report events; it stays unset until
        /// OnInitialized assigns it from DependencyService rather than from the Prism container.
        /// </summary>
        public static IEventTracker eventTracker { get; set; }

        /// <summary>
        /// Passes a null platform initializer, so no platform-specific types are registered through
        /// it.
        /// </summary>
        public App() : this(null) { }
        public App(IPlatformInitializer initializer) : base(initializer) { }


        /// <summary>
        /// This is async void because it overrides a void method, so no caller observes an
        /// exception from the awaited navigation.
        /// </summary>
        protected override async void OnInitialized()
        {
            eventTracker = Xamarin.Forms.DependencyService.Get<IEventTracker>();
            // The theme is applied after this call so the theme dictionaries are added to the
            // resources the XAML has just set up.
            InitializeComponent();

            // Cargar el style por defecto
            setActiveTheme("");

            // The handler passes the new theme's name. For example, Dark becomes "Dark", which
            // setActiveTheme lowercases to "dark", while Unspecified falls through to the light
            // theme.
            Xamarin.Forms.Application.Current.RequestedThemeChanged += (s, a) =>
            {
                setActiveTheme(a.RequestedTheme.ToString());
            };


            AppProperties.SetAppProperties();

            // Establecemos la licencia para syncfusion.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            // The route is a path: CustomNavPage becomes the root and FavoritesView is pushed
            // inside it, so both keys must be registered in RegisterTypes.
            await NavigationService.NavigateAsync("CustomNavPage/FavoritesView");
        }

        protected override void OnStart()
        {
        }

        /// <summary>
        /// Each RegisterForNavigation maps a view's class name to a navigation key, and Prism pairs
        /// the view with a view model by naming convention unless one is given.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Se necesita una página de navegación (la principal) que aloje todas las demás subpáginas.
            containerRegistry.RegisterForNavigation<CustomNavPage>();
            containerRegistry.RegisterForNavigation<LoginView>();
            containerRegistry.RegisterForNavigation<FavoritesView>();
            containerRegistry.RegisterForNavigation<AppMenuView>();
            containerRegistry.RegisterForNavigation<HelpCipView>();
            containerRegistry.RegisterForNavigation<SetPasswordView>();
            containerRegistry.RegisterForNavigation<ServicesView>();
            containerRegistry.RegisterForNavigation<ServOptionsView>();
            containerRegistry.RegisterForNavigation<DataAdvoView>();
            containerRegistry.RegisterForNavigation<CitasFutView>();
            containerRegistry.RegisterForNavigation<InfoTelView>();
            containerRegistry.RegisterForNavigation<SetPhoneView>();
            containerRegistry.RegisterForNavigation<NewsView>();
            containerRegistry.RegisterForNavigation<AvisoLegalView>();
            containerRegistry.RegisterForNavigation<OpenPushView>();
            containerRegistry.RegisterForNavigation<PrivacyView>();
            containerRegistry.RegisterForNavigation<AboutView>();
            containerRegistry.RegisterForNavigation<HelpView>();
            containerRegistry.RegisterForNavigation<IntroView>();
            containerRegistry.RegisterForNavigation<ReqPasswordView>();

            // Soporte
            containerRegistry.RegisterForNavigation<SoporteView1>();
            containerRegistry.RegisterForNavigation<SoporteView2>();
            containerRegistry.RegisterForNavigation<SoporteView22>();
            containerRegistry.RegisterForNavigation<SoporteView23>();
            containerRegistry.RegisterForNavigation<SoporteView24>();
            containerRegistry.RegisterForNavigation<SoporteView3>();
            containerRegistry.RegisterForNavigation<SoporteView32>();
            containerRegistry.RegisterForNavigation<SoporteView33>();
            containerRegistry.RegisterForNavigation<SoporteView34>();
            containerRegistry.RegisterForNavigation<SoporteView4>();
            containerRegistry.RegisterForNavigation<SoporteView5>();
            // This page is the only one that names its view model explicitly instead of using the
            // convention.
            containerRegistry.RegisterForNavigation<SoporteViewSelectPatient, SoporteViewSelectPatientViewModel>();
            containerRegistry.RegisterForNavigation<GetVersionBDView>();
            containerRegistry.RegisterForNavigation<CitaNewAccView>();

            // Register the popup nav
            containerRegistry.RegisterPopupNavigationService();
        }

        /// <summary>
        /// Método encargado de establecer el tema activo
        /// </summary>
        /// <param name="tema"></param>
        private void setActiveTheme(string tema)
        {
            try
            {
                // An empty argument means the theme the platform currently requests, which is what
                // happens at startup.
                if (tema == "")
                {
                    tema = Xamarin.Forms.Application.Current.RequestedTheme.ToString();
                }
                var resources = Xamarin.Forms.Application.Current.Resources.MergedDictionaries;

                if (resources != null)
                {
                    // Clearing first keeps exactly one default and one theme dictionary merged,
                    // instead of stacking another pair on every appearance change.
                    resources.Clear();
                }
                // The shared styles sit one merge down, where the Resources indexer also looks; merged
                // only through a theme they would be two down, where it does not.
                resources.Add(new Styles.DefaultTheme());
                // "light" and "dark" pick their own themes, and any other name, such as
                // "unspecified", gets the light theme.
                switch (tema.ToLower())
                {
                    case "light":
                        resources.Add(new Styles.LightTheme());
                        break;
                    case "dark":
                        resources.Add(new Styles.DarkTheme());
                        break;

                    default:
                        resources.Add(new Styles.LightTheme());
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, so the app keeps whatever dictionaries
                // were added before the failure.
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
