// Stand-in for ZXing.Net.Mobile.Forms (ZXingScannerPage, MobileBarcodeScanningOptions): written
// from this app's callers (ViewModels/LoginViewModel.cs). BarcodeFormat and Result come from the
// served ZXing.Net package.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool? AutoRotate { get; set; }
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    /// <summary>
    /// A page showing the camera with the overlay texts. The camera is the phone's: when the page
    /// appears it asks ReadCode for the code read and raises OnScanResult with it.
    /// </summary>
    public class ZXingScannerPage : ContentPage
    {
        /// <summary>
        /// The phone's camera, set by the phone stand-in: given the scanner page (its Title and
        /// overlay texts say what to scan), it completes with the text of the code read, or null
        /// when nothing is read (the user then leaves through the page's toolbar).
        /// </summary>
        public static Func<ZXingScannerPage, Task<string>> ReadCode { get; set; }

        readonly Label topText = new Label();
        readonly Label bottomText = new Label();

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null)
        {
            Options = options ?? new MobileBarcodeScanningOptions();
            Content = new StackLayout { Children = { topText, bottomText } };
        }

        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get; }

        public bool IsScanning { get; set; }

        public string DefaultOverlayTopText
        {
            get => topText.Text;
            set => topText.Text = value;
        }

        public string DefaultOverlayBottomText
        {
            get => bottomText.Text;
            set => bottomText.Text = value;
        }

        public bool DefaultOverlayShowFlashButton { get; set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
            var readCode = ReadCode;
            if (readCode == null)
                return;

            string text = await readCode(this);
            if (text == null || !IsScanning)
                return;

            var formats = Options.PossibleFormats;
            var format = formats != null && formats.Count > 0 ? formats[0] : BarcodeFormat.QR_CODE;
            OnScanResult?.Invoke(new Result(text, null, null, format));
        }

        protected override void OnDisappearing()
        {
            IsScanning = false;
            base.OnDisappearing();
        }
    }
}
