namespace Evsanix.Recognition
{
	/// <summary>
	/// Device information object that is sent when instanciating a recognizer.
	/// Filling this object is used to give information about the runtime environnment to help the SDK optimize settings for optimal performance.
	/// You can find a ready to use implementation in the extra objects in the plugins. But default values will work as well.
	/// </summary>
    public interface iDeviceInfo
    {
		/// <summary>
		/// Your platform. E.g: your app is running in ipad 2 mini ios 7.1.1 then platform is "iOS"
		/// </summary>
		/// <value>The platform.</value>
        string platform { get; }

		/// <summary>
		/// The platform version. E.g: your app is running in ipad 2 mini ios 7.1.1 then Platform_version is "7.1.1"
		/// </summary>
		/// <value>The version.</value>
        string platform_version { get; }
		
		/// <summary>
		/// The framework. E.g: your app is developped using Xamarin, then framework is "Xamarin"
		/// </summary>
		/// <value>The framework.</value>
        string framework { get; }

		/// <summary>
		/// Specific device model. E.g: your app is running in ipad 2 mini ios 7.1.1 then device_model is "ipad2,5"
		/// </summary>
		/// <value>The model.</value>
        string device_model_name { get; }
		
		/// <summary>
		/// The app identifier. E.g: com.evsanix.barcodescanner.MyApp
		/// </summary>
		/// <value>The app unique identifier.</value>
        string application_id { get; }

		/// <summary>
		/// Specific device name. E.g: your app is running in ipad 2 mini ios 7.1.1 then device_name is "ipad2mini42-103-1-33"
		/// </summary>
		/// <value>The name.</value>
        string device_name { get; }
    }
}
