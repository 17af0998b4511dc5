using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Uniform selection (and highlight) state model for different types (nodes, edges, labels, ports and bends).
    /// <p>
    /// Use this model to access the selection for different types of items uniformly. Selection state of an item
    /// may be modified in this model. It will spread the changes to the corresponding type specific models but
    /// will also make these modifications available for models for mixed type selection (like a label
    /// selection model) for instance.
    /// </p>
    /// @see IModelItem
    /// </summary>
    public class GraphSelectionModel : ISelectionModel
    {
        /// <summary>
        /// Null while no graph is bound; the Graph setter uses it to decide whether the old domains
        /// must be detached first.
        /// </summary>
        private IGraph graph;
        /// <summary>
        /// Each item type has its own selection model. A selected item is held in the set of its
        /// type, as chosen by the type tests in SetSelected(IModelItem, bool).
        /// </summary>
        private readonly DefaultSelectionModel<ILabel> labelSelectionModel;
        private readonly DefaultSelectionModel<IEdge> edgeSelectionModel;
        private readonly DefaultSelectionModel<INode> nodeSelectionModel;
        private readonly DefaultSelectionModel<IPort> portSelectionModel;
        private readonly DefaultSelectionModel<IBend> bendSelectionModel;
        
        /// <summary>
        /// Read-only union of the five selection sets. Count and enumeration go through it, and its
        /// add and remove notifications raise ItemSelected and ItemDeselected.
        /// </summary>
        private readonly IObservableCollection<IModelItem> allSelectedTypes;
        /// <summary>
        /// Written only through the compare-and-swap loops in the event accessors below.
        /// </summary>
        private SelectionChangedHandler<IModelItem> itemSelected;
        private SelectionChangedHandler<IModelItem> itemDeselected;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public GraphSelectionModel() : this(null)
        {            
        }

        /// <summary>
        /// The graph may be null. The model then tracks selection without a domain, so no item is
        /// pruned when it leaves a graph.
        /// </summary>
        public GraphSelectionModel(IGraph graph)
        {
            // The factory methods are virtual and run from this constructor. An override therefore
            // executes before a subclass constructor body and must not rely on state that body
            // sets up.
            edgeSelectionModel = CreateEdgeSelectionModel();
            nodeSelectionModel = CreateNodeSelectionModel();
            labelSelectionModel = CreateLabelSelectionModel();
            portSelectionModel = CreatePortSelectionModel();
            bendSelectionModel = CreateBendSelectionModel();

            // The union is built as a tree: ports with labels, then bends; nodes with edges; then
            // both halves. Each per-type selection set appears exactly once in it.
            CombinedCollection<IModelItem, IPort, ILabel> labelSet =
                new CombinedCollection<IModelItem, IPort, ILabel>(portSelectionModel.Selection, labelSelectionModel.Selection);
            CombinedCollection<IModelItem, IModelItem, IBend> bendSet =
                new CombinedCollection<IModelItem, IModelItem, IBend>(labelSet, bendSelectionModel.Selection);
            CombinedCollection<IModelItem, INode, IEdge> edgeSet =
                new CombinedCollection<IModelItem, INode, IEdge>(nodeSelectionModel.Selection, edgeSelectionModel.Selection);
            allSelectedTypes = new CombinedCollection<IModelItem, IModelItem, IModelItem>(edgeSet, bendSet);

            // forward selection events
            allSelectedTypes.ItemAdded += OnSelectionItemAdded;
            // The handlers sit on the union rather than on the typed models. A change made through
            // SelectedNodes or another typed view therefore also raises ItemSelected or
            // ItemDeselected here.
            allSelectedTypes.ItemRemoved += OnSelectionItemRemoved;

            // Assigned last because the setter writes the Domain of all five models, which must
            // already exist.
            Graph = graph;
        }

        private void OnSelectionItemRemoved(object sender, ItemEventArgs<IModelItem> e)
        {
            OnItemDeselected(e);
        }

        private void OnSelectionItemAdded(object sender, ItemEventArgs<IModelItem> e)
        {
            OnItemSelected(e);
        }

        /// <summary>
        /// Gets invoked whenever a new item enters the selection.
        /// </summary>
        /// <param name="itemEventArgs">Contains the information about the added item.</param>
        protected virtual void OnItemSelected(ItemEventArgs<IModelItem> itemEventArgs)
        {
            if (itemSelected != null)
            {
                itemSelected(this, itemEventArgs);
            }
        }

        /// <summary>
        /// Gets invoked whenever an item gets removed from the selection.
        /// </summary>
        /// <param name="itemEventArgs">Contains the information about the removed item.</param>
        protected virtual void OnItemDeselected(ItemEventArgs<IModelItem> itemEventArgs)
        {
            if (itemDeselected != null)
            {
                itemDeselected(this, itemEventArgs);
            }
        }

        /// <summary>
        /// Must not return null, because the constructor reads Selection from the result at once. A
        /// subclass may return a derived DefaultSelectionModel to react to changes of one type.
        /// </summary>
        protected virtual DefaultSelectionModel<IPort> CreatePortSelectionModel()
        {
            return new DefaultSelectionModel<IPort>();
        }

        protected virtual DefaultSelectionModel<IBend> CreateBendSelectionModel()
        {
            return new DefaultSelectionModel<IBend>();
        }

        protected virtual DefaultSelectionModel<ILabel> CreateLabelSelectionModel()
        {
            return new DefaultSelectionModel<ILabel>();
        }

        protected virtual DefaultSelectionModel<INode> CreateNodeSelectionModel()
        {
            return new DefaultSelectionModel<INode>();
        }

        protected virtual DefaultSelectionModel<IEdge> CreateEdgeSelectionModel()
        {
            return new DefaultSelectionModel<IEdge>();
        }

        /// <summary>
        /// Sets the selection state for the given item.
        /// </summary>
        /// <param name="node">The item for which to specify the selection state.</param>
        /// <param name="selected"><code>true</code> if the item should be selected; <code>false</code> otherwise.</param>
        public virtual void SetSelected(INode node, bool selected)
        {
            nodeSelectionModel.SetSelected(node, selected);
        }

        /// <summary>
        /// Gets a value indicating whether the given node is selected.
        /// </summary>
        /// <param name="node">The item to query.</param>
        /// <returns><code>true</code> if the node is selected; <code>false</code> otherwise.</returns>
        public virtual bool IsSelected(INode node)
        {
            return nodeSelectionModel.IsSelected(node);
        }

        /// <summary>
        /// Sets the selection state for the given item.
        /// </summary>
        /// <param name="edge">The item for which to specify the selection state.</param>
        /// <param name="selected"><code>true</code> if the item should be selected; <code>false</code> otherwise.</param>
        public virtual void SetSelected(IEdge edge, bool selected)
        {
            edgeSelectionModel.SetSelected(edge, selected);
        }

        /// <summary>
        /// Gets a value indicating whether the given edge is selected.
        /// </summary>
        /// <param name="edge">The item to query.</param>
        /// <returns><code>true</code> if the edge is selected; <code>false</code> otherwise.</returns>
        public virtual bool IsSelected(IEdge edge)
        {
            return edgeSelectionModel.IsSelected(edge);
        }

        /// <summary>
        /// Sets the selection state for the given item.
        /// </summary>
        /// <param name="bend">The item for which to specify the selection state.</param>
        /// <param name="selected"><code>true</code> if the item should be selected; <code>false</code> otherwise.</param>
        public virtual void SetSelected(IBend bend, bool selected)
        {
            bendSelectionModel.SetSelected(bend, selected);
        }

        /// <summary>
        /// Gets a value indicating whether the given bend is selected.
        /// </summary>
        /// <param name="bend">The item to query.</param>
        /// <returns><code>true</code> if the bend is selected; <code>false</code> otherwise.</returns>
        public virtual bool IsSelected(IBend bend)
        {
            return bendSelectionModel.IsSelected(bend);
        }

        /// <summary>
        /// Sets the selection state for the given item.
        /// </summary>
        /// <param name="label">The item for which to specify the selection state.</param>
        /// <param name="selected"><code>true</code> if the item should be selected; <code>false</code> otherwise.</param>
        public virtual void SetSelected(ILabel label, bool selected)
        {
            labelSelectionModel.SetSelected(label, selected);
        }

        /// <summary>
        /// Gets a value indicating whether the given label is selected.
        /// </summary>
        /// <param name="label">The item to query.</param>
        /// <returns><code>true</code> if the label is selected; <code>false</code> otherwise.</returns>
        public virtual bool IsSelected(ILabel label)
        {
            return labelSelectionModel.IsSelected(label);
        }

        /// <summary>
        /// Sets the selection state for the given item.
        /// </summary>
        /// <param name="port">The item for which to specify the selection state.</param>
        /// <param name="selected"><code>true</code> if the item should be selected; <code>false</code> otherwise.</param>
        public virtual void SetSelected(IPort port, bool selected)
        {
            portSelectionModel.SetSelected(port, selected);
        }

        /// <summary>
        /// Gets a value indicating whether the given port is selected.
        /// </summary>
        /// <param name="port">The item to query.</param>
        /// <returns><code>true</code> if the port is selected; <code>false</code> otherwise.</returns>
        public virtual bool IsSelected(IPort port)
        {
            return portSelectionModel.IsSelected(port);
        }

        /// <summary>
        /// Returns a live view of the set of selected {@link INode nodes} of this graph.
        /// </summary>
        public ISelectionModel<INode> SelectedNodes
        {
            // Returns the model itself. Changes made through it show up in this model's Count,
            // enumeration and events.
            get { return nodeSelectionModel; }
        }

        /// <summary>
        /// Returns a live view of the set of selected {@link IEdge edges} of this graph.
        /// </summary>
        public ISelectionModel<IEdge> SelectedEdges
        {
            get { return edgeSelectionModel; }
        }

        /// <summary>
        /// Returns a live view of the set of selected {@link ILabel labels} of this graph.
        /// </summary>
        public ISelectionModel<ILabel> SelectedLabels
        {
            get { return labelSelectionModel; }
        }

        /// <summary>
        /// Returns a live view of the set of selected {@link IPort ports} of this graph.
        /// </summary>
        public ISelectionModel<IPort> SelectedPorts
        {
            get { return portSelectionModel; }
        }

        /// <summary>
        /// Returns a live view of the set of selected {@link IBend bends} of this graph.
        /// </summary>
        public ISelectionModel<IBend> SelectedBends
        {
            get { return bendSelectionModel; }
        }

        /// <summary>
        /// Indicates whether this set already contains the given item.
        /// </summary>
        /// <param name="o">The item to query.</param>
        /// <returns><code>true</code> if the set contains the given item; <code>false</code> otherwise</returns>
        public virtual bool IsSelected(IModelItem o)
        {
            // Types are tested in the order node, edge, bend, label, port. An item implementing
            // more than one is looked up only in the first matching set. SetSelected uses the same
            // order, so both agree.
            if (o is INode)
            {
                return IsSelected((INode) o);
            }
            if (o is IEdge)
            {
                return IsSelected((IEdge) o);
            }
            if (o is IBend)
            {
                return IsSelected((IBend) o);
            }
            if (o is ILabel)
            {
                return IsSelected((ILabel) o);
            }
            if (o is IPort)
            {
                return IsSelected((IPort) o);
            }
            // Null and items of any other type read as not selected rather than throwing.
            return false;
        }

        /// <summary>
        /// Ensures that this set contains the specified item or not.
        /// </summary>
        /// <param name="o">Item to be added to or removed from the set.</param>
        /// <param name="selected">if set to <c>true</c> the given item must be contained by this set.</param>
        public virtual void SetSelected(IModelItem o, bool selected)
        {
            if (o is INode)
            {
                SetSelected((INode) o, selected);
            }
            else if (o is IEdge)
            {
                SetSelected((IEdge) o, selected);
            }
            else if (o is IBend)
            {
                SetSelected((IBend) o, selected);
            }
            else if (o is ILabel)
            {
                SetSelected((ILabel) o, selected);
            }
            else if (o is IPort)
            {
                SetSelected((IPort) o, selected);
            }
            else
            {
                // Unlike IsSelected, a null or unrecognised item is rejected here instead of being
                // ignored.
                throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Returns the number of items in the set.
        /// </summary>
        public int Count
        {
            get { return allSelectedTypes.Count; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IGraph"/> to which this
        /// selection and highlight state model is bound.
        /// </summary>
        /// <value>The <see cref="IGraph"/> from where the items for this selection model are taken.</value>
        public IGraph Graph
        {
            get { return graph; }
            set
            {
                // Detach before replacing the graph so the typed models stop listening to the old
                // graph's collections.
                if (graph != null)
                {
                    // Clearing a domain only unsubscribes. Selected items stay selected until a
                    // new domain prunes them.
                    bendSelectionModel.Domain = null;
                    edgeSelectionModel.Domain = null;
                    nodeSelectionModel.Domain = null;

                    // The label domain is a union this setter created itself, so it is disposed
                    // here. The other domains belong to the graph and are only released.
                    if (labelSelectionModel.Domain is CombinedCollection<ILabel, ILabel, ILabel>)
                    {
                        ((CombinedCollection<ILabel, ILabel, ILabel>) labelSelectionModel.Domain).Dispose();
                    }
                    labelSelectionModel.Domain = null;
                    portSelectionModel.Domain = null;
                }

                // With a null value, the typed models are left without a domain and keep their
                // current selection.
                graph = value;

                if (graph != null)
                {
                    // Each Domain assignment deselects the selected items absent from the new
                    // graph and raises ItemDeselected for each. For example, two selected nodes of
                    // the old graph produce two events here.
                    nodeSelectionModel.Domain = graph.Nodes;
                    edgeSelectionModel.Domain = graph.Edges;
                    bendSelectionModel.Domain = graph.Bends;
                    // Labels have no single collection in the graph, so node labels and edge
                    // labels are joined. This instance owns the union and disposes it when the
                    // graph changes.
                    labelSelectionModel.Domain = new CombinedCollection<ILabel, ILabel, ILabel>(graph.NodeLabels, graph.EdgeLabels);
                    portSelectionModel.Domain = graph.Ports;
                }
            }
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return allSelectedTypes.GetEnumerator();
        }

        #endregion

        #region IEnumerable<IModelItem> Members

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IEnumerator<IModelItem> GetEnumerator()
        {
            return allSelectedTypes.GetEnumerator();
        }

        /// <summary>
        /// Fired when a new item is selected.
        /// </summary>
        /// <remarks>
        /// This event is fired after an item has been added to the selection.
        /// </remarks>
        public event SelectionChangedHandler<IModelItem> ItemSelected
        {
            // Lock-free subscribe: combine the handler onto a snapshot and publish it only if the
            // field still holds that snapshot. If another thread changed the field meanwhile,
            // retry with the newer value so no subscription is lost.
            add
            {
                SelectionChangedHandler<IModelItem> comparand = itemSelected;
                SelectionChangedHandler<IModelItem> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<IModelItem> combined = (SelectionChangedHandler<IModelItem>) System.Delegate.Combine(previous, value);
                    comparand = 
                        System.Threading.Interlocked.CompareExchange<SelectionChangedHandler<IModelItem>>(ref this.itemSelected, combined, previous);
                }
                while (comparand != previous);
            }
            // Same loop with Remove. Removing a handler that was never added leaves the list
            // unchanged and still ends the loop.
            remove
            {
                SelectionChangedHandler<IModelItem> comparand = itemSelected;
                SelectionChangedHandler<IModelItem> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<IModelItem> remaining = (SelectionChangedHandler<IModelItem>) System.Delegate.Remove(previous, value);
                    comparand = 
                        System.Threading.Interlocked.CompareExchange<SelectionChangedHandler<IModelItem>>(ref this.itemSelected, remaining, previous);
                }
                while (comparand != previous);
            }
        }
        /// <summary>
        /// Fired when an item is unselected.
        /// </summary>
        /// <remarks>
        /// This event is fired after an item has been removed from the selection.
        /// </remarks>
        public event SelectionChangedHandler<IModelItem> ItemDeselected
        {
            // Same compare-and-swap pattern as ItemSelected.
            add
            {
                SelectionChangedHandler<IModelItem> comparand = this.itemDeselected;
                SelectionChangedHandler<IModelItem> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<IModelItem> combined = (SelectionChangedHandler<IModelItem>) System.Delegate.Combine(previous, value);
                    comparand = 
                        System.Threading.Interlocked.CompareExchange<SelectionChangedHandler<IModelItem>>(ref this.itemDeselected, combined, previous);
                }
                while (comparand != previous);
            }
            // Same compare-and-swap pattern as the ItemSelected remove accessor.
            remove
            {
                SelectionChangedHandler<IModelItem> comparand = this.itemDeselected;
                SelectionChangedHandler<IModelItem> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<IModelItem> remaining = (SelectionChangedHandler<IModelItem>) System.Delegate.Remove(previous, value);
                    comparand = 
                        System.Threading.Interlocked.CompareExchange<SelectionChangedHandler<IModelItem>>(ref this.itemDeselected, remaining, previous);
                }
                while (comparand != previous);
            }
        }

        #endregion

        /// <summary>
        /// Clears the selection for all 
        /// selected items maintained by this model.
        /// </summary>
        /// <remarks>
        /// Clears the selection set for nodes, labels, edges, ports and bends.
        /// </remarks>
        public void Clear()
        {
            // Goes straight to the typed models, so overrides of SetSelected in this class are not
            // called. Each typed Clear deselects one item at a time, so listeners get one
            // ItemDeselected per item, nodes first and bends last.
            nodeSelectionModel.Clear();
            edgeSelectionModel.Clear();
            portSelectionModel.Clear();
            labelSelectionModel.Clear();
            bendSelectionModel.Clear();
        }
    }
}
