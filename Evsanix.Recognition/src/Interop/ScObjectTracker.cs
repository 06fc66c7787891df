/*
 * Binds the native object tracker. A callbacks struct of four Cdecl function pointers is handed to
 * sc_object_tracker_new, and native code then reports barcodes appearing, updating, being lost and
 * being predicted. Appear and update events pass a barcode handle, a lost event passes only the
 * type and id, and a predicted event passes the id, a quadrilateral and a float dt. The tracker
 * handle is reference counted through iRefCounted, and its enabled flag is read and written as
 * ScBool.
 */
using System;
using System.Runtime.InteropServices;
using Evsanix.Recognition.Private;

namespace Evsanix.Recognition.Interop {
    /// <summary>
    /// Cdecl must match the native calling convention. Each delegate instance must stay referenced
    /// on the managed side while native code can call it, because native code receives only a
    /// function pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ScObjectTrackerEventFunc(ScBarcode trackedObject, IntPtr data);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ScObjectTrackerEventLostFunc(Private.TrackedObjectType trackedType, uint trackedId, IntPtr data);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ScObjectTrackerEventPredictedFunc(uint trackedId, ScQuadrilateral quadrilateral, float dt, IntPtr data);

    /// <summary>
    /// Field order must match the native callback struct, since each delegate is marshaled
    /// positionally as a function pointer; appeared and updated share one signature.
    /// </summary>
    internal struct ScObjectTrackerCallbacks {
        public ScObjectTrackerEventFunc on_object_appeared;
        public ScObjectTrackerEventFunc on_object_updated;
        public ScObjectTrackerEventLostFunc on_object_lost;
        public ScObjectTrackerEventPredictedFunc on_object_predicted;
    }
    internal struct ScObjectTracker : iRefCounted {
        IntPtr nativePtr;

        [DllImport("RecognitionNative", EntryPoint = "sc_object_tracker_retain", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_object_tracker_retain(ScObjectTracker obj);

        [DllImport("RecognitionNative", EntryPoint = "sc_object_tracker_release", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_object_tracker_release(ScObjectTracker obj);

        [DllImport("RecognitionNative", EntryPoint = "sc_object_tracker_new", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScObjectTracker sc_object_tracker_new(ScRecognitionContext context, ref ScObjectTrackerCallbacks callbacks, IntPtr callback_user_data);

        [DllImport("RecognitionNative", EntryPoint = "sc_object_tracker_is_enabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScBool sc_object_tracker_is_enabled(ScObjectTracker tracker);

        [DllImport("RecognitionNative", EntryPoint = "sc_object_tracker_set_enabled", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_object_tracker_set_enabled(ScObjectTracker tracker, ScBool option);

        public bool isEmpty {
            get { return nativePtr == IntPtr.Zero; }
        }

        void iRefCounted.retain() { sc_object_tracker_retain(this); }

        void iRefCounted.release() { sc_object_tracker_release(this); }

        public IntPtr Pointer {
            get { return nativePtr; }
        }

        /// <summary>
        /// The new tracker already holds one reference, so SmartPtr is told not to retain again. An
        /// empty result makes SmartPtr throw NullReferenceException. The native side gets no user
        /// data: the managed ObjectTracker keeps its data object and hands it to the observer.
        /// </summary>
        public static SmartPtr<ScObjectTracker> create(ScRecognitionContext context, ref ScObjectTrackerCallbacks callbacks) {
            return new SmartPtr<ScObjectTracker>(sc_object_tracker_new(context, ref callbacks, IntPtr.Zero), false);
        }

        public bool getObjectTrackerIsEnabled()
        {
            return sc_object_tracker_is_enabled(this).toBool();
        }

        public void setObjectTrackerEnabled(bool option)
        {
            sc_object_tracker_set_enabled(this, option.toScBool());
        }
    }
}
