/*
 * Extension method that renders a camera media type as one line, "width x height, rate fps, name",
 * where the subtype name comes from MFMediaType.resolveName.
 */
using System;
using Evsanix.Recognition.MediaFoundation;
using VideoInputRT.Interop;

// A few handy extension methods. 
namespace Evsanix.BarcodePicker.Interop
{
    internal static class InteropUtils
    {

        public static String toString(this VideoInputRT.Interop.MediaType mt)
        {
            return String.Format("{0} x {1}, {2} fps, {3}", 
                        mt.width, 
                        mt.height, 
                        mt.frameRate, 
                        MFMediaType.resolveName(mt.videoSubtype));
        }
    }
}
