/*
 * Exercises the frame-feeding front ends: Recognizer, which raises onNewlyRecognized while
 * processFrame runs, and Scanner, which takes raw pointers with a stride and reports results
 * through events. A frame sequence on a RecognitionContext is also used directly, with the session
 * lists read after each frame. The tests also cover Media Foundation subtypes and how
 * ImageDescription sizes their buffers. They check non-ASCII QR data and a settings check box.
 * They cover the errors raised for frames sent too early, frames that do not match their
 * description, and unsupported subtypes. Frames are grayscale images drawn by Codes, copied into
 * other layouts where a test needs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Evsanix.Recognition;
using Evsanix.Recognition.MediaFoundation;
using Evsanix.Recognition.Settings;
using Xunit;
using ZXing;

namespace Evsanix.Tests
{
    public class RecognitionTests
    {
        [Fact]
        public void RecognizerRaisesEventsForTheCodesOfAFrame()
        {
            // The encoder leaves a white border around the QR modules, so the corner checks use
            // loose pixel ranges instead of exact values.
            var image = Codes.Gray(BarcodeFormat.QR_CODE, "hello recognizer", 240, 240);
            using (var settings = Codes.Settings(BarcodeSymbology.Qr))
            using (var recognizer = new Recognizer(new Codes.Client(), settings))
            using (var format = Codes.GrayDescription(240, 240)) {
                var recognized = new List<Barcode>();
                // The list is filled inside the handler. The asserts after processFrame rely on
                // the event having been raised before processFrame returned.
                recognizer.onNewlyRecognized += (sender, codes) => recognized.AddRange(codes);
                recognizer.beginScanning();
                recognizer.processFrame(format, image);

                var code = Assert.Single(recognized);
                Assert.Equal(BarcodeSymbology.Qr, code.Symbology);
                Assert.Equal("hello recognizer", code.Data);
                Assert.Equal("qr", code.SymbologyString);
                Assert.InRange(code.Location.TopLeft.X, 1, 60);
                Assert.InRange(code.Location.BottomRight.X, 180, 239);
                Assert.Single(recognizer.session.GetAllRecognizedCodes());
            }
        }

        [Fact]
        public async Task ScannerReadsAFrameWithAPaddedStride()
        {
            // Each 300-byte row is stored at a multiple of 320, leaving 20 padding bytes per row.
            // For example, row 2 starts at byte 640, not 600.
            const int width = 300, height = 120, stride = 320;
            var tight = Codes.Gray(BarcodeFormat.CODE_128, "PADDED-42", width, height);
            var padded = new byte[stride * height];
            for (int y = 0; y < height; y++)
                Array.Copy(tight, y * width, padded, y * stride, width);

            var scanner = new Scanner(new Codes.Client(), stride, Codes.GrayDescription(width, height), Codes.Settings(BarcodeSymbology.Code128));
            // A frame that endScanning drops before its recognition starts leaves the scanner ready.
            var blank = GCHandle.Alloc(new byte[stride * height], GCHandleType.Pinned);
            scanner.beginScanning();
            scanner.haveFrame(blank.AddrOfPinnedObject(), stride);
            scanner.endScanning();
            // Polls isReadyForSample for up to ten seconds. After the dropped blank frame, the
            // scanner must accept new samples before the real frame is sent.
            Assert.True(SpinWait.SpinUntil(scanner.isReadyForSample, TimeSpan.FromSeconds(10)));
            blank.Free();
            var done = new TaskCompletionSource<Barcode[]>();
            // TrySetResult and TrySetException ignore any callback after the first, so a later
            // event cannot throw inside the scanner.
            scanner.onNewlyRecognized += (sender, codes) => done.TrySetResult(codes);
            scanner.onFail += message => done.TrySetException(new Exception(message));
            scanner.beginScanning();
            var handle = GCHandle.Alloc(padded, GCHandleType.Pinned);
            try {
                scanner.haveFrame(handle.AddrOfPinnedObject(), stride);
                await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
            } finally {
                scanner.endScanning();
                handle.Free();
                scanner.Dispose();
            }
            Assert.Equal("PADDED-42", Assert.Single(await done.Task).Data);
        }

        [Fact]
        public void SessionListsFollowTheFramesOfASequence()
        {
            var ean = Codes.Gray(BarcodeFormat.EAN_13, "4006381333931", 300, 150);
            using (var context = new RecognitionContext("", null))
            using (var settings = Codes.Settings(BarcodeSymbology.Ean13))
            using (var scanner = new BarcodeScanner(context, settings))
            using (var format = Codes.GrayDescription(300, 150)) {
                Assert.True(scanner.IsSetupComplete);
                Assert.False(string.IsNullOrEmpty(RecognitionContext.Version));
                using (var sequence = context.StartFrameSequence()) {
                    // ProcessFrame returns a frame number, and the next frame gets the next
                    // number.
                    uint first = sequence.ProcessFrame(format, ean);
                    Assert.Equal("4006381333931", Assert.Single(scanner.Session.GetNewlyRecognizedCodes()).Data);
                    // A code recognized in this frame is not also listed as newly localized.
                    Assert.Empty(scanner.Session.GetNewlyLocalizedCodes());

                    uint second = sequence.ProcessFrame(format, Enumerable.Repeat((byte)255, 300 * 150).ToArray());
                    Assert.Equal(first + 1, second);
                    // The "newly" lists cover only the last frame. The all-recognized list keeps
                    // codes across frames until Clear empties it.
                    Assert.Empty(scanner.Session.GetNewlyRecognizedCodes());
                    Assert.Single(scanner.Session.GetAllRecognizedCodes());

                    scanner.Session.Clear();
                    Assert.Empty(scanner.Session.GetAllRecognizedCodes());
                }
            }
        }

        /// <summary>
        /// Each name must be a public static field of MFMediaType, because the theory looks the
        /// Guid up by reflection.
        /// </summary>
        public static IEnumerable<object[]> Subtypes()
        {
            yield return new object[] { "RGB24" };
            yield return new object[] { "YUY2" };
            yield return new object[] { "NV12" };
            yield return new object[] { "I420" };
        }

        [Theory]
        [MemberData(nameof(Subtypes))]
        public void FramesOfEachMediaFoundationSubtypeAreRead(string name)
        {
            const int w = 240, h = 240;
            var gray = Codes.Gray(BarcodeFormat.QR_CODE, "subtype " + name, w, h);
            // A name with no such field makes GetValue fail here.
            var subtype = (Guid)typeof(MFMediaType).GetField(name).GetValue(null);
            Assert.Equal(name, MFMediaType.resolveName(subtype));
            using (var format = new ImageDescription(subtype, w, h)) {
                // NV12 keeps a full-size luma plane plus one interleaved chroma plane at half that
                // size: 240 * 240 * 3 / 2 = 86400 bytes.
                if (subtype == MFMediaType.NV12) Assert.Equal((uint)(w * h * 3 / 2), format.MemorySize);
                var frame = new byte[format.MemorySize];
                for (int i = 0; i < w * h; i++) {
                    // RGB24 gets the gray value in all three bytes. YUY2 gets it in the even
                    // bytes, with the odd chroma bytes set to 128. For NV12 and I420 only the
                    // leading luma plane is written, and the chroma bytes stay at zero.
                    if (subtype == MFMediaType.RGB24) { frame[3 * i] = frame[3 * i + 1] = frame[3 * i + 2] = gray[i]; }
                    else if (subtype == MFMediaType.YUY2) { frame[2 * i] = gray[i]; frame[2 * i + 1] = 128; }
                    else { frame[i] = gray[i]; }
                }
                using (var settings = Codes.Settings(BarcodeSymbology.Qr))
                using (var recognizer = new Recognizer(new Codes.Client(), settings)) {
                    Barcode[] found = null;
                    recognizer.onNewlyRecognized += (sender, codes) => found = codes;
                    recognizer.beginScanning();
                    recognizer.processFrame(format, frame);
                    Assert.Equal("subtype " + name, Assert.Single(found).Data);
                }
            }
        }

        [Fact]
        public void QrDataKeepsNonAsciiText()
        {
            // Codes draws with the UTF-8 character set hint, so the recognizer is expected to
            // report one data encoding, "utf-8".
            const string text = "Grüße, Zürich — 東京";
            using (var settings = Codes.Settings(BarcodeSymbology.Qr))
            using (var recognizer = new Recognizer(new Codes.Client(), settings))
            using (var format = Codes.GrayDescription(300, 300)) {
                Barcode[] found = null;
                recognizer.onNewlyRecognized += (sender, codes) => found = codes;
                recognizer.beginScanning();
                recognizer.processFrame(format, Codes.Gray(BarcodeFormat.QR_CODE, text, 300, 300));
                var code = Assert.Single(found);
                Assert.Equal(text, code.Data);
                Assert.Equal("utf-8", Assert.Single(code.DataEncoding).Encoding);
            }
        }

        [Fact]
        public void SampleContextIsCreated()
        {
            // Passes as long as Test1 returns without throwing.
            Recognition.Tests.Test1();
        }

        [Fact]
        public void DecoderOptionCheckTogglesItsSymbology()
        {
            using (var settings = new BarcodeScannerSettings()) {
                // Constructing the option with true leaves Code 39 disabled, as the next assert
                // shows. Setting the value to false and then to true is what enables it.
                var option = new DecoderOptionCheck(new ScannerSettings.SymbolInfo(settings, BarcodeSymbology.Code39), "Code 39", true);
                Assert.False(settings.Symbologies[BarcodeSymbology.Code39].Enabled);
                option.value = false;
                option.value = true;
                Assert.True(settings.Symbologies[BarcodeSymbology.Code39].Enabled);
                option.value = false;
                Assert.False(settings.Symbologies[BarcodeSymbology.Code39].Enabled);
            }
        }

        [Fact]
        public void AFrameBeforeBeginScanningIsRefused()
        {
            // A Recognizer built with null settings throws a plain Exception for a frame sent
            // before beginScanning.
            using (var recognizer = new Recognizer(new Codes.Client(), null))
            using (var format = Codes.GrayDescription(10, 10)) {
                Assert.Throws<Exception>(() => recognizer.processFrame(format, new byte[100]));
            }
            using (var context = new RecognitionContext("", null))
            using (var format = Codes.GrayDescription(10, 10)) {
                // The sequence is disposed by hand rather than in a using block, so ProcessFrame
                // can be called after disposal.
                var sequence = context.StartFrameSequence();
                sequence.Dispose();
                var error = Assert.Throws<Exception>(() => sequence.ProcessFrame(format, new byte[100]));
                Assert.StartsWith("Error 3:", error.Message);
            }
        }

        [Fact]
        public void AnInconsistentFrameIsRefused()
        {
            using (var context = new RecognitionContext("", null))
            using (var sequence = context.StartFrameSequence())
            using (var format = Codes.GrayDescription(100, 100)) {
                // The memory size is one row short, 9900 bytes instead of 10000 for 100 x 100. The
                // size is then restored, so that only the Unknown layout triggers the second
                // error.
                format.MemorySize = 100 * 99;
                Assert.StartsWith("Error 5:", Assert.Throws<Exception>(() => sequence.ProcessFrame(format, new byte[100 * 100])).Message);
                format.MemorySize = 100 * 100;
                format.Layout = ImageLayout.Unknown;
                Assert.StartsWith("Error 4:", Assert.Throws<Exception>(() => sequence.ProcessFrame(format, new byte[100 * 100])).Message);
            }
        }

        [Fact]
        public void AnUnsupportedSubtypeIsRefused()
        {
            // The same Guid is rejected as a subtype, is named by its string form, and makes the
            // constructor throw ArgumentException.
            var mjpg = new Guid(0x47504A4D, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
            Assert.False(ImageDescription.isMfSubtypeSupported(mjpg));
            Assert.Equal(mjpg.ToString(), MFMediaType.resolveName(mjpg));
            Assert.Throws<ArgumentException>(() => new ImageDescription(mjpg, 640, 480));
        }

        [Fact]
        public void ACodeOfADisabledSymbologyIsOnlyLocalized()
        {
            using (var context = new RecognitionContext("", null))
            using (var settings = Codes.Settings(BarcodeSymbology.Qr))
            using (var scanner = new BarcodeScanner(context, settings))
            using (var sequence = context.StartFrameSequence())
            using (var format = Codes.GrayDescription(300, 150)) {
                // Only QR is enabled, so the Code 128 image is found as a code but not decoded. It
                // is returned as a located, unrecognized code with empty RawData.
                sequence.ProcessFrame(format, Codes.Gray(BarcodeFormat.CODE_128, "NOT ENABLED", 300, 150));
                Assert.Empty(scanner.Session.GetNewlyRecognizedCodes());
                var located = Assert.Single(scanner.Session.GetNewlyLocalizedCodes());
                Assert.False(located.IsRecognized);
                Assert.Empty(located.RawData);
            }
        }
    }
}
