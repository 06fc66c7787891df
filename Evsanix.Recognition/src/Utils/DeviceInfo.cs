/*
 * Supplies platform, version, framework, model and application id details to the native context.
 * Windows Runtime types are looked up by name through reflection, so the code also loads where
 * they are absent. Every lookup degrades to null or a default: a missing type, a missing property
 * or a failed activation never stops construction. The model name is read once in the constructor,
 * while platform_version and application_id are queried again on each access.
 */
using Evsanix.Recognition.Interop;
using System;
using System.Reflection;

namespace Evsanix.Recognition.Utils
{
    public sealed class DeviceInfo : iDeviceInfo
    {
        /// <summary>
        /// Static and shared by all instances; defaults to "native" until changed.
        /// </summary>
        static string s_usedFramework = "native";

        public static string usedFramework
        {
            get { return s_usedFramework; }
            set { s_usedFramework = value; }
        }

        public DeviceInfo()
        {
            device_model_name = tryGetDeviceModelName();
            // A missing result, the empty pair "|" and the generic manufacturer/product pair are
            // all reported as "unknown".
            if (device_model_name == null || device_model_name == "|" || device_model_name == "System manufacturer|System Product Name")
            {
                device_model_name = "unknown";
            }

            device_name = null;
        }

        /// <summary>
        /// Gets the platform. This will always be windows.
        /// </summary>
        string iDeviceInfo.platform { get { return "windows"; } }

        private static string tryGetDeviceModelName()
        {
            // Type.GetType returns null rather than throwing when the Windows Runtime type cannot
            // be loaded, which ends the lookup early.
            Type easClientDeviceInformation = Type.GetType("Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation, Windows, ContentType=WindowsRuntime");
            if (easClientDeviceInformation == null)
            {
                return null;
            }

            try
            {
                object clientDeviceInformation = Activator.CreateInstance(easClientDeviceInformation);
                PropertyInfo systemManufacturerProperty = easClientDeviceInformation.GetRuntimeProperty("SystemManufacturer");
                PropertyInfo systemProductNameProperty = easClientDeviceInformation.GetRuntimeProperty("SystemProductName");
                if (systemManufacturerProperty == null || systemProductNameProperty == null || clientDeviceInformation == null)
                {
                    return null;
                }
                // Manufacturer and product are joined with "|", the same form as the strings
                // checked in the constructor.
                return systemManufacturerProperty.GetValue(clientDeviceInformation).ToString() + "|" + systemProductNameProperty.GetValue(clientDeviceInformation).ToString();
            }
            catch (TargetInvocationException)
            {
                // Only TargetInvocationException is caught; other exceptions from reflection
                // propagate to the constructor.
                return null; // errors with: no package identity
            }
        }

        internal static string tryFindOsVersion()
        {
            // The same null-on-missing lookup as above. When null is returned, platform_version
            // falls back to a default.
            Type analyticsInfo = Type.GetType("Windows.System.Profile.AnalyticsInfo, Windows, ContentType=WindowsRuntime");
            Type analyticsVersionInfoType = Type.GetType("Windows.System.Profile.AnalyticsVersionInfo, Windows, ContentType=WindowsRuntime");
            if (analyticsInfo == null || analyticsVersionInfoType == null)
            {
                Logger.info("Apparently you are not on Windows 10");
                return null;
            }

            PropertyInfo versionInfoProperty = analyticsInfo.GetRuntimeProperty("VersionInfo");
            // VersionInfo is a static property, so it is read with a null target.
            object analyticsVersionInfoObject = versionInfoProperty.GetValue(null);

            PropertyInfo deviceFamilyVersionProperty = analyticsVersionInfoType.GetRuntimeProperty("DeviceFamilyVersion");
            long deviceFamilyVersionNumber;

            // DeviceFamilyVersion is read as a decimal string holding one 64-bit integer.
            if (!long.TryParse(deviceFamilyVersionProperty.GetValue(analyticsVersionInfoObject).ToString(), out deviceFamilyVersionNumber))
            {
                Logger.info("Can't parse version number");
                return null;
            }

            // The integer packs four 16-bit parts, high to low. Each shift moves one part to the
            // bottom and the UInt16 cast keeps only those 16 bits. For example, 10, 0, 15063 and 0
            // in the four slots give 10.0.15063.0.
            var realVersion = new Version((UInt16)(deviceFamilyVersionNumber >> 48),
                                            (UInt16)(deviceFamilyVersionNumber >> 32),
                                            (UInt16)(deviceFamilyVersionNumber >> 16),
                                            (UInt16)(deviceFamilyVersionNumber >> 0));
            Logger.info("UAP Version is " + realVersion);
            return realVersion.ToString();
        }

