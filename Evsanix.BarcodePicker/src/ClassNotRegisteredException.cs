using System;

namespace Evsanix.BarcodePicker
{
	/// <summary>
	/// This exception is thrown when the app does not declare the frame access protocol.
	/// </summary>
	/// <seealso cref="T:System.Exception" />
	public class ClassNotRegisteredException : Exception
	{
		/// <summary>
		/// Raised when activating the frame access class fails; the message points to the manifest
		/// declaration that is needed.
		/// </summary>
		internal ClassNotRegisteredException() : base("Could not activate class VideoInputRT.FrameAccess. Make sure it is listed as an activatable class in your app manifest.")
		{
		}
	}
}
