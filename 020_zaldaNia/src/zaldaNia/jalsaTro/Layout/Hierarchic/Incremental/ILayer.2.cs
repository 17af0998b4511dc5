/*
 * Describes one layer. Nodes and same-layer edges can be added or removed, and the layer's node
 * list and same-layer edge list can be read or replaced. Type uses IncrementalNodeType, Index
 * gives the layer's place, and Row is the only property with a setter.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayer
	{
		void Add(Node node);

		void AddSameLayerEdge(Edge edge);

		qjfcc SameLayerEdges
		{
			get;
		}

		void Remove(Node node);

		void Remove();

		nntcqfst List
		{
			get;
		}

		void SetSameLayerEdges(qjfcc list);

		IncrementalNodeType Type
		{
			get;
		}

		int Index
		{
			get;
		}

		snfhrhjagbknn Row
		{
			get;
			set;
		}
	}
}
