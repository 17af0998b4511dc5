using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// This class may be used to layer the connected components of a graph independently,
    /// and then to produce a combined layering.
    /// </summary>
    public class ComponentwiseLayerer : IIncrementalLayerer
    {
        public ComponentwiseLayerer(IIncrementalLayerer singleComponentLayerer)
            : this(singleComponentLayerer, new LayerNodeTransfer(), null)
        {
        }

        public ComponentwiseLayerer(IIncrementalLayerer singleComponentLayerer, ILayerConnector merger,
                                      IComparer componentComparator)
        {
            if (singleComponentLayerer == null)
            {
                throw new ArgumentNullException();
            }
            if (merger == null)
            {
                throw new ArgumentNullException();
            }
            this.componentComparator = componentComparator;
            this.merger = merger;
            this.singleComponentLayerer = singleComponentLayerer;
        }

        public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
        {
            var layerer = SingleComponentLayerer;
            var merger = Merger;
            // The component map is created by the graph and released in finally, so it is returned
            // even if layering throws.
            var cim = graph.CreateNodeMap();
            try
            {
                var pcount = ConnectivityAlgorithms.LabelComponents(graph, cim);
                // With a single component the wrapped layerer runs on the whole graph, skipping
                // the split and merge.
                if (pcount == 1)
                {
                    layerer.AssignLayers(graph, layers, ldp);
                    return;
                }
                var lists = new NodeList[pcount];
                for (var i = 0; i < lists.Length; i++)
                {
                    lists[i] = new NodeList();
                }
                var nc = graph.CreateNodeCursor();
                while (nc.Ok)
                {
                    var node = nc.Node;
                    // Component labels are used as array indices, so they must lie in 0..pcount-1.
                    lists[cim.GetInt(node)].Add(node);
                    nc.Next();
                }
                // After sorting, list i need not hold component i, so the component label is read
                // back from the list's first node.
                Sort(lists, cim);
                var remover = new PartitionedGraphRemover(graph, cim);
                for (var i = 0; i < pcount; i++)
                {
                    var masterForThisComponent = cim.Get(lists[i].FirstNode());
                    // Only the current component is left in the graph, so the wrapped layerer sees
                    // one component at a time; each result goes into fresh sub-layers and is
                    // merged into the shared layers in sorted order.
                    remover.RemoveNodesOutsidePartition(masterForThisComponent);
                    var subLayers = layers.CreateInstance();
                    layerer.AssignLayers(graph, subLayers, ldp);
                    merger.MergeLayers(graph, ldp, subLayers, layers);
                }
                // Hidden nodes are brought back only after all components are merged.
                remover.FlushPendingCells();
            }
            finally
            {
                graph.DisposeNodeMap(cim);
            }
        }

        /// <summary>
        /// Sorts the node lists of the connected components with the
        /// <see cref="ComponentComparator"/>, if one is set.
        /// </summary>
        protected virtual void Sort(NodeList[] nodeLists, IDataAccessor componentIndexProvider)
        {
            var comparator = ComponentComparator;
            if (comparator != null)
            {
                // Without a comparator the lists stay in component label order.
                SortHelper.Sort(nodeLists, comparator);
            }
        }


        /// <summary>
        /// Gets or sets the layerer that is used to layer the graph components.
        /// </summary>
        public virtual IIncrementalLayerer SingleComponentLayerer
        {
            get { return singleComponentLayerer; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                singleComponentLayerer = value;
            }
        }

        /// <summary>
        /// Gets or sets the strategy used to perform the individual layerings into a single layering. 
        /// </summary>
        public virtual ILayerConnector Merger
        {
            get { return merger; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                merger = value;
            }
        }

        /// <summary>
        /// Gets or sets the strategy specifying the sequence in which the parallel components 
        /// are layered.
        /// </summary>
        public virtual IComparer ComponentComparator
        {
            get { return componentComparator; }
            set { componentComparator = value; }
        }

        private IIncrementalLayerer singleComponentLayerer;
        private ILayerConnector merger;
        private IComparer componentComparator = null;
    }
}
