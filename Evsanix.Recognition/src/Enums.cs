using System;

namespace Evsanix.Recognition {


    /// <summary>
    /// Barcode symbologies supported by the plugin.
    /// </summary>
    public enum BarcodeSymbology : uint {
		
		/// <summary>
		/// Symbology is not identified. Barcode is empty.
		/// </summary>
		Unknown = 0,
		
		/// <summary>
		/// European Article Number with 13-digits.
		/// The last digit is a check digit.
		/// </summary>
        Ean13 = 0x01,
		
		/// <summary>
		/// European Article Number with 8-digits.
		/// The last digit is a check digit.
		/// </summary>
        Ean8 = 0x02,
		
		/// <summary>
		/// Universal Product Code in its full-length version (UPC-A).
		/// The last digit is a check digit.
		/// </summary>
        Upca = 0x04,
		
		/// <summary>
		/// As UPC-A, but with 2-digit system code and a 6-digit zero-suppressed data.
		/// The last digit is a check digit.
		/// </summary>
        Upce = 0x08,
		
		/// <summary>
		/// Code 128, ISO standard 15417.
		/// </summary>
        Code128 = 0x10,
		
		/// <summary>
		/// Code 39, ISO standard 16388.
		/// </summary>
        Code39 = 0x20,
		
		/// <summary>
		/// Code 93.
		/// </summary>
        Code93 = 0x40,
		
		/// <summary>
		/// 2 Of 5 symbology. ISO: "Information technology -- Automatic identification and data capture techniques -- Bar code symbology -- Interleaved 2 of 5". Also: "ITF-14", "ITF-16".
		/// Check digit configurable.
		/// </summary>
        Interleaved2Of5 = 0x80,
		
		/// <summary>
		/// QR (Quick Response) code (or MicroQR). ISO standard 18004.
		/// </summary>
        Qr = 0x100,
		
		/// <summary>
		/// DataMatrix, ISO standard 16022.
		/// </summary>
        DataMatrix = 0x200,
		
		/// <summary>
		/// PDF417, ISO standard 15438 with support for PPS (Paper Parcel Symbols).
		/// </summary>
        Pdf417 = 0x400,
		
		/// <summary>
		/// Variation of Plessey code.
		/// Modulo 10 check digit mandatory.
		/// </summary>
        MsiPlessey = 0x800,
		
		/// <summary>
		/// GS1 DataBar Omnidirectional
		/// application identifiers with numeric value
		/// </summary>
        Gs1Databar = 0x1000,
		
		/// <summary>
		/// GS1 DataBar Expanded
		/// application identifiers with numeric and alphanumeric value in variable length
		/// </summary>
        Gs1DatabarExpanded = 0x2000,
		
		
		/// <summary>
		/// The GS databar limited.
		/// </summary>
        Gs1DatabarLimited = 0x100000,
		
		/// <summary>
		/// Codabar code.
		/// </summary>
        Codabar = 0x4000,
		
		/// <summary>
		/// The aztec code.
		/// </summary>
        Aztec = 0x8000,
		
		/// <summary>
		/// Two Digit add on. For EAN13, EAN8, UPCA & UPCE.
		/// </summary>
        TwoDigitAddOn = 0x10000,
		
		/// <summary>
		/// Five Digit add on. For EAN13, EAN8, UPCA & UPCE.
		/// </summary>
        FiveDigitAddOn = 0x20000,
		
		/// <summary>
		/// The code11.
		/// </summary>
        Code11 = 0x80000,
		
		/// <summary>
		/// The maxi code.
		/// </summary>
        MaxiCode = 0x40000,
		
		/// <summary>
		/// The code25.
		/// </summary>
        Code25 = 0x200000,
		
		/// <summary>
		/// The micro PDF 417.
		/// </summary>
        MicroPdf417 = 0x400000,
		
		/// <summary>
		/// The rm4scc.
		/// </summary>
        Rm4scc = 0x800000,
		
		/// <summary>
		/// The kix.
		/// </summary>
        Kix = 0x1000000,
		
		/// <summary>
		/// The dot code.
		/// </summary>
        DotCode = 0x2000000,
		
		/// <summary>
		/// The micro qr.
		/// </summary>
        MicroQr = 0x4000000,
		
