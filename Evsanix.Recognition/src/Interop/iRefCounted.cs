/*
 * The contract SmartPtr uses to check, retain and release a native handle.
 */
namespace Evsanix.Recognition.Interop {
    internal interface iRefCounted {
        bool isEmpty { get; }
        void retain();
        void release();
    }
}
