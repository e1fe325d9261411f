// Stand-in for ZXing.Net.Mobile.Forms (no registry serves it): the camera view of the scan page. The console
// phone's `scan TEXT` is the camera reading a QR code that holds TEXT; ZXing.Result comes from ZXing.Net.
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        bool torch;

        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }
        public ZXing.Mobile.MobileBarcodeScanningOptions Options { get; set; }

        public void ToggleTorch() => torch = !torch;

        internal override string Shown() => $"(camera {(IsScanning ? "scanning" : "paused")}, torch {(torch ? "on" : "off")})";

        internal override bool Scan(string text)
        {
            if (IsScanning) OnScanResult?.Invoke(new Result(text, null, null, BarcodeFormat.QR_CODE));
            return IsScanning;
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }
}
