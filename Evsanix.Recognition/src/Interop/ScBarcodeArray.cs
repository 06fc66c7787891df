/*
 * Wraps a native barcode array handle in a struct whose only field is the pointer, so each import
 * can take the struct by value as that pointer. Reference counting goes through the iRefCounted
 * members, getSize reads the element count, and getItemAt returns one element wrapped in a
 * SmartPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop
{
	internal struct ScBarcodeArray : iRefCounted
	{
		private IntPtr nativePtr;

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_array_retain(ScBarcodeArray obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_array_release(ScBarcodeArray obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static UInt32 sc_barcode_array_get_size(ScBarcodeArray arr);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScBarcode sc_barcode_array_get_item_at(ScBarcodeArray arr, UInt32 ind);

		// iRefCounted interface implementation.

		public bool isEmpty { get { return nativePtr == IntPtr.Zero; } }
		void iRefCounted.retain() { sc_barcode_array_retain(this); }
		void iRefCounted.release() { sc_barcode_array_release(this); }

		// Property accessors.

		public IntPtr Pointer { get { return nativePtr; } }

		// API functions.

		public UInt32 getSize() { return sc_barcode_array_get_size(this); }

		public SmartPtr<ScBarcode> getItemAt(UInt32 ind)
		{
			// The index goes to native code without a range check here, so callers keep it below
			// getSize(). The result is wrapped with true, as getSymbologySettings does for its
			// sub-object, while the settings factories wrap with false.
			return new SmartPtr<ScBarcode>(sc_barcode_array_get_item_at(this, ind), true);
		}
	};
}
