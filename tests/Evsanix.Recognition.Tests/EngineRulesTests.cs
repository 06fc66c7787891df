/*
 * Checks how scanner settings, the object tracker and transformations change what the engine
 * reports, using images drawn with the Codes helpers. Most tests set up settings, scan one or more
 * frames through Codes.Scan, and compare the codes that are newly recognized after each frame. The
 * index into that result picks the frame, so [0] is the first frame and [1] the second. A few
 * tests build the context, scanner and frame sequence by hand when they need the Barcode objects
 * or the tracker callbacks rather than only the decoded strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evsanix.Recognition;
using Evsanix.Recognition.Main;
using Evsanix.Recognition.Private;
using Xunit;
using ZXing;

namespace Evsanix.Tests
{
    public class EngineRulesTests
    {
        /// <summary>
        /// Short aliases for the 400 x 150 image that Codes.TwoCodes draws into, so the area
        /// fractions below can be traced to pixels.
        /// </summary>
        const int W = Codes.W, H = Codes.H;

        [Fact]
        public void SettingsFromJsonChooseWhatIsRecognized()
        {
            var code = Codes.Gray(BarcodeFormat.CODE_128, "FROM-JSON", 300, 120);
            // "qr" may be a bare true instead of an object, and entries under "properties" can be
            // read back through the settings indexer. The restricted 1d area is the band from y
            // 0.4 to 0.6: rows 48 to 72 of the 120-pixel image. The code fills the full height, so
            // it still crosses that band.
            using (var settings = BarcodeScannerSettings.FromJson(@"{ ""symbologies"": { ""code128"": { ""enabled"": true, ""checksums"": [""mod43""], ""activeSymbolCounts"": [9] }, ""qr"": true },
                ""maxNumberOfCodesPerFrame"": 2, ""codeDuplicateFilter"": 250, ""codeLocationArea1d"": { ""x"": 0, ""y"": 0.4, ""width"": 1, ""height"": 0.2 },
                ""codeLocationConstraint1d"": ""restrict"", ""focusMode"": ""manual"", ""properties"": { ""custom"": 7 } }")) {
                Assert.True(settings.Symbologies[BarcodeSymbology.Qr].Enabled);
                Assert.Equal(new ushort[] { 9 }, settings.Symbologies[BarcodeSymbology.Code128].ActiveSymbolCounts);
                Assert.Equal(Checksum.Mod43, settings.Symbologies[BarcodeSymbology.Code128].Checksums);
                Assert.Equal(2u, settings.MaxNumberOfCodesPerFrame);
                Assert.Equal(250, settings.CodeDuplicateFilter);
                Assert.Equal(0.2f, settings.CodeLocationArea1d.Size.Height);
                Assert.Equal(CodeLocationConstraint.Restrict, settings.CodeLocationConstraint1d);
                Assert.Equal(CameraFocusMode.Manual, settings.CameraFocusMode);
                Assert.Equal(7, settings["custom"]);
                // The restricted area and the checksum list still let this code through, so the
                // scan reads it on the first frame.
                Assert.Equal(new[] { "FROM-JSON" }, Codes.Scan(settings, 300, 120, code)[0]);
            }
            // The symbologies object lists only qr, so Code 128 stays disabled and the same image
            // gives no code.
            using (var settings = BarcodeScannerSettings.FromJson(@"{ ""symbologies"": { ""qr"": true } }")) {
                Assert.Empty(Codes.Scan(settings, 300, 120, code)[0]);
            }
            // Truncated JSON and an unknown symbology name both throw ArgumentException, and the
            // second message names the unknown key.
            Assert.Throws<ArgumentException>(() => BarcodeScannerSettings.FromJson("{ \"symbologies\": "));
            Assert.Contains("nosuchcode", Assert.Throws<ArgumentException>(() => BarcodeScannerSettings.FromJson(@"{ ""symbologies"": { ""nosuchcode"": true } }")).Message);
        }

        [Fact]
        public void AreasKeepOutCodesOutsideThem()
        {
            using (var settings = Codes.Settings(BarcodeSymbology.Code128)) {
                // Results are sorted first because the test does not fix the order in which the
                // two codes are reported.
                Assert.Equal(new[] { "LEFT", "RIGHT" }, Codes.Scan(settings, W, H, Codes.TwoCodes())[0].OrderBy(d => d));
                // The area covers x from 0.5 to 1, pixels 200 to 400. RIGHT is drawn at 210 to 400
                // and LEFT at 0 to 190, so only RIGHT lies inside. With Hint, both codes are still
                // returned.
                settings.CodeLocationArea1d = new RectangleF(0.5f, 0, 0.5f, 1);
                settings.CodeLocationConstraint1d = CodeLocationConstraint.Hint;
                Assert.Equal(2, Codes.Scan(settings, W, H, Codes.TwoCodes())[0].Length);
                // With Restrict, the same area drops LEFT.
                settings.CodeLocationConstraint1d = CodeLocationConstraint.Restrict;
                Assert.Equal(new[] { "RIGHT" }, Codes.Scan(settings, W, H, Codes.TwoCodes())[0]);
                // The left half, pixels 0 to 200, holds only LEFT.
                settings.SetRestrictedScanArea(new RectangleF(0, 0, 0.5f, 1), new PointF(0.25f, 0.5f), true);
                Assert.Equal(new[] { "LEFT" }, Codes.Scan(settings, W, H, Codes.TwoCodes())[0]);
            }
        }

        [Fact]
        public void TheHotSpotChoosesTheCodesKeptUnderTheLimitPerFrame()
        {
            using (var settings = Codes.Settings(BarcodeSymbology.Code128)) {
                // With one code allowed per frame and the area covering the whole image, the hot
                // spot decides which code is kept. At x 0.9 it sits at pixel 360, inside RIGHT; at
                // x 0.1 it sits at pixel 40, inside LEFT.
                settings.MaxNumberOfCodesPerFrame = 1;
                settings.SetRestrictedScanArea(new RectangleF(0, 0, 1, 1), new PointF(0.9f, 0.5f), true);
                Assert.Equal(new[] { "RIGHT" }, Codes.Scan(settings, W, H, Codes.TwoCodes())[0]);
                settings.SetRestrictedScanArea(new RectangleF(0, 0, 1, 1), new PointF(0.1f, 0.5f), true);
                Assert.Equal(new[] { "LEFT" }, Codes.Scan(settings, W, H, Codes.TwoCodes())[0]);
            }
        }

        [Fact]
        public void TheDuplicateFilterHoldsBackAnIdenticalCode()
        {
            var code = Codes.Gray(BarcodeFormat.CODE_128, "AGAIN", 300, 120);
            using (var settings = Codes.Settings(BarcodeSymbology.Code128)) {
                // Both frames carry the identical code. With the filter set, the second frame
                // reports nothing new, and with 0 it reports the code again.
                settings.CodeDuplicateFilter = 60000;
                var filtered = Codes.Scan(settings, 300, 120, code, code);
                Assert.Single(filtered[0]);
                Assert.Empty(filtered[1]);
                settings.CodeDuplicateFilter = 0;
                Assert.Single(Codes.Scan(settings, 300, 120, code, code)[1]);
            }
        }

        [Fact]
        public void ColorInvertedCodesNeedTheirSetting()
        {
            // Only the ColorInvertedEnabled flag of the QR symbology changes between the two
            // scans. The second scan is built by hand so that IsColorInverted can be read on the
            // Barcode itself.
            var inverted = Codes.Inverted(Codes.Gray(BarcodeFormat.QR_CODE, "dark side", 200, 200));
            using (var settings = Codes.Settings(BarcodeSymbology.Qr)) {
                Assert.Empty(Codes.Scan(settings, 200, 200, inverted)[0]);
                settings.Symbologies[BarcodeSymbology.Qr].ColorInvertedEnabled = true;
                using (var context = new RecognitionContext("", null))
                using (var scanner = new BarcodeScanner(context, settings))
                using (var sequence = context.StartFrameSequence())
                using (var format = Codes.GrayDescription(200, 200)) {
                    sequence.ProcessFrame(format, inverted);
                    var code = Assert.Single(scanner.Session.GetNewlyRecognizedCodes());
                    Assert.Equal("dark side", code.Data);
                    Assert.True(code.IsColorInverted);
                }
            }
        }

        [Fact]
        public void RemoveLeadingZeroShortensEan13()
        {
            // The same 13-digit EAN-13 image is read twice. With the "remove_leading_zero"
            // extension on, the leading 0 is dropped and 12 digits remain.
            var code = Codes.Gray(BarcodeFormat.EAN_13, "0036000291452", 300, 120);
            using (var settings = Codes.Settings(BarcodeSymbology.Ean13)) {
                Assert.Equal(new[] { "0036000291452" }, Codes.Scan(settings, 300, 120, code)[0]);
                settings.Symbologies[BarcodeSymbology.Ean13].SetExtensionEnabled("remove_leading_zero", true);
                Assert.Equal(new[] { "036000291452" }, Codes.Scan(settings, 300, 120, code)[0]);
            }
        }

        /// <summary>
        /// Records each tracker callback as text with the tracked Id and the user data object, so
        /// the whole sequence of events can be compared at once.
        /// </summary>
        class Observer : IObjectTrackerObserver
        {
            public readonly List<string> Events = new List<string>();
            public void OnAppeared(TrackedBarcode trackedObject, object data) { Events.Add("appeared " + trackedObject.Id + " " + trackedObject.Data + " " + data); }
            public void OnUpdated(TrackedBarcode trackedObject, object data) { Events.Add("updated " + trackedObject.Id + " " + trackedObject.Data + " " + data); }
            public void OnLost(TrackedBarcode trackedObject, object data) { Events.Add("lost " + trackedObject.Id + " " + data); }
            public void OnPredicted(TrackedBarcode trackedObject, object data) { Events.Add("predicted " + trackedObject.Id + " " + data); }
        }

        [Fact]
        public void TheTrackerFollowsACodeFromAppearedToLost()
        {
            var code = Codes.Gray(BarcodeFormat.QR_CODE, "tracked", 200, 200);
            var blank = Enumerable.Repeat((byte)255, 200 * 200).ToArray();
            var observer = new Observer();
            // This context gets the temp folder path, and the tracker gets "my data", which is
            // passed back to every callback.
            using (var context = new RecognitionContext("", System.IO.Path.GetTempPath()))
            using (var settings = Codes.Settings(BarcodeSymbology.Qr))
            using (var scanner = new BarcodeScanner(context, settings))
            using (var tracker = new ObjectTracker(context, observer, "my data"))
            using (var sequence = context.StartFrameSequence())
            using (var format = Codes.GrayDescription(200, 200)) {
                Assert.True(tracker.Enabled);
                // Two frames with the code give "appeared" and then "updated" for Id 1.
                sequence.ProcessFrame(format, code);
                sequence.ProcessFrame(format, code);
                Assert.Equal("tracked", tracker.TrackedBarcodes.Values.Single().Data);
                // A blank frame gives "predicted" and then "lost", and the tracked list is empty
                // afterwards.
                sequence.ProcessFrame(format, blank);
                Assert.Empty(tracker.TrackedBarcodes);
            }
            Assert.Equal(new[] { "appeared 1 tracked my data", "updated 1 tracked my data", "predicted 1 my data", "lost 1 my data" }, observer.Events);

            // This context has no folder path and no scanner. Here setting Enabled to true leaves
            // the tracker disabled.
            using (var context = new RecognitionContext("", null))
            using (var tracker = new ObjectTracker(context, observer)) {
                tracker.Enabled = true;
                Assert.False(tracker.Enabled);
            }
        }

        [Fact]
        public void ATransformationJoinsItsInputs()
        {
            // A "joined" transformation joins the inputs' Data with the separator, "ab" + "-" +
            // "cd". It also concatenates their RawData in order, giving 1, 2, 3.
            using (var transformation = Transformation.FromJson(@"{ ""type"": ""joined"", ""separator"": ""-"" }")) {
                var result = transformation.Transform(new List<TransformationData> {
                    new TransformationData("code128", "ab", new byte[] { 1, 2 }),
                    new TransformationData("qr", "cd", new byte[] { 3 }),
                });
                Assert.Equal("joined", result.Type);
                Assert.Equal("ab-cd", result.Data);
                Assert.Equal(new byte[] { 1, 2, 3 }, result.RawData);
                // An empty input list throws ArgumentException.
                Assert.Throws<ArgumentException>(() => transformation.Transform(new List<TransformationData>()));
            }
            // Unlike BarcodeScannerSettings.FromJson, malformed JSON here throws FormatException.
            Assert.Throws<System.FormatException>(() => Transformation.FromJson("[1, 2"));
        }
    }
}
