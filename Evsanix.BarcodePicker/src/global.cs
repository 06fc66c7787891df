/*
 * Gathers helpers that move work onto the UI thread of the app's main view, plus small conversions
 * for display orientation and task handling. Each UI-thread helper reads the main view's
 * dispatcher. It then either runs the callback inline, when the caller already has thread access,
 * or queues it at normal priority. The helpers differ in whether the caller can wait, and whether
 * that wait ends when the work is queued, when it starts or when it finishes.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Graphics.Display;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.UI.Core;
using Windows.UI.Xaml.Media;

namespace Evsanix.BarcodePicker {
    static class @global {
        public static readonly bool isRunningOnWindowsPhone = new EasClientDeviceInformation().OperatingSystem == "WindowsPhone";

        public static bool isOnGuiThread() {
            return CoreApplication.MainView.CoreWindow.Dispatcher.HasThreadAccess;
        }

        // do not wait
        public static async void startOnGuiThread(DispatchedHandler agileCallback) {
            var dispatcher = CoreApplication.MainView.CoreWindow.Dispatcher;
            if (dispatcher.HasThreadAccess) {
                agileCallback();
            } else {
                await dispatcher.RunAsync(CoreDispatcherPriority.Normal, agileCallback);
            }
        }

        public static async void delay(DispatchedHandler agileCallback) {
            // Always queues, even on the UI thread, so the callback runs after the current
            // dispatcher work rather than inline.
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, agileCallback);
        }

        // Run it, then wait for it to enter the GUI thread
        public static async Task runOnGuiThread(DispatchedHandler agileCallback) {
            var dispatcher = CoreApplication.MainView.CoreWindow.Dispatcher;
            if (dispatcher.HasThreadAccess) {
                agileCallback();
            } else {
                await dispatcher.RunAsync(CoreDispatcherPriority.Normal, agileCallback);
            }
        }

        // Wait for it to enter the GUI thread, then run it
        public static Task runOnGuiThread(Func<Task> fn) {
            var dispatcher = CoreApplication.MainView.CoreWindow.Dispatcher;
            if (dispatcher.HasThreadAccess) {
                return fn();
            }
            var tcs = new TaskCompletionSource<bool>();
            // RunAsync finishes when the async lambda reaches its first await, so the completion
            // source is what makes the returned task end only after fn's task ends, carrying its
            // exception.
            dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () => {
                try {
                    await fn();
                    tcs.SetResult(true);
                } catch (Exception ex) {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }

        // Wait for it to enter the GUI thread, then return the result
        public static Task<T> runOnGuiThread<T>(Func<T> produce) {
            var tcs = new TaskCompletionSource<T>();
            // On the UI thread produce runs inline, and the returned task is already complete when
            // it is handed back.
            startOnGuiThread(() => {
                try {
                    tcs.SetResult(produce());
                } catch (Exception ex) {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }

        public static Windows.Foundation.IAsyncAction completedAction() {
            return Task.FromResult(true).AsAsyncAction();
        }

        public static int toDegrees(this DisplayOrientations orientation) {
            switch (orientation) {
                // None is treated as landscape and gives 0, while a value that combines several
                // orientation flags reaches the default and throws.
                case DisplayOrientations.None:
                case DisplayOrientations.Landscape:
                    return 0;
                case DisplayOrientations.LandscapeFlipped:
                    return 180;
                case DisplayOrientations.Portrait:
                    return 90;
                case DisplayOrientations.PortraitFlipped:
                    return 270;
                default:
                    throw new ArgumentException("Unexpected DisplayOrientations value");
            }
        }

        public static bool isLandscape(this DisplayOrientations orientation) {
            return orientation == DisplayOrientations.Landscape ||
                    orientation == DisplayOrientations.LandscapeFlipped;
        }

        public static bool isPortrait(this DisplayOrientations orientation) {
            // Any value that is not landscape counts, so None is reported as portrait here even
            // though toDegrees maps it to 0.
            return !isLandscape(orientation);
        }

        public static void IgnoreExceptions(this Task task) {
            // Reading the Exception property marks a fault as observed, so it is not raised later
            // as an unobserved task exception; the continuation runs only when the task faults.
            task.ContinueWith(c => c.Exception, 
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
