/*
 * Runs an async callback again and again on a fixed period until stopped. Start creates a
 * cancellation source under the lock and launches a loop it does not wait on, passing that
 * source's token; Stop cancels the source and clears it, so the timer can be started again with a
 * fresh token. The loop waits one interval before the first call and times each call so that calls
 * begin about one interval apart.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Evsanix.BarcodePicker {
    internal class AsyncTimer {
        private readonly TimeSpan interval;
        private readonly Func<CancellationToken, Task> callback;

        private CancellationTokenSource cancelSource;
        private readonly object syncRoot = new object();

        public AsyncTimer(TimeSpan interval, Func<CancellationToken, Task> callback) {
            this.interval = interval;
            this.callback = callback;
        }

        public bool Start() {
            CancellationToken cancelToken;
            lock (syncRoot) {
                if (cancelSource != null) {
                    return false;
                }
                cancelSource = new CancellationTokenSource();
                cancelToken = cancelSource.Token;
            }
            #pragma warning disable 4014 // "do not await it" is what we want here
            // Each run keeps the token captured above, so a later Stop and Start pair cannot bring
            // this loop back to life.
            mainLoop(cancelToken);
            #pragma warning restore 4014
            return true;
        }

        public bool Stop() {
            lock (syncRoot) {
                if (cancelSource == null) {
                    return false;
                }
                cancelSource.Cancel();
                cancelSource = null;
            }
            return true;
        }

        public bool IsRunning {
            get {
                lock (syncRoot) {
                    return cancelSource != null;
                }
            }
        }

        private async void mainLoop(CancellationToken cancelToken) {
            try {
                await Task.Delay(this.interval, cancelToken);
                var sw = new Stopwatch();
                while (!cancelToken.IsCancellationRequested) {
                    sw.Restart();
                    await callback(cancelToken);
                    // Subtracts the callback's own time: with a 100 ms interval and a 30 ms call
                    // it waits 70 ms, while a 120 ms call gives a negative remainder and the next
                    // call starts at once.
                    var remaining = this.interval - sw.Elapsed;
                    if (remaining.Ticks > 0) {
                        await Task.Delay(remaining, cancelToken);
                    }
                }
            } catch (OperationCanceledException) {
            }
        }
    }
}
