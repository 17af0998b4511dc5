namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Algorithms;
	/// <summary>
	/// Per-item layout information.
	/// </summary>
	public interface IItemInfo
	{
        ConnectorKind Type { get; }
        zaldaNia.jalsaTro.Algorithms.Node AssociatedNode { get; }
        zaldaNia.jalsaTro.Algorithms.Edge AssociatedEdge { get; }

        /// <summary>
        /// Spc and Tpc are the source and target port constraints; the Candidates collections list
        /// the allowed ports.
        /// </summary>
        PortConstraint Spc { get; }
        ICollection SourceCandidates { get; }

        PortConstraint Tpc { get; }
        ICollection TargetCandidates { get; }

        object SourceGroup { get; }
        object TargetGroup { get; }
        object Group { get; }

        /// <summary>
        /// Reversed marks an edge turned against the layer flow.
        /// </summary>
        bool Reversed { get; }
        bool UpperSameLayerEdge { get; }
        LayerKind LayerKind { get; }
        /// <summary>
        /// The only settable member.
        /// </summary>
        bool FallbackUpperSameLayerEdge { get;set; }
    }
}
