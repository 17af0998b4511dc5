/*
 * Drag event data through which listeners add snap lines during a drag. It wraps four caller-owned
 * collections, for node, segment, port and additional lines. The collections are stored as given,
 * so lines added here appear directly in the caller's collections.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    public class sV7j : vx7n
    {
        public sV7j([Fxfb] ex9E context, [Fxfb] ICollection<OrthogonalSnapLine> fixedNodeSnapLines, [Fxfb] ICollection<OrthogonalSnapLine> fixedSegmentSnapLines, [Fxfb] ICollection<OrthogonalSnapLine> fixedPortSnapLines, [Fxfb] ICollection<OrthogonalSnapLine> additionalSnapLines) : base(context)
        {
            this.fixedNodeSnapLines = fixedNodeSnapLines;
            this.fixedSegmentSnapLines = fixedSegmentSnapLines;
            this.fixedPortSnapLines = fixedPortSnapLines;
            this.additionalSnapLines = additionalSnapLines;
        }

        /// <summary>
        /// EV78 adds to the node collection, PV7a to the segment collection, jV7f to the port
        /// collection and JV7d to the additional collection. None of them checks for duplicates, so
        /// the collection's own Add decides what happens to one.
        /// </summary>
        public void EV78([Fxfb] OrthogonalSnapLine snapLine)
        {
            this.fixedNodeSnapLines.Add(snapLine);
        }

        public void PV7a([Fxfb] OrthogonalSnapLine snapLine)
        {
            this.fixedSegmentSnapLines.Add(snapLine);
        }

        public void jV7f([Fxfb] OrthogonalSnapLine snapLine)
        {
            this.fixedPortSnapLines.Add(snapLine);
        }

        public void JV7d([Fxfb] OrthogonalSnapLine snapLine)
        {
            this.additionalSnapLines.Add(snapLine);
        }

        private readonly ICollection<OrthogonalSnapLine> fixedNodeSnapLines;

        private readonly ICollection<OrthogonalSnapLine> fixedSegmentSnapLines;

        private readonly ICollection<OrthogonalSnapLine> fixedPortSnapLines;

        private readonly ICollection<OrthogonalSnapLine> additionalSnapLines;
    }
}
