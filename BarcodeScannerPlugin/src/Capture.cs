using System;

namespace BarcodeScannerPlugin
{
    /// <summary>
    /// Delegate that is called when the orientation changes.
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// Delegate that is called when codes were scanned.
    /// </summary>
    /// <param name="proxy">Information of the scan session.</param>
    public delegate void DidScanCallback(DidScanCallbackImpl proxy);

    /// <summary>
    /// Delegate that is called when something failed.
    /// </summary>
    /// <param name="message">Description of the failure.</param>
    public delegate void FailDelegate(string message);
}
