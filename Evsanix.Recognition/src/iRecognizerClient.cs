namespace Evsanix.Recognition
{
	/// <summary>
	/// A required object that's used to authenticate the client with the recognition service, 
	/// provide information about the client and tweak certain settings.
	/// </summary>
	public interface iRecognizerClient
	{
		/// <summary>
		/// A string value required by the Evsanix server to identify your application.
		/// You can provide an empty string if you are only using the capture API and not relying on any data from the recognition service.
		/// </summary>
        string apiKey { get; }
		
        /// <summary>
		/// A path to a directory on disk which can be used by the plugin to store temporary files.
		/// If you don't provide a writable path the plugin will disable the object tracking feature.
		/// </summary>
        string tempFolderPath { get; }

		/// <summary>
		/// an ExternalId has been DEPRECATED starting from version 2.11.  If the ExternalId is set it will be ignored silently.  
		/// Please use ScanCountLimit (<see cref="Evsanix.Recognition.ScanCountLimit"/>) instead as an alternative to segment your user base.  
		/// We generate a random UUID per device installation that you can use to separate out your end users. 
		/// </summary>
		/// <value>The external identifier.</value>
        string externalId { get; }
    }
}
