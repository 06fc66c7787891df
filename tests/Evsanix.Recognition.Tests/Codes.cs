using System.Collections.Generic;
using System.Linq;
using Evsanix.Recognition;
using Xunit;
using ZXing;
using ZXing.Common;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evsanix.Tests
{
    /// <summary>
    /// Barcode images made with ZXing's encoders, and the pieces a caller of the library brings.
    /// </summary>
    public static class Codes
    {
        /// <summary>
        /// A gray image, one byte a pixel, white with the code filling it.
        /// </summary>
        public static byte[] Gray(BarcodeFormat format, string text, int width, int height)
        {
            return Draw(Enumerable.Repeat((byte)255, width * height).ToArray(), width, format, text, 0, 0, width, height);
        }

        /// <summary>
        /// Draws the code into a gray image of the given width, at (left, top).
        /// </summary>
        public static byte[] Draw(byte[] image, int width, BarcodeFormat format, string text, int left, int top, int codeWidth, int codeHeight)
        {
            var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.CHARACTER_SET, "UTF-8" } };
            var matrix = new MultiFormatWriter().encode(text, format, codeWidth, codeHeight, hints);
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    image[(top + y) * width + left + x] = matrix[x, y] ? (byte)0 : (byte)255;
            return image;
        }

        public const int W = 400, H = 150;

        /// <summary>
        /// Two Code 128 codes side by side in a W x H image: "LEFT" and "RIGHT".
        /// </summary>
        public static byte[] TwoCodes()
        {
            var image = Enumerable.Repeat((byte)255, W * H).ToArray();
            Draw(image, W, BarcodeFormat.CODE_128, "LEFT", 0, 0, 190, H);
            return Draw(image, W, BarcodeFormat.CODE_128, "RIGHT", 210, 0, 190, H);
        }

        public static byte[] Inverted(byte[] gray)
        {
            return gray.Select(v => (byte)(255 - v)).ToArray();
        }

        public static BarcodeScannerSettings Settings(params BarcodeSymbology[] enabled)
        {
            var settings = new BarcodeScannerSettings();
            foreach (var symbology in enabled)
                settings.EnableSymbology(symbology);
            return settings;
        }

        public static ImageDescription GrayDescription(int width, int height)
        {
            return new ImageDescription { Layout = ImageLayout.Gray8U, Width = (uint)width, Height = (uint)height, MemorySize = (uint)(width * height) };
        }

        /// <summary>
        /// Processes the frames with a scanner of these settings and returns the newly recognized
        /// codes' data after each frame.
        /// </summary>
        public static List<string[]> Scan(BarcodeScannerSettings settings, int width, int height, params byte[][] frames)
        {
            var results = new List<string[]>();
            using (var context = new RecognitionContext("", null))
            using (var scanner = new BarcodeScanner(context, settings))
            using (var sequence = context.StartFrameSequence())
            using (var format = Codes.GrayDescription(width, height)) {
                foreach (var frame in frames) {
                    sequence.ProcessFrame(format, frame);
                    results.Add(scanner.Session.GetNewlyRecognizedCodes().Select(c => c.Data).ToArray());
                }
            }
            return results;
        }

        public class Client : iRecognizerClient
        {
            public string apiKey { get { return ""; } }
            public string tempFolderPath { get { return System.IO.Path.GetTempPath(); } }
            public string externalId { get { return null; } }
        }
    }
}
