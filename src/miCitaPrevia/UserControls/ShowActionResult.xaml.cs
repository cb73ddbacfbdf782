/*
 * Shows a short-lived action-result message. MensajeText fills the Mensaje label. Setting Estado
 * to Visible makes the view visible, fades it in, holds it and fades it out. Binding changes to
 * Estado pass through its property-changed callback into the CLR setter, which starts the
 * animation, and Estado then returns to NoVisible.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.UserControls
{
    public partial class ShowActionResult : ContentView
    {

        /// <summary>
        /// Defaults to an empty string. MensajeTextPropertyChanged writes changes straight into the
        /// Mensaje label rather than through a binding.
        /// </summary>
        public static BindableProperty MensajeTextProperty = BindableProperty.Create(nameof(MensajeText), typeof(string), typeof(ShowActionResult), string.Empty, BindingMode.OneWay, null, MensajeTextPropertyChanged);
        public static readonly BindableProperty EstadoProperty = BindableProperty.Create(nameof(Estado), typeof(Status), typeof(ShowActionResult), Status.NoVisible, BindingMode.OneWay, null, EstadoPropertyChanged);
        public enum Status
        {
            Visible,
            NoVisible
        }

        public String MensajeText
        {
            get => (string)GetValue(MensajeTextProperty);
            set => SetValue(MensajeTextProperty, value);
        }

        private static void MensajeTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowActionResult showActionResult = (ShowActionResult)bindable;

            if (newValue == null)
                return;

            // A null value leaves the label unchanged. Only strings longer than one character are
            // shown, so "OK" is displayed while "" or "X" fall back to the default text.
            if (newValue.ToString().Length > 1)
                showActionResult.Mensaje.Text = newValue.ToString();
            else
                showActionResult.Mensaje.Text = "Acción realizada";
        }

        private static void EstadoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowActionResult showActionResult = (ShowActionResult)bindable;
            var newStatus = (Status)newValue;
            var oldStatus = (Status)oldValue;

            if (newStatus == oldStatus)
                return;

            if (newStatus == Status.Visible)
            {
                showActionResult.Estado = Status.Visible;
            }
            else
            {
                showActionResult.Estado = Status.NoVisible;
            }
        }

        public Status Estado
        {
            get => (Status)GetValue(EstadoProperty);
            set
            {
                // AnimateEstado runs synchronously only up to its first await, so the fade-in has
                // already started before SetValue stores the new value.
                AnimateEstado(value);
                SetValue(EstadoProperty, value);
            }
        }
        private async void AnimateEstado(Status value)
        {
            if (value.Equals(Status.Visible))
            {
                IsVisible = true;

                await ShowAnimation();

                // This reset happens after about 3 seconds (500 ms fade-in, 2000 ms pause, 500 ms
                // fade-out). A later change to Visible then passes the equality check in
                // EstadoPropertyChanged and animates again.
                Estado = Status.NoVisible;
            }
        }
        private async Task ShowAnimation()
        {
            await this.FadeTo(1, 500);
            await Task.Delay(2000);
            await this.FadeTo(0, 500);
        }

        public ShowActionResult()
        {
            InitializeComponent();
        }
    }
}