		/// <summary>
		/// The code32.
		/// </summary>
        Code32 = 0x8000000,
		
		/// <summary>
		/// The lapa4sc.
		/// </summary>
        Lapa4sc = 0x10000000
    }
	
	/// <summary>
	/// Flags that enable optional checksums when decoding certain 1D symbologies.
	/// </summary>
	[Flags]
	public enum Checksum {
		/// <summary>
		/// The checksum none.
		/// </summary>
		None = 0,

		/// <summary>
		/// The mod10 checksum.
		/// </summary>
		Mod10 = 0x01,

		/// <summary>
		/// The mod11 checksum.
		/// </summary>
		Mod11 = 0x02,

		/// <summary>
		/// The mod43 checksum.
		/// </summary>
		Mod43 = 0x100,

		/// <summary>
		/// The mod47 checksum.
		/// </summary>
		Mod47 = 0x04,

		/// <summary>
		/// The mod16 checksum.
		/// </summary>
		Mod16 = 0x200,

		/// <summary>
		/// The mod103 checksum.
		/// </summary>
		Mod103 = 0x10,

		/// <summary>
		/// The mod1010 checksum.
		/// </summary>
		Mod1010 = 0x20,

		/// <summary>
		/// The mod1110 checksum.
		/// </summary>
		Mod1110 = 0x40
	}
	
	/// <summary>
	/// The directions in which the barcode scanner attempts to decode a code.
	/// </summary>
    [Flags]
    public enum CodeDirection {
		
		/// <summary>
		/// No decoding direction specified.
		/// </summary>
        None = 0,
		
		/// <summary>
		/// Decoding direction left to right.
		/// </summary>
        LeftToRight = 0x01,

		/// <summary>
		/// Decoding direction right to left.
		/// </summary>
        RightToLeft = 0x02,
		
		/// <summary>
		/// Decoding direction top to bottom.
		/// </summary>
        TopToBottom = 0x04,
		
		/// <summary>
		/// Decoding direction bottom to top.
		/// </summary>
        BottomToTop = 0x08,

        /// <summary>
        /// Decoding direction vertical.
        /// </summary>
        Vertical = TopToBottom | BottomToTop,

		/// <summary>
		/// Decoding direction horizontal.
		/// </summary>
		Horizontal = LeftToRight | RightToLeft
    }
	
	/// <summary>
	/// If a location constraint is active (another value than "none" set in 'default_search_area' code location), this parameter defines whether the search area is strictly forced and restricts decoders to the selected area.
	/// For example some portions (20%) of the barcode are out of the selected default search are with value "hint".
	/// </summary>
    public enum CodeLocationConstraint
    {
		/// <summary>
		/// The value should be inside the search area.
		/// </summary>
        Restrict = 1,
		/// <summary>
		/// The value can be outside of the search area.
		/// </summary>
        Hint
    }

    /// <summary>
    /// The camera focus modes
    /// </summary>
    [Flags]
    public enum CameraFocusMode : uint {
        /// <summary>
        /// Unknown focus mode
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Fixed focus camera setting
        /// </summary>
        Fixed = 1,

        /// <summary>
        /// Auto focus camera setting
        /// </summary>
        Auto = 2,

        /// <summary>
        /// Manual focus mode
        /// </summary>
        Manual = 4
    }

    /// <summary>
    /// Image layouts
    /// </summary>
    public enum ImageLayout {
        /// <summary>
        /// Unknown layout
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 8-bit gray image
        /// </summary>
        Gray8U = 1,

        /// <summary>
        /// 8-bit RGB image
        /// </summary>
        Rgb8U = 2,

        /// <summary>
        /// 8-bit RGBA image
        /// </summary>
        Rgba8U = 4,

        /// <summary>
        /// Y8U CbCr8U interleaved YUV image. Y plane followed by interleaved CbCr (16-bit) plane. Also referred to as NV12 in Android.
        /// </summary>
        YpCbCr8U = 8,

        /// <summary>
        /// Y8U CrCb8U interleaved YUV image. Y plane followed by interleaved CrCb (16-bit) plane. Also referred to as NV21 in Android.
        /// </summary>
        YpCrCb8U = 16,

        /// <summary>
        /// YUYV 8-bit packed YUV image
        /// </summary>
        Yuyv8U = 32
    }
}
