/*
 * Picks one camera video format from the formats a device reports. An entry is kept only if it is
 * video with a subtype in the recognition library's supported set. The rest are filtered by shape,
 * height and frame rate, and the best is chosen by preferred subtype, then by largest pixel area.
 * If no format passes with a 1080-pixel height cap, the search runs again with a 720 cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Media.MediaProperties;
using Evsanix.BarcodePicker.Utils;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker {
    public static class BestMediaType {
        public static MediaType selectBestFormat(this IReadOnlyList<IMediaEncodingProperties> props, bool considerFullHd) {
            Logger.info("Available media types:");
            var all = props.Select(readMediaType).Where(t => t != null).ToArray();
            if (all.Length == 0) {
                return null;
            }
            Logger.info("{0} suitable media types", all.Length);

            // With considerFullHd false both calls use the 720 cap, so the second only repeats the
            // first; null comes back when nothing passes either time.
            return selectBestFromList(all, considerFullHd) ??
                   selectBestFromList(all, false);
        }

        private static MediaType selectBestFromList(MediaType[] all, bool considerFullHd) {
            var good = all.Where(x => isMediaTypeGood(x, considerFullHd)).ToArray();
            if (good.Length == 0) {
                return null;
            }
            Logger.info("{0} good media types", good.Length);

            MediaType result;
            // NV12 is tried before I420, and the first subtype with any good format wins even if
            // another subtype offers more pixels.
            foreach (var stPreferred in preferredMediaSubTypes) {
                if (good.Any(mt => mt.videoSubtype == stPreferred)) {
                    result = good.Where(mt => mt.videoSubtype == stPreferred).OrderByDescending(mt => mt.height * mt.width).First();
                    Logger.info("Found the preferred type: " + result);
                    return result;
                }
            }

            result = good.OrderByDescending(mt => mt.height * mt.width).First();
            Logger.info("Found the good type: " + result);
            return result;
        }

        static readonly HashSet<Guid> supportedSubtypes = new HashSet<Guid>(ImageDescription.getSupportedMfSubtypes());
        static readonly Guid[] preferredMediaSubTypes = new Guid[] {
            Recognition.MediaFoundation.MFMediaType.NV12,
            Recognition.MediaFoundation.MFMediaType.I420,
        };

        private static bool isMediaTypeGood(MediaType mt, bool considerFullHd) {
            var maxDim = considerFullHd ? 1080 : 720;
            // Example: 1920x1080 at 30 Hz passes only with the 1080 cap, 1280x720 passes either
            // way, and a 480x640 portrait format always fails.
            return mt.width > mt.height && // must be landscape
                    mt.height >= 480 && // some decent size
                    mt.height <= maxDim && // not larger than maxDim
                    mt.frameRate >= 5; // not slower than 5Hz
        }

        private static MediaType readMediaType(IMediaEncodingProperties mep) {
            var mpSet = mep.Properties;
            if (MfGuids.MFMediaType_Video != MfGuids.getGuid(mpSet, MfGuids.MF_MT_MAJOR_TYPE)) {
                return null;
            }

            var vep = (VideoEncodingProperties) mep;
            var fr = (MediaRatio) vep.FrameRate;
            // Logged before the subtype check, so the list also shows formats rejected below; the
            // integer division truncates, so a 30000/1001 rate logs as 29.
            Logger.info("{0}x{1}@{2}Hz ({3})", vep.Width, vep.Height, fr.Numerator/fr.Denominator, vep.Subtype);

            var subtype = MfGuids.getGuid(mpSet, MfGuids.MF_MT_SUBTYPE);
            if (! supportedSubtypes.Contains(subtype)) {
                return null;
            }

            return new MediaType(mep);
        }
    }
}
