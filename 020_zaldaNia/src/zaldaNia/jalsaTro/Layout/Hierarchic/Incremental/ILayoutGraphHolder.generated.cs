/*
 * Declares a layer that holds nodes and edges, which can be added singly or in bulk from an hrfbp,
 * and nodes removed. It also exposes its same-layer edges, a LayerType, an int index and a
 * settable LayerRow.
 */
using System;
using System.Collections.Generic;

using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayer
	{
		void Add(zaldaNia.jalsaTro.Algorithms.Node node);
		void AddEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.hrfbp SameLayerEdges
		{
			get;
		}
		void Remove(zaldaNia.jalsaTro.Algorithms.Node node);
		/// <summary>
		/// This parameterless Remove is a separate member from Remove(Node) above.
		/// </summary>
		void Remove();
		LayerType Type
		{
			get;
		}


		zaldaNia.jalsaTro.Algorithms.oofahejf List
		{
			get;
		}
		void AddRange(zaldaNia.jalsaTro.Algorithms.hrfbp list);

		int Index
		{
			get;
		}
		LayerRow Row
		{
			get;
			set;
		}		
	}
}
