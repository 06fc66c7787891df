/*
 * Tests the picker's helpers: orientation mapping of the scan area and hot spot, the start and
 * stop states, the timer, the XAML type info, session rejection and the settings wrapper. Scan
 * tests run a recognizer on images drawn by Codes and check the decoded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evsanix.BarcodePicker;
using Evsanix.BarcodePicker.Utils;
using Evsanix.Recognition;
using Windows.Foundation;
using Xunit;
using ZXing;
using Point = Windows.Foundation.Point;

namespace Evsanix.Tests
{
    public class PickerTests
    {
        const int W = Codes.W, H = Codes.H;

        /// <summary>
        /// Only Code 128 is enabled; the landscape area is used at 0 and 180 degrees and the
        /// portrait area at 90 and 270.
        /// </summary>
        static ScanSettings Settings()
        {
            return new ScanSettings(Codes.Settings(BarcodeSymbology.Code128)) {
                ActiveScanningAreaLandscape = new Rect(0.1, 0.4, 0.5, 0.2),
                ActiveScanningAreaPortrait = new Rect(0.3, 0.1, 0.2, 0.6),
            };
        }

        /// <summary>
        /// Each expected rect is the matching area traced through toImage; at 90 the portrait
        /// corners (0.3, 0.1) and (0.5, 0.7) become (0.1, 0.7) and (0.7, 0.5), spanning x 0.1, y
        /// 0.5, width 0.6, height 0.2.
        /// </summary>
        public static IEnumerable<object[]> Rotations()
        {
            yield return new object[] { 0, new Rect(0.1, 0.4, 0.5, 0.2) };
            yield return new object[] { 90, new Rect(0.1, 0.5, 0.6, 0.2) };
            yield return new object[] { 180, new Rect(0.4, 0.4, 0.5, 0.2) };
            yield return new object[] { 270, new Rect(0.3, 0.3, 0.6, 0.2) };
        }

        [Theory]
        [MemberData(nameof(Rotations))]
        public void TheActiveAreaIsTurnedIntoTheCameraImage(int degrees, Rect expected)
        {
            using (var adjusted = CodeLocationAdjustment.AdjustToOrientation(Settings(), degrees, false)) {
                // The same area is expected for 1D and 2D code location, and 1D location is
                // restricted to it.
                foreach (var area in new[] { adjusted.CodeLocationArea1d, adjusted.CodeLocationArea2d }) {
                    Assert.Equal(expected.X, area.Position.X, 4);
                    Assert.Equal(expected.Y, area.Position.Y, 4);
                    Assert.Equal(expected.Width, area.Size.Width, 4);
                    Assert.Equal(expected.Height, area.Size.Height, 4);
                }
                Assert.Equal(CodeLocationConstraint.Restrict, adjusted.CodeLocationConstraint1d);
            }
        }

        [Fact]
        public void TheHotSpotIsTurnedIntoTheCameraImage()
        {
            var settings = new ScanSettings(Codes.Settings(BarcodeSymbology.Code128)) { MaxNumberOfCodesPerFrame = 1 };
            // On a portrait screen, the bottom of the screen is the right of the camera image.
            settings.ScanningHotSpot = new Point(0.5, 0.9);
            // At 90 degrees the hot spot (0.5, 0.9) maps to (0.9, 0.5), the image's right, and at
            // 270 to (0.1, 0.5), its left; with one code per frame the code on that side is the
            // one reported.
            Assert.Equal(new[] { "RIGHT" }, Codes.Scan(CodeLocationAdjustment.AdjustToOrientation(settings, 90, false), W, H, Codes.TwoCodes())[0]);
            Assert.Equal(new[] { "LEFT" }, Codes.Scan(CodeLocationAdjustment.AdjustToOrientation(settings, 270, false), W, H, Codes.TwoCodes())[0]);
        }

        [Fact]
        public async Task PickerStatesRunEachTransitionOnce()
        {
            int starts = 0, stops = 0;
            var failures = new List<Exception>();
            var states = new PickerStates(() => { starts++; return Task.CompletedTask; }, () => { stops++; return Task.CompletedTask; }, failures.Add);
            // A repeated startup or shutdown must not run its transition again, while a shutdown
            // lets a later startup run anew.
            await states.startupAsync();
            await states.startupAsync();
            Assert.Equal(1, starts);
            await states.shutdownAsync();
            await states.shutdownAsync();
            Assert.Equal(1, stops);
            await states.startupAsync();
            Assert.Equal(2, starts);
            Assert.Empty(failures);
        }

        [Fact]
        public async Task AFailingStartReachesItsAwaiterOrTheFailedCallback()
        {
            int starts = 0;
            var failures = new List<Exception>();
            PickerStates states = null;
            Task retry = null;
            // The Failed handler starts again, as an app's retry does; the third start succeeds.
            states = new PickerStates(() => ++starts < 3 ? throw new InvalidOperationException("no camera") : Task.CompletedTask,
                () => Task.CompletedTask, ex => { failures.Add(ex); retry = states.startupAsync(); });
            // The first start throws with starts at 1 and reaches its awaiter, not the Failed
            // handler.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => states.startupAsync());
            Assert.Equal("no camera", error.Message);
            Assert.Empty(failures);

            // The second start fails with starts at 2 and, not being awaited, reaches Failed,
            // whose retry starts a third time and succeeds.
            states.startup();
            Assert.Equal("no camera", Assert.Single(failures).Message);
            await retry.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(3, starts);

            // A failing stop reaches its awaiter, and a start asked for meanwhile still succeeds.
            Task restart = null;
            states = new PickerStates(() => { starts++; return Task.CompletedTask; },
                () => { restart = states.startupAsync(); throw new InvalidOperationException("stuck"); }, failures.Add);
            // Starts 4 here and 5 by the restart asked for inside the failing stop; failures keeps
            // only the earlier entry, so an awaited failing stop does not reach Failed.
            await states.startupAsync();
            Assert.Equal("stuck", (await Assert.ThrowsAsync<InvalidOperationException>(() => states.shutdownAsync())).Message);
            await restart.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(5, starts);
            Assert.Single(failures);
        }

        [Fact]
        public async Task AStoppedTimerEndsWhenItsCallbackObservesTheToken()
        {
            int calls = 0;
            AsyncTimer timer = null;
            // The callback stops the timer and then observes its token, which throws; the timer
            // must end without calling again.
            timer = new AsyncTimer(TimeSpan.FromMilliseconds(1), token => {
                calls++;
                timer.Stop();
                token.ThrowIfCancellationRequested();
                return Task.CompletedTask;
            });
            Assert.True(await Task.Run(timer.Start));
            Assert.True(SpinWait.SpinUntil(() => calls > 0, TimeSpan.FromSeconds(5)));
            // Long enough for many 1 ms ticks, so a single call shows the timer really ended.
            await Task.Delay(50);
            Assert.Equal(1, calls);
            Assert.False(timer.IsRunning);
        }

        [Fact]
        public void MarkupCanCreateAScanOverlay()
        {
            // Constructible means the type info set an Activator for the type, so markup can
            // create it.
            var type = new Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo.XamlMetaDataProvider().GetXamlType("Evsanix.BarcodePicker.ScanOverlay");
            Assert.True(type.IsConstructible);
        }

        [Fact]
        public void ScanSessionReturnsTheCodesThatWereNotRejected()
        {
            using (var settings = Codes.Settings(BarcodeSymbology.Code128))
            using (var recognizer = new Recognizer(new Codes.Client(), settings))
            using (var format = Codes.GrayDescription(W, H)) {
                recognizer.beginScanning();
                recognizer.processFrame(format, Codes.TwoCodes());
                var session = new ScanSession(recognizer.session, null);
                session.RememberRecognizedCodes();
                // LEFT is rejected; the first call returns only RIGHT and a second returns
                // nothing, while AllRecognizedCodes still holds both codes.
                session.RejectCode(session.NewlyRecognizedCodes.Single(c => c.Data == "LEFT"));
                Assert.Equal(new[] { "RIGHT" }, session.GetNonRejectedCodesAndClearRejectionStatus().Select(c => c.Data));
                Assert.Empty(session.GetNonRejectedCodesAndClearRejectionStatus());
                Assert.Equal(2, session.AllRecognizedCodes.Count());
            }
        }

        [Fact]
        public void ScanSettingsWrapEngineSettings()
        {
            var engine = Codes.Settings(BarcodeSymbology.Ean13);
            var settings = new ScanSettings(engine);
            Assert.True(settings.Symbologies[BarcodeSymbology.Ean13].Enabled);
            // Wrapped settings start with no duplicate filter, no restricted area and the full
            // frame as landscape area.
            Assert.Equal(0, settings.CodeDuplicateFilter);
            Assert.False(settings.RestrictedAreaScanningEnabled);
            Assert.Equal(new Rect(0, 0, 1, 1), settings.ActiveScanningAreaLandscape);

            // Setting the portrait area turns restricted scanning on and also changes the
            // landscape area; turning it off gives back full-frame areas.
            settings.ActiveScanningAreaPortrait = new Rect(0.1, 0.1, 0.8, 0.3);
            Assert.True(settings.RestrictedAreaScanningEnabled);
            Assert.Equal(new Rect(0, 0.375, 1, 0.25), settings.ActiveScanningAreaLandscape);
            settings.RestrictedAreaScanningEnabled = false;
            Assert.Equal(new Rect(0, 0, 1, 1), settings.ActiveScanningAreaPortrait);
        }
    }
}
