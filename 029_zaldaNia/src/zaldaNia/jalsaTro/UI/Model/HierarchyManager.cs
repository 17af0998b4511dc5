/*
 * Keeps a node hierarchy of parents and leaf/group flags in step with a graph, and supplies the
 * grouping operations, undo units and drag behaviour that depend on it. The constructor subscribes
 * to the graph's node events. By default each created node goes into the hierarchy under the root,
 * unless CreateNode, CreateGroupNode or an undo unit has set a per-thread parent override for that
 * call. By default each removed node first hands its children to its own parent. Lookups added to
 * the graph's lookup registry expose this manager, a guarded hierarchy view, a wrapping undo unit
 * factory and, for each node, chained drag, resize, size and insets handlers. During a reparent
 * drag a node is listed as a pending child of the root in a read-only view, and on drop it is
 * reparented under the hit group or folder, or under the root.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Implements IGroupingSupport over an IHierarchy&lt;INode&gt;. Internal code changes the raw
    /// hierarchy field directly. Callers are handed hierarchyView instead, which routes SetParent,
    /// SetLeaf and Remove back through this manager so that undo units and bounds updates apply.
    /// </summary>
    public class HierarchyManager : IGroupingSupport
    {
        /// <summary>
        /// The raw hierarchy. Writes made here record no undo units and adjust no bounds, which is
        /// why SetParentCore and the undo units use it directly.
        /// </summary>
        private readonly IHierarchy<INode> hierarchy;
        /// <summary>
        /// The view returned by the Hierarchy property and by the IHierarchy&lt;INode&gt; lookup.
        /// It relays the raw hierarchy's events with itself as sender.
        /// </summary>
        private readonly HierarchyView2 hierarchyView;
        /// <summary>
        /// Created once. ManagerLookupProvider gives it its inner factory each time
        /// IUndoUnitFactory is looked up.
        /// </summary>
        private readonly UndoUnitProvider undoUnitProvider;
        /// <summary>
        /// Uniform insets of 5 on every side. InsetsProvider returns them for group nodes that have
        /// no insets provider of their own.
        /// </summary>
        private readonly InsetsD groupInsets = new InsetsD((double) 5);
        private readonly IGraph graph;
        /// <summary>
        /// An entry lives only while one graph.CreateNode call, or one undo unit's Undo or Redo,
        /// runs on that thread. OnNodeCreated reads it to place the new node. Dictionary.Add throws
        /// if the thread already has an entry, so these calls must not nest on one thread.
        /// </summary>
        private readonly Dictionary<Thread, ParentOverride> parentOverrides = new Dictionary<Thread, ParentOverride>();
        /// <summary>
        /// Stays null when the graph's registry had no IGraph lookup at construction.
        /// </summary>
        private readonly ManagerLookupProvider lookupProvider;
        /// <summary>
        /// Stays null when the graph's registry had no INode lookup at construction.
        /// </summary>
        private readonly ReparentInputModeLookup reparentLookup;
        /// <summary>
        /// Read-only view over the raw hierarchy that reports nodes in a reparent drag as children
        /// of the root. AddPendingChild and RemovePendingChild keep its list.
        /// </summary>
        private readonly PendingChildrenHierarchy reparentHierarchy;
        /// <summary>
        /// When false, AdjustGroupBounds does nothing, so CreateNode, CreateGroupNode and SetParent
        /// leave group bounds as they are.
        /// </summary>
        private bool autoAdjustGroupNodeBounds = true;
        /// <summary>
        /// Filled lazily by the GroupNodeDefaults getter through CreateGroupNodeDefaults.
        /// </summary>
        private INodeDefaults groupNodeDefaults;
        /// <summary>
        /// Group counters keyed by group node. An entry is created on first use and removed once
        /// both its usage count and its pending count have dropped to zero or below.
        /// </summary>
        private readonly Dictionary<INode, GroupCounter> groupCounters = new Dictionary<INode, GroupCounter>();

        /// <summary>
        /// Uses a new graph and a new hierarchy, and skips the emptiness check and the import of
        /// existing graph nodes.
        /// </summary>
        public HierarchyManager() : this(new DefaultGraph(), new ItemHierarchy<INode>(null), false)
        {
        }

        /// <summary>
        /// The supplied hierarchy must have no children under its root, or the private constructor
        /// throws ArgumentException. Each node of the new graph is then added under the root.
        /// </summary>
        public HierarchyManager(IHierarchy<INode> hierarchy) : this(new DefaultGraph(), hierarchy, true)
        {
        }

        /// <summary>
        /// The new hierarchy starts empty, so the check passes, and each node already in the given
        /// graph becomes a root child.
        /// </summary>
        public HierarchyManager(IGraph graph) : this(graph, new ItemHierarchy<INode>(null), true)
        {
        }

        /// <summary>
        /// Both are taken as already matching each other. No emptiness check or import is done.
        /// </summary>
        public HierarchyManager(IGraph graph, IHierarchy<INode> hierarchy) : this(graph, hierarchy, false)
        {
        }

        /// <summary>
        /// When requireEmptyHierarchy is true, the hierarchy must start with no root children, and
        /// every node already in the graph is added under the root. Lookups and event handlers are
        /// attached to the graph only after the checks pass.
        /// </summary>
        private HierarchyManager(IGraph graph, IHierarchy<INode> hierarchy, bool requireEmptyHierarchy)
        {
            if (hierarchy == null)
            {
                throw new ArgumentNullException("hierarchy");
            }

            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            hierarchyView = new HierarchyView2(this, hierarchy);
            undoUnitProvider = new UndoUnitProvider(this);
            // One MoveNext on the root's children is enough to tell whether the hierarchy has any
            // element under the root.
            if (requireEmptyHierarchy && hierarchy.GetChildren(hierarchy.Root).GetEnumerator().MoveNext())
            {
                throw new ArgumentException("Hierarchy may not contain elements initially.");
            }

            this.graph = graph;
            this.hierarchy = hierarchy;
            if (requireEmptyHierarchy)
            {
                // Imported nodes only get AddChild. SetLeaf is not called for them, unlike nodes
                // that arrive later through OnNodeCreated.
                foreach (INode node in graph.Nodes)
                {
                    hierarchy.AddChild(hierarchy.Root, node);
                }
            }

            // Each lookup is registered only if the registry already answers that type. The
            // registered link then falls back to its base.Lookup for every type it does not handle
            // itself.
            var graphSupport = Graph.Lookup(typeof (ILookupRegistry)) as ILookupRegistry;
            if (graphSupport != null)
            {
                if (graphSupport.HasLookup(typeof (IGraph)))
                {
                    lookupProvider = new ManagerLookupProvider(this);
                    graphSupport.RegisterLookup(typeof (IGraph), lookupProvider);
                }

                if (graphSupport.HasLookup(typeof (INode)))
                {
                    reparentLookup = new ReparentInputModeLookup(this);
                    graphSupport.RegisterLookup(typeof (INode), reparentLookup);
                }
            }

            // Dispose removes these three handlers and the BoundsChanged handler below, so the
            // manager stops tracking the graph after it is disposed.
            graph.NodeRemoved += OnNodeRemoved;
            graph.NodeCreated += OnNodeCreated;
            graph.NodeChanged += OnNodeChanged;
            var extractor = graph.Lookup(typeof (GroupBoundsModel)) as GroupBoundsModel;
            if (extractor != null)
            {
                extractor.BoundsChanged += OnBoundsChanged;
            }

            // Built over the raw hierarchy, so the pending children it reports reflect real
            // parents except for nodes in a reparent drag.
            reparentHierarchy = new PendingChildrenHierarchy(hierarchy);
        }

        /// <summary>
        /// Reached through HierarchyView2.SetLeaf. The checks run in order: the root may not become
        /// a leaf, the item must be in the hierarchy, an unchanged flag returns before any undo
        /// unit is recorded, and a node with children cannot become a leaf. The undo unit is
        /// recorded before the change is applied, and no transaction wraps it.
        /// </summary>
        private void SetLeafCore(INode item, bool leaf)
        {
            if (item == hierarchy.Root && leaf)
            {
                throw new ArgumentOutOfRangeException("item", "Cannot make the root a leaf.");
            }

            if (!hierarchy.Contains(item))
            {
                throw new ArgumentOutOfRangeException("item", "Item not in this hiearchy.");
            }

            if (hierarchy.IsLeaf(item) == leaf)
            {
                return;
            }

            if (leaf && hierarchy.GetChildCount(item) > 0)
            {
                throw new InvalidOperationException("Cannot set the type of the item to leaf as long as it has children.");
            }

            var undos = UndoSupport;
            if (undos != null)
            {
                undos.AddUnit(new SetLeafUndoUnit(hierarchy, item, leaf));
            }

            hierarchy.SetLeaf(item, leaf);
        }

        private void OnBoundsChanged(INode node, RectD bounds)
        {
        }

        /// <summary>
        /// Forwards graph node changes as hierarchy ItemChanged notifications, which hierarchyView
        /// then relays to its own subscribers.
        /// </summary>
        private void OnNodeChanged(object sender, ItemEventArgs<INode> args)
        {
            PublishNodeChanged(args.Item);
        }

        protected virtual void PublishNodeChanged(INode node)
        {
            hierarchy.PublishItemChanged(node);
        }

        /// <summary>
        /// The override is only found when NodeCreated is raised on the thread that registered it,
        /// while graph.CreateNode or the undo unit is still running. Example: CreateGroupNode(G,
        /// ...) registers (G, true), so the new node is added under G as a non-leaf. Without an
        /// override the node becomes a leaf under the root.
        /// </summary>
        private void OnNodeCreated(object sender, ItemEventArgs<INode> args)
        {
            ParentOverride state;
            if (parentOverrides.TryGetValue(Thread.CurrentThread, out state))
            {
                if (state.isGroup)
                {
                    AddGroupNode(state.parent, args.Item);
                }
                else
                {
                    AddLeafNode(state.parent, args.Item);
                }
            }
            else
            {
                AddLeafNode(hierarchy.Root, args.Item);
            }
        }

        /// <summary>
        /// A null parent means the root. Both this method and AddGroupNode are virtual hooks for
        /// placing newly created nodes.
        /// </summary>
        protected virtual void AddLeafNode(INode parent, INode node)
        {
            hierarchy.AddChild(parent ?? hierarchy.Root, node);
            hierarchy.SetLeaf(node, true);
        }

        protected virtual void AddGroupNode(INode parent, INode node)
        {
            hierarchy.AddChild(parent ?? hierarchy.Root, node);
            hierarchy.SetLeaf(node, false);
        }

        /// <summary>
        /// The graph has already removed the node, so here only the hierarchy is updated, keeping
        /// the node's children.
        /// </summary>
        private void OnNodeRemoved(object sender, ItemEventArgs<INode> args)
        {
            RemoveNodePreservingChildren(args.Item);
        }

        public IGraph Graph
        {
            get
            {
                return graph;
            }
        }

        /// <summary>
        /// The getter builds the defaults on first read through CreateGroupNodeDefaults. The setter
        /// rejects null, and once a value is set the factory is no longer used.
        /// </summary>
        public INodeDefaults GroupNodeDefaults
        {
            get
            {
                if (groupNodeDefaults == null)
                {
                    groupNodeDefaults = CreateGroupNodeDefaults();
                }

                return groupNodeDefaults;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                groupNodeDefaults = value;
            }
        }

        [NotNull]
        protected virtual INodeDefaults CreateGroupNodeDefaults()
        {
            // Combines the group style with label and port defaults built from the graph's own
            // node defaults, so group labels and ports start from the same settings as ordinary
            // nodes.
            return new NodeDefaults(CreateGroupNodeStyle(), CreateLabelDefaults(), CreatePortDefaults());
        }

        [NotNull]
        protected virtual IPortDefaults CreatePortDefaults()
        {
            return new PortDefaults(graph.NodeDefaults.Ports);
        }

        [NotNull]
        protected virtual ILabelDefaults CreateLabelDefaults()
        {
            return new LabelDefaults(graph.NodeDefaults.Labels);
        }

        /// <summary>
        /// Snapshots the children first, because each SetParent call changes the node's child
        /// collection during the loop. Each child goes through the public, undo-aware SetParent,
        /// where the null returned by GetParent for a top-level node stands for the root. Example:
        /// removing group G under P with children A and B makes A and B children of P before G
        /// leaves the hierarchy.
        /// </summary>
        protected virtual void RemoveNodePreservingChildren(INode node)
        {
            // Move children to parent
            var children = new List<INode>(hierarchy.GetChildren(node));
            INode parent = GetParent(node);
            foreach (INode child in children)
            {
                SetParent(child, parent);
            }

            hierarchy.Remove(node);
        }

        /// <summary>No edge that crosses a group's bounds is flattened by this grouping; the value is only kept.</summary>
        public bool AutoFlatteningOfCrossingGroupEdges { get; set; }

        /// <summary>
        /// Read by AdjustGroupBounds. It does not affect bounds changes already applied.
        /// </summary>
        public bool AutoAdjustGroupNodeBounds
        {
            get
            {
                return autoAdjustGroupNodeBounds;
            }
            set
            {
                autoAdjustGroupNodeBounds = value;
            }
        }

        /// <summary>
        /// Returns the guarded view, not the raw hierarchy, so writes made by callers go through
        /// this manager.
        /// </summary>
        public IHierarchy<INode> Hierarchy
        {
            get
            {
                return hierarchyView;
            }
        }

        /// <summary>
        /// Looked up from the graph on every access. A null result means SetParent and SetLeafCore
        /// apply changes without recording undo units.
        /// </summary>
        internal IUndoManager UndoSupport
        {
            get
            {
                return graph.Lookup(typeof (IUndoManager)) as IUndoManager;
            }
        }

        /// <summary>
        /// Exposes the pending-children view used while a node is dragged out of its group.
        /// </summary>
        internal IHierarchy<INode> ReparentHierarchy
        {
            get
            {
                return reparentHierarchy;
            }
        }

        /// <summary>
        /// A black outline and a light gray fill from the group node style factory in
        /// ServiceRegistry.
        /// </summary>
        protected virtual INodeStyle CreateGroupNodeStyle()
        {
            return ServiceRegistry.GetInstance().GetGroupNodeStyleFactory().Invoke(zaldaNia.Canvas.Drawing.Pens.Black, System.Windows.Media.Brushes.LightGray);
        }

        /// <summary>
        /// The early return compares with the raw parent. A top-level node's raw parent is the
        /// root, not null, so SetParent(node, null) on such a node does not return here and goes on
        /// to the checks. Only the new parent's bounds are adjusted afterwards; the old parent's
        /// bounds are left unchanged.
        /// </summary>
        public virtual void SetParent(INode node, [CanBeNull] INode parent)
        {
            INode oldParent = hierarchy.GetParent(node);
            if (oldParent == parent)
            {
                return;
            }

            if (!hierarchy.Contains(parent))
            {
                throw new ArgumentException("Parent not in this hierarchy.", "parent");
            }

            // Without an undo manager the change and the bounds update are applied directly.
            var undos = UndoSupport;
            if (undos == null)
            {
                SetParentCore(node, parent);
                AdjustGroupBounds(parent);
                return;
            }

            // Lists the new parent and then the old one, skipping nulls, as the items the
            // transaction touches.
            var affectedItems = new List<IModelItem>(2);
            if (parent != null)
            {
                affectedItems.Add(parent);
            }

            if (oldParent != null)
            {
                affectedItems.Add(oldParent);
            }

            // The undo unit, the move and the bounds update share one transaction, so any units
            // AdjustGroupBounds adds join the same undo step.
            using (ITransaction transaction = undos.BeginTransaction(ResourceStrings.GetString("SetParent.UndoName"), ResourceStrings.GetString("SetParent.RedoName"), affectedItems))
            {
                undos.AddUnit(new SetParentUndoUnit(this, node, parent, oldParent));
                SetParentCore(node, parent);
                AdjustGroupBounds(parent);
            }
        }

        /// <summary>
        /// Maps a null parent to the root and writes to the raw hierarchy. It records no undo units
        /// and adjusts no bounds, which lets SetParentUndoUnit call it during undo and redo.
        /// </summary>
        private void SetParentCore(INode node, INode parent)
        {
            if (parent == null)
            {
                hierarchy.SetParent(node, hierarchy.Root);
                return;
            }

            hierarchy.SetParent(node, parent);
        }

        /// <summary>
        /// Registers a group override for this thread, so OnNodeCreated places the node under
        /// parent as a non-leaf. The finally block removes the override even if graph.CreateNode
        /// throws, and then grows the parent around the new node when bounds adjustment is on.
        /// </summary>
        public virtual INode CreateGroupNode([CanBeNull] INode parent, RectD bounds, [NotNull] INodeStyle style, [CanBeNull] object tag)
        {
            if (!hierarchy.Contains(parent))
            {
                throw new ArgumentException("Parent not in this hierarchy.", "parent");
            }

            parentOverrides.Add(Thread.CurrentThread, new ParentOverride(parent, true));
            try
            {
                return graph.CreateNode(bounds, style, tag);
            }
            finally
            {
                parentOverrides.Remove(Thread.CurrentThread);
                AdjustGroupBounds(parent);
            }
        }

        /// <summary>
        /// Does nothing when auto-adjust is off, for a null group, or for the root, because the
        /// root has no bounds of its own.
        /// </summary>
        internal void AdjustGroupBounds([CanBeNull] INode group)
        {
            if (autoAdjustGroupNodeBounds && group != null && group != hierarchy.Root)
            {
                GroupNodeExtensions.UpdateGroupBounds(this, group, true);
            }
        }

        /// <summary>
        /// Hides the root: a top-level node reports null as its parent. Callers such as
        /// RemoveNodePreservingChildren pass that null on to SetParent, where it maps back to the
        /// root.
        /// </summary>
        public virtual INode GetParent(INode node)
        {
            INode parent = hierarchy.GetParent(node);
            if (parent != hierarchy.Root)
            {
                return parent;
            }

            return null;
        }

        /// <summary>
        /// Same flow as CreateGroupNode, but the override marks the new node as a leaf under
        /// parent.
        /// </summary>
        public virtual INode CreateNode([CanBeNull] INode parent, RectD bounds, [NotNull] INodeStyle style, [CanBeNull] object tag)
        {
            if (!hierarchy.Contains(parent))
            {
                throw new ArgumentException("Parent not in this hierarchy.", "parent");
            }

            parentOverrides.Add(Thread.CurrentThread, new ParentOverride(parent, false));
            try
            {
                return graph.CreateNode(bounds, style, tag);
            }
            finally
            {
                parentOverrides.Remove(Thread.CurrentThread);
                AdjustGroupBounds(parent);
            }
        }

        /// <summary>
        /// Unregisters the lookup links kept from the constructor, detaches the view from the
        /// hierarchy's events so its subscribers receive no more notifications, and removes every
        /// graph and bounds-model handler the constructor added.
        /// </summary>
        public virtual void Dispose()
        {
            var graphSupport = Graph.Lookup(typeof (ILookupRegistry)) as ILookupRegistry;
            if (graphSupport != null)
            {
                if (graphSupport.HasLookup(typeof (IGraph)))
                {
                    graphSupport.UnregisterLookup(typeof (IGraph), lookupProvider);
                }

                if (graphSupport.HasLookup(typeof (INode)))
                {
                    graphSupport.UnregisterLookup(typeof (INode), reparentLookup);
                }
            }

            if (hierarchyView != null)
            {
                hierarchyView.Detach();
            }

            graph.NodeRemoved -= OnNodeRemoved;
            graph.NodeCreated -= OnNodeCreated;
            graph.NodeChanged -= OnNodeChanged;
            var extractor = graph.Lookup(typeof (GroupBoundsModel)) as GroupBoundsModel;
            if (extractor != null)
            {
                extractor.BoundsChanged -= OnBoundsChanged;
            }
        }

        /// <summary>
        /// The default reparent gesture is Control being held in the last mouse event. The bit test
        /// also accepts combinations such as Ctrl+Shift. With no canvas or no recorded mouse event
        /// the result is false.
        /// </summary>
        internal virtual bool IsReparentGesture(INode node, IInputModeContext inputModeContext)
        {
            var cc = inputModeContext.CanvasControl;
            if (cc != null && cc.LastMouse2DEvent != null)
            {
                return (cc.LastMouse2DEvent.ModifierState & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control;
            }

            return false;
        }

        /// <summary>
        /// Makes the node appear as a root child in ReparentHierarchy. The underlying list allows
        /// duplicates, so each add needs a matching RemovePendingChild.
        /// </summary>
        internal void AddPendingChild(INode node)
        {
            reparentHierarchy.AddPendingChild(node);
        }

        internal void RemovePendingChild(INode node)
        {
            reparentHierarchy.RemovePendingChild(node);
        }

        [CanBeNull]
        internal GroupCounter GetGroupCounter([NotNull] INode node)
        {
            if (node == hierarchy.Root)
            {
                return null;
            }

            INode parent = hierarchy.GetParent(node);
            if (parent == hierarchy.Root)
            {
                return null;
            }

            GroupCounter counter;
            if (!groupCounters.TryGetValue(parent, out counter))
            {
                counter = new GroupCounter(parent, this);
                groupCounters.Add(parent, counter);
            }

            counter.SetUsageCount(counter.GetUsageCount() + 1);
            return counter;
        }

        /// <summary>
        /// Cancelling only clears the changed flag, while finishing commits. The counter is dropped
        /// from the map once both usage and pending counts are zero or below, so a pending count
        /// from IncrementGroupCounter keeps it alive.
        /// </summary>
        internal void UpdateGroupCounter([NotNull] GroupCounter counter, [NotNull] INode node, bool cancel)
        {
            if (cancel)
            {
                counter.SetChanged(false);
            }
            else
            {
                counter.Commit();
            }

            int usageCount = counter.GetUsageCount() - 1;
            counter.SetUsageCount(usageCount);
            if (usageCount <= 0 && counter.GetPendingCount() <= 0)
            {
                groupCounters.Remove(counter.GetGroup());
            }
        }

        /// <summary>
        /// Creates the group's counter if needed and raises its pending count.
        /// </summary>
        internal void IncrementGroupCounter(INode node)
        {
            GroupCounter counter;
            if (!groupCounters.TryGetValue(node, out counter))
            {
                counter = new GroupCounter(node, this);
                groupCounters.Add(node, counter);
            }

            counter.SetPendingCount(counter.GetPendingCount() + 1);
        }

        /// <summary>
        /// Does nothing if the group has no counter. Otherwise lowers the pending count and drops
        /// the counter once both counts reach zero or below.
        /// </summary>
        internal void DecrementGroupCounter(INode node)
        {
            GroupCounter counter;
            if (groupCounters.TryGetValue(node, out counter))
            {
                int pendingCount = counter.GetPendingCount() - 1;
                counter.SetPendingCount(pendingCount);
                if (pendingCount <= 0 && counter.GetUsageCount() <= 0)
                {
                    groupCounters.Remove(counter.GetGroup());
                }
            }
        }

        /// <summary>
        /// Guarded view handed to callers. Reads pass straight to the inner hierarchy. AddChild is
        /// refused, Remove deletes the node from the graph, and SetParent and SetLeaf go through
        /// the manager's undo-aware methods. Inner events are re-raised with this view as sender.
        /// </summary>
        private class HierarchyView2 : IHierarchy<INode>
        {
            private readonly HierarchyManager manager;
            private readonly IHierarchy<INode> inner;

            public HierarchyView2(HierarchyManager manager, IHierarchy<INode> inner)
            {
                this.manager = manager;
                this.inner = inner;
                this.inner.ItemAdded += OnItemAdded;
                this.inner.ItemChanged += OnItemChanged;
                this.inner.ItemMoved += OnItemMoved;
                this.inner.ItemRemoved += OnItemRemoved;
            }

            public event ItemEventHandler<INode> ItemAdded;

            public event ItemEventHandler<INode> ItemRemoved;

            public event ItemEventHandler<INode> ItemMoved;

            public event ItemEventHandler<INode> ItemChanged;

            /// <summary>
            /// Relays the inner event with the same args and this view as sender. The three
            /// handlers below follow the same pattern.
            /// </summary>
            private void OnItemRemoved(object sender, HierarchyEventArgs<INode> args)
            {
                if (ItemRemoved != null)
                {
                    ItemRemoved(this, args);
                }
            }

            private void OnItemMoved(object sender, HierarchyEventArgs<INode> args)
            {
                if (ItemMoved != null)
                {
                    ItemMoved(this, args);
                }
            }

            private void OnItemChanged(object sender, HierarchyEventArgs<INode> args)
            {
                if (ItemChanged != null)
                {
                    ItemChanged(this, args);
                }
            }

            private void OnItemAdded(object sender, HierarchyEventArgs<INode> args)
            {
                if (ItemAdded != null)
                {
                    ItemAdded(this, args);
                }
            }

            /// <summary>
            /// Called from HierarchyManager.Dispose. Without it the inner hierarchy would keep this
            /// view subscribed.
            /// </summary>
            internal void Detach()
            {
                inner.ItemAdded -= OnItemAdded;
                inner.ItemChanged -= OnItemChanged;
                inner.ItemMoved -= OnItemMoved;
                inner.ItemRemoved -= OnItemRemoved;
            }

            public INode Root
            {
                get
                {
                    return inner.Root;
                }
            }

            public void PublishItemChanged(INode item)
            {
                inner.PublishItemChanged(item);
            }

            public bool Contains(INode item)
            {
                return inner.Contains(item);
            }

            public IEnumerable<INode> GetChildren(INode item)
            {
                return inner.GetChildren(item);
            }

            /// <summary>
            /// Nodes join the hierarchy only by being created in the graph, through OnNodeCreated.
            /// </summary>
            public void AddChild(INode parent, INode child)
            {
                throw new NotSupportedException("Cannot add an existing node as a child to this hierarchy. Use IGroupedGraph.");
            }

            /// <summary>
            /// Removes the node from the graph. That raises NodeRemoved, so by default the node's
            /// children move to its parent before the node leaves the hierarchy.
            /// </summary>
            public void Remove(INode child)
            {
                manager.graph.Remove(child);
            }

            public INode GetParent(INode child)
            {
                return inner.GetParent(child);
            }

            public int GetChildCount(INode parent)
            {
                return inner.GetChildCount(parent);
            }

            public bool IsLeaf(INode item)
            {
                return inner.IsLeaf(item);
            }

            /// <summary>
            /// Routed through SetLeafCore, so checks and undo recording apply.
            /// </summary>
            public void SetLeaf(INode item, bool leaf)
            {
                manager.SetLeafCore(item, leaf);
            }

            public void SetParent(INode child, INode parent)
            {
                manager.SetParent(child, parent);
            }

            /// <summary>
            /// Answers IHierarchy&lt;INode&gt; with this view, so a lookup cannot reach the inner
            /// hierarchy and bypass the manager.
            /// </summary>
            public object Lookup(Type type)
            {
                if (type == typeof (IHierarchy<INode>))
                {
                    return this;
                }

                return inner.Lookup(type);
            }
        }

        /// <summary>
        /// Undo unit for a leaf flag change. The undo and redo names depend on the direction of the
        /// change. It acts on the hierarchy it was given, which is the raw one from SetLeafCore, so
        /// undo and redo record no further units.
        /// </summary>
        private sealed class SetLeafUndoUnit : UndoUnitBase
        {
            private readonly IHierarchy<INode> hierarchy;
            private readonly INode node;
            private readonly bool leaf;

            public SetLeafUndoUnit(IHierarchy<INode> hierarchy, INode node, bool leaf) : base(ResourceStrings.GetString(leaf ? "SetLeaf.UndoName" : "SetNonLeaf.UndoName"), ResourceStrings.GetString(leaf ? "SetLeaf.RedoName" : "SetNonLeaf.RedoName"))
            {
                this.hierarchy = hierarchy;
                this.node = node;
                this.leaf = leaf;
            }

            /// <summary>
            /// Undo writes the opposite of the recorded flag. This is correct because SetLeafCore
            /// only records a unit when the flag actually changes.
            /// </summary>
            protected override void UndoCore()
            {
                hierarchy.SetLeaf(node, !leaf);
            }

            protected override void RedoCore()
            {
                hierarchy.SetLeaf(node, leaf);
            }
        }

        /// <summary>
        /// Per-node lookup link that wraps the default position handle, resize gesture, size
        /// provider and insets provider with group-aware versions. Every other type falls through
        /// to base.Lookup.
        /// </summary>
        private class ReparentInputModeLookup : LookupLinkBase
        {
            private readonly HierarchyManager manager;
            private readonly InsetsProvider groupInsetsProvider;

            public ReparentInputModeLookup(HierarchyManager manager)
            {
                groupInsetsProvider = new InsetsProvider(manager);
                this.manager = manager;
            }

            public override object Lookup(object item, Type type)
            {
                // The link is registered for INode, so items reaching here are cast to nodes.
                INode node = (INode) item;
                if (type == typeof (IPositionHandle))
                {
                    // The handler chain runs from the outside in as ParentBoundsMoveHandle, then
                    // ReparentDragHandler, then GroupDragHandler, then the base handle. Without a
                    // base handle the node gets no position handle at all.
                    var handle = base.Lookup(item, type) as IPositionHandle;
                    if (handle == null)
                    {
                        return null;
                    }

                    IPositionHandle result = new GroupDragHandler(manager, node, handle);
                    result = new ReparentDragHandler(manager, node, result);
                    result = new ParentBoundsMoveHandle(manager, node, result);
                    return result;
                }

                if (type == typeof (IResizeGesture))
                {
                    var gesture = base.Lookup(item, type) as IResizeGesture;
                    if (gesture != null)
                    {
                        return new ParentBoundsResizeGesture(manager, node, gesture);
                    }

                    return null;
                }

                // Applies only to groups. The minimum enclosed area becomes the group bounds from
                // GetGroupBounds, combined with any base minimum area through RectD's + operator.
                // Without a base provider the size may range from zero to infinite. For leaves the
                // request falls through to the insets check and then to base.Lookup.
                if (type == typeof (IItemSizeProvider<INode>) && !manager.hierarchy.IsLeaf(node))
                {
                    var sizeProvider = base.Lookup(item, type) as IItemSizeProvider<INode>;
                    if (sizeProvider == null)
                    {
                        RectD bounds = GroupNodeExtensions.GetGroupBounds(manager.hierarchy, node);
                        return new SizeConstraintProvider<INode>(SizeD.Zero, SizeD.Infinite, bounds);
                    }

                    RectD groupBounds = GroupNodeExtensions.GetGroupBounds(manager.hierarchy, node);
                    return new SizeConstraintProvider<INode>(sizeProvider.GetMinimumSize(node), sizeProvider.GetMaximumSize(node), sizeProvider.GetMinimumEnclosedArea(node) + groupBounds);
                }

                if (type == typeof (IInsetsProvider<INode>))
                {
                    // An insets provider from the rest of the chain takes precedence. Otherwise
                    // leaves get none and groups get the shared 5-unit insets.
                    object insets = base.Lookup(item, type);
                    if (insets != null)
                    {
                        return insets;
                    }

                    if (manager.Hierarchy.IsLeaf(node))
                    {
                        return null;
                    }

                    return groupInsetsProvider;
                }

                return base.Lookup(item, type);
            }

            /// <summary>
            /// Handle provider that wraps each resize handle of its inner provider in a
            /// ParentBoundsHandle for the same node. Handle positions pass through unchanged.
            /// </summary>
            private class HandleProviderWrapper : IHandleProvider
            {
                private readonly HierarchyManager manager;
                private readonly INode node;
                private readonly ResizeHandleProvider inner;

                public HandleProviderWrapper(HierarchyManager manager, INode node, ResizeHandleProvider inner)
                {
                    this.manager = manager;
                    this.node = node;
                    this.inner = inner;
                }

                public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext)
                {
                    var handles = new List<IHandle>();
                    foreach (IHandle handle in inner.GetHandles(inputModeContext))
                    {
                        handles.Add(new ParentBoundsHandle(manager, node, handle));
                    }
                    return handles;
                }

                public HandlePositions GetHandlePositions(IInputModeContext inputModeContext)
                {
                    return inner.GetHandlePositions(inputModeContext);
                }

                public IHandle GetHandle(IInputModeContext inputModeContext, HandlePositions position)
                {
                    return new ParentBoundsHandle(manager, node, inner.GetHandle(inputModeContext, position));
                }
            }

            /// <summary>
            /// Returns the manager's group insets for every item it is asked about.
            /// </summary>
            private class InsetsProvider : IInsetsProvider<INode>
            {
                private readonly HierarchyManager manager;

                public InsetsProvider(HierarchyManager manager)
                {
                    this.manager = manager;
                }

                public InsetsD GetInsets(INode item)
                {
                    return manager.groupInsets;
                }
            }

            /// <summary>
            /// One highlighter per canvas. It is found through a chained lookup that it adds to the
            /// canvas's LookupChain, so every ReparentDragHandler in a multi-node drag shares it
            /// and its collectedNodes list ends up holding every dragged node. Release takes the
            /// lookup out of the chain again.
            /// </summary>
            private class DropTargetHighlighter
            {
                private IChainedLookup chainedLookup;
                private LookupChain lookupChain;
                private double lastX;
                private double lastY;
                private INode highlightedNode;
                private IHierarchy<INode> hierarchy;
                private INodeReparentHandler reparentHandler;
                private INode pendingNode;
                private readonly List<INode> collectedNodes = new List<INode>();

                internal void SetPendingReparent(INodeReparentHandler handler, INode node)
                {
                    // NaN never equals a coordinate, so the next UpdateHighlight never takes its
                    // same-position shortcut.
                    lastX = double.NaN;
                    lastY = double.NaN;
                    // The first call stores the node and its handler. Any later call clears
                    // pendingNode but keeps the handler, so with several dragged nodes
                    // UpdateHighlight stops asking the handler about one node and instead excludes
                    // every collected node. Each call appends the node to collectedNodes.
                    if (pendingNode != null || reparentHandler != null)
                    {
                        pendingNode = null;
                    }
                    else
                    {
                        pendingNode = node;
                        reparentHandler = handler;
                    }

                    collectedNodes.Add(node);
                }

                internal IList<INode> GetCollectedNodes()
                {
                    return collectedNodes;
                }

                /// <summary>
                /// Returns the highlighter already on the canvas, or creates one when a hierarchy
                /// is given. A new highlighter can only be found by later calls if the canvas has a
                /// LookupChain. Without a canvas the result is null, and handlers then skip all
                /// highlighting.
                /// </summary>
                internal static DropTargetHighlighter GetOrCreate(IInputModeContext context, IHierarchy<INode> hierarchy)
                {
                    DropTargetHighlighter highlighter = null;
                    if (context.CanvasControl != null)
                    {
                        highlighter = context.CanvasControl.Lookup(typeof (DropTargetHighlighter)) as DropTargetHighlighter;
                        if (highlighter != null)
                        {
                            return highlighter;
                        }

                        if (hierarchy != null)
                        {
                            highlighter = new DropTargetHighlighter();
                            IChainedLookup lookup = Lookups.ForInstanceOfType(typeof (DropTargetHighlighter), highlighter);
                            highlighter.chainedLookup = lookup;
                            highlighter.hierarchy = hierarchy;
                            var chain = context.CanvasControl.Lookup(typeof (LookupChain)) as LookupChain;
                            if (chain != null)
                            {
                                chain.Add(lookup);
                                highlighter.lookupChain = chain;
                            }
                        }
                    }

                    return highlighter;
                }

                /// <summary>
                /// Clears the selection mode's highlight on the current target and resets the
                /// cached position, so the next UpdateHighlight runs in full.
                /// </summary>
                internal void ClearHighlight(IInputModeContext context)
                {
                    if (highlightedNode == null)
                    {
                        return;
                    }

                    var selectionMode = context.Lookup(typeof (SelectionInputMode<IModelItem>)) as SelectionInputMode<IModelItem>;
                    if (selectionMode != null)
                    {
                        selectionMode.RemoveHighlight(highlightedNode);
                    }

                    highlightedNode = null;
                    lastX = double.NaN;
                    lastY = double.NaN;
                }

                /// <summary>
                /// Picks the first hit at (x, y) that is a group, or a leaf whose master item in
                /// the folding view is not a leaf. A single pending node with a handler must be
                /// accepted by IsValidParent. Otherwise collected nodes are skipped. The highlight
                /// is swapped only when the target changes. The position is cached only when a hit
                /// enumerator exists, so without one every call runs again and ends with no target.
                /// </summary>
                public void UpdateHighlight(IInputModeContext context, double x, double y)
                {
                    if (lastX == x && lastY == y)
                    {
                        return;
                    }

                    if (context.CanvasControl == null)
                    {
                        return;
                    }

                    var selectionMode = context.Lookup(typeof (SelectionInputMode<IModelItem>)) as SelectionInputMode<IModelItem>;
                    if (selectionMode == null)
                    {
                        return;
                    }

                    INode target = null;
                    var hitEnumerator = context.Lookup(typeof (IHitEnumerator<INode>)) as IHitEnumerator<INode>;
                    if (hitEnumerator != null)
                    {
                        IFoldingView foldingView = null;
                        var graph = context.CanvasControl.Lookup(typeof (IGraph)) as IGraph;
                        if (graph != null)
                        {
                            foldingView = LookupExtensions.Get<IFoldingView>(graph);
                        }

                        lastX = x;
                        lastY = y;
                        foreach (INode candidate in IInputModeOwner.EnumerateHits(hitEnumerator, new PointD(x, y), context))
                        {
                            // A leaf is skipped unless a folding view exists and the node's master
                            // item is a non-leaf, which is the case for a collapsed folder.
                            if (hierarchy.IsLeaf(candidate) && (foldingView == null || foldingView.Manager.MasterHierarchy.IsLeaf(foldingView.FindMasterItem(candidate))))
                            {
                                continue;
                            }

                            if (reparentHandler == null || pendingNode == null)
                            {
                                if (collectedNodes.Contains(candidate))
                                {
                                    continue;
                                }
                            }
                            else if (!reparentHandler.IsValidParent(context, pendingNode, candidate))
                            {
                                continue;
                            }

                            target = candidate;
                            break;
                        }
                    }

                    if (target == highlightedNode)
                    {
                        return;
                    }

                    if (highlightedNode != null)
                    {
                        selectionMode.RemoveHighlight(highlightedNode);
                    }

                    if (target != null)
                    {
                        selectionMode.AddHighlight(target);
                    }

                    highlightedNode = target;
                }

                public void Release()
                {
                    if (chainedLookup != null && lookupChain != null)
                    {
                        lookupChain.Remove(chainedLookup);
                        lookupChain = null;
                        chainedLookup = null;
                    }
                }
            }

            /// <summary>
            /// Middle link of the position handle chain. It decides whether a drag is a reparent
            /// gesture, shows the node under the root while that gesture is active, highlights drop
            /// targets, and reparents the node when the drag finishes. Only the outermost instance
            /// in a drag ever reparents.
            /// </summary>
            private class ReparentDragHandler : IPositionHandle
            {
                private readonly HierarchyManager manager;
                private readonly INode node;
                private readonly IPositionHandle inner;
                private INode originalParent;
                private bool isOutermost;
                private bool reparenting;
                private INodeReparentHandler reparentHandler;
                private DropTargetHighlighter highlighter;

                public ReparentDragHandler(HierarchyManager manager, INode node, IPositionHandle inner)
                {
                    this.manager = manager;
                    this.node = node;
                    this.inner = inner;
                }

                public void SetPosition(PointD location)
                {
                    inner.SetPosition(location);
                }

                public zaldaNia.Canvas.Geometry.IPoint Location
                {
                    get
                    {
                        return inner.Location;
                    }
                }

                /// <summary>
                /// The first ReparentDragHandler finds no LookupContextWrapper and wraps the
                /// context for everything beneath it. Handlers of children moved by
                /// GroupDragHandler receive that handler as context, which forwards lookups to the
                /// wrapper, so they see it and act as inner handlers.
                /// </summary>
                public void InitializeDrag(IInputModeContext inputModeContext)
                {
                    isOutermost = inputModeContext.Lookup(typeof (LookupContextWrapper)) == null;
                    reparentHandler = inputModeContext.Lookup(typeof (INodeReparentHandler)) as INodeReparentHandler;
                    highlighter = DropTargetHighlighter.GetOrCreate(inputModeContext, manager.hierarchy);
                    if (highlighter != null && reparentHandler != null)
                    {
                        highlighter.SetPendingReparent(reparentHandler, node);
                    }

                    // A node already at the top level is never made pending, because it is already
                    // a root child.
                    originalParent = manager.hierarchy.GetParent(node);
                    if (originalParent != manager.hierarchy.Root && ShouldReparent(inputModeContext))
                    {
                        reparenting = true;
                        manager.AddPendingChild(node);
                    }
                    else
                    {
                        reparenting = false;
                    }

                    if (isOutermost)
                    {
                        inner.InitializeDrag(new LookupContextWrapper(inputModeContext));
                    }
                    else
                    {
                        inner.InitializeDrag(inputModeContext);
                    }
                }

                /// <summary>
                /// Inner handlers never reparent. A reparent handler from the context must both
                /// recognise the gesture and allow the node to be reparented. Without one, the
                /// manager's Control-key test decides.
                /// </summary>
                private bool ShouldReparent(IInputModeContext context)
                {
                    if (!isOutermost)
                    {
                        return false;
                    }

                    if (reparentHandler != null)
                    {
                        if (!reparentHandler.IsReparentGesture(context, node))
                        {
                            return false;
                        }

                        return reparentHandler.CanReparent(context, node);
                    }

                    return manager.IsReparentGesture(node, context);
                }

                /// <summary>
                /// The gesture can start or stop mid-drag. Starting adds the node as pending and
                /// follows the mouse with the highlight. Stopping, in the outermost handler,
                /// removes the pending entry and clears the highlight. The move itself is always
                /// forwarded.
                /// </summary>
                public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
                {
                    if (ShouldReparent(inputModeContext))
                    {
                        if (!reparenting && originalParent != manager.hierarchy.Root)
                        {
                            reparenting = true;
                            manager.AddPendingChild(node);
                        }

                        if (highlighter != null && inputModeContext.CanvasControl != null)
                        {
                            MouseInputEventArgs mouseEvent = inputModeContext.CanvasControl.LastMouse2DEvent;
                            highlighter.UpdateHighlight(inputModeContext, mouseEvent.Location.X, mouseEvent.Location.Y);
                        }
                    }
                    else if (isOutermost)
                    {
                        if (reparenting)
                        {
                            reparenting = false;
                            manager.RemovePendingChild(node);
                        }

                        if (highlighter != null)
                        {
                            highlighter.ClearHighlight(inputModeContext);
                        }
                    }

                    return inner.HandleMove(inputModeContext, originalLocation, newLocation);
                }

                /// <summary>
                /// The inner drag is cancelled first, then the pending entry and the highlight are
                /// cleared. The highlighter is released, so the next drag looks it up again.
                /// </summary>
                public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
                {
                    inner.CancelDrag(inputModeContext, originalLocation);
                    if (reparenting)
                    {
                        manager.RemovePendingChild(node);
                        reparenting = false;
                    }

                    if (highlighter != null)
                    {
                        highlighter.ClearHighlight(inputModeContext);
                        highlighter.Release();
                        highlighter = null;
                    }

                    reparentHandler = null;
                }

                public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
                {
                    // Prefers an IGroupingSupport from the context graph over this manager. The
                    // collected list covers every node dragged together.
                    IList<INode> collectedNodes = highlighter != null ? highlighter.GetCollectedNodes() : null;
                    INode movedNode = node;
                    IGroupingSupport groupingSupport = manager;
                    var graph = inputModeContext.Lookup(typeof (IGraph)) as IGraph;
                    if (graph != null)
                    {
                        var graphGrouping = LookupExtensions.Get<IGroupingSupport>(graph);
                        if (graphGrouping != null)
                        {
                            groupingSupport = graphGrouping;
                        }
                    }

                    bool reparent = false;
                    bool cancel = false;
                    INode newParent = null;
                    // Reparenting is skipped when the node's parent is itself among the dragged
                    // nodes, so a child dragged together with its group stays inside it. For a
                    // top-level node GetParent returns null, which the list never holds, so the
                    // check passes.
                    if (collectedNodes == null || !collectedNodes.Contains(manager.GetParent(movedNode)))
                    {
                        if (inputModeContext.CanvasControl != null && ShouldReparent(inputModeContext))
                        {
                            MouseInputEventArgs mouseEvent = inputModeContext.CanvasControl.LastMouse2DEvent;
                            // Hits come from an IHitEnumerator if the context has one, and
                            // otherwise from a GroupedGraphDrawer. With neither, no drop target
                            // can be found.
                            IEnumerator<IModelItem> hits = null;
                            var hitEnumerator = inputModeContext.Lookup(typeof (IHitEnumerator<INode>)) as IHitEnumerator<INode>;
                            if (hitEnumerator != null)
                            {
                                hits = new CastingEnumerator<INode, IModelItem>(IInputModeOwner.EnumerateHits(hitEnumerator, mouseEvent.Location, inputModeContext).GetEnumerator());
                            }

                            if (hits == null)
                            {
                                var drawer = inputModeContext.Lookup(typeof (GroupedGraphDrawer)) as GroupedGraphDrawer;
                                if (drawer != null)
                                {
                                    hits = drawer.EnumerateHits(mouseEvent.Location);
                                }
                            }

                            IFoldingView foldingView = graph != null ? LookupExtensions.Get<IFoldingView>(graph) : null;
                            if (hits != null)
                            {
                                while (hits.MoveNext())
                                {
                                    var candidate = hits.Current as INode;
                                    if (candidate == null)
                                    {
                                        continue;
                                    }

                                    // A folder counts only when the candidate is not a group but
                                    // its master item in the folding view is a non-leaf.
                                    bool isGroup = !manager.hierarchy.IsLeaf(candidate);
                                    bool isFolder = !isGroup && foldingView != null && !foldingView.Manager.MasterHierarchy.IsLeaf(foldingView.FindMasterItem(candidate));
                                    // A candidate is skipped when it is the node itself, a plain
                                    // leaf, a descendant of the moved node (which would make a
                                    // cycle), another dragged node, or a parent the handler
                                    // rejects. The first candidate left becomes the new parent.
                                    if (candidate == movedNode || (!isGroup && !isFolder))
                                    {
                                        continue;
                                    }

                                    if (HierarchyExtensions.IsDescendantOf(manager.hierarchy, candidate, movedNode))
                                    {
                                        continue;
                                    }

                                    if (collectedNodes != null && collectedNodes.Contains(candidate))
                                    {
                                        continue;
                                    }

                                    if (reparentHandler != null && !reparentHandler.IsValidParent(inputModeContext, movedNode, candidate))
                                    {
                                        continue;
                                    }

                                    reparent = true;
                                    // Dropping onto a folder cancels the inner move, so the node
                                    // returns to where it started before it is reparented into the
                                    // folder.
                                    cancel = !isGroup;
                                    newParent = candidate;
                                    break;
                                }
                            }
                        }

                        // A pending node dropped on no target goes to the root if the handler
                        // allows it. Otherwise the drag is cancelled and the node stays under its
                        // old parent.
                        if (reparenting && !reparent)
                        {
                            if (reparentHandler == null || reparentHandler.IsValidParent(inputModeContext, movedNode, manager.hierarchy.Root))
                            {
                                reparent = true;
                                newParent = manager.hierarchy.Root;
                            }
                            else
                            {
                                cancel = true;
                            }
                        }
                    }

                    // The inner handlers finish or cancel first, so the move is complete before
                    // the hierarchy changes.
                    if (cancel)
                    {
                        inner.CancelDrag(inputModeContext, originalLocation);
                    }
                    else
                    {
                        inner.DragFinished(inputModeContext, originalLocation, newLocation);
                    }

                    if (highlighter != null)
                    {
                        highlighter.ClearHighlight(inputModeContext);
                        highlighter.Release();
                        highlighter = null;
                    }

                    // The pending entry is removed before reparenting, so the reparent step sees
                    // the node's real parent.
                    if (reparenting)
                    {
                        manager.RemovePendingChild(movedNode);
                    }

                    if (reparent)
                    {
                        if (reparentHandler == null)
                        {
                            GroupNodeExtensions.SetParentWithUndo(groupingSupport, inputModeContext, movedNode, newParent);
                        }
                        else
                        {
                            reparentHandler.Reparent(inputModeContext, movedNode, newParent);
                        }
                    }

                    reparenting = false;
                    reparentHandler = null;
                }

                /// <summary>
                /// Marker context. Its presence in a lookup tells nested ReparentDragHandlers that
                /// an outer one owns the gesture. Every other member delegates to the wrapped
                /// context.
                /// </summary>
                private sealed class LookupContextWrapper : IInputModeContext
                {
                    private readonly IInputModeContext inner;

                    public LookupContextWrapper(IInputModeContext inner)
                    {
                        this.inner = inner;
                    }

                    public object Lookup(Type type)
                    {
                        if (type == typeof (LookupContextWrapper))
                        {
                            return this;
                        }

                        return inner.Lookup(type);
                    }

                    public CanvasControl CanvasControl
                    {
                        get
                        {
                            return inner.CanvasControl;
                        }
                    }

                    public IInputMode ParentInputMode
                    {
                        get
                        {
                            return inner.ParentInputMode;
                        }
                    }
                }
            }

            /// <summary>
            /// Moves a group's direct children and the bends of their edges along with the group.
            /// Deeper levels move through the children's own chained handles. The handler also acts
            /// as the context passed to those child handlers, so a nested GroupDragHandler can find
            /// it through Lookup and hand it bends that lie outside its own area.
            /// </summary>
            private class GroupDragHandler : IPositionHandle, IInputModeContext
            {
                private readonly HierarchyManager manager;
                private readonly INode node;
                private readonly IPositionHandle inner;
                private readonly CompositePositionHandler<IModelItem> nodeHandlers;
                private readonly CompositePositionHandler<IBend> bendHandlers;
                private IInputModeContext context;
                private zaldaNia.Support.HashSet<IBend> collectedBends;
                private GroupDragHandler parentHandler;

                public GroupDragHandler(HierarchyManager manager, INode node, IPositionHandle inner)
                {
                    this.manager = manager;
                    this.node = node;
                    this.inner = inner;
                    nodeHandlers = new CompositePositionHandler<IModelItem>();
                    bendHandlers = new CompositePositionHandler<IBend>();
                }

                /// <summary>
                /// Rebuilds both composites. Only children that have a position handle are
                /// included. Each adjacent edge is visited once even when it joins two children,
                /// and its bends go to collectedBends. The group's own inner handle is added last.
                /// </summary>
                private void CollectHandlers()
                {
                    bendHandlers.Clear();
                    nodeHandlers.Clear();
                    var visitedEdges = new zaldaNia.Support.HashSet<IEdge>();
                    if (manager.hierarchy.GetChildCount(node) > 0)
                    {
                        foreach (INode child in manager.hierarchy.GetChildren(node))
                        {
                            var handle = child.Lookup(typeof (IPositionHandle)) as IPositionHandle;
                            if (handle == null)
                            {
                                continue;
                            }

                            foreach (IEdge edge in manager.graph.GetAdjacentEdges(child, EdgeDirections.All))
                            {
                                if (visitedEdges.Contains(edge))
                                {
                                    continue;
                                }

                                visitedEdges.Add(edge);
                                foreach (IBend bend in edge.Bends)
                                {
                                    AddBend(bend);
                                }
                            }

                            nodeHandlers.AddPositionHandler(child, handle);
                        }
                    }

                    nodeHandlers.AddPositionHandler(node, inner);
                }

                /// <summary>
                /// A bend is kept if it lies inside the node's IPointContainer or, without one,
                /// inside its layout rectangle. Otherwise it is passed up to the enclosing group's
                /// handler. Example: an edge from child A to a node outside group G has bends
                /// outside G, so they move with G's parent, or are not moved at all when G has no
                /// parent handler.
                /// </summary>
                private void AddBendHandlers(ICollection<IBend> bends)
                {
                    if (bends.Count == 0)
                    {
                        return;
                    }

                    var container = node.Lookup(typeof (IPointContainer)) as IPointContainer;
                    if (container == null)
                    {
                        RectD bounds = RectangleExtensions.ToRectD(node.Layout);
                        foreach (IBend bend in bends)
                        {
                            if (bounds.Contains(PointExtensions.ToPointD(bend.Location)))
                            {
                                bendHandlers.AddPositionHandler(bend, (ILookupSource) bend);
                            }
                            else if (parentHandler != null)
                            {
                                parentHandler.AddBend(bend);
                            }
                        }
                    }
                    else
                    {
                        foreach (IBend bend in bends)
                        {
                            if (container.Contains(PointExtensions.ToPointD(bend.Location)))
                            {
                                bendHandlers.AddPositionHandler(bend, (ILookupSource) bend);
                            }
                            else if (parentHandler != null)
                            {
                                parentHandler.AddBend(bend);
                            }
                        }
                    }
                }

                public zaldaNia.Canvas.Geometry.IPoint Location
                {
                    get
                    {
                        return inner.Location;
                    }
                }

                /// <summary>
                /// Rebuilds the handler sets on each call before moving everything to the new
                /// location.
                /// </summary>
                public void SetPosition(PointD location)
                {
                    collectedBends = new zaldaNia.Support.HashSet<IBend>();
                    CollectHandlers();
                    AddBendHandlers(collectedBends);
                    collectedBends = null;
                    nodeHandlers.SetPosition(location);
                    bendHandlers.SetPosition(location);
                }

                /// <summary>
                /// The order matters. collectedBends must exist before CollectHandlers fills it.
                /// nodeHandlers.InitializeDrag(this) initialises child handlers, and nested
                /// GroupDragHandlers add outside bends here through parentHandler. Only after that
                /// are bend handlers built and initialised. AddBend ignores bends outside this
                /// window, because collectedBends is null then.
                /// </summary>
                public void InitializeDrag(IInputModeContext inputModeContext)
                {
                    var outerHandler = inputModeContext.Lookup(typeof (GroupDragHandler)) as GroupDragHandler;
                    context = inputModeContext;
                    collectedBends = new zaldaNia.Support.HashSet<IBend>();
                    parentHandler = outerHandler;
                    CollectHandlers();
                    nodeHandlers.InitializeDrag(this);
                    AddBendHandlers(collectedBends);
                    bendHandlers.InitializeDrag(inputModeContext);
                    collectedBends = null;
                }

                /// <summary>
                /// The non-short-circuit | makes sure both node and bend handlers always move, and
                /// reports true if either reports true.
                /// </summary>
                public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
                {
                    return nodeHandlers.HandleMove(context ?? this, originalLocation, newLocation) | bendHandlers.HandleMove(inputModeContext, originalLocation, newLocation);
                }

                public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
                {
                    nodeHandlers.CancelDrag(context ?? this, originalLocation);
                    bendHandlers.CancelDrag(inputModeContext, originalLocation);
                    context = null;
                }

                public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
                {
                    nodeHandlers.DragFinished(context ?? this, originalLocation, newLocation);
                    bendHandlers.DragFinished(inputModeContext, originalLocation, newLocation);
                    context = null;
                }

                /// <summary>
                /// Answers its own type so that child group handlers find it, and forwards every
                /// other type to the stored drag context. After the drag ends the context is null
                /// and only its own type is answered.
                /// </summary>
                object ILookupSource.Lookup(Type type)
                {
                    if (type == typeof (GroupDragHandler))
                    {
                        return this;
                    }

                    if (context != null)
                    {
                        return context.Lookup(type);
                    }

                    return null;
                }

                private void AddBend(IBend bend)
                {
                    if (collectedBends != null)
                    {
                        collectedBends.Add(bend);
                    }
                }

                CanvasControl IInputModeContext.CanvasControl
                {
                    get
                    {
                        if (context == null)
                        {
                            return null;
                        }

                        return context.CanvasControl;
                    }
                }

                IInputMode IInputModeContext.ParentInputMode
                {
                    get
                    {
                        if (context == null)
                        {
                            return null;
                        }

                        return context.ParentInputMode;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the graph's undo unit factory so that node creation and removal units also restore
        /// the node's hierarchy position. Every other unit comes unchanged from the inner factory,
        /// which must be set through SetInner before the factory is used.
        /// </summary>
        private sealed class UndoUnitProvider : IUndoUnitFactory
        {
            private readonly HierarchyManager manager;
            private IUndoUnitFactory inner;

            public UndoUnitProvider(HierarchyManager manager)
            {
                this.manager = manager;
            }

            internal void SetInner(IUndoUnitFactory factory)
            {
                inner = factory;
            }

            public IUndoUnit CreateNodeUndoUnit(INode node)
            {
                IUndoUnit under = inner.CreateNodeUndoUnit(node);
                return new NodeUndoUnit(manager, node, under);
            }

            public IUndoUnit CreateEdgeUndoUnit(IEdge edge)
            {
                return inner.CreateEdgeUndoUnit(edge);
            }

            public IUndoUnit CreatePortUndoUnit(IPort port)
            {
                return inner.CreatePortUndoUnit(port);
            }

            public IUndoUnit CreateLabelUndoUnit(ILabel label)
            {
                return inner.CreateLabelUndoUnit(label);
            }

            public IUndoUnit AddBendUndoUnit(IBend bend, int index)
            {
                return inner.AddBendUndoUnit(bend, index);
            }

            public IUndoUnit RemoveNodeUndoUnit(INode node)
            {
                IUndoUnit undoable = inner.RemoveNodeUndoUnit(node);
                return new NodeRemovalUndoUnit(manager, node, undoable);
            }

            public IUndoUnit RemoveEdgeUndoUnit(IEdge edge)
            {
                return inner.RemoveEdgeUndoUnit(edge);
            }

            public IUndoUnit RemoveBendUndoUnit(IBend bend)
            {
                return inner.RemoveBendUndoUnit(bend);
            }

            public IUndoUnit RemoveLabelUndoUnit(ILabel label)
            {
                return inner.RemoveLabelUndoUnit(label);
            }

            public IUndoUnit RemovePortUndoUnit(IPort port)
            {
                return inner.RemovePortUndoUnit(port);
            }

            public IUndoUnit ReconnectEdgeUndoUnit(IEdge edge, IPort oldSource, IPort oldTarget)
            {
                return inner.ReconnectEdgeUndoUnit(edge, oldSource, oldTarget);
            }

            /// <summary>
            /// Wraps a node creation unit. Undo records the node's parent and leaf flag just before
            /// the node is removed. Redo re-creates the node under a parent override, so
            /// OnNodeCreated puts it back in the same group as a group or a leaf.
            /// </summary>
            private class NodeUndoUnit : IUndoUnit
            {
                private readonly HierarchyManager manager;
                private readonly INode node;
                private readonly IUndoUnit inner;
                private INode parent;
                private bool wasLeaf;

                public NodeUndoUnit(HierarchyManager manager, INode node, IUndoUnit inner)
                {
                    this.manager = manager;
                    this.node = node;
                    this.inner = inner;
                }

                public void Undo()
                {
                    parent = manager.GetParent(node);
                    wasLeaf = manager.hierarchy.IsLeaf(node);
                    inner.Undo();
                }

                public void Redo()
                {
                    // Example: a leaf created inside G is undone, storing parent G and wasLeaf
                    // true. Redo then registers (G, false), and AddLeafNode places the node under
                    // G again.
                    manager.parentOverrides.Add(Thread.CurrentThread, new ParentOverride(parent, !wasLeaf));
                    try
                    {
                        inner.Redo();
                    }
                    finally
                    {
                        manager.parentOverrides.Remove(Thread.CurrentThread);
                    }
                }

                public bool CanUndo()
                {
                    return inner.CanUndo();
                }

                public bool CanRedo()
                {
                    return inner.CanRedo();
                }

                /// <summary>
                /// Never merges or absorbs, so each creation keeps its own hierarchy state.
                /// </summary>
                public bool TryMerge(IUndoUnit unit)
                {
                    return false;
                }

                public bool TryAbsorb(IUndoUnit unit)
                {
                    return false;
                }

                public string UndoName
                {
                    get
                    {
                        return inner.UndoName;
                    }
                }

                public string RedoName
                {
                    get
                    {
                        return inner.RedoName;
                    }
                }

                public void Dispose()
                {
                    inner.Dispose();
                }
            }

            /// <summary>
            /// Wraps a node removal unit. The parent and leaf flag are captured when the unit is
            /// created. Undo re-creates the node under a matching override, so it returns to that
            /// parent and kind.
            /// </summary>
            private class NodeRemovalUndoUnit : IUndoUnit
            {
                private readonly HierarchyManager manager;
                private readonly IUndoUnit inner;
                private readonly INode parent;
                private readonly bool wasLeaf;

                public NodeRemovalUndoUnit(HierarchyManager manager, INode node, IUndoUnit inner)
                {
                    this.manager = manager;
                    this.inner = inner;
                    parent = manager.GetParent(node);
                    wasLeaf = manager.hierarchy.IsLeaf(node);
                }

                public void Undo()
                {
                    manager.parentOverrides.Add(Thread.CurrentThread, new ParentOverride(parent, !wasLeaf));
                    try
                    {
                        inner.Undo();
                    }
                    finally
                    {
                        manager.parentOverrides.Remove(Thread.CurrentThread);
                    }
                }

                public void Redo()
                {
                    inner.Redo();
                }

                public bool CanUndo()
                {
                    return inner.CanUndo();
                }

                public bool CanRedo()
                {
                    return inner.CanRedo();
                }

                public bool TryMerge(IUndoUnit unit)
                {
                    return false;
                }

                public bool TryAbsorb(IUndoUnit unit)
                {
                    return false;
                }

                public string UndoName
                {
                    get
                    {
                        return inner.UndoName;
                    }
                }

                public string RedoName
                {
                    get
                    {
                        return inner.RedoName;
                    }
                }

                public void Dispose()
                {
                    inner.Dispose();
                }
            }
        }

        /// <summary>
        /// Parent and kind for the next node created on a thread. A null parent means the root.
        /// </summary>
        private struct ParentOverride
        {
            internal readonly INode parent;
            internal readonly bool isGroup;

            public ParentOverride(INode parent, bool isGroup)
            {
                this.parent = parent;
                this.isGroup = isGroup;
            }
        }

        /// <summary>
        /// Graph-level lookup link. It answers IGroupingSupport and HierarchyManager with the
        /// manager, IUndoUnitFactory with the wrapping provider, and IHierarchy&lt;INode&gt; with
        /// the guarded view. Everything else goes to base.Lookup.
        /// </summary>
        private class ManagerLookupProvider : LookupLinkBase
        {
            private readonly HierarchyManager manager;

            public ManagerLookupProvider(HierarchyManager manager)
            {
                this.manager = manager;
            }

            public override object Lookup(object item, Type type)
            {
                if (type == typeof (IGroupingSupport))
                {
                    return manager;
                }

                if (type == typeof (HierarchyManager))
                {
                    return manager;
                }

                if (type == typeof (IUndoUnitFactory))
                {
                    // The provider is returned only when the rest of the chain supplies a factory,
                    // which becomes its inner factory. Otherwise the result is null.
                    var under = base.Lookup(item, type) as IUndoUnitFactory;
                    if (under != null)
                    {
                        manager.undoUnitProvider.SetInner(under);
                        return manager.undoUnitProvider;
                    }

                    return null;
                }

                if (type == typeof (IHierarchy<INode>))
                {
                    return manager.hierarchyView;
                }

                return base.Lookup(item, type);
            }
        }

        /// <summary>
        /// Undo unit for a parent change. It works through SetParentCore, so undo and redo record
        /// no further units and adjust no bounds. The new parent's leaf flag is captured at
        /// construction, before SetParent applies the move.
        /// </summary>
        private sealed class SetParentUndoUnit : UndoUnitBase
        {
            private readonly HierarchyManager manager;
            private readonly INode node;
            private INode newParent;
            private INode oldParent;
            private readonly bool newParentWasLeaf;

            public SetParentUndoUnit(HierarchyManager manager, INode node, INode newParent, INode oldParent) : base(ResourceStrings.GetString("SetParent.UndoName"), ResourceStrings.GetString("SetParent.RedoName"))
            {
                newParentWasLeaf = manager.hierarchy.IsLeaf(newParent);
                this.manager = manager;
                this.node = node;
                this.newParent = newParent;
                this.oldParent = oldParent;
            }

            /// <summary>
            /// Moves the node back, then makes the new parent a leaf again if it was one before the
            /// move.
            /// </summary>
            protected override void UndoCore()
            {
                manager.SetParentCore(node, oldParent);
                if (newParentWasLeaf)
                {
                    manager.hierarchy.SetLeaf(newParent, true);
                }
            }

            protected override void RedoCore()
            {
                manager.SetParentCore(node, newParent);
            }

            /// <summary>
            /// Merging with a later unit for the same node takes that unit's new parent. Example:
            /// units for A→B and then B→C merge into one unit A→C. Units for other nodes are
            /// refused.
            /// </summary>
            public override bool TryMerge(IUndoUnit unit)
            {
                var under = unit as SetParentUndoUnit;
                if (under != null)
                {
                    if (under.node != node)
                    {
                        return false;
                    }

                    newParent = under.newParent;
                    return true;
                }

                return base.TryMerge(unit);
            }

            /// <summary>
            /// Absorbing a unit for the same node takes that unit's old parent, so the combined
            /// unit undoes back to where the absorbed unit started.
            /// </summary>
            public override bool TryAbsorb(IUndoUnit unit)
            {
                var under = unit as SetParentUndoUnit;
                if (under != null)
                {
                    if (under.node != node)
                    {
                        return false;
                    }

                    oldParent = under.oldParent;
                    return true;
                }

                return base.TryAbsorb(unit);
            }
        }

        /// <summary>
        /// Read-only view used during reparent drags. Pending nodes are listed after the root's
        /// real children and report the root as their parent, and they are hidden from their real
        /// parent's child list and count. Example: G holds A and B and A is pending, so G lists
        /// only B, counts 1, and the root gains A. Events go straight to the inner hierarchy, and
        /// Lookup answers nothing.
        /// </summary>
        private class PendingChildrenHierarchy : IHierarchy<INode>
        {
            private readonly IHierarchy<INode> inner;
            private readonly List<INode> pendingChildren = new List<INode>();

            public PendingChildrenHierarchy(IHierarchy<INode> inner)
            {
                this.inner = inner;
            }

            public event ItemEventHandler<INode> ItemAdded
            {
                add
                {
                    inner.ItemAdded += value;
                }
                remove
                {
                    inner.ItemAdded -= value;
                }
            }

            public event ItemEventHandler<INode> ItemRemoved
            {
                add
                {
                    inner.ItemRemoved += value;
                }
                remove
                {
                    inner.ItemRemoved -= value;
                }
            }

            public event ItemEventHandler<INode> ItemMoved
            {
                add
                {
                    inner.ItemMoved += value;
                }
                remove
                {
                    inner.ItemMoved -= value;
                }
            }

            public event ItemEventHandler<INode> ItemChanged
            {
                add
                {
                    inner.ItemChanged += value;
                }
                remove
                {
                    inner.ItemChanged -= value;
                }
            }

            public void PublishItemChanged(INode item)
            {
                inner.PublishItemChanged(item);
            }

            public void AddPendingChild(INode node)
            {
                pendingChildren.Add(node);
            }

            public bool Contains(INode item)
            {
                return inner.Contains(item);
            }

            public IEnumerable<INode> GetChildren(INode item)
            {
                // Root children are the real ones followed by the pending nodes. For any other
                // parent, pending nodes are filtered out of a copied child list. When nothing is
                // pending the inner sequence is returned as is.
                if (item == inner.Root && pendingChildren.Count != 0)
                {
                    return new ConcatenatedEnumerable<INode, INode, INode>(inner.GetChildren(item), pendingChildren);
                }

                if (pendingChildren.Count != 0)
                {
                    var children = new List<INode>(inner.GetChildren(item));
                    children.RemoveAll(IsPending);
                    return children;
                }

                return inner.GetChildren(item);
            }

            public void AddChild(INode parent, INode child)
            {
                throw new NotSupportedException("This is a read-only hierarchy.");
            }

            public void Remove(INode child)
            {
                throw new NotSupportedException("This is a read-only hierarchy.");
            }

            public INode GetParent(INode child)
            {
                if (pendingChildren.Contains(child))
                {
                    return inner.Root;
                }

                return inner.GetParent(child);
            }

            /// <summary>
            /// The root's count grows by the number of pending nodes. Any other parent loses one
            /// for each pending node whose real parent it is. The loop stops early once the count
            /// reaches zero, since no more children can be taken away.
            /// </summary>
            public int GetChildCount(INode parent)
            {
                int result = inner.GetChildCount(parent);
                if (parent == inner.Root)
                {
                    return result + pendingChildren.Count;
                }

                if (result == 0)
                {
                    return 0;
                }

                if (pendingChildren.Count == 0)
                {
                    return result;
                }

                foreach (INode node in pendingChildren)
                {
                    if (inner.GetParent(node) == parent)
                    {
                        --result;
                    }

                    if (result == 0)
                    {
                        break;
                    }
                }

                return result;
            }

            public bool IsLeaf(INode item)
            {
                return inner.IsLeaf(item);
            }

            public void SetLeaf(INode item, bool leaf)
            {
                throw new NotSupportedException("This is a read-only hierarchy.");
            }

            public void SetParent(INode child, INode parent)
            {
                throw new NotSupportedException("This is a read-only hierarchy.");
            }

            public INode Root
            {
                get
                {
                    return inner.Root;
                }
            }

            public object Lookup(Type type)
            {
                return null;
            }

            /// <summary>
            /// List.Remove takes out only the first occurrence, so a node added twice stays pending
            /// until it is removed twice.
            /// </summary>
            public void RemovePendingChild(INode node)
            {
                pendingChildren.Remove(node);
            }

            private bool IsPending(INode node)
            {
                return pendingChildren.Contains(node);
            }
        }
    }
}
