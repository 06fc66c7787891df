using Windows.Foundation;
using Windows.Media.Capture;

namespace BarcodeScannerPlugin
{
    /// <summary>
    /// The Windows Runtime surface of BarcodeScanner's instances: what the Cordova host calls.
    /// </summary>
    public interface ICaptureClass
    {
        IAsyncAction InitAsync();
        void AddDidScanDelegate(DidScanCallback cb);
        void AddFailDelegate(FailDelegate cb);
        void AddRecognitionFailedDelegate(FailDelegate cb);
        void AddOrientationChangedCallback(Callback cb);
        IAsyncAction StartAsync(bool paused);
        void ResumeScanning();
        void PauseScanning();
        IAsyncAction StopAsync();
        IAsyncAction CloseAsync();
        IAsyncAction ApplySettingsAsync(ScanSettingsProxyImpl settings);
        uint VideoWidth { get; }
        uint VideoHeight { get; }
        MediaCapture MediaCaptureSource { get; }
    }

    /// <summary>
    /// BarcodeScanner's constructor, as the host activates it.
    /// </summary>
    public interface ICaptureFactory
    {
        BarcodeScanner CreateInstance(ScanSettingsProxyImpl settingsProxy);
    }

    /// <summary>
    /// BarcodeScanner's static members.
    /// </summary>
    public interface ICaptureStatic
    {
        string AppKey { get; set; }
    }

    /// <summary>
    /// A scanned code as the host reads it.
    /// </summary>
    public interface IBarcodeProxyClass
    {
        string Symbology { get; }
        string Data { get; }
        int[] RawData { get; }
        int CompositeFlag { get; }
        bool Gs1DataCarrier { get; }
        bool IsRecognized { get; }
        long UniqueId { get; }
    }
}
