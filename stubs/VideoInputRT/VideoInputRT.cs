// Stand-in for VideoInputRT.Interop, the interface of the native frame-access media effect
// "VideoInputRT.FrameAccess" that an app registers and MediaCapture loads. The effect itself can't
// be had: this holds only the members that Evsanix.BarcodePicker calls or implements.
using System;

namespace VideoInputRT.Interop
{
    /// <summary>
    /// A video format as the effect reports it.
    /// </summary>
    public struct MediaType
    {
        public Guid videoSubtype;
        public uint width;
        public uint height;
        public float frameRate;
        public uint interlaceMode;
    }

    /// <summary>
    /// Handed to the effect as its "client": the effect asks it which formats it takes, and hands it
    /// every video sample while streaming.
    /// </summary>
    public interface iFrameAccessClient
    {
        Guid[] getSupportedVideoSubtypes();
        bool checkMediaType(MediaType mediaType);
        void beginStreaming();
        void endStreaming();
        void haveSample(long sample, int cb, int bytesPerRow);
        bool isReadyForSample();
        void logInfo(string message);
    }
}
