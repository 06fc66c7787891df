/*
 * Reads the header's tokens, picks the pixel layout from the magic token, and reads the pixels
 * into a buffer sized by the description's stride. The buffer goes to a Scanner with every
 * symbology enabled as a pinned address. The program then polls until the scanner is ready for
 * another sample, ends scanning and frees the buffer. Exit code 2 means bad usage or an unknown
 * format, 1 that no code was found, and 0 that at least one was found.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Evsanix.Recognition;

// Reads a binary PGM (P5) or PPM (P6) image, feeds it to Scanner as one camera frame and prints
// every code that is newly recognized in it.
class ScanImage : iRecognizerClient
{
    public string apiKey { get { return ""; } }
    public string tempFolderPath { get { return Path.GetTempPath(); } }
    public string externalId { get { return null; } }

    /// <summary>
    /// Skips whitespace and '#' comments up to the line end, then reads until whitespace, which it
    /// consumes; for "P5\n# x\n640 480" successive calls give "P5", "640" and "480", and at end of
    /// stream an empty string.
    /// </summary>
    static string token(Stream s)
    {
        var sb = new StringBuilder();
        int c;
        while ((c = s.ReadByte()) >= 0) {
            if (c == '#') { while ((c = s.ReadByte()) >= 0 && c != '\n') { } continue; }
            if (char.IsWhiteSpace((char)c)) { if (sb.Length > 0) break; continue; }
            sb.Append((char)c);
        }
        return sb.ToString();
    }

    static int Main(string[] args)
    {
        if (args.Length != 1) {
            Console.Error.WriteLine("usage: ScanImage image.pgm|image.ppm");
            return 2;
        }
        using (var file = File.OpenRead(args[0])) {
            string magic = token(file);
            int width = int.Parse(token(file)), height = int.Parse(token(file));
            token(file); // maximum value, 255
            var layout = magic == "P5" ? ImageLayout.Gray8U : magic == "P6" ? ImageLayout.Rgb8U : ImageLayout.Unknown;
            if (layout == ImageLayout.Unknown) {
                Console.Error.WriteLine("not a binary PGM or PPM image");
                return 2;
            }
            var format = new ImageDescription { Layout = layout, Width = (uint)width, Height = (uint)height };
            // The buffer holds height rows at the stride the description reports, and ReadExactly
            // throws if the file ends sooner.
            format.MemorySize = format.GetStride() * (uint)height;
            var pixels = new byte[format.MemorySize];
            file.ReadExactly(pixels);

            var settings = new BarcodeScannerSettings();
            foreach (BarcodeSymbology symbology in Enum.GetValues(typeof(BarcodeSymbology)))
                if (symbology != BarcodeSymbology.Unknown) settings.EnableSymbology(symbology);

            var scanner = new Scanner(new ScanImage(), (int)format.GetStride(), format, settings);
            var done = new ManualResetEventSlim();
            int found = 0;
            scanner.onNewlyRecognized += (sender, codes) => {
                foreach (var code in codes) {
                    Console.WriteLine("{0} at {1}", code, code.Location);
                    found++;
                }
            };
            scanner.onFail += message => Console.Error.WriteLine("failed: " + message);
            scanner.beginScanning();
            // Pinned so the address handed to haveFrame stays valid while the scanner reads it; it
            // is freed only after scanning ends.
            var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            scanner.haveFrame(handle.AddrOfPinnedObject(), 0);
            while (!scanner.isReadyForSample()) Thread.Sleep(10);
            scanner.endScanning();
            handle.Free();
            scanner.Dispose();
            if (found == 0) Console.WriteLine("no code found");
            return found > 0 ? 0 : 1;
        }
    }
}
