/*
 * Reorders the nodes within each layer by a caller-supplied comparer. SortLayers copies a layer's
 * nodes into a new list, sorts that list and hands it back as the layer's node order. The comparer
 * is set through the constructor or the property before sorting.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using SequenceComparator = System.Collections.IComparer;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{	
	public class LayerSequencer : ILayerAssignmentStage
	{
		private SequenceComparator comparator;
	

		public virtual void SortLayers(LayoutGraph graph, 
			ILayerList layers, 
			IIncrementalItemInfoProvider ldp, 
			IIncrementalItemFactory itemFactory)
		{
			for (var i = 0; i < layers.Size(); i++)
			{
				// The nodes are gathered from the layer's cursor into a separate list, which is
				// sorted and then set as the order.
				var layerList = new PointPath(layers.GetLayer(i).List.Cursor());
				layerList.Sort(comparator);
				layers.GetLayer(i).SetNodeOrder(layerList);
			}
		}

		public LayerSequencer()
			: this(null)
		{
		}
		
	
		public LayerSequencer(SequenceComparator c)
		{
			SequenceComparator = c;
		}
		
	
		public virtual SequenceComparator SequenceComparator
		{
			set
			{
				comparator = value;
			}
		
			get
			{
				return comparator;
			}
		}
	}
}
