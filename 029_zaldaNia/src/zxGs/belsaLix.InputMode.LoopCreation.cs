using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// A snap line that refers to the two nodes it lies between.
    /// </summary>
    public class BetweenNodesSnapLine : zaldaNia.Controls.Input.OrthogonalSnapLine
    {
        /// <summary>
        /// Gets the node on the start of the line.
        /// </summary>
        [Fxfb]
        public INode FirstNode => firstNode;

        /// <summary>
        /// Both nodes are fixed at construction and are not passed to the base line.
        /// </summary>
        private readonly INode firstNode;
        private readonly INode secondNode;

        /// <summary>
        /// Gets the node on the end of the line.
        /// </summary>
        [Fxfb]
        public INode SecondNode => secondNode;

        /// <summary>
        /// Creates a new snap line between the two given nodes.
        /// </summary>
        public BetweenNodesSnapLine([Fxfb] INode firstNode, [Fxfb] INode secondNode, eVO7 startLocationMode, fV7G endLocationMode, [Fxfb] ResourceKey resourceKey, PointD currentLocation, [CanBeNull] object tag, double lineWidth)
            : base(startLocationMode, endLocationMode, resourceKey, currentLocation, tag, lineWidth)
        {
            this.firstNode = firstNode;
            this.secondNode = secondNode;
        }

        /// <summary>
        /// Creates a new snap line between the two given nodes.
        /// </summary>
        public BetweenNodesSnapLine([Fxfb] INode firstNode, [Fxfb] INode secondNode, eVO7 startLocationMode, fV7G endLocationMode, [Fxfb] ResourceKey resourceKey, PointD currentLocation, double offset, double length, [CanBeNull] object tag, double lineWidth)
            : base(startLocationMode, endLocationMode, resourceKey, currentLocation, offset, length, tag, lineWidth)
        {
            this.firstNode = firstNode;
            this.secondNode = secondNode;
        }
    }
}
