namespace zaldaNia.Graph.DataBinding
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Media;
	using JetBrains.Annotations;
	using zaldaNia.Controls.GraphControl;
	using zaldaNia.Geometry;
	using zaldaNia.Graph.LabelModels;
	using zaldaNia.Graph.Styles;

	using INode = zaldaNia.Graph.INode;

	/// <summary>
	/// Specifies the source of a graph comprised of nodes and edges derived implicitly from a relation
	/// specified by user code.
	/// </summary>
	/// <remarks>
	/// When using the <see cref="Graph" /> property of this class to get a graph instance, 
	/// the source will automatically create
	/// any items required to visualize the nodes, edges and labels of the graph.
	/// </remarks>
	[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class AdjacentNodesGraphSource : DependencyObject, ISupportInitialize, IGraphSource
	{
		public AdjacentNodesGraphSource()
		{
			ILabelModelParameter edgeLabelParameter = new EdgeSegmentLabelModel { AutoRotation = false }.CreateParameterFromSource(0, 0.5, EdgeSides.OnEdge);
			DefaultGraph defaultGraph = new DefaultGraph();
			defaultGraph.SetEdgeDefaults(new GraphSource.GraphSourceEdgeDefaults(this, new LabelDefaults { LayoutParameter = edgeLabelParameter }));
			defaultGraph.SetNodeDefaults(new GraphSource.GraphSourceNodeDefaults(this));
			IGraph graph = defaultGraph;
			graph.GroupNodeDefaults = new GraphSource.GraphSourceGroupNodeDefaults(this);
			Graph = graph;
			Nodes = new CollectionView(new object[0]);
			Groups = new CollectionView(new object[0]);
			_businessObjectToNodeConverter = new BusinessObjectToNodeConverter(this);
			_nodeToBusinessObjectConverter = new NodeToBusinessObjectConverter(this);
			_constructing = false;
		}

		//
		// Styles
		//
		[NotNull]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public Style NodeControlStyle
		{
			get { return (Style)GetValue(NodeControlStyleProperty); }
			set
			{
				SetValue(NodeControlStyleProperty, value);
			}
		}

		/// <summary>
		/// The dependency property for the <see cref="NodeControlStyle" /> property.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty NodeControlStyleProperty = DependencyProperty.Register("NodeControlStyle", typeof(Style), typeof(zaldaNia.Graph.DataBinding.AdjacentNodesGraphSource), new PropertyMetadata(null, static (obj, ea) =>
			{
				var gs = (AdjacentNodesGraphSource)obj;
				if (((IGraphSource)gs).GetDefaultNodeStyle() is GraphSource.NodeControlStyle nodeStyle)
				{
					nodeStyle.ControlStyle = (Style)ea.NewValue;
					gs.Graph.NodeDefaults.Style = nodeStyle;
				}
				gs.Graph?.UpdateViews();
			}));

		[NotNull]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public Style GroupNodeControlStyle
		{
			get { return (Style)GetValue(GroupNodeControlStyleProperty); }
			set { SetValue(GroupNodeControlStyleProperty, value); }
		}
		
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty GroupNodeControlStyleProperty = DependencyProperty.Register("GroupNodeControlStyle", typeof(Style), typeof(zaldaNia.Graph.DataBinding.AdjacentNodesGraphSource), new PropertyMetadata(null, static (obj, ea) =>
			{
				var gs = (AdjacentNodesGraphSource)obj;
				if (((IGraphSource)gs).GetDefaultGroupNodeStyle() is GraphSource.NodeControlStyle groupNodeStyle)
				{
					groupNodeStyle.ControlStyle = (Style)ea.NewValue;
					gs.Graph.GroupNodeDefaults.Style = groupNodeStyle;
				}
				gs.Graph?.UpdateViews();
			}));

		/// <summary>
		/// Gets the node defaults that can be used to change the configuration of
		/// nodes that are created automatically by this source.
		/// </summary>
		[NotNull]
		public INodeDefaults NodeDefaults
		{
			get { return Graph.NodeDefaults; }
		}

		/// <summary>
		/// Gets the group node defaults that can be used to change the configuration of
		/// group nodes that are created automatically by this source.
		/// </summary>
		[NotNull]
		public INodeDefaults GroupNodeDefaults
		{
			get { return Graph.GroupNodeDefaults; }
		}

		[NotNull]
		public IEdgeDefaults EdgeDefaults
		{
			get { return Graph.EdgeDefaults; }
		}

		/// <summary>
		/// Specifies whether the displayed graph will be updated when the <see cref="Nodes" /> or
		/// <see cref="Groups" /> collections notify of changes or not.
		/// </summary>
		/// <value><languageKeyword>true</languageKeyword> to update the displayed graph; otherwise,
		/// <languageKeyword>false</languageKeyword>. This property defaults to <languageKeyword>false</languageKeyword>.</value>
		[DefaultValue(false)]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public bool DynamicUpdates
		{
			get { return _dynamicUpdates; }
			set
			{
				if (_dynamicUpdates == value)
				{
					return;
				}
				_dynamicUpdates = value;
				SetNodesCollectionChangedHandler(_nodes, OnNodesChanged);
				SetNodesCollectionChangedHandler(_groups, OnGroupsChanged);
				Invalidate();
			}
		}

		void SetNodesCollectionChangedHandler(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler)
		{
			if (collection != null)
			{
				if (_dynamicUpdates)
				{
					collection.CollectionChanged += handler;
				}
				else
				{
					collection.CollectionChanged -= handler;
				}
			}
		}

		static void RemoveCollectionChangedHandler(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler)
		{
			if (collection != null)
			{
				collection.CollectionChanged -= handler;
			}
		}

		//
		// Edge Styles
		//
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public IEdgeStyle EdgeStyle
		{
			get { return (IEdgeStyle)GetValue(EdgeStyleProperty); }
			set
			{
				SetValue(EdgeStyleProperty, value);
			}
		}

		/// <summary>
		/// The dependency property for the <see cref="EdgeStyle" /> property.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty EdgeStyleProperty = DependencyProperty.Register("EdgeStyle", typeof(IEdgeStyle), typeof(zaldaNia.Graph.DataBinding.AdjacentNodesGraphSource));

		//
		// Bindings
		//
		/// <summary>
		/// <see cref="System.Windows.Data.BindingBase" /> reference to the items to which edges connect, each edge will 
		/// connect the item returned from this relation and the item within which the relation is executed.
		/// </summary>
		/// <remarks>
		/// The relation accessed by this binding should return an IEnumerable 
		/// of item objects. An edge will be generated for each object in the
		/// enumeration.
		/// </remarks>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public BindingBase SuccessorsBinding
		{
			get { return _successorsBinding; }
			set
			{
				_successorsBinding = value;
				Invalidate();
			}
		}

		/// <summary>
		/// <see cref="BindingBase" /> reference to the items from which edges connect, each edge will 
		/// connect the item returned from this relation and the item within which the relation is executed.
		/// </summary>
		/// <remarks>
		/// The relation accessed by this binding should return an IEnumerable 
		/// of item objects. An edge will be generated for each object in the
		/// enumeration.
		/// </remarks>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public BindingBase PredecessorsBinding
		{
			get { return _predecessorsBinding; }
			set
			{
				_predecessorsBinding = value;
				Invalidate();
			}
		}

		/// <summary>
		/// <see cref="BindingBase" /> reference to the group associated with a given item.
		/// </summary>
		/// <remarks>
		/// The relation accessed by this binding should return a group object. The node created
		/// for the item will be placed in the group node created for that object.
		/// </remarks>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public BindingBase GroupBinding
		{
			get { return _groupBinding; }
			set
			{
				_groupBinding = value;
				Invalidate();
			}
		}

		/// <summary>
		/// <see cref="BindingBase" /> reference to the parent group associated with a given group object.
		/// </summary>
		/// <remarks>
		/// The relation accessed by this binding should return a group object. The group node created
		/// for the group object will be placed in the group node created for that object.
		/// </remarks>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public BindingBase ParentGroupBinding
		{
			get { return _parentGroupBinding; }
			set
			{
				_parentGroupBinding = value;
				Invalidate();
			}
		}

		/// <summary>
		/// <see cref="BindingBase" /> to the x-coordinate associated with a given node object.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public BindingBase LocationXBinding
		{
			get { return _locationXBinding; }
			set
			{
				if (_locationXBinding != value)
				{
					_locationXBinding = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// <see cref="BindingBase" /> to the y-coordinate associated with a given node object.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public BindingBase LocationYBinding
		{
			get { return _locationYBinding; }
			set
			{
				if (_locationYBinding != value)
				{
					_locationYBinding = value;
					Invalidate();
				}
			}
		}

		//
		// Collections
		//
		/// <summary>
		/// Identifies the <see cref="NodesSource" /> dependency property.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty NodesSourceProperty = DependencyProperty.Register("NodesSource", typeof(IEnumerable), typeof(zaldaNia.Graph.DataBinding.AdjacentNodesGraphSource),
		 new PropertyMetadata(null, static (obj, ea) => ((AdjacentNodesGraphSource)obj).OnNodesSourceChanged((IEnumerable)ea.OldValue, (IEnumerable)ea.NewValue)));

		/// <summary>
		/// Identifies the <see cref="GroupsSource" /> dependency property.
		/// </summary>
		[NotNull]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty GroupsSourceProperty = DependencyProperty.Register("GroupsSource", typeof(IEnumerable), typeof(zaldaNia.Graph.DataBinding.AdjacentNodesGraphSource),
		 new PropertyMetadata(null, static (obj, ea) => ((AdjacentNodesGraphSource)obj).OnGroupsSourceChanged((IEnumerable)ea.OldValue, (IEnumerable)ea.NewValue)));

		/// <summary>
		/// Gets or sets the objects from which the nodes of the graph are created.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public IEnumerable NodesSource
		{
			get { return (IEnumerable)GetValue(NodesSourceProperty); }
			set { SetValue(NodesSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the objects from which the group nodes of the graph are created.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public IEnumerable GroupsSource
		{
			get { return (IEnumerable)GetValue(GroupsSourceProperty); }
			set { SetValue(GroupsSourceProperty, value); }
		}

		/// <summary>
		/// Gets the collection of primary objects with which the source should work.
		/// </summary>
		/// <remarks>
		/// This collection specifies the pool from which nodes of the graph will be generated.
		/// A node will be created for each item within this pool and for each item reached
		/// through <see cref="SuccessorsBinding" /> or <see cref="PredecessorsBinding" />.
		/// For dynamic updates to the visualization <see cref="DynamicUpdates" /> should be set to true.
		/// </remarks>
		[NotNull]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public CollectionView Nodes
		{
			get { return _nodes; }
			internal set
			{
				RemoveCollectionChangedHandler(_nodes, OnNodesChanged);
				_nodes = value;
				SetNodesCollectionChangedHandler(_nodes, OnNodesChanged);
				Invalidate();
			}
		}

		/// <summary>
		/// Gets the collection of objects with which the source should work.
		/// </summary>
		/// <remarks>
		/// This collection specifies the pool from which groups of the graph will be generated.
		/// A group node will be created for each item within this pool.
		/// For dynamic updates to the visualization <see cref="DynamicUpdates" />
		/// should be set to true.
		/// </remarks>
		[CanBeNull]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public CollectionView Groups
		{
			get { return _groups; }
			internal set
			{
				RemoveCollectionChangedHandler(_groups, OnGroupsChanged);
				_groups = value;
				SetNodesCollectionChangedHandler(_groups, OnGroupsChanged);
				Invalidate();
			}
		}

		private void OnNodesChanged(object source, NotifyCollectionChangedEventArgs ea)
		{
			switch (ea.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (object item in ea.NewItems)
					{
						ItemAdded(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (object item in ea.OldItems)
					{
						ItemRemoved(item);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (object item in ea.OldItems)
					{
						ItemRemoved(item);
					}
					foreach (object item in ea.NewItems)
					{
						ItemAdded(item);
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					Invalidate();
					break;
				case NotifyCollectionChangedAction.Move:
					break;
				default:
					throw new InvalidOperationException("Unexpected change type: " + ea.Action);
			}
		}

		private void OnGroupsChanged(object source, NotifyCollectionChangedEventArgs ea)
		{
			switch (ea.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (object item in ea.NewItems)
					{
						GroupAdded(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (object item in ea.OldItems)
					{
						GroupRemoved(item);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (object item in ea.OldItems)
					{
						GroupRemoved(item);
					}
					foreach (object item in ea.NewItems)
					{
						GroupAdded(item);
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					Invalidate();
					break;
				case NotifyCollectionChangedAction.Move:
					break;
				default:
					throw new InvalidOperationException("Unexpected change type: " + ea.Action);
			}
		}

		/// <summary>
		/// Connects the node of the given business object with the nodes of the given successors or
		/// predecessors and, if <see cref="DynamicUpdates" /> is enabled, keeps these connections in sync
		/// with changes of that collection.
		/// </summary>
		private void RegisterNodes(object businessObject, IEnumerable successors, bool outgoing)
		{
			INode parent = GetNodeForBusinessObject(businessObject);
			NotifyCollectionChangedEventHandler listener = null;
			if (DynamicUpdates && successors != null)
			{
				ICollectionView viewSuccessors = CreateCollectionView(successors);
				listener = (sender, ea) =>
				{
					if (!DynamicUpdates)
					{
						return;
					}
					if (!Graph.Contains(parent))
					{
						((INotifyCollectionChanged)sender).CollectionChanged -= listener;
						return;
					}
					switch (ea.Action)
					{
						case NotifyCollectionChangedAction.Add:
							foreach (var successor in ea.NewItems)
							{
								RegisterBinding(parent, successor, outgoing);
							}
							break;
						case NotifyCollectionChangedAction.Remove:
							foreach (var successor in ea.OldItems)
							{
								DisconnectNode(parent, successor, outgoing);
							}
							break;
						case NotifyCollectionChangedAction.Replace:
							foreach (var successor in ea.OldItems)
							{
								DisconnectNode(parent, successor, outgoing);
							}
							foreach (var successor in ea.NewItems)
							{
								RegisterBinding(parent, successor, outgoing);
							}
							break;
						case NotifyCollectionChangedAction.Move:
							break;
						case NotifyCollectionChangedAction.Reset:
							InvalidateNode(parent, outgoing);
							break;
						default:
							throw new InvalidOperationException("Unexpected change type: " + ea.Action);
					}
				};
				viewSuccessors.CollectionChanged += listener;
			}
			if (successors == null)
			{
				return;
			}
			foreach (object successor in successors)
			{
				RegisterBinding(parent, successor, outgoing);
			}
		}

		private void ItemRemoved(object businessObject)
		{
			if (!_nodes.Contains(businessObject))
			{
				HashSet<INode> groupedBusinessObjects = new HashSet<INode>();
				HashSet<INode> visited = new HashSet<INode> { GetNodeForBusinessObject(businessObject) };
				while (visited.Count > 0)
				{
					INode node = Enumerable.First(visited);
					groupedBusinessObjects.Clear();
					HashSet<INode> visitedSuccessors = new HashSet<INode>();

					// get all nodes of the tree structure that need to be removed
					if (RecurseSubTree(node, groupedBusinessObjects, visitedSuccessors))
					{
						// no node in this subtree is a primary node -> remove whole subtree
						foreach (INode nodeToRemove in groupedBusinessObjects)
						{
							RemoveNodeForBusinessObject(GetBusinessObjectForNode(nodeToRemove));
						}

						// visit children of removed nodes
						visited.UnionWith(visitedSuccessors);
					}
					visited.Remove(node);
				}
			}
		}

		private static bool TryGetEdge(IGraph graph, INode source, INode target,
		                               out IEdge edgeToDispose)
		{
			foreach (IEdge edge in graph.OutEdgesAt(source))
			{
				if (edge.TargetPort.Owner == target)
				{
					edgeToDispose = edge;
					return true;
				}
			}
			edgeToDispose = null;
			return false;
		}

		// collects the subtree of root that is connected by edges of its own items into nodes;
		// returns false if that subtree contains a primary node
		private bool RecurseSubTree(INode root, ISet<INode> nodes, ISet<INode> successors)
		{
			if (!Graph.Contains(root))
			{
				return false;
			}
			Stack<INode> stack = new Stack<INode>();
			stack.Push(root);
			while (stack.Count > 0)
			{
				INode child = stack.Pop();
				object groupBusinessObject = GetBusinessObjectForNode(child);
				if (nodes.Contains(child) || groupBusinessObject == null)
				{
					continue;
				}
				nodes.Add(child);
				if (successors.Contains(child))
				{
					successors.Remove(child);
				}
				if (_nodes.Contains(groupBusinessObject))
				{
					return false;
				}
				foreach (IEdge childEdge in Graph.EdgesAt(child, AdjacencyTypes.All))
				{
					EdgeEntry edgeEntry = _edges[childEdge];
					if (edgeEntry == null)
					{
						continue;
					}
					INode otherNode = (INode)(childEdge.SourcePort.Owner == child
					                                 ? childEdge.TargetPort.Owner
					                                 : childEdge.SourcePort.Owner);
					if (edgeEntry.Contains(GetBusinessObjectForNode(otherNode)))
					{
						stack.Push(otherNode);
					}
					else if (!nodes.Contains(otherNode))
					{
						successors.Add(otherNode);
					}
				}
			}
			return true;
		}

		private void RegisterBinding(INode parent, object businessObject, bool outgoing)
		{
			INode child = GetNodeForBusinessObject(businessObject);
			bool lateNode = child == null;
			if (lateNode)
			{
				child = CreateNodeForBusinessObject(businessObject);
			}
			IEdge edge;
			object parentBusinessObject = GetBusinessObjectForNode(parent);
			if (outgoing ? TryGetEdge(Graph, child, parent, out edge) : TryGetEdge(Graph, parent, child, out edge))
			{
				EdgeEntry ed = _edges[edge];
				if (ed == null)
				{
					_edges[edge] = new EdgeEntry(parentBusinessObject);
				}
				else if (!ed.Contains(parentBusinessObject) || edge.SourcePort.Owner == edge.TargetPort.Owner)
				{
					ed.Add(parentBusinessObject);
				}
			}
			else
			{
				edge = outgoing ? CreateEdgeForNodes(Graph, child, parent) : CreateEdgeForNodes(Graph, parent, child);
				_edges[edge] = new EdgeEntry(parentBusinessObject);
			}

			if (lateNode)
			{
				RegisterAdjacentNodes(businessObject, true);
				RegisterAdjacentNodes(businessObject, false);
			}
		}

		private void InvalidateNode(INode parent, bool outgoing)
		{
			object parentBusinessObject = GetBusinessObjectForNode(parent);
			List<object> successors = new List<object>((IEnumerable<object>)_collectionEvaluator.Evaluate(parentBusinessObject, outgoing ? PredecessorsBinding : SuccessorsBinding));
			List<INode> unusedNodes = new List<INode>();

			// remove the edges that are no longer backed by the relation
			foreach (IEdge edge in new List<IEdge>(outgoing ? Graph.InEdgesAt(parent) : Graph.OutEdgesAt(parent)))
			{
				INode otherNode = (INode)(outgoing ? edge.SourcePort.Owner : edge.TargetPort.Owner);
				object otherBusinessObject = GetBusinessObjectForNode(otherNode);
				EdgeEntry edgeEntry = _edges[edge];
				if (otherBusinessObject == null || edgeEntry == null ||
				    !successors.Contains(otherBusinessObject) && edgeEntry.Remove(parentBusinessObject) && edgeEntry.IsEmpty)
				{
					unusedNodes.Add(otherNode);
					Graph.Remove(edge);
					DeregisterEdge(edge);
				}
			}

			// remove the disconnected nodes that are not primary nodes
			foreach (INode unusedNode in unusedNodes)
			{
				object unusedBusinessObject = GetBusinessObjectForNode(unusedNode);
				if (unusedBusinessObject != null && Graph.Contains(unusedNode) && !Nodes.Contains(unusedBusinessObject))
				{
					ItemRemoved(unusedBusinessObject);
				}
			}

			// recreate the edges
			foreach (object successor in successors)
			{
				RegisterBinding(parent, successor, outgoing);
			}
		}

		private void DisconnectNode(INode parent, object successor, bool outgoing)
		{
			foreach (IEdge edge in outgoing ? Graph.InEdgesAt(parent) : Graph.OutEdgesAt(parent))
			{
				object canidate = GetBusinessObjectForNode(outgoing ? edge.SourcePort.Owner : edge.TargetPort.Owner);
				EdgeEntry edgeEntry = _edges[edge];
				if (edgeEntry != null && Equals(canidate, successor) &&
					edgeEntry.Remove(GetBusinessObjectForNode(parent)))
				{
					if (edgeEntry.IsEmpty)
					{
						DeregisterEdge(edge);
						if (Graph.Contains(edge))
						{
							Graph.Remove(edge);
						}
					}
					ItemRemoved(successor);
					return;
				}
			}
		}

		private void RemoveNodeForBusinessObject(object businessObject)
		{
			INode child = _nodeDictionary[businessObject];
			if (Graph.Contains(child))
			{
				foreach (IEdge edge in Graph.EdgesAt(child, AdjacencyTypes.All))
				{
					DeregisterEdge(edge);
				}
				Graph.Remove(child);
			}
			_nodeDictionary.Remove(businessObject);
		}

		private void ItemAdded(object item)
		{
			if (_nodeDictionary[item] != null)
			{
				return;
			}
			CreateNodeForBusinessObject(item);
			RegisterAdjacentNodes(item, true);
			RegisterAdjacentNodes(item, false);
		}

		private INode CreateNodeForBusinessObject(object item)
		{
			object parentBusinessObject = _valueEvaluator.Evaluate(item, _groupBinding);
			INode parentNode = _groupDictionary[parentBusinessObject];
			PointD position = GetPositionForBusinessObject(item);
			INode node = CreateNode(Graph, parentNode, Graph.NodeDefaults.GetStyle(), position, item);
			_nodeDictionary[item] = node;
			return node;
		}

		private void RegisterAdjacentNodes(object businessObject, bool outgoing)
		{
			BindingBase binding = outgoing ? PredecessorsBinding : SuccessorsBinding;
			if (binding != null)
			{
				RegisterNodes(businessObject, CollectionForItem(businessObject, binding, outgoing), outgoing);
			}
		}

		private IEnumerable CollectionForItem(object parentItem, BindingBase collectionBinding, bool outgoing)
		{
			if (DynamicUpdates)
			{
				PropertyChangeListener<IEnumerable> listener = new PropertyChangeListener<IEnumerable>(parentItem, collectionBinding);
				listener.PropertyChanged += (source, ea) =>
					{
						if (!DynamicUpdates)
						{
							return;
						}
						if (ea.OldValue != null)
						{
							foreach (object previousItem in ea.OldValue)
							{
								DisconnectNode(GetNodeForBusinessObject(parentItem), previousItem, outgoing);
							}
						}
						RegisterNodes(parentItem, ea.NewValue, outgoing);
					};
				return listener.Value;
			}
			return _collectionEvaluator.Evaluate(parentItem, collectionBinding);
		}

		private PointD GetPositionForBusinessObject(object businessObject)
		{
			double x = 0, y = 0;

			if (_locationXBinding != null)
			{
				object xx = _valueEvaluator.Evaluate(businessObject, _locationXBinding);
				if (xx is double)
				{
					x = (double)xx;
				}
			}
			if (_locationYBinding != null)
			{
				object yy = _valueEvaluator.Evaluate(businessObject, _locationYBinding);
				if (yy is double)
				{
					y = (double)yy;
				}
			}
			return new PointD(x, y);
		}

		private void GroupRemoved(object item)
		{
			INode group = _groupDictionary[item];
			if (Graph.Contains(group))
			{
				Graph.Remove(group);
			}
			_groupDictionary.Remove(item);
		}

		private void GroupAdded(object item)
		{
			if (_groupDictionary[item] == null)
			{
				object parentItem = _valueEvaluator.Evaluate(item, _parentGroupBinding);
				INode parent = _groupDictionary[parentItem];
				INode group = CreateGroupNode(Graph, parent, CreateGroupNodeControlStyle(), item);
				_groupDictionary[item] = group;
			}
		}

		/// <summary>
		/// Gets the graph that is built by this source.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public IGraph Graph
		{
			get { return (IGraph)GetValue(GraphProperty); }
			internal set { SetValue(_graphPropertyKey, value); }
		}

		/// <summary>
		/// The key used to set a value for the <see cref="Graph" />
		/// dependency property.
		/// </summary>
		internal static readonly DependencyPropertyKey _graphPropertyKey =
			DependencyProperty.RegisterReadOnly("Graph", typeof(IGraph), typeof(zaldaNia.Graph.DataBinding.AdjacentNodesGraphSource),
			                                    new PropertyMetadata(null));

		/// <summary>
		/// The dependency property for the <see cref="Graph" /> property.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty GraphProperty = _graphPropertyKey.DependencyProperty;

		internal void OnNodesSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (newValue == null)
			{
				newValue = new object[0];
			}
			Nodes = CreateCollectionView(newValue);
		}

		internal void OnGroupsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (newValue == null)
			{
				newValue = new object[0];
			}
			Groups = CreateCollectionView(newValue);
		}

		/// <summary>
		/// Creates a collection view based on the given data source.
		/// </summary>
		/// <remarks>
		/// By default the method returns an instance of <see cref="CollectionView" />,
		/// but subclasses may customize the returned collection view implementation.
		/// </remarks>
		/// <param name="itemsSource">Objects from which to create the collection view.</param>
		/// <returns>A collection view based on the given data source.</returns>
		protected virtual CollectionView CreateCollectionView(IEnumerable itemsSource)
		{
			return new CollectionView(itemsSource);
		}

		private void Invalidate()
		{
			if (_constructing)
			{
				return;
			}
			if (_isInitializing)
			{
				_invalidateAfterInitialisation = true;
				return;
			}

			// wipe last graph
			Graph.Clear();
			_nodeDictionary.Reset();
			_groupDictionary.Reset();
			_edges.Reset();

			// create new stuff
			foreach (object group in Groups)
			{
				GroupAdded(group);
			}
			foreach (object item in Nodes)
			{
				ItemAdded(item);
			}
		}

		/// <summary>
		/// Returns the style which defines the visual presentation of a node.
		/// </summary>
		/// <remarks>
		/// By default the method returns a node control style instance whose
		/// control style is the value of the 
		/// <see cref="AdjacentNodesGraphSource.NodeControlStyle"/> property.
		/// </remarks>
		/// <returns>A default instance for the node style, never <c>null</c></returns>
		[NotNull]
		protected virtual INodeStyle CreateNodeControlStyle()
		{
			return ((IGraphSource)this).GetDefaultNodeStyle();
		}

		INodeStyle IGraphSource.GetNodeStyle()
		{
			return CreateNodeControlStyle();
		}

		INodeStyle IGraphSource.GetDefaultNodeStyle()
		{
			return _nodeStyle ?? (_nodeStyle = new GraphSource.NodeControlStyle { ControlStyle = NodeControlStyle });
		}

		/// <summary>
		/// Returns the style which defines the visual presentation of a group node.
		/// </summary>
		/// <remarks>
		/// By default the method returns a node control style instance whose
		/// control style is the value of the 
		/// <see cref="AdjacentNodesGraphSource.GroupNodeControlStyle"/> property.
		/// </remarks>
		/// <returns>A default instance for the group node style, never <c>null</c></returns>
		[NotNull]
		protected virtual INodeStyle CreateGroupNodeControlStyle()
		{
			return ((IGraphSource)this).GetDefaultGroupNodeStyle();
		}

		INodeStyle IGraphSource.GetGroupNodeStyle()
		{
			return CreateGroupNodeControlStyle();
		}

		INodeStyle IGraphSource.GetDefaultGroupNodeStyle()
		{
			return _groupNodeStyle ?? (_groupNodeStyle = new GraphSource.NodeControlStyle { ControlStyle = GroupNodeControlStyle });
		}

		ILabelStyle IGraphSource.GetLabelStyle()
		{
			return ((IGraphSource)this).GetDefaultLabelStyle();
		}

		ILabelStyle IGraphSource.GetDefaultLabelStyle()
		{
			return new DefaultLabelStyle();
		}

		/// <summary>
		/// Returns a  <see cref="SizeD" /> indicating how much space a given node will need.
		/// </summary>
		/// <param name="node">The node for which to determine the preferred size</param>
		/// <returns>The node's preferred size.</returns>
		protected virtual SizeD GetPreferredNodeSize([NotNull] INode node)
		{
			return node.Style is GraphSource.NodeControlStyle
				? ((GraphSource.NodeControlStyle)(node.Style)).GetPreferredSize(null, node)
				: Graph.NodeDefaults.Size;
		}

		/// <summary>
		/// Creates an actual node on the specified graph and sizes it using
		/// <see cref="GetPreferredNodeSize" />.
		/// May be overriden to automatically configure nodes that are created on a
		/// supplied graph.
		/// </summary>
		/// <param name="graph">Clean graph in which to create node.</param>
		/// <param name="parent">The parent used for the nodes. May be <see langword="null" />.</param>
		/// <param name="style">Visual style to use for nodes.</param>
		/// <param name="at">Location of this node.</param>
		/// <param name="businessObject">The logical business object this node represents.</param>
		/// <returns>The created node that represents the logical business object.</returns>
		protected virtual INode CreateNode(
			[NotNull] IGraph graph, [CanBeNull] INode parent, [NotNull] INodeStyle style, PointD at,
			[NotNull] object businessObject)
		{
			INode node = graph.CreateNode(parent, new RectD(at.X, at.Y, 50, 50), style,
			                              businessObject);
			SizeD size = GetPreferredNodeSize(node);
			graph.SetNodeLayout(node, new RectD(node.Layout.GetTopLeft(), size));
			return node;
		}

		/// <summary>
		/// Creates a group node on the specified graph based on those presets.
		/// </summary>
		/// <remarks>
		/// This method is called when an additional group node is to be created.
		/// </remarks>
		/// <param name="graph">Clean graph in which to create node.</param>
		/// <param name="parent">The parent used for the nodes. May be <see langword="null" />.</param>
		/// <param name="style">Visual style to use for nodes.</param>
		/// <param name="businessObject">The logical business object this node represents.</param>
		/// <returns>The created node that represents the logical business object.</returns>
		protected virtual INode CreateGroupNode(
			[NotNull] IGraph graph, [CanBeNull] INode parent, [NotNull] INodeStyle style, [NotNull] object businessObject)
		{
			return graph.CreateGroupNode(parent, new RectD(0, 0, 50, 50), style, businessObject);
		}

		/// <summary>
		/// Creates an actual edge on the specified graph between the given nodes, using the
		/// edge defaults of the graph.
		/// </summary>
		/// <param name="graph">Clean graph in which to create node.</param>
		/// <param name="source">The source of the edge.</param>
		/// <param name="target">The target of the edge.</param>
		/// <returns>The created edge.</returns>
		protected virtual IEdge CreateEdgeForNodes(
			[NotNull] IGraph graph, [NotNull] INode source, [NotNull] INode target)
		{
			return graph.CreateEdge(source, target, graph.EdgeDefaults.GetStyle(), null);
		}

		private void DeregisterEdge(IEdge edge)
		{
			_edges.Remove(edge);
		}

		/// <summary>
		/// Gets the business object that is represented by the given item.
		/// </summary>
		[CanBeNull]
		public object GetBusinessObjectForNode([NotNull] IModelItem item)
		{
			return item.Tag;
		}

		/// <summary>
		/// Gets the node that represents the given business object or <see langword="null" /> if no
		/// such node exists.
		/// </summary>
		[CanBeNull]
		public INode GetNodeForBusinessObject([CanBeNull] object businessObject)
		{
			return _nodeDictionary[businessObject];
		}

		/// <summary>
		/// Gets the item that represents the group of the given business object or
		/// <see langword="null" /> if no such group exists.
		/// </summary>
		[CanBeNull]
		public INode GetGroupNodeForBusinessObject([CanBeNull] object businessObject)
		{
			return _groupDictionary[businessObject];
		}

		/// <summary>
		/// Gets a <see cref="IValueConverter"/> for converting between a business object and <see cref="Graph"/>
		/// item.
		/// </summary>
		[NotNull]
		public IValueConverter BusinessObjectToNode
		{
			get { return _businessObjectToNodeConverter; }
		}

		/// <summary>
		///  Gets a <see cref="IValueConverter"/> for converting between a <see cref="Graph"/> item and the
		/// corresponding business object.
		/// </summary>
		[NotNull]
		public IValueConverter NodeToBusinessObject
		{
			get { return _nodeToBusinessObjectConverter; }
		}

		private readonly DoubleKeyedDictionary<object, INode> _nodeDictionary = new DoubleKeyedDictionary<object, INode>();
		private readonly DoubleKeyedDictionary<object, INode> _groupDictionary = new DoubleKeyedDictionary<object, INode>();
		private readonly DoubleKeyedDictionary<IEdge, EdgeEntry> _edges = new DoubleKeyedDictionary<IEdge, EdgeEntry>();
		private bool _dynamicUpdates;
		private readonly bool _constructing = true;
		private bool _isInitializing;
		private bool _invalidateAfterInitialisation;
		private BindingBase _successorsBinding;
		private BindingBase _predecessorsBinding;
		private BindingBase _groupBinding;
		private BindingBase _parentGroupBinding;
		private BindingBase _locationXBinding;
		private BindingBase _locationYBinding;
		private CollectionView _nodes;
		private CollectionView _groups;
		private INodeStyle _nodeStyle;
		private INodeStyle _groupNodeStyle;
		private readonly BusinessObjectToNodeConverter _businessObjectToNodeConverter;
		private readonly NodeToBusinessObjectConverter _nodeToBusinessObjectConverter;
		private readonly GraphSource.BindingEvaluator<object> _valueEvaluator = new GraphSource.BindingEvaluator<object>();
		private readonly GraphSource.BindingEvaluator<IEnumerable> _collectionEvaluator = new GraphSource.BindingEvaluator<IEnumerable>();

		#region Nested type: BusinessObjectToNodeConverter

		[ValueConversion(typeof(object), typeof(INode))]
		private sealed class BusinessObjectToNodeConverter : IValueConverter
		{
			private readonly AdjacentNodesGraphSource _graphSource;

			internal BusinessObjectToNodeConverter(AdjacentNodesGraphSource graphSource)
			{
				_graphSource = graphSource;
			}

			public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				return _graphSource.GetNodeForBusinessObject(value);
			}

			public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				if (value is IModelItem)
				{
					var item = ((IModelItem)value).Tag;
					if (item != null && targetType.IsInstanceOfType(item))
					{
						return item;
					}
					if (item == null && !targetType.IsValueType)
					{
						return null;
					}
				}
				return DependencyProperty.UnsetValue;
			}
		}

		#endregion

		#region Nested type: NodeToBusinessObjectConverter

		[ValueConversion(typeof(IModelItem), typeof(object))]
		private sealed class NodeToBusinessObjectConverter : IValueConverter
		{
			private readonly AdjacentNodesGraphSource _graphSource;

			internal NodeToBusinessObjectConverter(AdjacentNodesGraphSource graphSource)
			{
				_graphSource = graphSource;
			}

			public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				if (value is IModelItem)
				{
					return _graphSource.GetBusinessObjectForNode((IModelItem)value);
				}
				return DependencyProperty.UnsetValue;
			}

			public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}

		#endregion
		
		#region ISupportInitialize

		public void BeginInit()
		{
			_isInitializing = true;
			_invalidateAfterInitialisation = false;
		}

		public void EndInit()
		{
			_isInitializing = false;
			if (_invalidateAfterInitialisation)
			{
				Invalidate();
				_invalidateAfterInitialisation = false;
			}
		}

		#endregion

		#region Nested type: EdgeEntry

		internal class EdgeEntry
		{
			private object _first;
			private object _second;

			internal EdgeEntry(object item)
			{
				_first = item;
				_second = null;
			}

			public void Add(object item)
			{
				if (_first == null)
				{
					_first = item;
				}
				else
				{
					_second = item;
				}
			}

			public bool IsEmpty
			{
				get { return _first == null && _second == null; }
			}

			public bool Remove(object businessObject)
			{
				if (Equals(_first, businessObject))
				{
					_first = _second;
					_second = null;
					return true;
				}
				if (Equals(_second, businessObject))
				{
					_second = null;
					return true;
				}
				return false;
			}

			public bool Contains(object businessObject)
			{
				return Equals(_first, businessObject) || Equals(_second, businessObject);
			}
		}

		#endregion
	}
}
