/*
 * Reads the attributes of a preview encoding format once, into read-only fields: subtype, frame
 * size, frame rate, interlace mode, stride and sample size. Missing attributes get defaults. The
 * interlace mode falls back to progressive and the stride to 0. A missing sample size is computed
 * from the subtype and dimensions. The fields are later compared with the streaming format and
 * used to build an ImageDescription for the recognizer.
 */
using System;
using Windows.Media.MediaProperties;
using Evsanix.Recognition.MediaFoundation;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker.Utils
{
	public class MediaType
	{
		public readonly IMediaEncodingProperties mediaEncodingProperties;
		public readonly Guid videoSubtype;
		public readonly UInt32 width;
		public readonly UInt32 height;
		public readonly Single frameRate;
        public readonly MFVideoInterlaceMode interlaceMode;
        public readonly UInt32 sampleSize;
        public readonly UInt32 stride;

		public MediaType(IMediaEncodingProperties mep)
		{
			mediaEncodingProperties = mep;
			var props = mep.Properties;
			videoSubtype = MfGuids.getGuid(props, MfGuids.MF_MT_SUBTYPE);
			MfGuids.getSize(props, MfGuids.MF_MT_FRAME_SIZE, out width, out height);
			// The frame rate is narrowed to Single.
			frameRate = (Single)MfGuids.getRate(props, MfGuids.MF_MT_FRAME_RATE);
            if(props.ContainsKey(MfGuids.MF_MT_INTERLACE_MODE)) {
                interlaceMode = (MFVideoInterlaceMode)props[MfGuids.MF_MT_INTERLACE_MODE];
            } else {
                interlaceMode = MFVideoInterlaceMode.Progressive;
            }
            // A stride of 0 stands for "not reported". CalculateSampleSize then derives the row
            // size from the width instead.
            if(props.ContainsKey(MfGuids.MF_MT_DEFAULT_STRIDE)) {
                stride = (UInt32)props[MfGuids.MF_MT_DEFAULT_STRIDE];
            } else {
                stride = 0;
            }
            if(props.ContainsKey(MfGuids.MF_MT_SAMPLE_SIZE)) {
    			sampleSize = (UInt32)props[MfGuids.MF_MT_SAMPLE_SIZE];
            } else {
                sampleSize = CalculateSampleSize(width, height, stride, videoSubtype);
            }
		}
        
		public override string ToString()
		{
			return String.Format("{0} x {1}, {2} fps, {3}",
			                          width, height, frameRate,
			                          MFMediaType.resolveName(videoSubtype));
		}

		/// <summary>
		/// Width and height are cast to int for the image description.
		/// </summary>
		public ImageDescription createImageDescription()
		{
			return new ImageDescription(videoSubtype, (int)this.width, (int)this.height);
		}
        
        /// <summary>
        /// Worked examples at 640x480 with stride 0: RGB24 gives 640*3*480 = 921,600; YUY2 or UYVY
        /// gives 640*2*480 = 614,400. With stride 1,280, YUY2 gives 1,280*480 = 614,400. Any
        /// subtype not listed returns 0.
        /// </summary>
        protected static UInt32 CalculateSampleSize(uint width, uint height, uint stride, Guid videoSubtype) {
            if(videoSubtype == MFMediaType.RGB24) {
                if(stride == 0) {
                    return width * 3u * height;
                } else {
                    return stride * height;
                }
            } else if(videoSubtype == MFMediaType.UYVY
                   || videoSubtype == MFMediaType.YUY2)
            {
                if(stride == 0) {
                    return width * 2u * height;
                } else {
                    return stride * height;
                }
            } 
            else if(videoSubtype == MFMediaType.NV12
                 || videoSubtype == MFMediaType.I420) 
            {
                // The stride is ignored for these subtypes. For 640x480 this gives 640*480*3/2 =
                // 460,800 bytes.
                return width * height * 3u / 2u;
            } 
            else {
                return 0;
            }
        }
	}
}
