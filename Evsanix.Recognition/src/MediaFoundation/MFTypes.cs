namespace Evsanix.Recognition.MediaFoundation {
    /// <summary>
    /// Constants which indicate how a video stream is interlaced.
    /// </summary>
    public enum MFVideoInterlaceMode : uint {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Progressive
        /// </summary>
        Progressive = 2,

        /// <summary>
        /// Upper field first (or top field first)
        /// </summary>
        FieldInterleavedUpperFirst = 3,

        /// <summary>
        /// Lower field first (or bottom field first)
        /// </summary>
        FieldInterleavedLowerFirst = 4,

        /// <summary>
        /// Upper field only
        /// </summary>
        FieldSingleUpper = 5,

        /// <summary>
        /// Lower field only
        /// </summary>
        FieldSingleLower = 6,

        /// <summary>
        /// Mixed progressive and interlaced
        /// </summary>
        MixedInterlaceOrProgressive = 7
    }

    /// <summary>
    /// Constants which indicate the matrix that is used in the conversion between Y'PbPr and Y'CbCr (MPEG2, H.264).
    /// </summary>
    public enum MFVideoTransferMatrix : uint {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// BT.709
        /// </summary>
        BT709 = 1,

        /// <summary>
        /// BT.601
        /// </summary>
        BT601 = 2,

        /// <summary>
        /// SMPTE 240M
        /// </summary>
        SMPTE240M = 3
    }
}
