/*
 * Describes the memory layout of a camera frame to the native recognizer, keeping every value in a
 * native description object that each property reads or writes directly. It can be built empty and
 * filled in by hand. It can also be built from a Media Foundation subtype, in which case a static
 * table maps the subtype to a setup routine that fills in size, layout and plane values. GetStride
 * derives the packed row length from the layout, and the instance owns the native object until
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evsanix.Recognition.Interop;
using Evsanix.Recognition.MediaFoundation;

namespace Evsanix.Recognition
{
    public class ImageDescription : IDisposable
    {
        private readonly SmartPtr<ScImageDescription> m_ptr;

        /// <summary>
        /// Null when built with the parameterless constructor; holds the subtype given to the
        /// subtype constructor.
        /// </summary>
        public readonly Guid? mediaFoundationSubtype;

        public ImageLayout Layout {
            get { return ScImageDescription.sc_image_description_get_layout(m_ptr.value);  }
            set { ScImageDescription.sc_image_description_set_layout(m_ptr.value, value); }
        }

        public uint Width {
            get { return ScImageDescription.sc_image_description_get_width(m_ptr.value); }
            set { ScImageDescription.sc_image_description_set_width(m_ptr.value, value); }
        }

        public uint Height {
            get { return ScImageDescription.sc_image_description_get_height(m_ptr.value); }
            set { ScImageDescription.sc_image_description_set_height(m_ptr.value, value); }
        }

        public uint FirstPlaneOffset {
            get { return ScImageDescription.sc_image_description_get_first_plane_offset(m_ptr.value); }
            set { ScImageDescription.sc_image_description_set_first_plane_offset(m_ptr.value, value); }
        }
        public uint FirstPlaneRowBytes {
            get { return ScImageDescription.sc_image_description_get_first_plane_row_bytes(m_ptr.value); }
            set { ScImageDescription.sc_image_description_set_first_plane_row_bytes(m_ptr.value, value); }
        }
        public uint SecondPlaneRowBytes {
            get { return ScImageDescription.sc_image_description_get_second_plane_row_bytes(m_ptr.value); }
            set { ScImageDescription.sc_image_description_set_second_plane_row_bytes(m_ptr.value, value); }
        }
        public uint SecondPlaneOffset {
            get { return ScImageDescription.sc_image_description_get_second_plane_offset(m_ptr.value); }
            set { ScImageDescription.sc_image_description_set_second_plane_offset(m_ptr.value, value); }
        }


        public uint MemorySize {
            get { return ScImageDescription.sc_image_description_get_memory_size(m_ptr.value); }
            set { ScImageDescription.sc_image_description_set_memory_size(m_ptr.value, value); }
        }


        public ImageDescription()
        {
            m_ptr = ScImageDescription.create();
        }

        public void Dispose()
        {
            m_ptr.Dispose();
        }

        internal ScImageDescription interopObject { get { return m_ptr.value; } }

        /// <summary>
        /// Maps each supported Media Foundation subtype to the routine that fills in a description,
        /// and also serves as the list of supported subtypes. YUY2 and UYVY share one routine.
        /// </summary>
        private static readonly Dictionary<Guid, Action<ImageDescription, uint, uint>> s_mfSetupFuncs;

        static ImageDescription()
        {
            s_mfSetupFuncs = new Dictionary<Guid, Action<ImageDescription, uint, uint>>
            {
                { MFMediaType.RGB24, setupRgb24 },
                { MFMediaType.YUY2, setupYuv },
                { MFMediaType.UYVY, setupYuv },
                { MFMediaType.NV12, setupNv12 },
                { MFMediaType.I420, setupI420 },
            };
        }

        public static bool isMfSubtypeSupported(Guid subtype)
        {
            return s_mfSetupFuncs.ContainsKey(subtype);
        }

        public static Guid[] getSupportedMfSubtypes()
        {
            return s_mfSetupFuncs.Keys.ToArray();
        }

        /// <summary>
        /// Throws ArgumentException before any property is set if the subtype has no entry in the
        /// table. Otherwise the matching routine fills in the native object, which the chained
        /// constructor has already created.
        /// </summary>
        public ImageDescription (Guid subtype, int width, int height)
            : this()
        {
            Action<ImageDescription, uint, uint> setupFunc;
            if(!s_mfSetupFuncs.TryGetValue(subtype, out setupFunc))
            {
                throw new ArgumentException("Unsupported media foundation subtype");
            }

            mediaFoundationSubtype = subtype;

            setupFunc(this, (uint)width, (uint)height);
        }

        /// <summary>
        /// Three bytes per pixel, tightly packed, so 640x480 needs 921600 bytes.
        /// </summary>
        static void setupRgb24(ImageDescription d, uint w, uint h)
        {
            d.Width = w;
            d.Height = h;
            d.Layout = ImageLayout.Rgb8U;
            d.MemorySize = w * h * 3;
        }

        /// <summary>
        /// Two bytes per pixel in one interleaved plane, so a 640-wide frame has 1280-byte rows and
        /// 640x480 takes 614400 bytes. Both packed 4:2:2 subtypes get the Yuyv8U layout.
        /// </summary>
        static void setupYuv(ImageDescription d, uint w, uint h)
        {
            d.Width = w;
            d.Height = h;
            d.Layout = ImageLayout.Yuyv8U;
            d.MemorySize = w * h * 2;
            d.FirstPlaneRowBytes = w * 2;
            d.SecondPlaneRowBytes = 0;
            d.SecondPlaneOffset = w * h * 2;
        }

        static void setupNv12(ImageDescription d, uint w, uint h)
        {
            d.Width = w;
            d.Height = h;
            // The luma plane is described as gray. The second plane starts right after it, at w*h,
            // which is 307200 for 640x480; the whole frame is one and a half bytes per pixel.
            d.Layout = ImageLayout.Gray8U;
            d.MemorySize = w * h * 3 / 2;
            d.SecondPlaneOffset = w * h;
            d.FirstPlaneRowBytes = w;
            d.SecondPlaneRowBytes = w * 2;
        }

        /// <summary>
        /// Only the w*h luma bytes are described, as a gray image without plane offsets, so 640x480
        /// gives 307200 bytes.
        /// </summary>
        static void setupI420(ImageDescription d, uint w, uint h)
        {
            d.Width = w;
            d.Height = h;
            d.Layout = ImageLayout.Gray8U;
            d.MemorySize = (w) * (h);
        }

        /// <summary>
        /// Bytes per row with no padding for the current layout, e.g. 1920 for a 640-wide RGB
        /// image; any layout besides the three listed throws.
        /// </summary>
        public uint GetStride()
        {
            switch (Layout) {
                case ImageLayout.Rgb8U: return 3 * Width;
                case ImageLayout.Gray8U: return Width;
                case ImageLayout.Yuyv8U: return Width * 2;
                default: throw new Exception("Unsupported layout");
            }
        }
    }
}