        private static bool isRunningOnPhone()
        {
            Type easClientDeviceInformation = Type.GetType("Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation, Windows, ContentType=WindowsRuntime");

            if (easClientDeviceInformation == null)
            {
                return false;
            }
            PropertyInfo operatingSystem = easClientDeviceInformation.GetRuntimeProperty("OperatingSystem");
            if (operatingSystem == null)
            {
                return false;
            }
            try
            {
                object clientDeviceInformation = Activator.CreateInstance(easClientDeviceInformation);
                // The device counts as a phone only when OperatingSystem reads exactly
                // "WindowsPhone".
                return operatingSystem.GetValue(clientDeviceInformation).ToString() == "WindowsPhone";
            }
            catch (TargetInvocationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the platform version, prefixed with "phone-" when running on a phone.
        /// </summary>
        string iDeviceInfo.platform_version {
            get {
                // Computed again on every read: both reflection probes run each time.
                string version = tryFindOsVersion();
                if (version == null)
                {
                    version = "8.1"; // assume version 8.1
                }

                if (isRunningOnPhone())
                {
                    // For example, a phone reporting 10.0.15063.0 gives "phone-10.0.15063.0".
                    return "phone-" + version;
                }
                else
                    return version;
            }
        }
        
        /// <summary>
        /// Gets the framework if some custom framework is used (e.g Xamarin)
        /// </summary>
        string iDeviceInfo.framework { get { return usedFramework; } }
        /// <summary>
        /// Gets the device model name including vendor name. If not provided this can be anything else such as "unknown" or "ASUS|Transformer".
        /// </summary>
        public string device_model_name { get; private set; }

        /// <summary>
        /// Gets the current application identifier. Only used on Windows Store Apps.
        /// </summary>
        string iDeviceInfo.application_id
        {
            get
            {
                // Outside a packaged app the Windows Runtime types may be absent, and then null is
                // returned.
                Type packageType = Type.GetType("Windows.ApplicationModel.Package, Windows, ContentType=WindowsRuntime");
                Type packageIdType = Type.GetType("Windows.ApplicationModel.PackageId, Windows, ContentType=WindowsRuntime");
                if (packageType == null || packageIdType == null)
                {
                    return null;
                }
                PropertyInfo currentProperty = packageType.GetRuntimeProperty("Current");
                PropertyInfo nameProperty = packageIdType.GetRuntimeProperty("Name");
                PropertyInfo idProperty = packageType.GetRuntimeProperty("Id");
                if (currentProperty == null || nameProperty == null || idProperty == null)
                {
                    return null;
                }
                try
                {
                    // Package.Current can throw when there is no package identity. Reflection
                    // wraps that error in a TargetInvocationException, which the catch below turns
                    // into null.
                    object currentPackage = currentProperty.GetValue(null);
                    if (currentPackage == null)
                    {
                        return null;
                    }
                    object currentPackageId = idProperty.GetValue(currentPackage);
                    // A null package name yields null instead of throwing.
                    return nameProperty.GetValue(currentPackageId)?.ToString();
                }
                catch (TargetInvocationException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the name of the device. Not provided; always null.
        /// </summary>
        public string device_name { get; private set; }
    }
}
