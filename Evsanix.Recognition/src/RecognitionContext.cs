/*
 * Wraps a native recognition context, created from a license key, a writable data path, device
 * details and an optional external id. The managed wrapper hands the same pointer to each
 * FrameSequence it starts, and Dispose releases it.
 */
using System;
using Evsanix.Recognition.Interop;
using Evsanix.Recognition.Utils;

namespace Evsanix.Recognition
{
    public class RecognitionContext : IDisposable
    {
        /// <summary>
        /// The pointer is shared with every FrameSequence started from this context.
        /// </summary>
        readonly SmartPtr<ScRecognitionContext> m_context;

        public static string Version
        {
            get { return ScRecognitionContext.getVersion(); }
        }

        public void Dispose()
        {
            m_context.Dispose();
        }

        internal ScRecognitionContext context
        {
            get { return m_context.value; }
        }

        public RecognitionContext(string licenseKey, string writableDataPath)
        {
            // Without an external id, null is passed to the native create call.
            m_context = ScRecognitionContext.create(licenseKey, writableDataPath, new DeviceInfo(), null);
        }

        public RecognitionContext(string licenseKey, string writableDataPath, string externalId)
        {
            m_context = ScRecognitionContext.create(licenseKey, writableDataPath, new DeviceInfo(), externalId);
        }

        public FrameSequence StartFrameSequence()
        {
            return new FrameSequence(m_context);
        }

        public void SetGeographicalLocation(float latitude, float longitude)
        {
            context.setGeographicalLocation(latitude, longitude);
        }
    }
}
