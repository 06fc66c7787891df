using System;
using Windows.Media.Capture;

namespace Evsanix.BarcodePicker
{
	/// <summary>
	/// Contains information about error that occurred in <see cref="BarcodePicker"/> during its lifetime.
	/// </summary>
	public sealed class PickerFailedEventArgs
	{
		/// <summary>
		/// Error message.
		/// </summary>
		public readonly string Message;

		/// <summary>
		/// Error code.
		/// </summary>
		public readonly int Code;

		/// <summary>
		/// Exception caused by error.
		/// </summary>
		/// <remarks><c>null</c> when <see cref="PickerFailedEventArgs"/> does not contain an exception.</remarks>
		public readonly Exception Exception;

		/// <summary>
		/// HResult becomes the error code, so callers can match it against platform error codes.
		/// </summary>
		internal PickerFailedEventArgs(Exception ex)
		{
			Message = ex.Message;
			Code = ex.HResult;
			Exception = ex;
		}

		internal PickerFailedEventArgs(MediaCaptureFailedEventArgs args)
		{
			// With an empty platform message the result reads "An error occurred during media
			// capture."; otherwise the platform text follows a colon.
			var sMessage = "An error occurred during media capture";
			if (String.IsNullOrEmpty(args.Message))
			{
				sMessage += ".";
			}
			else
			{
				sMessage += ": " + args.Message;
			}

			Code = (int)args.Code;
			Message = sMessage;
			// Capture failures carry no exception, so Exception stays null.
			Exception = null;
		}
	}
}
