namespace Evsanix.Recognition {
    public delegate void BarcodesHandler(Recognizer sender, Barcode[] codes);

    public delegate void RecognitionFailedDelegate(string message);

    /// <summary>
    /// Values are single bits, so the native engine can report combinations, though the enum is not
    /// marked Flags.
    /// </summary>
    public enum CompositeFlag {
        /// <summary>
        /// No composite data was found.
        /// </summary>
        None = 0,

        /// <summary>
        /// The code was parsed as Unknown composite.
        /// </summary>
        Unknown = 1,

        /// <summary>
        /// The code was parsed as a linked composite.
        /// </summary>
        Linked = 2,

        /// <summary>
        /// The code was parsed as Gs1TypeA composite.
        /// </summary>
        Gs1TypeA = 4,

        /// <summary>
        /// The code was parsed as Gs1TypeB composite.
        /// </summary>
        Gs1TypeB = 8,

        /// <summary>
        /// The code was parsed as Gs1TypeC composite.
        /// </summary>
        Gs1TypeC = 16
    }
}
