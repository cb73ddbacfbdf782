using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.UserControls
{
    public partial class LoadingView : ContentView
    {
        #region Constructor
        public LoadingView()
        {
            InitializeComponent();
        }
        #endregion

        #region Propiedades

        //Texto del mensaje de la cargando en pantalla
        public string TitleText { get; set; }

        //Propiedad para poder establecer el texto del mensaje
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(
                nameof(TitleText),
                typeof(string),
                typeof(LoadingView),
                Resx.AppResources.loaddata,
                BindingMode.TwoWay,
                null,
                propertyChanged: TitleTextPropertyChanged);

        //Metodo que se llama cuando cambia el titulo
        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        //Los estados de visibilidad de la capa de carga
        public enum Status
        {
            Visible,
            NoVisible
        }

        //Propiedad para poder cambiar el estado visible o no
        public static readonly BindableProperty EstadoProperty =
            BindableProperty.Create(
                propertyName: nameof(Estado),
                typeof(Status),
                typeof(LoadingView),
                Status.NoVisible,
                BindingMode.TwoWay,
                propertyChanged: EstadoPropertyChanged);

        /// <summary>
        /// Bindings set the value through SetValue and skip the Estado setter, so this handler
        /// assigns Estado again to start the fade; equal old and new values return early.
        /// </summary>
        private static void EstadoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            //recogemos el bindable como instancia del control para que nos ofrezca metodos del mismo e informacion
            var uc = (LoadingView)bindable;

            //miramos si los valores son iguales
            if ((Status)newValue == (Status)oldValue)
                return;

            //comprobamos si el valor es visible
            if ((Status)newValue == Status.Visible)
                uc.Estado = Status.Visible;
            else
                uc.Estado = Status.NoVisible;
        }

        //Asigamos el valor
        public Status Estado
        {
            get { return (Status)GetValue(EstadoProperty); }
            // The fade starts before the value is stored, and the setter returns at the first
            // await, so the transition keeps running afterwards.
            set { AnimateEstado(value); SetValue(EstadoProperty, value); }
        }
        
        //Metodo que realiza la transicion
        private async void AnimateEstado(Status value)
        {
            //establecemos el estado visible u oculto
            if (value.Equals(Status.Visible))
            {
                // The layer starts hidden with opacity 0, so it is shown first and then faded to
                // 0.8 over 500 ms, leaving the page dimly visible behind it.
                this.IsVisible = true;
                await this.FadeTo(0.8, 500);
            }
            else if (value.Equals(Status.NoVisible))
            {
                // Hidden only once the fade has finished, so the fade-out stays on screen.
                await this.FadeTo(0.0, 500);
                this.IsVisible = false;
            }
        }

        #endregion

    }
}
