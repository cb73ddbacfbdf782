/*
 * Builds the page and, on iOS only, makes the scroll control span two grid rows whenever a child
 * element is added.
 */
using System;
using miCitaPrevia.Tools;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
    {
        public CitaNewAccView()
        {
            InitializeComponent();
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);

            if(Device.RuntimePlatform.Equals(Constants.IOS))
            {
                // This runs again for each added child, but repeating it leaves the span at two.
                Grid.SetRowSpan(scroll, 2);
            }
        }
    }
}
