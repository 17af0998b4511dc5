/*
 * Draws a graph's nodes, edges, ports and labels on a canvas through five collection canvas
 * models. When the graph offers a node hierarchy, node and edge visuals are nested in canvas
 * groups that follow that hierarchy. Assigning Graph connects each model to the graph's matching
 * collection. Each model's style installer asks a group provider where to place a new visual, and
 * the provider calls back into a type-specific GetCanvasObjectGroup overload. The node and edge
 * overloads share one lazily created GroupAssigner that builds the nested groups and refreshes
 * nodes and adjacent edges as the hierarchy changes. The remaining members map between model items
 * and canvas objects for updates, z-order comparison and hit testing.
 */
using zaldaNia.Canvas;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// An instance is bound to one canvas and one content group for its whole lifetime; only the
    /// graph can be swapped afterwards.
    /// </summary>
    public class GroupedGraphDrawer
    {
        private readonly zaldaNia.Canvas.Model.CollectionCanvasModel<INode> nodeModel;
        private readonly zaldaNia.Canvas.Model.CollectionCanvasModel<IEdge> edgeModel;
        private readonly zaldaNia.Canvas.Model.CollectionCanvasModel<IPort> portModel;
        /// <summary>
        /// Labels get two models, chosen by whether the owner is an edge or a node, so edge labels
        /// and node labels can be held in separate groups and updated separately.
        /// </summary>
        private readonly zaldaNia.Canvas.Model.CollectionCanvasModel<ILabel> edgeLabelModel;
        private readonly zaldaNia.Canvas.Model.CollectionCanvasModel<ILabel> nodeLabelModel;
        private readonly zaldaNia.Canvas.CanvasControl canvas;
        private readonly zaldaNia.Canvas.ICanvasObjectGroup contentGroup;
        /// <summary>
        /// Null while the graph offers no IHierarchy&lt;INode&gt;. It is created when Graph is
        /// assigned or on the first placement request, and it is detached and cleared when the
        /// hierarchy disappears or the graph changes. Node placement and edge placement both read
        /// and may replace it.
        /// </summary>
        private GroupedGraphDrawer.GroupAssigner<INode> nodeGroupAssigner;
        /// <summary>
        /// All five group fields are assigned in the constructor, so the lazy getters below return
        /// these groups and call their Create callbacks only while a field is still null.
        /// </summary>
        private zaldaNia.Canvas.ICanvasObjectGroup nodeGroup;
        private zaldaNia.Canvas.ICanvasObjectGroup edgeGroup;
        private zaldaNia.Canvas.ICanvasObjectGroup edgeLabelGroup;
        private zaldaNia.Canvas.ICanvasObjectGroup nodeLabelGroup;
        private zaldaNia.Canvas.ICanvasObjectGroup portGroup;
        /// <summary>
        /// These installers are created lazily by their getters. The constructor reads each getter,
        /// so the virtual Create*Installer methods run while this base constructor executes, before
        /// any derived constructor body has run.
        /// </summary>
        private StyleInstaller<IEdge, IEdgeStyle> edgeStyleInstaller;
        private StyleInstaller<IPort, IPortStyle> portStyleInstaller;
        private StyleInstaller<ILabel, ILabelStyle> edgeLabelInstaller;
        private StyleInstaller<ILabel, ILabelStyle> nodeLabelInstaller;
        private StyleInstaller<INode, INodeStyle> nodeStyleInstaller;
        private IGraph graph;
        /// <summary>
        /// Wraps this instance so callers get an IComparer that still goes through the virtual
        /// Compare.
        /// </summary>
        private readonly GroupedGraphDrawer.CanvasObjectComparer comparer;

        /// <summary>
        /// Creates an instance for graphs of type <see cref="IGraph"/>.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        public GroupedGraphDrawer([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.CanvasControl canvas) : this(canvas, canvas.Root)
        {
        }

        /// <summary>
        /// Read only by edge placement. When false, every edge goes into EdgeGroup whatever the
        /// hierarchy says.
        /// </summary>
        private bool drawEdgesBehindGroupedNodes = true;

        /// <summary>
        /// Creates an instance for graphs of type <see cref="IGraph"/>.
        /// </summary>
        /// <param name="canvas">The canvas to use.</param>
        /// <param name="contentGroup">The group node in the canvas that contains the nodes, edges, edge labels, node labels and ports</param>
        public GroupedGraphDrawer([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.CanvasControl canvas, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasObjectGroup contentGroup)
        {
            // contentGroup is checked before canvas, so when both are null the exception names
            // contentGroup.
            if (contentGroup == null)
            {
                throw new System.ArgumentException("contentGroup cannot be null!", "contentGroup");
            }
            if (canvas == null)
            {
                throw new System.ArgumentException("canvas cannot be null!", "canvas");
            }

            this.canvas = canvas;
            this.contentGroup = contentGroup;
            // Each item kind follows the same steps. The collection model is created, its group is
            // created inside contentGroup, and the installer receives a group provider before it
            // is registered with the model, so the installer is fully configured when the model
            // gets it.
            edgeModel = new zaldaNia.Canvas.Model.CollectionCanvasModel<IEdge>(canvas);
            // Groups are created in contentGroup in the order edges, nodes, ports, edge labels,
            // node labels. No collection is attached yet, so no visuals exist until Graph is set.
            edgeGroup = canvas.CreateGroupIn(contentGroup);
            EdgeStyleInstaller.CanvasGroupProvider = CreateEdgeGroupProvider();
            edgeModel.AddInstaller(EdgeStyleInstaller);
            nodeModel = new zaldaNia.Canvas.Model.CollectionCanvasModel<INode>(canvas);
            nodeGroup = canvas.CreateGroupIn(contentGroup);
            NodeStyleInstaller.CanvasGroupProvider = CreateNodeGroupProvider();
            nodeModel.AddInstaller(NodeStyleInstaller);
            portModel = new zaldaNia.Canvas.Model.CollectionCanvasModel<IPort>(canvas);
            portGroup = canvas.CreateGroupIn(contentGroup);
            PortStyleInstaller.CanvasGroupProvider = CreatePortGroupProvider();
            portModel.AddInstaller(PortStyleInstaller);
            this.edgeLabelModel = new zaldaNia.Canvas.Model.CollectionCanvasModel<ILabel>(canvas);
            edgeLabelGroup = canvas.CreateGroupIn(contentGroup);
            EdgeLabelInstaller.CanvasGroupProvider = CreateEdgeLabelGroupProvider();
            this.edgeLabelModel.AddInstaller(EdgeLabelInstaller);
            nodeLabelModel = new zaldaNia.Canvas.Model.CollectionCanvasModel<ILabel>(canvas);
            nodeLabelGroup = canvas.CreateGroupIn(contentGroup);
            NodeLabelInstaller.CanvasGroupProvider = CreateNodeLabelGroupProvider();
            nodeLabelModel.AddInstaller(NodeLabelInstaller);
            // Created last. It only keeps a reference to this instance and calls Compare at
            // comparison time.
            comparer = new GroupedGraphDrawer.CanvasObjectComparer(this);
        }

		/// <summary>
		/// Callback handler
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem> CreateNodeGroupProvider()
		{
			// The group providers are thin adapters. Each casts the item to its kind and calls the
			// matching protected GetCanvasObjectGroup overload, so overriding those overloads
			// changes placement without replacing the providers.
			return new GroupedGraphDrawer.NodeGroupProvider(this);
		}

		/// <summary>
		/// Callback handler
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem> CreatePortGroupProvider()
		{
			return new GroupedGraphDrawer.PortGroupProvider(this);
		}

		/// <summary>
		/// Callback handler
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem> CreateEdgeLabelGroupProvider()
		{
			// Edge labels and node labels use the same provider class, because the label overload
			// itself branches on the label's owner.
			return new GroupedGraphDrawer.LabelGroupProvider(this);
		}

		/// <summary>
		/// Callback handler
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem> CreateNodeLabelGroupProvider()
		{
			return new GroupedGraphDrawer.LabelGroupProvider(this);
		}

		/// <summary>
		/// Callback handler
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem> CreateEdgeGroupProvider()
		{
			return new GroupedGraphDrawer.EdgeGroupProvider(this);
		}

		/// <summary>
		/// Indicates that a visual representation corresponding to the specified model item has been changed.
		/// </summary>
		public virtual void Update([zaldaNia.Support.Annotations.CanBeNull] zaldaNia.Canvas.Model.IModelItem modelItem)
        {
            // Dispatch goes by runtime type in the order node, label, edge, port, and the first
            // match wins. A null item, or an item of any other kind, matches no branch and the
            // call does nothing.
            if (modelItem is INode)
            {
                nodeModel.Update((INode)modelItem);
                return;
            }
            if (modelItem is ILabel)
            {
				var label = (ILabel) modelItem;
                // Labels are routed by owner. A label whose owner is neither an edge nor a node is
                // not updated at all, whereas Invalidate and GetCanvasObject send such labels to
                // the edge label model.
                if (label.Owner is IEdge)
                {
                    this.edgeLabelModel.Update(label);
                    return;
                }
                if (label.Owner is INode)
                {
                    nodeLabelModel.Update(label);
                }
                return;
            }
            if (modelItem is IEdge)
            {
                edgeModel.Update((IEdge)modelItem);
                return;
            }
            if (modelItem is IPort)
            {
                portModel.Update((IPort)modelItem);
                return;
            }
        }

        /// <summary>
        /// The group node that holds the node canvas objects.
        /// </summary>        
        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.ICanvasObjectGroup NodeGroup
        {
            get
            {
                // All five group getters share this pattern: on the first read that finds the
                // field null, the group is created through the virtual callback and then cached.
                if (nodeGroup == null)
                {
                    nodeGroup = CreateNodeGroup();
                }
                
                return nodeGroup;
            }
        }

		/// <summary>
		/// Callback method to create the <see cref="NodeGroup" /> for this descriptor.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.ICanvasObjectGroup CreateNodeGroup()
		{
			// A group made by this callback is created inside ContentGroup, beside the groups the
			// constructor made there.
			return canvas.CreateGroupIn(ContentGroup);
		}

		/// <summary>
		/// The group node that holds the edge canvas objects.
		/// </summary>        
		[zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.ICanvasObjectGroup EdgeGroup
        {
            get
            {
                if (edgeGroup == null)
                {
                    edgeGroup = CreateEdgeGroup();
                }
                
                return edgeGroup;
            }
        }

		/// <summary>
		/// Callback method to create the <see cref="EdgeGroup" /> for this descriptor.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.ICanvasObjectGroup CreateEdgeGroup()
		{
			return canvas.CreateGroupIn(ContentGroup);
		}

		/// <summary>
		/// The group node that holds the edge label canvas objects.
		/// </summary>        
		[zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.ICanvasObjectGroup EdgeLabelGroup
        {
            get
            {
                if (edgeLabelGroup == null)
                {
                    edgeLabelGroup = CreateEdgeLabelGroup();
                }
                
                return edgeLabelGroup;
            }
        }

		/// <summary>
		/// Callback method to create the <see cref="EdgeLabelGroup" /> for this descriptor.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.ICanvasObjectGroup CreateEdgeLabelGroup()
		{
			return canvas.CreateGroupIn(ContentGroup);
		}

		/// <summary>
		/// The group node that holds the node label canvas objects
		/// </summary>        
		[zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.ICanvasObjectGroup NodeLabelGroup
        {
            get
            {
                if (nodeLabelGroup == null)
                {
                    nodeLabelGroup = CreateNodeLabelGroup();
                }
                
                return nodeLabelGroup;
            }
        }

		/// <summary>
		/// Callback method to create the <see cref="NodeLabelGroup" /> for this descriptor.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.ICanvasObjectGroup CreateNodeLabelGroup()
		{
			return canvas.CreateGroupIn(ContentGroup);
		}

		/// <summary>
		/// The group node that holds the port canvas objects.
		/// </summary>        
		[zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.ICanvasObjectGroup PortGroup
        {
            get
            {
                if (portGroup == null)
                {
                    portGroup = CreatePortGroup();
                }
                
                return portGroup;
            }
        }

		/// <summary>
		/// Callback method to create the <see cref="PortGroup" /> for this descriptor.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected virtual zaldaNia.Canvas.ICanvasObjectGroup CreatePortGroup()
		{
			return canvas.CreateGroupIn(ContentGroup);
		}

		/// <summary>
        /// An object used to determine the canvas model item chain for a given <see cref="IEdge" />.
        /// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		public StyleInstaller<IEdge, IEdgeStyle> EdgeStyleInstaller
        {
            get
            {
                // The installer getters share this lazy pattern. The first read happens in the
                // constructor, and no setter exists, so that instance stays fixed for the drawer's
                // lifetime.
                if (edgeStyleInstaller == null)
                {
                    edgeStyleInstaller = CreateEdgeStyleInstaller();
                }
                return edgeStyleInstaller;
            }
        }

        /// <summary>
        /// Override to supply a customized edge installer. The constructor then sets the
        /// installer's CanvasGroupProvider, so any provider set here is replaced.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual StyleInstaller<IEdge, IEdgeStyle> CreateEdgeStyleInstaller()
        {
            return new StyleInstaller<IEdge, IEdgeStyle>();
        }

        /// <summary>
        /// An object used to determine the canvas model item chain for a given <see cref="IPort" />.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        public StyleInstaller<IPort, IPortStyle> PortStyleInstaller
        {
            get
            {
                if (portStyleInstaller == null)
                {
                    portStyleInstaller = CreatePortStyleInstaller();
                }
                return portStyleInstaller;
            }
        }

        /// <summary>
        /// Override to supply a customized port installer; its CanvasGroupProvider is replaced by
        /// the constructor, as for edges.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual StyleInstaller<IPort, IPortStyle> CreatePortStyleInstaller()
        {
            return new StyleInstaller<IPort, IPortStyle>();
        }

        /// <summary>
        /// An object used to determine the canvas model item chain for a given <see cref="ILabel" />.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        public StyleInstaller<ILabel, ILabelStyle> EdgeLabelInstaller
        {
            get
            {
                if (edgeLabelInstaller == null)
                {
                    edgeLabelInstaller = CreateEdgeLabelInstaller();
                }
                return edgeLabelInstaller;
            }
        }

        /// <summary>
        /// Override to supply a customized edge label installer; its CanvasGroupProvider is
        /// replaced by the constructor.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual StyleInstaller<ILabel, ILabelStyle> CreateEdgeLabelInstaller()
        {
            return new StyleInstaller<ILabel, ILabelStyle>();
        }

        /// <summary>
        /// An object used to determine the canvas model item chain for a given <see cref="ILabel" />.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        public StyleInstaller<ILabel, ILabelStyle> NodeLabelInstaller
        {
            get
            {
                if (nodeLabelInstaller == null)
                {
                    nodeLabelInstaller = CreateNodeLabelInstaller();
                }
                return nodeLabelInstaller;
            }
        }

        /// <summary>
        /// Override to supply a customized node label installer; its CanvasGroupProvider is
        /// replaced by the constructor.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual StyleInstaller<ILabel, ILabelStyle> CreateNodeLabelInstaller()
        {
            return new StyleInstaller<ILabel, ILabelStyle>();
        }

		/// <summary>
        /// Indicates if edges should be drawn behind other grouped nodes.
        /// </summary>
		/// <seealso cref="NodeStyleInstaller" />
		public bool DrawEdgesBehindGroupedNodes { get { return this.drawEdgesBehindGroupedNodes; } set { this.drawEdgesBehindGroupedNodes = value; } }

        /// <summary>
        /// An object used to determine the canvas model item chain for a given <see cref="INode" />.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        public StyleInstaller<INode, INodeStyle> NodeStyleInstaller
        {
            get
            {
                if (nodeStyleInstaller == null)
                {
                    nodeStyleInstaller = CreateNodeStyleInstaller();
                }
                return nodeStyleInstaller;
            }
        }

        /// <summary>
        /// Override to supply a customized node installer; the constructor sets its
        /// CanvasGroupProvider to the provider from CreateNodeGroupProvider.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual StyleInstaller<INode, INodeStyle> CreateNodeStyleInstaller()
        {
            return new StyleInstaller<INode, INodeStyle>();
        }

        /// <summary>
        /// Gets the content group this descriptor uses to create visuals from.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.ICanvasObjectGroup ContentGroup { get { return this.contentGroup; } }

		/// <summary>
		/// Gets a comparer that can compare the visual representations of two <see cref="zaldaNia.Canvas.Model.IModelItem"/>s for z-order.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		public System.Collections.Generic.IComparer<zaldaNia.Canvas.Model.IModelItem> Comparer { get { return this.comparer; } }

        /// <summary>
        /// A hit test enumerator that uses a default <see cref="zaldaNia.Canvas.ICanvasContext" /> instance retrieved from the <see cref="CanvasControl" />.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        public zaldaNia.Canvas.Drawing.IHitEnumerator<zaldaNia.Canvas.Model.IModelItem> HitTestEnumerator { get { return CreateHitTestEnumerator(canvas.Context); } }

		/// <summary>
		/// Returns a hit-test enumerator for model items.
		/// </summary>
		/// <param name="hitTestContext">The hit-test context that provides hit-test parameters.</param>
		/// <returns> A new instance of a <see cref="zaldaNia.Canvas.Drawing.IHitEnumerator{T}" />.</returns>
		[zaldaNia.Support.Annotations.NotNull]
		public zaldaNia.Canvas.Drawing.IHitEnumerator<zaldaNia.Canvas.Model.IModelItem> CreateHitTestEnumerator([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasContext hitTestContext)
        {
			// Each call creates a new enumerable bound to the given context. Hit queries run only
			// when the result of its EnumerateHits is enumerated.
			return new GroupedGraphDrawer.HitTestEnumerable(this, hitTestContext);
        }

		/// <summary>
		/// Returns a typed hit-test enumerator for model items.
		/// </summary>
		/// <returns> A new instance of a <see cref="zaldaNia.Canvas.Drawing.IHitEnumerator{T}" />.</returns>
		[zaldaNia.Support.Annotations.NotNull]
		public zaldaNia.Canvas.Drawing.IHitEnumerator<T> CreateHitTestEnumerator<T>() where T : class, zaldaNia.Canvas.Model.IModelItem
        {
            // Captures the canvas's current Context at call time, and the returned object keeps
            // that context.
            return this.CreateHitTestEnumerator<T>(canvas.Context);
        }
		
		/// <summary>
		/// Returns a typed hit-test enumerator for model items.
		/// </summary>
		/// <param name="hitTestContext">The hit-test context that provides hit-test parameters.</param>
		/// <returns> A new instance of a <see cref="zaldaNia.Canvas.Drawing.IHitEnumerator{T}" />.</returns>
		[zaldaNia.Support.Annotations.NotNull]
		public zaldaNia.Canvas.Drawing.IHitEnumerator<T> CreateHitTestEnumerator<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasContext hitTestContext) where T : class, zaldaNia.Canvas.Model.IModelItem
        {
            // The type filter is applied later, by EnumerateHitsOfType, each time a result of this
            // enumerator is enumerated.
            return new GroupedGraphDrawer.TypedHitTestEnumerable<T>(this, hitTestContext);
        }

		/// <summary>
		/// Compares the visual representations of two items for z-order.
		/// </summary>        
		/// <returns>
		/// A negative value if item1 is below item2, a positive value if it is above, 0 if the order cannot be determined.
		/// </returns>
		public virtual int Compare([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IModelItem item1, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IModelItem item2)
		{
			// Identical items compare equal without any lookup.
			if (item1 == item2) return 0;
			zaldaNia.Canvas.ICanvasObject co1 = this.GetCanvasObject(item1);
			zaldaNia.Canvas.ICanvasObject co2 = this.GetCanvasObject(item2);
			// Equal canvas objects give 0, including the case where neither item has a visual. An
			// item without a visual sorts below one that has a visual: for example,
			// Compare(itemWithoutVisual, node) returns -1.
			if (co1 == co2) return 0;
			if (co1 == null) return -1;
			if (co2 == null) return 1;
			// When both items have visuals, the canvas decides their z-order.
			return canvas.Compare(co1, co2);
		}
	
		/// <summary>
		/// Gets the visual representation corresponding to the visual item.
		/// </summary>
		[zaldaNia.Support.Annotations.CanBeNull]
		public virtual zaldaNia.Canvas.ICanvasObject GetCanvasObject([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IModelItem item)
        {
            // Returns only the object that the matching model reports for the item. Labels whose
            // owner is not a node are looked up in the edge label model, and items of any other
            // kind give null.
            if (item is INode)
            {
                return nodeModel.GetCanvasObject((INode)item);
            }
            if (item is ILabel)
            {
                var label = (ILabel) item;
                if (label.Owner is INode)
                {
                    return nodeLabelModel.GetCanvasObject(label);
                }
                return edgeLabelModel.GetCanvasObject(label);
            }

            if (item is IEdge)
            {
                return edgeModel.GetCanvasObject((IEdge)item);
            }

            if (item is IPort)
            {
                return portModel.GetCanvasObject((IPort)item);
            }

            return null;
        }

		/// <summary>
		/// Indicates that a visual representation corresponding to the specified model item has been invalidated.
		/// </summary>
		public virtual void Invalidate([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IModelItem item)
        {
            // Dispatch order here is node, edge, port, label. A label not owned by a node goes to
            // the edge label model, so any owner other than a node is treated like an edge owner.
            if (item is INode)
            {
                nodeModel.Invalidate((INode)item);
            }
            else if (item is IEdge)
            {
                edgeModel.Invalidate((IEdge)item);
            }
            else if (item is IPort)
            {
                portModel.Invalidate((IPort)item);
            }
            else if (item is ILabel)
            {
				var label = (ILabel) item;
                if (label.Owner is INode)
                {
                    nodeLabelModel.Invalidate(label);
                    return;
                }
                edgeLabelModel.Invalidate(label);
            }
        }

		/// <summary>
		/// Retrieves the visual representations of an item.
		/// </summary>
		[zaldaNia.Support.Annotations.CanBeNull]
		public virtual System.Collections.Generic.IEnumerable<zaldaNia.Canvas.ICanvasObject> GetCanvasObjects([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IModelItem item)
        {
            // Returns the descriptor's whole CanvasObjects collection. Null is returned when the
            // item has no descriptor or is of another kind, so callers must check for null rather
            // than expect an empty sequence.
            if (item is INode)
            {
                zaldaNia.Canvas.Model.ICanvasObjectWrapper<INode> entry = nodeModel.GetDescriptor((INode)item);
                if (entry == null) return null;
                return entry.CanvasObjects;
            }
            if (item is ILabel)
            {
				var label = (ILabel) item;
                // The label model is chosen by the same owner rule as GetCanvasObject: node-owned
                // labels use the node label model, and all others use the edge label model.
                zaldaNia.Canvas.Model.ICanvasObjectWrapper<ILabel> entry = (label.Owner is INode ? nodeLabelModel : edgeLabelModel).GetDescriptor(label);
                if (entry == null) return null;
                return entry.CanvasObjects;
            }
            if (item is IEdge)
            {
                zaldaNia.Canvas.Model.ICanvasObjectWrapper<IEdge> entry = edgeModel.GetDescriptor((IEdge)item);
                if (entry == null) return null;
                return entry.CanvasObjects;
            }
            if (item is IPort)
            {
                zaldaNia.Canvas.Model.ICanvasObjectWrapper<IPort> entry = portModel.GetDescriptor((IPort)item);
                if (entry == null) return null;
                return entry.CanvasObjects;
            }

            return null;
        }

		/// <summary>
		/// Enumerates all hit items at the given coordinates.
		/// </summary>
		/// <param name="location">The coordinates to test.</param>
		/// <returns>An enumerator that enumerates all hit items.</returns>
		[zaldaNia.Support.Annotations.NotNull]
		public virtual System.Collections.Generic.IEnumerator<zaldaNia.Canvas.Model.IModelItem> EnumerateHits(zaldaNia.Canvas.Geometry.Structs.PointD location)
        {
            // Hits are searched from ContentGroup using the canvas's current context.
            return EnumerateHits(location, ContentGroup, canvas.Context);
        }

		/// <summary>
		/// Enumerates all hit items at the given coordinates.
		/// </summary>
		/// <param name="root">The root group to hit test with.</param>
		/// <param name="context">The hit test context.</param>
		/// <param name="location">The coordinates to test.</param>
		/// <returns>An enumerator that enumerates all hit items.</returns>
		[zaldaNia.Support.Annotations.NotNull]
		public virtual System.Collections.Generic.IEnumerator<zaldaNia.Canvas.Model.IModelItem> EnumerateHits(zaldaNia.Canvas.Geometry.Structs.PointD location, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasObjectGroup root, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasContext context)
        {
            // No predicate is passed, so every hit canvas object is offered. The wrapper maps each
            // one to a model item through GetModelItem and skips objects that map to none.
            System.Collections.Generic.IEnumerator<zaldaNia.Canvas.ICanvasObject> co = canvas.EnumerateHits(location, root, null, context);
            return new GroupedGraphDrawer.FilteredHitEnumerator<zaldaNia.Canvas.Model.IModelItem>(co, this);
        }

		/// <summary>
		/// Generic form that starts at ContentGroup with the canvas's context; the overload below
		/// shows how the type filter works.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		public virtual System.Collections.Generic.IEnumerator<T> EnumerateHitsOfType<T>(zaldaNia.Canvas.Geometry.Structs.PointD location) where T : class, zaldaNia.Canvas.Model.IModelItem
        {
            return this.EnumerateHitsOfType<T>(location, ContentGroup, canvas.Context);
        }

		[zaldaNia.Support.Annotations.NotNull]
		public System.Collections.Generic.IEnumerator<T> EnumerateHitsOfType<T>(zaldaNia.Canvas.Geometry.Structs.PointD location, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasObjectGroup rootGroup, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasContext context) where T : class, zaldaNia.Canvas.Model.IModelItem
        {
			System.Collections.Generic.IEnumerator<zaldaNia.Canvas.ICanvasObject> co;
            // For nodes and edges, a predicate rejects canvas objects whose user object is a model
            // item of another kind before they are mapped. Other types, such as ports or labels,
            // get no predicate and rely on the wrapper's cast to T to drop items that do not
            // match.
            if (typeof (T) == typeof (INode))
            {
                System.Predicate<zaldaNia.Canvas.ICanvasObject> enumeratePredicate = GroupedGraphDrawer.IsNodeCanvasObject<T>;
                co = canvas.EnumerateHits(location, rootGroup, enumeratePredicate, context);
            }
            else if(typeof (T) == typeof (IEdge))
            {
                System.Predicate<zaldaNia.Canvas.ICanvasObject> enumeratePredicate = GroupedGraphDrawer.IsEdgeCanvasObject<T>;
                co = canvas.EnumerateHits(location, rootGroup, enumeratePredicate, context);
            }
            else
            {
                co = canvas.EnumerateHits(location, rootGroup, null, context);
            }

            return new GroupedGraphDrawer.FilteredHitEnumerator<T>(co, this);
        }

		/// <summary>
		/// Calls the canvas object's user object's lookup method for <see cref="INode" />,
		/// <see cref="IEdge" />, <see cref="IPort" />  and <see cref="ILabel" />.
		/// </summary>
		/// <returns>
		/// The (nested) lookup result.
		/// </returns>
		[zaldaNia.Support.Annotations.CanBeNull]
		public virtual zaldaNia.Canvas.Model.IModelItem GetModelItem([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.ICanvasObject canvasObject)
        {
            // Fast path: a user object that is a model item is accepted only when GetCanvasObject
            // maps that item back to this very canvas object. Otherwise the models are asked in
            // turn.
            var tag = canvasObject.UserObject;
            if (tag is zaldaNia.Canvas.Model.IModelItem)
            {
                var item = (zaldaNia.Canvas.Model.IModelItem) tag;
                if (GetCanvasObject(item) == canvasObject)
                {
                    return item;
                }
            }

            {
                // The fallback asks each model in the fixed order nodes, edges, edge labels, node
                // labels, ports and returns the first item found. If no model knows the object,
                // null is returned.
                INode node = nodeModel.GetItem(canvasObject);
                if(node != null)
                {
                    return node;
                }
            }

            {
                IEdge edge = edgeModel.GetItem(canvasObject);
                if (edge != null)
                {
                    return edge;
                }
            }

            {
                var label = edgeLabelModel.GetItem(canvasObject);
                if (label != null)
                {
                    return label;
                }
            }

            {
                var label = nodeLabelModel.GetItem(canvasObject);
                if (label != null)
                {
                    return label;
                }
            }

            {
                IPort port = portModel.GetItem(canvasObject);
                if(port != null)
                {
                    return port;
                }
            }

            return null;
        }

		/// <summary>
		/// Gets or sets the graph to work on.
		/// </summary>
		public IGraph Graph
        {
            get
            {
                return graph;
            }
            set
            {
                // Assigning the current graph again does nothing, so nothing is rebuilt.
                if (graph != value)
                {
                    if (graph != null)
                    {
                        // The old graph is released first. Every collection model is detached, and
                        // then the group assigner, whose Detach removes its canvas groups and
                        // unsubscribes from the old hierarchy.
                        nodeModel.CollectionModel = null;
                        edgeModel.CollectionModel = null;
                        this.edgeLabelModel.CollectionModel = null;
                        nodeLabelModel.CollectionModel = null;
                        portModel.CollectionModel = null;

                        if (this.nodeGroupAssigner != null)
                        {
                            this.nodeGroupAssigner.Detach();
                            this.nodeGroupAssigner = null;
                        }
                    }
                    graph = value;
                    if (graph != null)
                    {
						// The assigner is created before any collection is attached. Nodes and
						// edges installed for the new graph therefore find it through their group
						// providers and go into hierarchy groups. Without a hierarchy the assigner
						// stays null, and placement uses NodeGroup and EdgeGroup.
						var nodeGroupHelper = this.graph.Lookup(typeof(zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>)) as zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>;
                        if (nodeGroupHelper != null)
                        {
                            this.nodeGroupAssigner = this.CreateGroupAssigner(nodeGroupHelper);
                        }
                        // Attaching the collections populates the models. Labels come from two
                        // separate collections, matching the two label models.
                        nodeModel.CollectionModel = graph.Nodes;
                        edgeModel.CollectionModel = graph.Edges;
                        this.edgeLabelModel.CollectionModel = graph.EdgeLabels;
                        nodeLabelModel.CollectionModel = graph.NodeLabels;
                        portModel.CollectionModel = graph.Ports;
                    }
                }
            }
        }

        private GroupedGraphDrawer.GroupAssigner<INode> CreateGroupAssigner([zaldaNia.Support.Annotations.NotNull]zaldaNia.jalsaTro.UI.Model.IHierarchy<INode> hierarchy)
        {
            // Hierarchy groups for nodes live under NodeGroup. The arguments give three level
            // slots per container, and both child containers and child nodes go into level 1; edge
            // placement uses levels 0 and 2.
            return new GroupedGraphDrawer.NodeGroupAssigner(this, this.NodeGroup, this.canvas, hierarchy);
        }

        /// <summary>
        /// Called when retrieving the <see cref="zaldaNia.Canvas.ICanvasObjectGroup"/> to place a new node into. <p/>
        /// Redirects all nodes that are grouping nodes to a common root group node. All other nodes go into a root group as well.
        /// </summary>
        /// <param name="canvas">The canvas to use.</param>
        /// <param name="node">The node to retrieve the group for.</param>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.CanvasControl canvas, [zaldaNia.Support.Annotations.NotNull] INode node)
        {
            // special handling for nodes that also group other nodes:
            // for each grouping node we create a new root group in the canvas model
            // so that hierachy is independent of z-order
            if (this.nodeGroupAssigner == null)
            {
                // The hierarchy is looked up on every call, so a graph can gain or lose one after
                // Graph was set. A newly found hierarchy creates the assigner here.
                zaldaNia.jalsaTro.UI.Model.IHierarchy<INode> hierarchy = graph.Lookup(typeof(zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>)) as zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>;
                if (hierarchy != null) {
                    this.nodeGroupAssigner = this.CreateGroupAssigner( hierarchy );
                    return this.nodeGroupAssigner.GetGroupFor(node);
                }                
            } else
            {
                zaldaNia.jalsaTro.UI.Model.IHierarchy<INode> hierarchy = graph.Lookup(typeof(zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>)) as zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>;
                if (hierarchy != null)
                {
                    return this.nodeGroupAssigner.GetGroupFor(node);
                }
                // If the hierarchy is gone, the assigner is detached, which also removes its
                // canvas groups, and the node falls through to NodeGroup.
                this.nodeGroupAssigner.Detach();
                this.nodeGroupAssigner = null;
            }
            return this.NodeGroup;
        }

        /// <summary>
        /// Called when retrieving the <see cref="zaldaNia.Canvas.ICanvasObjectGroup"/> to place a new edge into. <p/>
        /// Puts the edges into canvas groups according to their target ports.
        /// </summary>
        /// <param name="canvas">The canvas to use.</param>
        /// <param name="edge">The edge to retrieve the group for.</param>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.CanvasControl canvas, [zaldaNia.Support.Annotations.NotNull] IEdge edge)
        {
            // With the option off, the hierarchy is never consulted and every edge goes to
            // EdgeGroup.
            if (drawEdgesBehindGroupedNodes)
            {
				var ec = edge;
				// special handling for nodes that also group other nodes:
            // redirect edges whose source and target ports are located in a node
            // group according to the least common ancestor pattern.
            if (this.nodeGroupAssigner == null)
            {
                // Same create-or-detach handling as for nodes, so whichever of the two overloads
                // runs first may create the assigner.
                var hierarchy = graph.Lookup(typeof(zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>)) as zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>;
                if (hierarchy == null)
                {
                    return EdgeGroup;
                }
                this.nodeGroupAssigner = this.CreateGroupAssigner(hierarchy);
            }
            else
            {
                var hierarchy = graph.Lookup(typeof(zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>)) as zaldaNia.jalsaTro.UI.Model.IHierarchy<INode>;
                if (hierarchy == null) 
                {
                    nodeGroupAssigner.Detach();
                    nodeGroupAssigner = null;
                    return EdgeGroup;
                }
            }

                    // A port can belong to a node or to another edge. The next branch covers edges
                    // whose two ends are both on node ports.
                    var su1 = ec.SourcePort.Owner as INode;
                    var tu1 = ec.TargetPort.Owner as INode;
                    if (su1 != null && tu1 != null)
                    {
                        if (su1 == tu1)
                        {
                            //self-loop - put in the parent group of the owner
                            return nodeGroupAssigner.GetGroupAtLevel(nodeGroupAssigner.graphModel.GetParent(su1), 0);
                        }
                        // Ends with the same parent use level 0 of that parent. For example,
                        // children A and B of group G give G's level-0 slot, which comes before
                        // G's level-1 slot that holds A and B themselves.
                        var su2 = nodeGroupAssigner.graphModel.GetParent(su1);
                        var tu2 = nodeGroupAssigner.graphModel.GetParent(tu1);
                        if (su2 == tu2)
                        {
                            //both are in the same group: put into this group
                            return nodeGroupAssigner.GetGroupAtLevel(su2, 0);
                        }

                        // Ends in different branches go to level 2 of their nearest common
                        // ancestor. For example, with A under G1, B under G2, and G as the
                        // ancestor of both, the edge lands in G's level-2 slot, after the level-1
                        // slot that holds the containers of G1 and G2.
                        var root = zaldaNia.jalsaTro.UI.Model.HierarchyExtensions.GetNearestCommonAncestor<INode>(nodeGroupAssigner.graphModel, new INode[] { su1, tu1 });
                        return nodeGroupAssigner.GetGroupAtLevel(root, 2);
                    }
                    // At least one end sits on another edge's port. The loop walks through such
                    // port-owning edges to collect every node reached at the end of each chain,
                    // and it marks ports as visited so that cycles among edges end.
                    var visitedPorts = new zaldaNia.Support.HashSet<IPort>();
                    visitedPorts.Add(ec.SourcePort);
                    visitedPorts.Add(ec.TargetPort);

                    // q is used as a stack. The last port is examined, and it is removed only once
                    // it has nothing left to push.
                    var q = new System.Collections.Generic.List<IPort>();
                    q.Add(ec.SourcePort);
                    q.Add(ec.TargetPort);

                    var roots = new zaldaNia.Support.HashSet<INode>();
                    // Example: an edge runs from node A's port to a port on edge E whose ends are
                    // on B and C. The stack starts as [pA, pE]. pE pushes E's source pB; pB adds B
                    // and pops. pE then pushes pC; pC adds C and pops. pE pops, then pA adds A and
                    // pops, leaving roots {A, B, C}.
                    while (q.Count > 0)
                    {
                        var sh = q[q.Count - 1];
                        var ownerEdge = sh.Owner as IEdge;
                        if (ownerEdge != null)
                        {
                            if (!visitedPorts.Contains(ownerEdge.SourcePort))
                            {
                                visitedPorts.Add(ownerEdge.SourcePort);
                                q.Add(ownerEdge.SourcePort);
                                continue;
                            }
                            // A port whose owning edge has both ends visited falls through to the
                            // pop below.
                            if (!visitedPorts.Contains(ownerEdge.TargetPort)) {
                                visitedPorts.Add(ownerEdge.TargetPort);
                                q.Add(ownerEdge.TargetPort);
                                continue;
                            }
                        }
                        else
                        {
                            // A port owned by something other than an edge or a node adds no root
                            // and is just popped.
                            var n = sh.Owner as INode;
                            if (n != null)
                            {
                                roots.Add(n);
							}
                        }

                        q.RemoveAt(q.Count-1);
                    }

                    // A single node reached, for example when every chain ends at node A, is
                    // handled like a self-loop: the edge goes to level 0 of that node's parent.
                    if (roots.Count == 1)
                    {
                        return nodeGroupAssigner.GetGroupAtLevel(nodeGroupAssigner.graphModel.GetParent(ReferenceHandleFilter.GetFirst<INode>(roots)), 0);
                    }

                    // Several nodes reached: the edge goes to level 2 of their nearest common
                    // ancestor, as for node-to-node edges in different branches.
                    if (roots.Count > 0)
                    {
                        var lca = zaldaNia.jalsaTro.UI.Model.HierarchyExtensions.GetNearestCommonAncestor<INode>(nodeGroupAssigner.graphModel, roots.GetEnumerator());
                        return nodeGroupAssigner.GetGroupAtLevel(lca, 2);
                    }
                    // When the walk reaches no node at all, the plain edge group is used.
                    return EdgeGroup;
            }
            return EdgeGroup;
        }

        /// <summary>
        /// Called when retrieving the <see cref="zaldaNia.Canvas.ICanvasObjectGroup"/> to place a new port into.
        /// </summary>
        /// <param name="canvas">The canvas to use.</param>
        /// <param name="port">The port to retrieve the group for.</param>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.CanvasControl canvas, [zaldaNia.Support.Annotations.NotNull] IPort port)
        {
            // Ports are not nested into hierarchy groups; they all share PortGroup.
            return this.PortGroup;
        }

        /// <summary>
        /// Called when retrieving the <see cref="zaldaNia.Canvas.ICanvasObjectGroup"/> to place a new label into.
        /// </summary>
        /// <param name="canvas">The canvas to use.</param>
        /// <param name="label">The label to retrieve the group for.</param>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.CanvasControl canvas, [zaldaNia.Support.Annotations.NotNull] ILabel label)
        {
            if (label.Owner is IEdge)
            {
                return EdgeLabelGroup;
            }
            if (label.Owner is INode)
            {
                return NodeLabelGroup;
            }
            // Labels with any other owner go to the canvas root, outside ContentGroup.
            return canvas.Root;
        }
        
        private static bool IsNodeCanvasObject<TItem>(zaldaNia.Canvas.ICanvasObject canvasObject) where TItem : class, zaldaNia.Canvas.Model.IModelItem
        {
            // Only objects whose user object is a model item other than a node are rejected.
            // Canvas objects whose user object is not a model item, such as groups, pass the
            // predicate.
            if (canvasObject.UserObject is zaldaNia.Canvas.Model.IModelItem && !(canvasObject.UserObject is INode)) return false;
            return true;
        }

        private static bool IsEdgeCanvasObject<TItem>(zaldaNia.Canvas.ICanvasObject canvasObject) where TItem : class, zaldaNia.Canvas.Model.IModelItem
        {
            // Same rule for edges: only user objects that are model items other than edges are
            // rejected.
            if ((canvasObject.UserObject is zaldaNia.Canvas.Model.IModelItem) && !(canvasObject.UserObject is IEdge)) return false;
            return true;
        }		

        /// <summary>
        /// Each provider keeps the drawer and casts the item to its own kind. A non-null item of
        /// another kind makes the cast throw InvalidCastException.
        /// </summary>
        private class NodeGroupProvider : zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem>
		{
			private readonly GroupedGraphDrawer drawer;

			public NodeGroupProvider(GroupedGraphDrawer drawer)
			{
				this.drawer = drawer;
			}

			public zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup(zaldaNia.Canvas.CanvasControl canvas, zaldaNia.Canvas.Model.IModelItem forItem)
			{
				return drawer.GetCanvasObjectGroup(canvas, (INode)forItem);
			}
		}

		private class PortGroupProvider : zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem>
		{
			private readonly GroupedGraphDrawer drawer;

			public PortGroupProvider(GroupedGraphDrawer drawer)
			{
				this.drawer = drawer;
			}

			public zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup(zaldaNia.Canvas.CanvasControl canvas, zaldaNia.Canvas.Model.IModelItem forItem)
			{
				return drawer.GetCanvasObjectGroup(canvas, (IPort)forItem);
			}
		}

		private class LabelGroupProvider : zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem>
		{
			private readonly GroupedGraphDrawer drawer;

			public LabelGroupProvider(GroupedGraphDrawer drawer)
			{
				this.drawer = drawer;
			}

			public zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup(zaldaNia.Canvas.CanvasControl canvas, zaldaNia.Canvas.Model.IModelItem forItem)
			{
				return drawer.GetCanvasObjectGroup(canvas, (ILabel)forItem);
			}
		}

		private class EdgeGroupProvider : zaldaNia.Canvas.Model.ICanvasObjectGroupProvider<zaldaNia.Canvas.Model.IModelItem>
		{
			private readonly GroupedGraphDrawer drawer;

			public EdgeGroupProvider(GroupedGraphDrawer drawer)
			{
				this.drawer = drawer;
			}

			public zaldaNia.Canvas.ICanvasObjectGroup GetCanvasObjectGroup(zaldaNia.Canvas.CanvasControl canvas, zaldaNia.Canvas.Model.IModelItem forItem)
			{
				return drawer.GetCanvasObjectGroup(canvas, (zaldaNia.jalsaTro.UI.Model.IEdge)forItem);
			}
		}

		/// <summary>
		/// EnumerateHits uses the context captured at creation, while EnumerateHitsInContext uses
		/// the context supplied with each call.
		/// </summary>
		private class HitTestEnumerable : zaldaNia.Canvas.Drawing.IHitEnumeratorWithContext<zaldaNia.Canvas.Model.IModelItem>
		{
			private readonly GroupedGraphDrawer drawer;
			private readonly zaldaNia.Canvas.ICanvasContext context;

			public HitTestEnumerable(GroupedGraphDrawer drawer, zaldaNia.Canvas.ICanvasContext context)
			{
				this.drawer = drawer;
				this.context = context;
			}

			public System.Collections.Generic.IEnumerable<zaldaNia.Canvas.Model.IModelItem> EnumerateHits(zaldaNia.Canvas.Geometry.Structs.PointD location)
			{
				return new GroupedGraphDrawer.LocationHitEnumerable<zaldaNia.Canvas.Model.IModelItem>(drawer, location, this.context);
			}

			public System.Collections.Generic.IEnumerable<zaldaNia.Canvas.Model.IModelItem> EnumerateHitsInContext(zaldaNia.Canvas.Geometry.Structs.PointD location, zaldaNia.Canvas.ICanvasContext context)
			{
				return new GroupedGraphDrawer.LocationHitEnumerable<zaldaNia.Canvas.Model.IModelItem>(drawer, location, context);
			}
		}

		/// <summary>
		/// Defers the query. Every GetEnumerator call runs a new typed hit search from canvas.Root,
		/// not from ContentGroup, so enumerating twice tests against the canvas as it is at that
		/// moment.
		/// </summary>
		private class LocationHitEnumerable<T> : System.Collections.Generic.IEnumerable<T> where T : class, zaldaNia.Canvas.Model.IModelItem
		{
			private readonly GroupedGraphDrawer drawer;
			private readonly zaldaNia.Canvas.Geometry.Structs.PointD location;
			private readonly zaldaNia.Canvas.ICanvasContext context;

			public LocationHitEnumerable(GroupedGraphDrawer drawer, zaldaNia.Canvas.Geometry.Structs.PointD location, zaldaNia.Canvas.ICanvasContext context)
			{
				this.drawer = drawer;
				this.context = context;
				this.location = location;
			}

			public System.Collections.Generic.IEnumerator<T> GetEnumerator()
			{
				return drawer.EnumerateHitsOfType<T>(this.location, drawer.canvas.Root, context);
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// Typed counterpart of HitTestEnumerable. The context is chosen the same way, and
		/// filtering to T happens in EnumerateHitsOfType.
		/// </summary>
		private class TypedHitTestEnumerable<T> : zaldaNia.Canvas.Drawing.IHitEnumeratorWithContext<T> where T : class, zaldaNia.Canvas.Model.IModelItem
		{
			private readonly GroupedGraphDrawer drawer;
			private zaldaNia.Canvas.ICanvasContext context;

			public TypedHitTestEnumerable(GroupedGraphDrawer drawer, zaldaNia.Canvas.ICanvasContext context)
			{
				this.drawer = drawer;
				this.context = context;
			}

			public System.Collections.Generic.IEnumerable<T> EnumerateHits(zaldaNia.Canvas.Geometry.Structs.PointD location)
			{
				return new GroupedGraphDrawer.LocationHitEnumerable<T>(drawer, location, context);
			}

			public System.Collections.Generic.IEnumerable<T> EnumerateHitsInContext(zaldaNia.Canvas.Geometry.Structs.PointD location, zaldaNia.Canvas.ICanvasContext context)
			{
				return new GroupedGraphDrawer.LocationHitEnumerable<T>(drawer, location, context);
			}
		}

		/// <summary>
		/// Lets Comparer expose the virtual Compare, so overrides in derived drawers are used by
		/// anyone sorting with it.
		/// </summary>
		private class CanvasObjectComparer : System.Collections.Generic.IComparer<zaldaNia.Canvas.Model.IModelItem>
		{
			private readonly GroupedGraphDrawer drawer;

			public CanvasObjectComparer(GroupedGraphDrawer drawer)
			{
				this.drawer = drawer;
			}

			public int Compare(zaldaNia.Canvas.Model.IModelItem x, zaldaNia.Canvas.Model.IModelItem y)
			{
				return this.drawer.Compare(x, y);
			}
		}

		/// <summary>
		/// Pulls canvas hits lazily and maps each one to a model item of type T. Matches are
		/// cached, so Reset can replay them without querying the source again.
		/// </summary>
		private class FilteredHitEnumerator<T> : System.Collections.Generic.IEnumerator<T> where T : class, zaldaNia.Canvas.Model.IModelItem
		{
			/// <summary>
			/// Position in items. It starts at int.MaxValue, so Current throws before the first
			/// MoveNext, and it is set to -1 by Reset.
			/// </summary>
			private int index;
			private readonly System.Collections.Generic.List<T> items;
			private readonly System.Collections.Generic.IEnumerator<zaldaNia.Canvas.ICanvasObject> canvasObjects;
			private readonly GroupedGraphDrawer drawer;
			/// <summary>
			/// Set once the source enumerator has no more objects. After that, MoveNext at the end
			/// of the cache returns false without touching the source.
			/// </summary>
			private bool exhausted;

			public FilteredHitEnumerator(System.Collections.Generic.IEnumerator<zaldaNia.Canvas.ICanvasObject> canvasObjects, GroupedGraphDrawer drawer)
			{
				this.items = new System.Collections.Generic.List<T>();
				this.index = int.MaxValue;
				this.canvasObjects = canvasObjects;
				this.drawer = drawer;
			}

			public T Current
			{
				get
				{
					// An index at or past the end of the cache, as before the first MoveNext,
					// throws InvalidOperationException.
					if (this.index < this.items.Count)
					{
						return this.items[this.index];
					}
					throw new System.InvalidOperationException();
				}
			}

			public void Dispose()
			{
				// Clears the cache and disposes the canvas-object enumerator this instance was
				// given.
				this.items.Clear();
				this.canvasObjects.Dispose();
			}

			public bool MoveNext()
			{
				// At the last cached item, or with nothing cached, the source is asked for more;
				// otherwise the index advances through cached items. Example: with two items
				// cached and Reset called, MoveNext sets the index to 0, then 1, from the cache,
				// and the third call pulls from the source.
				if (this.index >= this.items.Count - 1)
				{
					if (this.exhausted)
					{
						return false;
					}
					while (this.canvasObjects.MoveNext())
					{
						zaldaNia.Canvas.ICanvasObject co = this.canvasObjects.Current;
						// Objects that map to no model item, or to one that is not a T, are
						// skipped, and the loop continues pulling from the source.
						T item = this.drawer.GetModelItem(co) as T;
						if (item == null) continue;
						this.items.Add(item);
						// The index lands on the newly appended item so Current returns it.
						this.index = this.items.Count - 1;
						return true;
					}
					this.exhausted = true;
					return false;
				}
				this.index++;
				return true;
			}

			public void Reset()
			{
				// Only rewinds into the cache. The source is not reset, so no items are fetched
				// again; once the source is exhausted, no further items appear.
				this.index = -1;
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}
		}

		/// <summary>
		/// Mirrors a hierarchy as nested canvas groups. Each item for which a group is requested
		/// gets a container group with one own slot followed by levelCount level slots: slot 0
		/// holds the item's own visual, and level k is slot k+1. Containers of child items go into
		/// the parent's groupLevel slot, and plain items go into the parent's itemLevel slot.
		/// </summary>
		private abstract class GroupAssigner<T> where T : class
        {
            readonly int levelCount;
            readonly int groupLevel;
            readonly int itemLevel;
            readonly CanvasControl canvas;
            /// <summary>
            /// Exposed to the edge placement code, which walks parents and common ancestors on it.
            /// </summary>
            internal readonly IHierarchy<T> graphModel;
            /// <summary>
            /// Maps an item to its container group. The hierarchy root is mapped in the
            /// constructor, which ends the upward recursion in GetOrCreateGroupAtLevel.
            /// </summary>
            readonly zaldaNia.Canvas.Model.DefaultKeyMap<T, ICanvasObjectGroup> groups;

            /// <summary>
            /// Called after an item's groups change. updateItem tells whether the item's own visual
            /// must be placed again as well, and not only what depends on it.
            /// </summary>
            protected abstract void ApplyGroupMembership(T item, bool updateItem);

            protected GroupAssigner(ICanvasObjectGroup parentGroup, CanvasControl canvas, IHierarchy<T> hierarchy, int levelCount, int groupLevel, int itemLevel)
            {
                this.levelCount = levelCount;
                this.groupLevel = groupLevel;
                this.itemLevel = itemLevel;
                this.canvas = canvas;
                this.graphModel = hierarchy;
                this.groups = new zaldaNia.Canvas.Model.DefaultKeyMap<T, zaldaNia.Canvas.ICanvasObjectGroup>();
                // The root container gets the same layout as every other container: one own slot
                // plus levelCount level slots.
                ICanvasObjectGroup rootGroup = canvas.CreateGroupIn(parentGroup);
                zaldaNia.Canvas.Model.MapperExtensions.SetValue<T, ICanvasObjectGroup>(this.groups, hierarchy.Root, rootGroup);
                canvas.CreateGroupIn(rootGroup);
                for (int i = 0; i < levelCount; i++)
                {
                    canvas.CreateGroupIn(rootGroup);
                }
                // These subscriptions keep the groups in step with the hierarchy until Detach
                // removes them.
                hierarchy.ItemAdded += this.OnItemAdded;
                hierarchy.ItemMoved += this.OnItemMoved;
                hierarchy.ItemRemoved += this.OnItemRemoved;
            }
            private void OnItemRemoved(System.Object sender, HierarchyEventArgs<T> args)
            {
                // Only items that own a container need work here; an item without one has nothing
                // to take out of the map.
                ICanvasObjectGroup child = zaldaNia.Canvas.Model.MapperExtensions.GetValue<T, ICanvasObjectGroup>(this.groups, args.Item);
                if (child != null)
                {
                    // The members of every slot are moved, in slot order, to directly after the
                    // container in its parent slot, each one after the one moved before it. The
                    // container and its map entry are then dropped, so visuals nested under the
                    // removed item stay on the canvas.
                    zaldaNia.Canvas.ICanvasObject prev = child;
                    for (zaldaNia.Canvas.ICanvasObject current = child.First; current != null; current = current.Next)
                    {
                        ICanvasObjectGroup currentGroup = current as ICanvasObjectGroup;
                        if (currentGroup != null)
                        {
                            zaldaNia.Canvas.ICanvasObject member = currentGroup.First;
                            while (member != null)
                            {
                                zaldaNia.Canvas.ICanvasObject next = member.Next;
                                member.After(prev);
                                prev = member;
                                member = next;
                            }
                        }
                    }
                    child.Remove();
                    this.groups.RemoveValue(args.Item);
                }
            }
            private void OnItemMoved(System.Object sender, HierarchyEventArgs<T> args)
            {
                ICanvasObjectGroup g = zaldaNia.Canvas.Model.MapperExtensions.GetValue<T, ICanvasObjectGroup>(this.groups, args.Item);
                if (g != null)
                {
                    // An item with its own container takes the whole container into the new
                    // parent's groupLevel slot. Its own visual moves with it, so only its adjacent
                    // edges need refreshing.
                    ICanvasObjectGroup newGroup = this.GetOrCreateGroupAtLevel(args.NewParent, this.groupLevel);
                    g.Group = newGroup;
                    this.ApplyGroupMembership(args.Item, false);
                }
                else
                {
                    // An item without a container is refreshed itself so its group is chosen
                    // again.
                    this.ApplyGroupMembership(args.Item, true);
                }
            }
            private void OnItemAdded(System.Object sender, HierarchyEventArgs<T> args)
            {
                // Items added directly under the root are not refreshed here.
                if ((args.NewParent != this.graphModel.Root))
                {
                    this.ApplyGroupMembership(args.Item, true);
                }
            }

            /// <summary>
            /// Gets the canvas group at the given level that belongs to the item, creating the item's groups on demand.
            /// </summary>
            /// <param name="item">The item to get the group for.</param>
            /// <param name="level">The level of the group.</param>
            ICanvasObjectGroup GetOrCreateGroupAtLevel(T item, int level)
            {
                // Existing container: slot 0 is skipped, then the code walks level more siblings.
                // For example, for level 2, First is slot 0, First.Next is slot 1, and two more
                // steps reach slot 3. The level must be below levelCount for that slot to exist.
                ICanvasObjectGroup g = zaldaNia.Canvas.Model.MapperExtensions.GetValue<T, ICanvasObjectGroup>(this.groups, item);
                if (g != null)
                {
                    zaldaNia.Canvas.ICanvasObject first = g.First.Next;
                    for (int i = 0; i < level; i++)
                    {
                        first = first.Next;
                    }
                    return (ICanvasObjectGroup)first;
                }
                else
                {
                    // No container yet. The parent's container is obtained, recursing up to the
                    // mapped root, and the new container is placed in the parent's groupLevel
                    // slot. Its slots are then created in order, keeping the one at the requested
                    // level.
                    ICanvasObjectGroup parentGroup = this.GetOrCreateGroupAtLevel(this.graphModel.GetParent(item), this.groupLevel);
                    ICanvasObjectGroup childGroup = this.canvas.CreateGroupIn(parentGroup);
                    this.canvas.CreateGroupIn(childGroup);
                    ICanvasObjectGroup groupForInClause = null;
                    for (int i = 0; i < this.levelCount; i++)
                    {
                        if (i != level)
                        {
                            this.canvas.CreateGroupIn(childGroup);
                        }
                        else
                        {
                            groupForInClause = this.canvas.CreateGroupIn(childGroup);
                        }
                    }
                    // The mapping is stored before ApplyGroupMembership, so the refreshed item
                    // finds its new container and lands in its slot 0 through GetGroupFor.
                    zaldaNia.Canvas.Model.MapperExtensions.SetValue<T, ICanvasObjectGroup>(this.groups, item, childGroup);
                    this.ApplyGroupMembership(item, true);
                    return groupForInClause;
                }
            }
            public ICanvasObjectGroup GetGroupAtLevel(T item, int level)
            {
                // An item unknown to the hierarchy is given the root's container instead.
                if (this.graphModel.Contains(item))
                {
                    return this.GetOrCreateGroupAtLevel(item, level);
                }
                else
                {
                    return this.GetOrCreateGroupAtLevel(this.graphModel.Root, level);
                }
            }
            public ICanvasObjectGroup GetGroupFor(T item)
            {
                // An item with a container draws in its own slot 0. Any other item goes to the
                // itemLevel slot of its parent, or of the root if the hierarchy does not contain
                // it.
                ICanvasObjectGroup g = zaldaNia.Canvas.Model.MapperExtensions.GetValue<T, ICanvasObjectGroup>(this.groups, item);
                if (g != null)
                {
                    return (ICanvasObjectGroup)g.First;
                }
                if (!this.graphModel.Contains(item))
                {
                    return this.GetGroupAtLevel(this.graphModel.Root, this.itemLevel);
                }
                else
                {
                    return this.GetGroupAtLevel(this.graphModel.GetParent(item), this.itemLevel);
                }
            }
            public void Detach()
            {
                // Removing the root container takes every nested container and slot with it. The
                // map is then cleared and the handlers removed, so the instance holds no groups
                // and receives no hierarchy events.
                ICanvasObjectGroup rg = zaldaNia.Canvas.Model.MapperExtensions.GetValue<T, ICanvasObjectGroup>(this.groups, this.graphModel.Root);
                if (rg != null)
                {
                    rg.Remove();
                }
                this.groups.Clear();
                this.graphModel.ItemAdded -= this.OnItemAdded;
                this.graphModel.ItemMoved -= this.OnItemMoved;
                this.graphModel.ItemRemoved -= this.OnItemRemoved;
            }
        }

        /// <summary>
        /// Node-specific assigner with three level slots, where child containers and child nodes
        /// both go into level 1.
        /// </summary>
        private class NodeGroupAssigner : GroupedGraphDrawer.GroupAssigner<INode>
        {
            private readonly GroupedGraphDrawer drawer;

            public NodeGroupAssigner(GroupedGraphDrawer drawer, zaldaNia.Canvas.ICanvasObjectGroup parentGroup, zaldaNia.Canvas.CanvasControl canvas, zaldaNia.jalsaTro.UI.Model.IHierarchy<INode> hierarchy) : base(parentGroup, canvas, hierarchy, 3, 1, 1)
            {
                this.drawer = drawer;
            }

            protected override void ApplyGroupMembership(INode item, bool updateItem)
            {
                // Nodes no longer in the drawer's graph are skipped. Otherwise the node is updated
                // when asked, and then every adjacent edge is updated, because edge placement
                // depends on the parents of the edge's end nodes.
                if (this.drawer.graph.Contains(item))
                {
                    if (updateItem)
                    {
                        this.drawer.nodeModel.Update(item);
                    }
                    foreach (var ge in this.drawer.graph.GetAdjacentEdges((IPortOwner)item, EdgeDirections.All))
                    {
                        this.drawer.edgeModel.Update(ge);
                    }
                }
            }
        }
    }
}
