using System.Collections;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// This layer sequencing strategy sorts the nodes within each layer using a given comparer.
    /// </summary>
    public class ComparatorLayerSequencer : ILayerItemPlacer
    {
        private IComparer comparator;

        /// <summary>
        /// Initializes a new instance of <see cref="ComparatorLayerSequencer"/>.
        /// </summary>
        public ComparatorLayerSequencer() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ComparatorLayerSequencer"/>.
        /// </summary>
        /// <param name="c"> a comparer for the nodes within a layer.
        /// </param>
        public ComparatorLayerSequencer(IComparer c)
        {
            // Goes through the virtual property, so a subclass override of SequenceComparator sees
            // the constructor's value; the parameterless constructor passes null.
            SequenceComparator = c;
        }

        /// <summary>
        /// Gets or sets the comparer used to sort the nodes within each layer.
        /// </summary>
        public virtual IComparer SequenceComparator
        {
            get { return comparator; }
            set { comparator = value; }
        }

        public virtual void AssignLayerCoordinates(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
        {
            // Each layer is handled on its own, so items are never moved between layers, only
            // reordered within one.
            for (int i = 0; i < layers.Size(); i++)
            {
                // The layer's items are copied into a separate list, so sorting does not disturb
                // the row while it is being read.
                DoublyLinkedList sorted = new DoublyLinkedList(layers.GetRow(i).List.Cursor());
                // The comparer receives layer items, not plain graph nodes, and must give them a
                // consistent order.
                sorted.Sort(comparator);
                // The row takes on the sorted order only after the whole layer has been sorted.
                layers.GetRow(i).SetSameLayerEdges(sorted);
            }
        }
    }
}
