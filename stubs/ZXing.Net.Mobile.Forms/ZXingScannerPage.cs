// Stand-in for ZXing.Net.Mobile.Forms: the scanner page. The camera is a device: the platform stand-in hands the
// page the code that it "reads".
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
        }

        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public string DefaultOverlayBottomText { get; set; }
        public bool IsScanning { get; set; }
        public bool IsTorchOn { get; private set; }

        public void ToggleTorch() => IsTorchOn = !IsTorchOn;

        internal void Read(string text)
        {
            if (IsScanning)
                OnScanResult?.Invoke(new Result(text, null, null, BarcodeFormat.CODE_128));
        }
    }
}
