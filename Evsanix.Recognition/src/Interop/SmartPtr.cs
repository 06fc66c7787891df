using System;

namespace Evsanix.Recognition.Interop {
    /// <summary>
    /// Owns one native reference and releases it exactly once, from Dispose or from the finalizer.
    /// </summary>
    internal sealed class SmartPtr<T> : IDisposable where T : struct, iRefCounted {
        readonly T m_ptr;
        volatile bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Evsanix.Recognition.Interop.SmartPtr`1"/> class and takes ownership of the pointer.
        /// </summary>
        /// <param name="retain">If <c>true</c>, the reference count of the resource will be incremented.<br />If the reference count has not yet been incremented, set to <c>false</c>.</param>
        public SmartPtr(T ptr, bool retain)
        {
            // An empty handle is rejected so that release is never sent to a zero pointer.
            if (ptr.isEmpty)
                throw new NullReferenceException();
            
            if (retain)
                ptr.retain();

            m_ptr = ptr;
        }

        /// <summary>
        /// Releases the pointer.
        /// If this instance contains the only reference to the underlying resource, it will be freed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            // Dispose can run from both Dispose and the finalizer; the flag prevents a second
            // release.
            if (m_disposed)
                return;
            m_disposed = true;
            // The field is readonly, so a local copy is used for the interface call on the struct.
            T ptr = m_ptr;
            ptr.release();
        }

        ~SmartPtr()
        {
            Dispose(false);
        }
			
        /// <summary>
        /// Gets the wrapped pointer to the native resource.
        /// </summary>
        public T value
        {
            get { return m_ptr; }
        }

        /// <summary>
        /// Returns a new instance of <see cref="SmartPtr`1"/> pointing to this instance's
        /// pointer. The new instance is ref-counted.
        /// </summary>
        public SmartPtr<T> clone()
        {
            // The clone takes its own retained reference and must be disposed separately from this
            // instance.
            return new SmartPtr<T>(m_ptr, true);
        }

        /// <summary>
        /// Extracts the value of a <see cref="SmartPtr`1"/> instance.
        /// </summary>
        /// <param name="x"></param>
        public static implicit operator T(SmartPtr<T> x)
        {
            // The extracted handle is not retained; it stays valid only while this instance is
            // undisposed.
            return x.value;
        }
    }
}
