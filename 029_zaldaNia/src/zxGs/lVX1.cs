using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// Folding edge converter that can reuse the master ports for the created edges.
    /// </summary>
    public class lVX1 : vVpC
    {
        /// <summary>
        /// Gets or sets a value indicating whether the master port is reused for an end
        /// that is not committed to the master.
        /// </summary>
        /// <value>Default is <see langword="false" />.</value>
        public bool ReuseMasterPorts { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the master port is reused for an end
        /// that is committed to the master.
        /// </summary>
        /// <value>Default is <see langword="false" />.</value>
        public bool ReuseCommittedMasterPorts { get; set; }

        /// <inheritdoc cref="vVpC" />
        public override txO9 D0Cj(i3Pm context, o3Ps foldingView, txO9 foldingEdge, INode foldingSourceNode, bool commitSourceToMaster, INode foldingTargetNode, bool commitTargetToMaster)
        {
            // An end reuses its master port only when the flag that matches its commit state is
            // set. For example, a committed source with only ReuseMasterPorts set gets null, so a
            // new port is used.
            var commitSource = commitSourceToMaster && ReuseCommittedMasterPorts || !commitSourceToMaster && ReuseMasterPorts;
            var commitTarget = commitTargetToMaster && ReuseCommittedMasterPorts || !commitTargetToMaster && ReuseMasterPorts;
            // A null port argument leaves the choice of the port for that end to the context.
            return context.G0Cf(commitSource ? foldingView.q0CT<YxZ2>(foldingEdge.SourcePort) : null, commitTarget ? foldingView.q0CT<YxZ2>(foldingEdge.TargetPort) : null);
        }
    }
}
