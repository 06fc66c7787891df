using System;
using System.Linq;

namespace Evsanix.BarcodePicker
{
    using Windows.UI;

    /// <summary>
    /// Rotates each pixel's hue by the angle from the given color's hue to 184 degrees, while grays
    /// stay gray.
    /// </summary>
    struct BitmapHueMatrix
    {
        private readonly float[,] matrix;
        /// <summary>
        /// The matrix depends only on the color's hue. Example: (255,128,0) has hue about 30.1, so
        /// the rotation is about 153.9 degrees.
        /// </summary>
        public BitmapHueMatrix(Color color)
        {
            float fHue = 184.0f;
            {
                // calculate hue of current color   
                float fCurHue = getHue(color.R, color.G, color.B);
                // calculate rotation matrix to map current hue to targetHue
                matrix = rotationMatrix(fHue - fCurHue);
            }
        }

        // calculate hue of a rgb color
        // http://www.actapress.com/Abstract.aspx?paperId=25131
        private static float getHue(byte red, byte green, byte blue)
        {
            float minRGB = Math.Min(Math.Min(red, green), blue);
            float maxRGB = Math.Max(Math.Max(red, green), blue);

            // Grays, black and white have no hue and count as 0.
            if (maxRGB == minRGB)
                return 0;

            float hue = 0;
            if (maxRGB == red)
                hue = (green - blue) / (maxRGB - minRGB);
            else if (maxRGB == green)
                hue = 2f + (blue - red) / (maxRGB - minRGB);
            else
                hue = 4f + (red - green) / (maxRGB - minRGB);

            // Each sector is 60 degrees wide. Example: (255,0,128) gives -0.502 * 60 = -30.1,
            // which wraps to 329.9.
            hue *= 60;
            if (hue < 0)
                hue += 360;

            return hue;
        }

        // calculate rotation matrix for mapping current hue to a target hue
        private static float[,] rotationMatrix(float fHue)
        {
            // Rotation about the gray axis (1,1,1)/sqrt(3); an angle of 0 yields the identity.
            float cos = (float)Math.Cos(fHue * Math.PI / 180);
            float sin = (float)Math.Sin(fHue * Math.PI / 180);

            return new float[,]{
				{ cos + (1f - cos)/3, 0.33333333f * (1f -cos) - sqrtf(0.33333333f) * sin, 0.33333333f * (1f - cos) + sqrtf(0.33333333f) * sin },
				{ 0.33333333f * (1f - cos) + sqrtf(0.33333333f) * sin, cos + 0.33333333f * (1f - cos), 0.33333333f * (1 - cos) - sqrtf(0.33333333f) * sin },
				{ 0.33333333f * (1f - cos) - sqrtf(0.33333333f) * sin, 0.33333333f * (1f - cos) + sqrtf(0.33333333f) * sin, cos + 0.33333333f * (1 - cos) } };
        }

        private static float sqrtf(float val)
        {
            return (float)Math.Sqrt(val);
        }

        private static byte clamp(float v)
        {
            if (v < 0)
                return 0;
            if (v > 255)
                return 255;
            // The cast truncates, so 254.9 becomes 254.
            return (byte)v;
        }

        /// <summary>
        /// Expects 4 bytes per pixel in B,G,R,A order with straight alpha, and length must be a
        /// multiple of 4 no larger than the buffer. Read in that order the rotation runs the other
        /// way, so hue 184 lands on the given color. Alpha itself is left unchanged.
        /// </summary>
        public void transform(byte[] buff, int length)
        {
            // apply transform on each pixel
            float fNormalizationFactor = 1.0f / 255.0f;
            for (int i = 0; i < length; i += 4)
            {
                byte B = buff[i + 0];
                byte G = buff[i + 1];
                byte R = buff[i + 2];
                byte A = buff[i + 3];

                // Scales the result by alpha, so A = 128 roughly halves each channel and A = 0
                // yields black.
                float A_coeff = fNormalizationFactor * A;

                // multiply RGB with hue rotation matrix to obtain new RGB values
                byte tB = clamp((B * matrix[0, 0] + G * matrix[0, 1] + R * matrix[0, 2]) * A_coeff);
                byte tG = clamp((B * matrix[1, 0] + G * matrix[1, 1] + R * matrix[1, 2]) * A_coeff);
                byte tR = clamp((B * matrix[2, 0] + G * matrix[2, 1] + R * matrix[2, 2]) * A_coeff);

                buff[i + 0] = tB;
                buff[i + 1] = tG;
                buff[i + 2] = tR;
            }
        }
    }
}
