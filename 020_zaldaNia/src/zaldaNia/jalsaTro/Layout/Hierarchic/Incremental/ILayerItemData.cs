/*
 * Describes one layer item: its LayerItemKind, the node or edge it stands for, the port constraint
 * and candidate collection at each end, its group references, whether it is reversed, and its
 * same-layer edge details. Only FallbackUpperSameLayerEdge can be written; every other property is
 * read-only.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerItemData
	{
		LayerItemKind Type { get; }

		Node AssociatedNode { get; }

		Edge AssociatedEdge { get; }

		PortConstraint SourcePortConstraint { get; }

		ICollection SourceCandidates { get; }

		PortConstraint TargetPortConstraint { get; }

		ICollection TargetCandidates { get; }

		object SourceGroup { get; }

		object TargetGroup { get; }

		object Group { get; }

		bool Reversed { get; }

		bool UpperSameLayerEdge { get; }

		qgkkjekrmffsnodlsjgc SameLayerConnector { get; }

		bool FallbackUpperSameLayerEdge { get; set; }
	}
}
