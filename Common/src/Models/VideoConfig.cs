/*
 * Holds a call's video settings as plain integer properties, plus a list of bandwidth values.
 */
using System.Collections.Generic;

namespace Common.Models{
    public class VideoConfig{
        public int videoHeight { get; set; }
        public int videoFps { get; set; }
        public int videoKeyFrameInterval { get; set; }
        public int videoWidth { get; set; }
        public int videoQuality { get; set; }
        public int videoOutgoingBandwidthDetectionInterval { get; set; }
        public int videoFreezeDetectionInterval { get; set; }
        public List<int> videoOutgoingBandwidthArray { get; set; }
        public int videoH264Level { get; set; }
        /// <summary>
        /// The empty public constructor lets the type be created without arguments, for example by
        /// a serializer that sets each property afterwards.
        /// </summary>
        public VideoConfig() { }
    }
}
