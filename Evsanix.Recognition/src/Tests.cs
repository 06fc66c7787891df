/*
 * Creates a recognition context from fixed device details, passing null for the uuid and for the
 * last argument, and throws if the returned handle is empty.
 */
using System;
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    public static class Tests
    {
        public static void Test1()
        {
            var key = "YOUR_LICENSE_KEY";
            var path = @"C:\Temp\2remove\EvsanixTemp";
            var platform = @"windows";
            var platformVersion = "8.1";
            var framework = "native";
            var deviceName = "ASUS|All Series";
            var deviceModelName = "BarcodeScannerWin8";
            string uuid = null;
            var context = ScRecognitionContext.create(key, path, platform, platformVersion, framework, deviceName, deviceModelName, uuid, null);
            if (context.isEmpty)
                throw new Exception("ScRecognitionContext.create failed");
        }
    }
}
