/*
 * Wraps a native barcode scanner settings handle and exposes it as pairs of getters and setters.
 * Each method passes the struct itself, which is just the pointer, to one native function and
 * converts values at the boundary. Bools go through toScBool, RectangleF is converted to and from
 * ScRectangleF, and the unsigned code count is cast to and from int. New native objects come from
 * create, clone or createFromJson and are wrapped in a SmartPtr with false. The symbology
 * sub-object from getSymbologySettings is wrapped with true. Reference counting is reachable only
 * through the explicit iRefCounted members.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop
{
	internal struct ScBarcodeScannerSettings : iRefCounted
	{
		/// <summary>
		/// The only field, so the struct has the same layout as the native handle. Every import
		/// below takes or returns the struct itself, and IntPtr.Zero is what isEmpty reports as
		/// empty.
		/// </summary>
		private IntPtr nativePtr;

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_retain(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_release(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScBarcodeScannerSettings sc_barcode_scanner_settings_new();

		/// <summary>
		/// Keys arrive as byte arrays from StringMarshaler.utf8, and CharSet only governs string
		/// and char parameters, so the byte[] is passed as a pointer to its bytes without
		/// re-encoding.
		/// </summary>
		[DllImport("RecognitionNative", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private extern static int sc_barcode_scanner_settings_get_property(ScBarcodeScannerSettings obj, byte[] key);

		[DllImport("RecognitionNative", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_property(ScBarcodeScannerSettings obj, byte[] key, int value);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_symbology_enabled(ScBarcodeScannerSettings obj, BarcodeSymbology symbology, ScBool enabled);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScSymbologySettings sc_barcode_scanner_settings_get_symbology_settings(ScBarcodeScannerSettings obj, BarcodeSymbology symbology);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static CodeLocationConstraint sc_barcode_scanner_settings_get_code_location_constraint_1d(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_code_location_constraint_1d(ScBarcodeScannerSettings obj, CodeLocationConstraint constraint);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static CodeLocationConstraint sc_barcode_scanner_settings_get_code_location_constraint_2d(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_code_location_constraint_2d(ScBarcodeScannerSettings obj, CodeLocationConstraint constraint);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static CodeDirection sc_barcode_scanner_settings_get_code_direction_hint(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_code_direction_hint(ScBarcodeScannerSettings obj, CodeDirection direction);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_max_number_of_codes_per_frame(ScBarcodeScannerSettings obj, int numCodes);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static int sc_barcode_scanner_settings_get_max_number_of_codes_per_frame(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static int sc_barcode_scanner_settings_get_code_duplicate_filter(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_code_duplicate_filter(ScBarcodeScannerSettings obj, int value);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static int sc_barcode_scanner_settings_get_code_caching_duration(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_code_caching_duration(ScBarcodeScannerSettings obj, int value);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_code_location_area_1d(ScBarcodeScannerSettings obj, ScRectangleF area);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_code_location_area_2d(ScBarcodeScannerSettings obj, ScRectangleF area);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScRectangleF sc_barcode_scanner_settings_get_code_location_area_1d(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScRectangleF sc_barcode_scanner_settings_get_code_location_area_2d(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScRectangleF sc_barcode_scanner_settings_get_search_area(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_search_area(ScBarcodeScannerSettings obj, ScRectangleF rect);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScBarcodeScannerSettings sc_barcode_scanner_settings_clone(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_restricted_scan_area(ScBarcodeScannerSettings obj, ScRectangleF activeScanArea,
			ScPointF hotSpot, ScBool isLandscape);

		/// <summary>
		/// createFromJson reads the ScError filled through this ref parameter only when the
		/// returned struct is empty.
		/// </summary>
		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static ScBarcodeScannerSettings sc_barcode_scanner_settings_new_from_json(byte[] json, ref ScError error);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static CameraFocusMode sc_barcode_scanner_settings_get_focus_mode(ScBarcodeScannerSettings obj);

		[DllImport("RecognitionNative", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		private extern static void sc_barcode_scanner_settings_set_focus_mode(ScBarcodeScannerSettings obj, CameraFocusMode mode);

		// iRefCounted interface implementation.

		public bool isEmpty { get { return nativePtr == IntPtr.Zero; } }
		/// <summary>
		/// Explicit implementations, callable only through an iRefCounted reference or a generic
		/// constrained to it, not as ordinary members of this struct.
		/// </summary>
		void iRefCounted.retain() { sc_barcode_scanner_settings_retain(this); }
		void iRefCounted.release() { sc_barcode_scanner_settings_release(this); }

		// Property accessors.

		public IntPtr Pointer { get { return nativePtr; } }

		// API functions.

		public static SmartPtr<ScBarcodeScannerSettings> create()
		{
			// create, clone and createFromJson each wrap a newly produced native object with
			// false, while getSymbologySettings wraps with true; keep this pairing when adding
			// factories or getters.
			return new SmartPtr<ScBarcodeScannerSettings>(sc_barcode_scanner_settings_new(), false);
		}

		/// <summary>
		/// Generic integer property access by name: the key is encoded by StringMarshaler.utf8 on
		/// each call, and the int is passed or returned unchanged.
		/// </summary>
		public int getProperty(string key)
		{
			return sc_barcode_scanner_settings_get_property(this, StringMarshaler.utf8(key));
		}

		public void setProperty(string key, int value)
		{
			sc_barcode_scanner_settings_set_property(this, StringMarshaler.utf8(key), value);
		}

		/// <summary>
		/// Converts the bool with toScBool, the same conversion used for every bool argument in
		/// this struct.
		/// </summary>
		public void setSymbologyEnabled(BarcodeSymbology symbology, bool enabled)
		{
			sc_barcode_scanner_settings_set_symbology_enabled(this, symbology, enabled.toScBool());
		}

		/// <summary>
		/// Returns the settings for one symbology, wrapped with true unlike the factories. The
		/// symbology enum is forwarded as is.
		/// </summary>
		public SmartPtr<ScSymbologySettings> getSymbologySettings(BarcodeSymbology symbology)
		{
			ScSymbologySettings settings = sc_barcode_scanner_settings_get_symbology_settings(this, symbology);
			return new SmartPtr<ScSymbologySettings>(settings, true);
		}

		/// <summary>
		/// The 1d and 2d pairs call distinct native functions; each forwards the
		/// CodeLocationConstraint value without conversion.
		/// </summary>
		public CodeLocationConstraint getCodeLocationConstraint1d()
		{
			return sc_barcode_scanner_settings_get_code_location_constraint_1d(this);
		}

		public void setCodeLocationConstraint1d(CodeLocationConstraint constraint)
		{
			sc_barcode_scanner_settings_set_code_location_constraint_1d(this, constraint);
		}

		public CodeLocationConstraint getCodeLocationConstraint2d()
		{
			return sc_barcode_scanner_settings_get_code_location_constraint_2d(this);
		}

		public void setCodeLocationConstraint2d(CodeLocationConstraint constraint)
		{
			sc_barcode_scanner_settings_set_code_location_constraint_2d(this, constraint);
		}

		/// <summary>
		/// The direction hint is forwarded as a CodeDirection enum in both directions.
		/// </summary>
		public CodeDirection getCodeDirectionHint()
		{
			return sc_barcode_scanner_settings_get_code_direction_hint(this);
		}

		public void setCodeDirectionHint(CodeDirection hint)
		{
			sc_barcode_scanner_settings_set_code_direction_hint(this, hint);
		}

		/// <summary>
		/// In an unchecked context, numCodes of 10 passes as 10, while 4294967295 becomes -1
		/// because values above int.MaxValue wrap into the negative range.
		/// </summary>
		public void setMaxNumberOfCodesPerFrame(UInt32 numCodes)
		{
			// There's no uint type on the C side, it's returned as an int == C's int32_t
			// so we need to use an int here directly.
			sc_barcode_scanner_settings_set_max_number_of_codes_per_frame(this, (int)numCodes);
		}

		/// <summary>
		/// The reverse cast, in an unchecked context, turns 3 into 3 and a negative native result
		/// such as -1 into 4294967295.
		/// </summary>
		public UInt32 getMaxNumberOfCodesPerFrame()
		{
			// Same as above - there's no uint return type from the libc boundary, it's int32 only.
			return (UInt32)sc_barcode_scanner_settings_get_max_number_of_codes_per_frame(this);
		}

		/// <summary>
		/// The duplicate filter and caching duration are plain int pairs with no range check on
		/// this side, so any int, negative included, is sent as is.
		/// </summary>
		public Int32 getCodeDuplicateFilter()
		{
			return sc_barcode_scanner_settings_get_code_duplicate_filter(this);
		}

		public void setCodeDuplicateFilter(int value)
		{
			sc_barcode_scanner_settings_set_code_duplicate_filter(this, value);
		}

		public Int32 getCodeCachingDuration()
		{
			return sc_barcode_scanner_settings_get_code_caching_duration(this);
		}

		public void setCodeCachingDuration(int value)
		{
			sc_barcode_scanner_settings_set_code_caching_duration(this, value);
		}

		/// <summary>
		/// Each area setter converts RectangleF to the interop ScRectangleF with FromRectangleF
		/// before the native call. Each getter converts back with ToRectangleF, so public callers
		/// never handle ScRectangleF.
		/// </summary>
		public void setCodeLocationArea1d(RectangleF rect)
		{
			var area = ScRectangleF.FromRectangleF(rect);
			sc_barcode_scanner_settings_set_code_location_area_1d(this, area);
		}

		public void setCodeLocationArea2d(RectangleF rect)
		{
			var area = ScRectangleF.FromRectangleF(rect);
			sc_barcode_scanner_settings_set_code_location_area_2d(this, area);
		}

		public RectangleF getCodeLocationArea1d()
		{
			var locationArea = sc_barcode_scanner_settings_get_code_location_area_1d(this);
			return locationArea.ToRectangleF();
		}

		public RectangleF getCodeLocationArea2d()
		{
			var locationArea = sc_barcode_scanner_settings_get_code_location_area_2d(this);
			return locationArea.ToRectangleF();
		}

		/// <summary>
		/// The same conversion as the location areas, written inline.
		/// </summary>
		public RectangleF getSearchArea()
		{
			return sc_barcode_scanner_settings_get_search_area(this).ToRectangleF();
		}

		public void setSearchArea(RectangleF rect)
		{
			sc_barcode_scanner_settings_set_search_area(this, ScRectangleF.FromRectangleF(rect));
		}

		/// <summary>
		/// Produces a second native settings object through the clone import and wraps it with
		/// false, like create.
		/// </summary>
		public SmartPtr<ScBarcodeScannerSettings> clone()
		{
			var ptr = sc_barcode_scanner_settings_clone(this);
			return new SmartPtr<ScBarcodeScannerSettings>(ptr, false);
		}

		/// <summary>
		/// Builds the three native arguments: the rectangle via FromRectangleF, the hot spot copied
		/// field by field into ScPointF, and the orientation flag via toScBool.
		/// </summary>
		internal void setRestrictedScanArea(RectangleF rect, PointF hotSpot, bool isLandscape)
		{
			var scRect = ScRectangleF.FromRectangleF(rect);
			var scPointF = new ScPointF { x = hotSpot.X, y = hotSpot.Y };

			sc_barcode_scanner_settings_set_restricted_scan_area(this, scRect, scPointF, isLandscape.toScBool());
		}

		public static SmartPtr<ScBarcodeScannerSettings> createFromJson(string jsonString)
		{
			// A fresh ScError is handed to the native call by ref so failure details can be
			// written into it.
			var error = new ScError();
			var settings = sc_barcode_scanner_settings_new_from_json(StringMarshaler.utf8(jsonString), ref error);
			// An empty handle is the failure signal. The message is copied into msg before
			// error.free() runs, so the exception text does not depend on the freed error.
			if (settings.isEmpty)
			{
				var msg = "error: " + error.getMessage();
				error.free();
				// A native message M surfaces as an ArgumentException reading "error: M".
				throw new ArgumentException(msg);
			}
			// Reached only with a non-empty handle, which is wrapped with false like create.
			return new SmartPtr<ScBarcodeScannerSettings>(settings, false);
		}

		/// <summary>
		/// The internal focus mode accessors forward the CameraFocusMode enum unchanged.
		/// </summary>
		internal CameraFocusMode getCameraFocusMode()
		{
			return sc_barcode_scanner_settings_get_focus_mode(this);
		}

		internal void setCameraFocusMode(CameraFocusMode mode)
		{
			sc_barcode_scanner_settings_set_focus_mode(this, mode);
		}
	};
}
