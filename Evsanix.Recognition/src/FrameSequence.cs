using System;
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    /// Callback interface for full-frame (video) decoding.
    /// In order to use the callbacks, the recognition context must be switched to video
    /// mode (see RecognitionContext::setVideoDecodingEnabled()).
    ///
    /// Beginning a video recognition mode sequence is done with the returned FrameSequence object
    /// from RecognitionContext::startFrameSequence().
    ///
    /// Every video frame can be processed using the `processFrame` member function of the
    /// FrameSequence object.
    public class FrameSequence : IDisposable
    {
        /// <summary>
        /// The sequence holds its own clone of the context pointer, so the context stays reachable
        /// until Dispose releases that clone.
        /// </summary>
        private readonly SmartPtr<ScRecognitionContext> m_context;

        /// <summary>
        /// Notify the context that we process a new frame sequence (e.g. new video
        ///            stream).
        /// 
        /// This enables video mode and increments a global frame id. This increment
        ///            should happen from a single location in the project, otherwise should
        ///            the frame series id is corrupted.
        /// </summary>
        internal FrameSequence (SmartPtr<ScRecognitionContext> context)
        {
            // Clone first, because the sequence is started on the clone. Each instance starts
            // exactly one sequence.
            m_context = context.clone ();
            m_context.value.startNewFrameSequence ();
        }

        /// <summary>
        /// Finish sequence of frames. 
        /// </summary>
        public void Dispose ()
        {
          // endFrameSequence must run before the clone is disposed, because it is called through
          // m_context.value. There is no finalizer, so only Dispose ends the sequence.
          m_context.value.endFrameSequence();
          m_context.Dispose();
        }

        /// <summary>
        /// Process an image.
        /// </summary>
        /// <param name="description">A description for the image format.</param>
        /// <param name="image_data">The image data.</param>
        public uint ProcessFrame (ImageDescription description, byte[] image_data)
        {
            // Both overloads share processFrameResult, so they succeed and fail the same way.
            var res = m_context.value.processFrame (description.interopObject, image_data);
            return processFrameResult(res);
        }

        /// <summary>
        /// Process a native image.
        /// </summary>
        /// <param name="description">A description for the image format.</param>
        /// <param name="image_data">The image data.</param>
        public uint ProcessFrame (ImageDescription description, IntPtr image_data)
        {
            var res = m_context.value.processFrame (description.interopObject, image_data);
            return processFrameResult(res);
        }

        /// <summary>
        /// Only SUCCESS yields a frame id. Any other status throws a plain Exception carrying the
        /// numeric status and the native message.
        /// </summary>
        private uint processFrameResult(ScProcessFrameResult res)
        {
          if (ScContextStatusFlag.SC_RECOGNITION_CONTEXT_STATUS_SUCCESS == res.status)
          {
            return res.frame_id;
          } else {
            throw new Exception(string.Format("Error {0}: {1}", (int)(res.status), res.getMessage()));
          }
        }
    }
}
