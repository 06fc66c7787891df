/*
 * Wraps native recognition objects (a recognition context, image descriptions, barcode scanners
 * and scanner sessions) as structs whose only field is the native handle, so each struct can be
 * passed by value straight into the RecognitionNative DllImport functions. Each struct implements
 * iRefCounted by forwarding retain and release to its matching native function, and exposes
 * isEmpty and Pointer over the handle. A context is created from a license key, a writable path
 * and device strings. A scanner is created from that context and a settings object, and the
 * scanner's session returns the codes as native arrays. Frames go to the context's processFrame
 * along with an image description of their memory layout.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace Evsanix.Recognition.Interop
{
	/// <summary>
	/// Handle to a native scanner session, obtained from ScBarcodeScanner.getSession rather than
	/// created here.
	/// </summary>
	internal struct ScBarcodeScannerSession : iRefCounted {
      /// <summary>
      /// Zero means no native object, which isEmpty reports. Because this is the struct's only
      /// field, every native call below that takes the struct as `this` receives exactly this
      /// handle.
      /// </summary>
      private System.IntPtr nativePtr;

  
  
      /// <summary>
      /// The three code queries return a native array by value; the public wrappers below put each
      /// result into a SmartPtr before handing it out.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_session_get_newly_recognized_codes", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScBarcodeArray
      sc_barcode_scanner_session_get_newly_recognized_codes(ScBarcodeScannerSession session)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_session_get_newly_localized_codes", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScBarcodeArray
      sc_barcode_scanner_session_get_newly_localized_codes(ScBarcodeScannerSession session)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_session_get_all_recognized_codes", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScBarcodeArray
      sc_barcode_scanner_session_get_all_recognized_codes(ScBarcodeScannerSession session)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_session_retain", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_barcode_scanner_session_retain(ScBarcodeScannerSession obj)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_session_release", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_barcode_scanner_session_release(ScBarcodeScannerSession obj)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_session_clear", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_barcode_scanner_session_clear(ScBarcodeScannerSession session)
      ;
  
      /// <summary>
      /// The native frame id comes back as an unsigned 32-bit value and getLastProcessedFrameId
      /// passes it on unchanged.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_session_get_last_processed_frame_id", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern System.UInt32
      sc_barcode_scanner_session_get_last_processed_frame_id(ScBarcodeScannerSession session)
      ;
  
  
      /// <summary>
      /// The session's getters wrap their results with the SmartPtr flag set to true, while the
      /// create methods of the other structs pass false; what the flag does is decided inside
      /// SmartPtr.
      /// </summary>
      public
      SmartPtr<ScBarcodeArray> getNewlyRecognizedCodes() {
          return new SmartPtr<ScBarcodeArray>(sc_barcode_scanner_session_get_newly_recognized_codes(this), true);
      }
      public
      SmartPtr<ScBarcodeArray> getNewlyLocalizedCodes() {
          return new SmartPtr<ScBarcodeArray>(sc_barcode_scanner_session_get_newly_localized_codes(this), true);
      }
      public
      SmartPtr<ScBarcodeArray> getAllRecognizedCodes() {
          return new SmartPtr<ScBarcodeArray>(sc_barcode_scanner_session_get_all_recognized_codes(this), true);
      }
      /// <summary>
      /// True only for a zero handle, such as a default-constructed struct; calling a native method
      /// on such a value still hands a zero handle to native code.
      /// </summary>
      public bool isEmpty {
         get { return nativePtr == System.IntPtr.Zero; }
      }
      /// <summary>
      /// Implemented explicitly, so retain and release can be called only through an iRefCounted
      /// reference, never directly on the struct.
      /// </summary>
      void iRefCounted.retain() {
          sc_barcode_scanner_session_retain(this);
      }
      void iRefCounted.release() {
          sc_barcode_scanner_session_release(this);
      }
      public System.IntPtr Pointer {
         get { return nativePtr; }
      }

      public
      void clear() {
          // Forwards to the native clear for this session; nothing managed is reset here.
          sc_barcode_scanner_session_clear(this);
      }
      public
      uint getLastProcessedFrameId() {
          return sc_barcode_scanner_session_get_last_processed_frame_id(this);
      }
      
  }
	/// <summary>
	/// Handle to the native recognition context, which scanners and object trackers are created
	/// from and which receives frames through processFrame.
	/// </summary>
	internal struct ScRecognitionContext : iRefCounted {
      private System.IntPtr nativePtr;

  
  
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_retain", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_recognition_context_retain(ScRecognitionContext obj)
      ;
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_release", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_recognition_context_release(ScRecognitionContext obj)
      ;
  
      /// <summary>
      /// Every string parameter is a byte array, so the caller encodes text itself (see the
      /// internal create overload) and the CharSet setting has no effect on how these arguments are
      /// marshaled.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_new_windows", ExactSpelling = true, CharSet=CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScRecognitionContext
      sc_recognition_context_new_windows(byte[] license_key, byte[] writable_data_path, byte[] platform, byte[] platform_version, byte[] framework, byte[] device_model_name, byte[] application_id, byte[] device_name, byte[] external_id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_start_new_frame_sequence", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_recognition_context_start_new_frame_sequence(ScRecognitionContext context)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_end_frame_sequence", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_recognition_context_end_frame_sequence(ScRecognitionContext context)
      ;
  
      /// <summary>
      /// Two declarations share this entry point: one passes a managed byte array and the other a
      /// raw pointer to memory the caller already owns.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_process_frame_win", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_recognition_context_process_frame_win(ScRecognitionContext context, ScImageDescription descr, byte[] image_data, ref ScProcessFrameResult result)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_process_frame_win", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_recognition_context_process_frame_win(ScRecognitionContext context, ScImageDescription descr, System.IntPtr image_data, ref ScProcessFrameResult result)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_recognition_context_set_geographical_location", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_recognition_context_set_geographical_location(ScRecognitionContext context, System.Single latitude, System.Single longitude)
      ;
  
      /// <summary>
      /// Declared as returning IntPtr so the runtime neither copies nor frees the native string;
      /// getVersion copies the text itself.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_get_version", ExactSpelling = true, CharSet=CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
      private static extern System.IntPtr
      sc_get_version()
      ;
  
  
      public bool isEmpty {
         get { return nativePtr == System.IntPtr.Zero; }
      }
      void iRefCounted.retain() {
          sc_recognition_context_retain(this);
      }
      void iRefCounted.release() {
          sc_recognition_context_release(this);
      }
      public System.IntPtr Pointer {
         get { return nativePtr; }
      }
      /// <summary>
      /// Copies the device fields into locals and forwards them to the internal create overload.
      /// The resulting handle is wrapped with the SmartPtr flag set to false, the same as the other
      /// create methods.
      /// </summary>
      public static SmartPtr<ScRecognitionContext> create(string licenseKey, string writableDataPath, iDeviceInfo device, string external_id = null) {
      string platform = device.platform;
// Overwrites the value just read from device.platform, so native code is always told the platform
// is "windows".
platform = "windows";
string platform_version = device.platform_version;
string framework = device.framework;
string device_model_name = device.device_model_name;
string application_id = device.application_id;
string device_name = device.device_name;

  return new SmartPtr<ScRecognitionContext>(create(licenseKey, writableDataPath, platform, platform_version, framework, device_model_name, application_id, device_name, external_id), false);
      }
      /// <summary>
      /// Encodes each string with StringMarshaler.utf8 before the native call. Only device_name and
      /// external_id are checked for null, and a null one is passed on as a null array; the other
      /// seven strings go to StringMarshaler.utf8 as they are.
      /// </summary>
      internal static
      ScRecognitionContext create(string license_key, string writable_data_path, string platform, string platform_version, string framework, string device_model_name, string application_id, string device_name, string external_id = null) {
          return sc_recognition_context_new_windows(StringMarshaler.utf8(license_key), StringMarshaler.utf8(writable_data_path), StringMarshaler.utf8(platform), StringMarshaler.utf8(platform_version), StringMarshaler.utf8(framework), StringMarshaler.utf8(device_model_name), StringMarshaler.utf8(application_id), (device_name != null ? StringMarshaler.utf8(device_name) : null), (external_id != null ? StringMarshaler.utf8(external_id) : null)); 
      }
      /// <summary>
      /// Both sequence calls only forward to native code with this context's handle; no state is
      /// kept on the managed side.
      /// </summary>
      public
      void startNewFrameSequence() {
          sc_recognition_context_start_new_frame_sequence(this);
      }
      public
      void endFrameSequence() {
          sc_recognition_context_end_frame_sequence(this);
      }
      /// <summary>
      /// Starts from a default result, which native code fills through the ref argument, and
      /// returns that copy. The image bytes are passed as a managed array for the length of the
      /// call.
      /// </summary>
      public
      ScProcessFrameResult processFrame(ScImageDescription descr, byte[] image_data) {
          ScProcessFrameResult result;
result = default(ScProcessFrameResult);
sc_recognition_context_process_frame_win(this, descr, image_data, ref result);
return result;
      }
      /// <summary>
      /// Same as the byte-array overload, but the pixels are read from a pointer, so the caller
      /// must keep that memory valid until the call returns.
      /// </summary>
      public
      ScProcessFrameResult processFrame(ScImageDescription descr, System.IntPtr image_data) {
          ScProcessFrameResult result;
result = default(ScProcessFrameResult);
sc_recognition_context_process_frame_win(this, descr, image_data, ref result);
return result;
      }
      public
      void setGeographicalLocation(float latitude, float longitude) {
          sc_recognition_context_set_geographical_location(this, latitude, longitude);
      }
      /// <summary>
      /// Marshal.PtrToStringAnsi returns null if native code gives back a zero pointer.
      /// </summary>
      public static
      string getVersion() {
  return Marshal.PtrToStringAnsi((sc_get_version()));
      }
      
  }
	/// <summary>
	/// Describes the memory layout of one frame for processFrame: layout, width, height, total
	/// memory size, and the offset and row length in bytes of a first and a second plane.
	/// </summary>
	internal struct ScImageDescription : iRefCounted {
      private System.IntPtr nativePtr;

  
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_retain", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_image_description_retain(ScImageDescription obj)
      ;
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_release", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_image_description_release(ScImageDescription obj)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_new", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScImageDescription
      sc_image_description_new()
      ;
  
      /// <summary>
      /// These natives are public, unlike the other structs' natives, so callers read and set each
      /// field by passing the description struct to them directly.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_layout", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static ImageLayout
      sc_image_description_get_layout(ScImageDescription id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_layout", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_layout(ScImageDescription id, ImageLayout val)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_width", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static System.UInt32
      sc_image_description_get_width(ScImageDescription id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_width", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_width(ScImageDescription id, System.UInt32 val)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_height", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static System.UInt32
      sc_image_description_get_height(ScImageDescription id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_height", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_height(ScImageDescription id, System.UInt32 val)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_first_plane_offset", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static System.UInt32
      sc_image_description_get_first_plane_offset(ScImageDescription id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_first_plane_offset", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_first_plane_offset(ScImageDescription id, System.UInt32 val)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_first_plane_row_bytes", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static System.UInt32
      sc_image_description_get_first_plane_row_bytes(ScImageDescription id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_first_plane_row_bytes", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_first_plane_row_bytes(ScImageDescription id, System.UInt32 val)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_second_plane_row_bytes", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static System.UInt32
      sc_image_description_get_second_plane_row_bytes(ScImageDescription id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_second_plane_row_bytes", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_second_plane_row_bytes(ScImageDescription id, System.UInt32 val)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_second_plane_offset", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static System.UInt32
      sc_image_description_get_second_plane_offset(ScImageDescription id)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_second_plane_offset", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_second_plane_offset(ScImageDescription id, System.UInt32 val)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_get_memory_size", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static System.UInt32
      sc_image_description_get_memory_size(ScImageDescription id)
      ;
  
      /// <summary>
      /// All sizes, offsets and row lengths are unsigned 32-bit values, so a frame description
      /// cannot express a memory size above uint.MaxValue.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_image_description_set_memory_size", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public extern static void
      sc_image_description_set_memory_size(ScImageDescription id, System.UInt32 val)
      ;
  
  
      public bool isEmpty {
         get { return nativePtr == System.IntPtr.Zero; }
      }
      void iRefCounted.retain() {
          sc_image_description_retain(this);
      }
      void iRefCounted.release() {
          sc_image_description_release(this);
      }
      public System.IntPtr Pointer {
         get { return nativePtr; }
      }
      /// <summary>
      /// Wraps the handle from sc_image_description_new with the SmartPtr flag set to false; its
      /// fields can then be filled through the public setters.
      /// </summary>
      public static SmartPtr<ScImageDescription> create() {
  return new SmartPtr<ScImageDescription>(sc_image_description_new(), false);
      }
      
  }

	/// <summary>
	/// Handle to a native barcode scanner that is bound to one recognition context and configured
	/// by settings.
	/// </summary>
	internal struct ScBarcodeScanner : iRefCounted {
      private System.IntPtr nativePtr;

  
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_retain", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_barcode_scanner_retain(ScBarcodeScanner obj)
      ;
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_release", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_barcode_scanner_release(ScBarcodeScanner obj)
      ;
  
      /// <summary>
      /// Needs both a context and a settings object at creation; applySettings can replace the
      /// settings later on the same scanner.
      /// </summary>
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_new_with_settings", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScBarcodeScanner
      sc_barcode_scanner_new_with_settings(ScRecognitionContext context, ScBarcodeScannerSettings settings)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_get_session", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScBarcodeScannerSession
      sc_barcode_scanner_get_session(ScBarcodeScanner scanner)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_apply_settings", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_barcode_scanner_apply_settings(ScBarcodeScanner scanner, ScBarcodeScannerSettings settings)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_wait_for_setup_completed", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern void
      sc_barcode_scanner_wait_for_setup_completed(ScBarcodeScanner scanner)
      ;
  
      [DllImport ("RecognitionNative", EntryPoint="sc_barcode_scanner_is_setup_complete", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      private static extern ScBool
      sc_barcode_scanner_is_setup_complete(ScBarcodeScanner scanner)
      ;
  
  
      public bool isEmpty {
         get { return nativePtr == System.IntPtr.Zero; }
      }
      void iRefCounted.retain() {
          sc_barcode_scanner_retain(this);
      }
      void iRefCounted.release() {
          sc_barcode_scanner_release(this);
      }
      public System.IntPtr Pointer {
         get { return nativePtr; }
      }
      /// <summary>
      /// The SmartPtr flag is false here, as in the other create methods, but getSession on the
      /// same scanner wraps with true.
      /// </summary>
      public static SmartPtr<ScBarcodeScanner> create(ScRecognitionContext context, ScBarcodeScannerSettings settings) {
  return new SmartPtr<ScBarcodeScanner>(sc_barcode_scanner_new_with_settings(context, settings), false);
      }
      /// <summary>
      /// Each call asks native code for the session and wraps the result with the SmartPtr flag set
      /// to true.
      /// </summary>
      public
      SmartPtr<ScBarcodeScannerSession> getSession() {
          return new SmartPtr<ScBarcodeScannerSession>(sc_barcode_scanner_get_session(this), true);
      }
      public
      void applySettings(ScBarcodeScannerSettings settings) {
          sc_barcode_scanner_apply_settings(this, settings);
      }
      /// <summary>
      /// Returns only when the native call returns; isSetupComplete asks the same question once and
      /// returns at once.
      /// </summary>
      public
      void waitForSetupCompleted() {
          sc_barcode_scanner_wait_for_setup_completed(this);
      }
      public
      bool isSetupComplete() {
          // Converts the native ScBool through ScBoolExt.toBool instead of marshaling it as a
          // managed bool.
          return ScBoolExt.toBool(sc_barcode_scanner_is_setup_complete(this));
      }
      
  }
}
