/*
 * Wraps the native per-symbology settings handle, the object returned by the scanner settings'
 * getSymbologySettings, in a pointer-sized struct. Each method passes the struct by value to one
 * native function. Bools are converted with toScBool on the way in and read back as
 * nonzero-is-true. Extension names are sent as UTF-8 byte arrays. The active symbol counts are
 * copied to and from native arrays, and the buffer that native code returns is released with
 * sc_free after copying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop
{
	internal struct ScSymbologySettings : iRefCounted
	{
		/// <summary>
		/// The only field; IntPtr.Zero means empty, and the struct marshals as this pointer.
		/// </summary>
		private IntPtr nativePtr;

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_retain(ScSymbologySettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_release(ScSymbologySettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static Checksum sc_symbology_settings_get_checksums(ScSymbologySettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_set_checksums(ScSymbologySettings obj, Checksum checksums);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScBool sc_symbology_settings_is_enabled(ScSymbologySettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_set_enabled(ScSymbologySettings obj, ScBool enabled);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScBool sc_symbology_settings_is_color_inverted_enabled(ScSymbologySettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_set_color_inverted_enabled(ScSymbologySettings obj, ScBool enabled);

		/// <summary>
		/// The extension name is a byte[] from StringMarshaler.utf8, so CharSet does not re-encode
		/// it.
		/// </summary>
		[DllImport("RecognitionNative", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_set_extension_enabled(ScSymbologySettings obj, byte[] key, ScBool enabled);

		[DllImport("RecognitionNative", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScBool sc_symbology_settings_is_extension_enabled(ScSymbologySettings obj, byte[] key);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_set_active_symbol_counts(ScSymbologySettings obj, UInt16[] counts, UInt16 length);

		/// <summary>
		/// Returns a native-owned buffer and its element count through out parameters;
		/// getActiveSymbolCounts must free the buffer with sc_free.
		/// </summary>
		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_symbology_settings_get_active_symbol_counts(ScSymbologySettings obj, out IntPtr counts, out UInt16 length);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_free(IntPtr ptr);

		// iRefCounted interface implementation.

		public bool isEmpty { get { return nativePtr == IntPtr.Zero; } }
		void iRefCounted.retain() { sc_symbology_settings_retain(this); }
		void iRefCounted.release() { sc_symbology_settings_release(this); }

		// Property accessors.

		public IntPtr Pointer { get { return nativePtr; } }

		// API functions.

		public Checksum getChecksums()
		{
			return sc_symbology_settings_get_checksums(this);
		}

		public void setChecksums(Checksum value)
		{
			sc_symbology_settings_set_checksums(this, value);
		}

		void retain()
		{
			sc_symbology_settings_retain(this);
		}

		void release()
		{
			sc_symbology_settings_release(this);
		}

		/// <summary>
		/// Any nonzero ScBool reads as true, so 1 and 2 both give true and only 0 gives false.
		/// </summary>
		public bool getEnabled()
		{
			return sc_symbology_settings_is_enabled(this) != 0;
		}

		public void setEnabled(bool enabled)
		{
			sc_symbology_settings_set_enabled(this, enabled.toScBool());
		}

		public bool getColorInvertedEnabled()
		{
			return sc_symbology_settings_is_color_inverted_enabled(this) != 0;
		}
		public void setColorInvertedEnabled(bool enabled)
		{
			sc_symbology_settings_set_color_inverted_enabled(this, enabled.toScBool());
		}

		public void setExtensionEnabled(string extension, bool enabled)
		{
			sc_symbology_settings_set_extension_enabled(this, StringMarshaler.utf8(extension), enabled.toScBool());
		}

		public bool isExtensionEnabled(string extension)
		{
			return sc_symbology_settings_is_extension_enabled(this, StringMarshaler.utf8(extension)) != 0;
		}

		/// <summary>
		/// A null list throws ArgumentNullException from ToArray. The copy gives native code one
		/// contiguous UInt16 array, and its length is sent as a UInt16 count.
		/// </summary>
		public void setActiveSymbolCounts(IReadOnlyList<UInt16> counts)
		{
			var countsArray = counts.ToArray();
			sc_symbology_settings_set_active_symbol_counts(this, countsArray, (UInt16)countsArray.Length);
		}

		public IReadOnlyList<UInt16> getActiveSymbolCounts()
		{
			IntPtr ptr;
			UInt16 count;
			sc_symbology_settings_get_active_symbol_counts(this, out ptr, out count);
			// Marshal.Copy has no UInt16 overload, so the values are copied as 16-bit shorts of
			// the same width.
			short[] result = new short[count];
			Marshal.Copy(ptr, result, 0, count);
			// Freed only after the copy, because the managed array must be filled while the native
			// buffer is still valid.
			sc_free(ptr);
			// Reinterprets each short as an unsigned value: 5 stays 5, and a short of -1 becomes
			// 65535.
			return result.Select(x => (UInt16)x).ToArray();
		}

	} ;
}
