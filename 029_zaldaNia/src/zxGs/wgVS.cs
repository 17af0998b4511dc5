namespace zxGs {
    public class wgVS {
        /// <summary>
        /// The bool marks the segment as flipped; it is read through WgVK.
        /// </summary>
        public wgVS(int a, int c, [Fxfb] qxot bounds, bool d) {
            SegmentCount = a;
            Index = c;
            ugVG = bounds;
            // The values are set only here, since every setter is private, so a wgVS cannot change
            // after it is built.
            SetFlipped(d);
        }

        private int segmentCount;

        ///<summary>
        /// The number of segments required to visualize the given <see cref="zxGs.txO9"/>.
        ///</summary>
        public int SegmentCount {
            get {
                return segmentCount;
            }

            private set {
                segmentCount = value;
            }
        }

        private int index;

        ///<summary>
        /// The position of this segment with respect to all segments of the edge.
        ///</summary>
        public int Index {
            get {
                return index;
            }

            private set {
                index = value;
            }
        }

        private qxot layout;

        /// <summary>
        /// The layout information for this segment in the given context.
        /// </summary>
        /// <remarks>
        /// The layout consists of an anchor point that defines the position of the segment.
        /// The width and height define the extent of the outline in x and y direction if
        /// no further rotation is applied; the up vector offers rotation information.
        /// </remarks>
        [Fxfb]
        public qxot ugVG {
            get {
                return layout;
            }

            private set {
                layout = value;
            }
        }

        private bool flipped;

        [System.Runtime.CompilerServices.SpecialName]
        public bool WgVK() {
            return flipped;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetFlipped(bool value) {
            flipped = value;
        }
    }
}
