/*
 * Checks the plugin's proxy types against the engine: settings built from JSON and changed through
 * setters, scan callbacks that run one after another, and a session proxy reading codes from a
 * recognizer run on a drawn image.
 */
using System.Linq;
using System.Threading.Tasks;
using BarcodeScannerPlugin;
using Evsanix.BarcodePicker;
using Evsanix.Recognition;
using Windows.Foundation;
using Xunit;
using ZXing;
using Point = Windows.Foundation.Point;

namespace Evsanix.Tests
{
    public class PluginTests
    {
        [Fact]
        public void SettingsProxyIsBuiltFromJson()
        {
            // Only ean13 and qr are named, so code39 stays disabled; no facing is given, so it is
            // Back.
            var proxy = new ScanSettingsProxyImpl(@"{ ""symbologies"": { ""ean13"": true, ""qr"": true }, ""codeDuplicateFilter"": 1000 }");
            Assert.True(proxy.Settings.Symbologies[BarcodeSymbology.Qr].Enabled);
            Assert.False(proxy.Settings.Symbologies[BarcodeSymbology.Code39].Enabled);
            Assert.Equal(1000, proxy.Settings.CodeDuplicateFilter);
            Assert.Equal(CameraFacingPreference.Back, proxy.GetCameraFacingPreference());

            proxy.SetScanningHotSpot(0.25f, 0.75f);
            // The four arguments are x, y, width and height, as the expected Rect shows.
            proxy.SetActiveScanningAreaPortrait(0.1f, 0.2f, 0.5f, 0.25f);
            Assert.Equal(new Point(0.25, 0.75), proxy.Settings.ScanningHotSpot);
            Assert.Equal(new Rect(0.1, 0.2, 0.5, 0.25), proxy.Settings.ActiveScanningAreaPortrait);
            proxy.SetActiveScanningAreaLandscape(0.5f, 0.5f, 0.5f, 0.5f);
            Assert.Equal(new Rect(0.5, 0.5, 0.5, 0.5), proxy.Settings.ActiveScanningAreaLandscape);

            proxy.SetCameraFacing("FrOnT");
            Assert.Equal(CameraFacingPreference.Front, proxy.GetCameraFacingPreference());
            // Matching ignores case, and an unknown name gives Back instead of keeping Front.
            proxy.SetCameraFacing("side");
            Assert.Equal(CameraFacingPreference.Back, proxy.GetCameraFacingPreference());

            Assert.Throws<System.ArgumentException>(() => new ScanSettingsProxyImpl("not json"));
        }

        [Fact]
        public async Task EachScanCallbackWaitsForTheOneBefore()
        {
            // A callback with no predecessor has nothing to wait for; the second waits until the
            // first calls Done, and a second Done throws.
            var first = new DidScanCallbackImpl(null, null);
            var second = new DidScanCallbackImpl(null, first);
            Assert.True(first.PreviousTask().IsCompleted);
            var waiting = second.PreviousTask();
            Assert.False(waiting.IsCompleted);
            first.Done();
            await waiting;
            Assert.Throws<System.InvalidOperationException>(() => first.Done());
        }

        [Fact]
        public void SessionProxyCopiesTheSessionsCodes()
        {
            const int w = 400, h = 200;
            var image = Enumerable.Repeat((byte)255, w * h).ToArray();
            // A QR code fills the left square and a Code 128 the right part; only QR is enabled,
            // so the Code 128 is expected only among the localized codes, unrecognized.
            Codes.Draw(image, w, BarcodeFormat.QR_CODE, "proxied", 0, 0, 200, 200);
            Codes.Draw(image, w, BarcodeFormat.CODE_128, "NOT-ON", 210, 40, 190, 120);
            using (var settings = Codes.Settings(BarcodeSymbology.Qr))
            using (var recognizer = new Recognizer(new Codes.Client(), settings))
            using (var format = Codes.GrayDescription(w, h)) {
                recognizer.beginScanning();
                recognizer.processFrame(format, image);
                var proxy = new ScanSessionProxyImpl(new ScanSession(recognizer.session, null));
                proxy.Update();

                var code = Assert.Single(proxy.NewlyRecognizedCodes);
                Assert.Equal("qr", code.Symbology);
                Assert.Equal("proxied", code.Data);
                // RawData holds each character's code, so 'p' gives 112.
                Assert.Equal("proxied".Select(c => (int)c), code.RawData);
                Assert.True(code.IsRecognized);
                // The same code keeps one UniqueId across the newly recognized and all recognized
                // lists.
                Assert.Equal(code.UniqueId, Assert.Single(proxy.AllRecognizedCodes).UniqueId);
                Assert.False(Assert.Single(proxy.NewlyLocalizedCodes).IsRecognized);
            }
        }
    }
}
