using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout
{
    /// <summary>
    /// Wraps an edge together with its bundle information.
    /// </summary>
    public sealed class CircularGraphAlgorithmsHelpers 
    {
        private readonly Edge edge;

        private readonly bool isInverted;
        
        private readonly IList<CircularGraphAlgorithmsHelpers> bundleEdges;
        
        private readonly Edge originalEdge;
        
        private CircularGraphAlgorithmsHelpers bundleMaster;        

        internal CircularGraphAlgorithmsHelpers(Edge edge, bool isInverted, IList<CircularGraphAlgorithmsHelpers> bundleEdges, Edge originalEdge)
        {
            this.edge = edge;
            this.isInverted = isInverted;
            this.bundleEdges = bundleEdges;
            this.originalEdge = originalEdge;
        }

        /// <summary>
        /// Gets the wrapped edge.
        /// </summary>
        [NotNull]
        public Edge Edge
        {
            get
            {
                return edge;
            }
        }

        /// <summary>
        /// Gets a flag that indicates if this wrapper wraps an edge that has been inverted.
        /// </summary>
        public bool IsInverted
        {
            get
            {
                return isInverted;
            }
        }

        /// <summary>
        /// Gets the bundle master.
        /// </summary>
        [CanBeNull]
        public CircularGraphAlgorithmsHelpers BundleMaster
        {
            get
            {
                return bundleMaster;
            }
            internal set
            {
                bundleMaster = value;
            }
        }

        /// <summary>
        /// Gets the bundled edges.
        /// </summary>
        [NotNull]
        public IList<CircularGraphAlgorithmsHelpers> BundleEdges
        {
            get
            {
                return bundleEdges;
            }
        }

        /// <summary>
        /// Get the original edge this structure represents.
        /// </summary>
        internal Edge OriginalEdge
        {
            get { return originalEdge; }
        }
    }
}
