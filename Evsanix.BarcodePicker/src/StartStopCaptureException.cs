/*
 * Wraps a video capture start or stop failure, naming which one failed in the message and keeping
 * the cause as the inner exception.
 */
using System;

namespace Evsanix.BarcodePicker
{
	internal class StartStopCaptureException : Exception
	{
		#region Construction and Destruction

		private static string errMessage(bool start, Exception innerException)
		{
			if (start)
			{
				return "Unable to start video capture: " + innerException.Message;
			}

			return "Unable to stop video capture: " + innerException.Message;
		}

		public StartStopCaptureException(bool start, Exception innerException) : base(errMessage(start, innerException), innerException) { }

		#endregion
	}
}
