namespace Evsanix.BarcodePicker
{

    /// <summary>
    /// This class allows setting the license key. This is a static class.
    /// </summary>
    public static class EvsanixLicense
    {
        /// <summary>
        /// Gets or sets the AppKey.
        /// </summary>
        /// <value>
        /// The AppKey.
        /// </value>
        public static string AppKey
        {
            // No validation is done here; any string, null included, is stored as is.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ExternalId of who is using the license.
        /// </summary>
        /// <value>
        /// The ExternalId.
        /// </value>
        public static string ExternalId
        {
            // Like AppKey, this is a plain static value shared by the whole process.
            get;
            set;
        }
    }
}
