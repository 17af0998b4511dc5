using System;

namespace qAP9 {
    /// <summary> The YLabel defines the label space request for a graph element.
    /// </summary>
    public class YlAN {
        private const sbyte PlaceAnywhere = 0;
        private const sbyte PlaceAtSource = 1;
        private const sbyte PlaceAtTarget = 2;
        private const sbyte PlaceAtCenter = 4;
        private const sbyte PlaceAtSourcePort = 8;
        private const sbyte PlaceAtTargetPort = 16;

        private nhmK labelBounds;
        private YlRY placement;

        /// <summary>creates a new instance of a YLabel with given width and height
        /// </summary>
        /// <param name="b">requested width</param>
        /// <param name="c">requested height</param>
        public YlAN(double b, double c)
            : this(new nhmK(0, 0, b, c), null) { }

        /// <summary>creates a new instance of a YLabel specifying its preferred
        /// placement
        /// </summary>
        public YlAN([NotNull] nhmK bounds, [CanBeNull] YlRY preferredPlacement = null) {
            if (preferredPlacement == null) {
                preferredPlacement =
                    YlRY.SlRu(default(DqQL));
            }
            this.zj8T = bounds;
            this.mj2H = preferredPlacement;
        }

        /// <summary>returns the bounding box of this instance
        /// </summary>
        /// <seealso cref="Aj2A"/> <seealso cref="Vj2V"/>
        [NotNull]
        public virtual nhmK zj8T {
            get { return labelBounds; }

            set { this.labelBounds = value; }

        }

        /// <summary>sets the size to a new value
        /// </summary>
        public virtual void Mjem(double b, double c) {
            labelBounds = new nhmK(labelBounds.qYv6(), labelBounds.QYvB(),
                    b, c, labelBounds.BYvb(), labelBounds.lYvM());
        }

        /// <summary>
        /// returns the requested width
        /// </summary>
        /// <seealso cref="zj8T"/>
        public virtual double Aj2A {
            get { return labelBounds.Oje4.Width; }
        }


        /// <summary>
        /// returns the requested height
        /// </summary>
        /// <seealso cref="zj8T"/>
        public virtual double Vj2V {
            get { return labelBounds.Oje4.Height; }
        }

        /// <summary>
        /// moves the upper left corner of this box to the new coordinates
        /// </summary>
        public virtual void Hje1(double b, double c) {
            fhpl d = labelBounds.Oje4.Location;
            labelBounds.MjaF(b - d.rhp3, c - d.LhpO);
        }

        /// <summary>
        /// returns the x-coordinate of the upper left corner of this box
        /// </summary>
        /// <seealso cref="Y"/> <seealso cref="zj8T"/>
        public virtual double X {
            get { return labelBounds.Oje4.X; }
        }


        /// <summary>
        /// returns the y-coordinate of the upper left corner of this box
        /// </summary>
        /// <seealso cref="X"/> <seealso cref="zj8T"/>
        public virtual double Y {
            get { return labelBounds.Oje4.Y; }
        }

        /// <summary>
        /// returns the preferred placement hints for this instance
        /// </summary>
        /// <seealso cref="YlRY.SlRu"/>
        [NotNull]
        public virtual YlRY mj2H {
            get { return this.placement; }

            set {
                if (value == null) {
                    throw new System.ArgumentException(
                        "PreferredPlacementDescriptor must not be null");
                }
                this.placement = value;
            }

        }

        /// <summary>
        /// returns a string representation for this instance on behalf of diag-nostic purpose
        /// </summary>
        /// <returns>the string representation of this instance</returns>
        /// <exclude/>
        public override string ToString() {
            return zj8T.ToString() + " " + PlacementToString();
        }

        private string PlacementToString() {
            sbyte placementFlags = (sbyte)placement.gjfq();
            if (placementFlags == 0) {
                return PlacementName(placementFlags);
            }
            string separator = string.Empty;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            sbyte[] flags = {PlaceAtSource, PlaceAtSourcePort, PlaceAtTarget, PlaceAtTargetPort,
                        PlaceAtCenter };
            for (int index = 0, count = flags.Length; index < count; index++) {
                if ((placementFlags & flags[index]) == flags[index]) {
                    text.Append(separator).Append(PlacementName(flags[index]));
                    separator = "|";
                }
            }
            return text.ToString();
        }

        private static string PlacementName(sbyte placementFlag) {
            switch (placementFlag) {
                case PlaceAtCenter:
                    return "PLACE_AT_CENTER";
                case PlaceAtTarget:
                    return "PLACE_AT_TARGET";
                case PlaceAtTargetPort:
                    return "PLACE_AT_TARGET_PORT";
                case PlaceAtSourcePort:
                    return "PLACE_AT_SOURCE_PORT";
                case PlaceAtSource:
                    return "PLACE_AT_SOURCE";
                case PlaceAnywhere:
                    return "PLACE_ANYWHERE";
            }
            return "ILLEGAL_PLACEMENT: " + placementFlag;
        }
    }
}
