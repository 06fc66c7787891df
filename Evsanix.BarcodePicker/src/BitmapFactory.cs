namespace Evsanix.BarcodePicker
{
    #region Usings
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Threading.Tasks;
    using Windows.UI;
    using Windows.Storage.Streams;
    using Windows.UI.Xaml.Media;
    using Windows.Graphics.Imaging;
    using Windows.UI.Xaml.Media.Imaging;
    #endregion

    internal static class BitmapFactory
    {
        /// <summary>
        /// Decodes the image, passes its raw pixel bytes through a hue matrix built from color, and
        /// copies the result into a new WriteableBitmap.
        /// </summary>
        private static async Task<WriteableBitmap> FromStream(IRandomAccessStream stream, Color color)
        {
            var decoder = await BitmapDecoder.CreateAsync(stream);

            var bitmapTransform = new BitmapTransform();

            BitmapPixelFormat bpf = BitmapPixelFormat.Bgra8;
            // Pixels come out as 8-bit BGRA with straight alpha, the layout the hue matrix reads
            // and premultiplies into the bitmap's own, rotated per EXIF, so the bitmap below is
            // sized with the oriented width and height.
            PixelDataProvider pixelData = await decoder.GetPixelDataAsync(bpf, BitmapAlphaMode.Straight, bitmapTransform, ExifOrientationMode.RespectExifOrientation, ColorManagementMode.ColorManageToSRgb);
            byte[] pixelBytes = pixelData.DetachPixelData();

            var hueMatrix = new BitmapHueMatrix(color);
            // The bytes are transformed in place; the array is then copied into the bitmap's pixel
            // buffer.
            hueMatrix.transform(pixelBytes, pixelBytes.Length);

            //now write the bytes to a WriteableBitmap
            var wBitmap = new WriteableBitmap((int)decoder.OrientedPixelWidth, (int)decoder.OrientedPixelHeight);
            using (Stream wBitmapPixelBufferStream = wBitmap.PixelBuffer.AsStream())
            {
                wBitmapPixelBufferStream.Seek(0, SeekOrigin.Begin);
                // The count written is the buffer length, not the array length, so the array must
                // hold at least width times height times four bytes.
                wBitmapPixelBufferStream.Write(pixelBytes, 0, (int)wBitmapPixelBufferStream.Length);
            }

            return wBitmap;
        }

        /// <summary>
        /// resourceName must be the full manifest resource name in this assembly.
        /// </summary>
        public static async Task<WriteableBitmap> FromResource(string resourceName, Color color)
        {
            Assembly assembly = typeof(BitmapFactory).GetTypeInfo().Assembly;
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var randomAccessStream = stream.AsRandomAccessStream())
            {
                // The await stays inside the using blocks so the streams are still open while
                // decoding reads them.
                return await FromStream(randomAccessStream, color);
            }
        }
    }
}
