/*
 * Wraps a scan session proxy for one scan callback and links it to the callback before it. A
 * caller can wait on the previous callback's Done before handling this one.
 */
using Evsanix.Recognition;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace BarcodeScannerPlugin
{
    public sealed class DidScanCallbackImpl
    {
        private TaskCompletionSource<bool> m_tcs;
        private ScanSessionProxyImpl m_session;
        private DidScanCallbackImpl m_previous = null;

        public DidScanCallbackImpl([In] ScanSessionProxyImpl session, [In] DidScanCallbackImpl previous)
        {
            m_session = session;
            m_previous = previous;
            m_tcs = new TaskCompletionSource<bool>();
        }

        public void Done()
        {
            // SetResult throws if the task is already completed, so Done may run only once per
            // instance.
            m_tcs.SetResult(true);
        }

        internal Task PreviousTask()
        {
            if (m_previous == null) 
            {
                return Task.FromResult(true);
            } 
            else 
            {
                return m_previous.m_tcs.Task;
            }
        }

        public ScanSessionProxyImpl Session
        {
            get
            {
                return m_session;
            }
        }
    }
}
