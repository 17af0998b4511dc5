namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// This configuration class defines costs for both drawing aesthetics and constraints
    /// to be applied during the edge routing part of the incremental layout step 
    /// of the hierarchic layout.
    /// </summary>
    public class HierarchicIncrementalSettings
    {
        private RoutingStyleSettings styleConfiguration;
        private bool optimizeSourcePort;
        private bool optimizeTargetPort;

        /// <summary>
        /// Defaults are kept apart per segment role: first 10, last 15, inner 20; the setters
        /// accept any value without checking its range.
        /// </summary>
        private double minimumFirstSegmentLength = 10;
        private double minimumLastSegmentLength = 15;
        private double minimumLength = 20;
        private double minOctilinearSegmentLength = 20;
        /// <summary>
        /// A slope of 0.3 means a segment rises at least 0.3 units per unit of horizontal run.
        /// </summary>
        private double minimumSlope = 0.3;
        private double minimumDistance = 10;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public HierarchicIncrementalSettings()
        {
            // The settings object is created before OrthogonallyRouted is assigned, because that
            // setter writes into it and would fail on a null reference.
            styleConfiguration = new RoutingStyleSettings(RoutingStyle.Polyline);
            // Assigning false here still runs the setter, so the backloop, edge group, same-layer
            // and self-loop styles all start as orthogonal.
            OrthogonallyRouted = false;
        }

        /// <summary>
        /// Gets or sets the minimum length of the first segment of each edge.
        /// The default value is 10.
        /// </summary>
        /// <seealso cref="MinimumLastSegmentLength"/>
        /// <seealso cref="MinimumLength"/>
        /// <seealso cref="MinimumDistance"/>
        public virtual double MinimumFirstSegmentLength
        {
            get { return minimumFirstSegmentLength; }
            set { minimumFirstSegmentLength = value; }
        }

        /// <summary>
        /// Gets or sets the minimum length of the last segment of each edge.
        /// The default value is 15.
        /// </summary>
        /// <seealso cref="MinimumFirstSegmentLength"/>
        /// <seealso cref="MinimumLength"/>
        /// <seealso cref="MinimumDistance"/>
        public virtual double MinimumLastSegmentLength
        {
            get { return minimumLastSegmentLength; }
            set { minimumLastSegmentLength = value; }
        }

        /// <summary>
        /// Gets or sets the minimum length of all edge segments (except for the first and last segment).
        /// The default value is 20.
        /// </summary>
        /// <seealso cref="MinimumFirstSegmentLength"/>
        /// <seealso cref="MinimumLastSegmentLength"/>
        /// <seealso cref="MinimumDistance"/>
        public virtual double MinimumLength
        {
            get { return minimumLength; }
            set { minimumLength = value; }
        }

        /// <summary>
        /// Gets or sets the minimal distance between edges.
        /// The default value is 10.
        /// </summary>
        public virtual double MinimumDistance
        {
            get { return minimumDistance; }
            set { minimumDistance = value; }
        }

        /// <summary>
        /// Gets or sets the minimum slope of all edge segments.
        /// The default value is 0.3.
        /// </summary>
        /// <seealso cref="MinimumFirstSegmentLength"/>
        /// <seealso cref="MinimumLastSegmentLength"/>
        /// <seealso cref="MinimumLength"/>
        public virtual double MinimumSlope
        {
            get { return minimumSlope; }
            set { minimumSlope = value; }
        }

        /// <summary>
        /// Whether to optimize port assignments at the source node of each edge.
        /// </summary>
        public virtual bool SourcePortOptimizationEnabled
        {
            get { return optimizeSourcePort; }
            set { optimizeSourcePort = value; }
        }

        /// <summary>
        /// Gets or sets whether to optimize port assignments at the target node of each edge.
        /// </summary>
        public virtual bool TargetPortOptimizationEnabled
        {
            get { return optimizeTargetPort; }
            set { optimizeTargetPort = value; }
        }

        /// <summary>
        /// Gets or sets whether the edges should use orthogonal routing style.
        /// </summary>
        public virtual bool OrthogonallyRouted
        {
            // Reads through to the current RoutingSettings object, so after RoutingSettings is
            // replaced this reflects the new object's default style.
            get { return styleConfiguration.DefaultEdgeRoutingStyle == RoutingStyle.Orthogonal; }
            set
            {
                styleConfiguration.DefaultEdgeRoutingStyle = value
                    ? RoutingStyle.Orthogonal
                    : RoutingStyle.Polyline;

                // These four styles are set to orthogonal whichever value is assigned, so
                // switching to polyline changes only the default edge style.
                styleConfiguration.BackloopRoutingStyle = RoutingStyle.Orthogonal;
                styleConfiguration.EdgeGroupRoutingStyle = RoutingStyle.Orthogonal;
                styleConfiguration.SameLayerEdgeRoutingStyle = RoutingStyle.Orthogonal;
                styleConfiguration.SelfloopRoutingStyle = RoutingStyle.Orthogonal;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="RoutingStyleSettings"/> that defines
        /// how edges are being routed during the edge routing part in a hierarchic layout.
        /// </summary>
        public virtual RoutingStyleSettings RoutingSettings
        {
            // The instance is returned by reference, so changes made through it also alter what
            // OrthogonallyRouted reports and writes.
            get { return styleConfiguration; }
            // Assigning null makes later reads and writes of OrthogonallyRouted throw.
            set { styleConfiguration = value; }
        }

        /// <summary>
        /// Gets or sets the minimum segment length to be considered when trying to create octilinear paths.
        /// The default value is 20.
        /// </summary>
        public virtual double MinOctilinearSegmentLength
        {
            get { return minOctilinearSegmentLength; }
            set { this.minOctilinearSegmentLength = value; }
        }
    }
}
