/*
 * Declares a per-layer node sequence that adds and removes nodes, collects same-layer edges, and
 * exposes its list, type, index and an assignable row.
 */
using System;
using ns1=zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental{
	public interface ILayerSequence{
		void Add(ns1.Node node);
		void AddSameLayerEdge(ns1.Edge edge);
		ns1.enotn SameLayerEdges{get;}
		void Remove(ns1.Node node);
		void Remove();
		ns1.lftiekqb List{get;}
		void AssignList(ns1.enotn list);
		SequenceItemType Type{get;}
		int Index{get;}
		oefprarhkkjfs Row{get;set;}

	}

}
