/*
 * Replaces each outermost tabular group with one of its own member nodes while layers are
 * assigned, then puts the members and their edges back. initialize finds the groups, builds one
 * TabularGroup per group and the node2TabularGroup map, and registers this object under
 * InstanceDpKey so getInstance can find it. contractTabularGroups then swaps in layer ids and
 * constraint ids for the replacement nodes, reroutes edges that cross a group's boundary to the
 * replacement node, and hides the other members. expandTabularGroups undoes this and places each
 * hidden member in its replacement's layer. setGroupingSupport must run before initialize, which
 * calls groupingSupport, and dispose ends the object's use.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
using LayeredGraph = LqyC;
using Node = rAp6;
using Edge = zaldaNia.Algorithms.Edge;
using Graph = zaldaNia.Algorithms.Graph;
using NodeMap = NqCc;
using EdgeMap = XqXT;
using NodeList = Cqsf;
using EdgeList = Phhn;
using NodeCursor = gqJh;
using EdgeCursor = fqJR;
using ListCell = HhGx;
using GraphGrouping = klQi;
using GraphHider = chOO;
using GroupingSupport = wqYi;
using Layers = TVhJ;
using Layer = UVhs;
using LayoutDataProvider = pVhg;
using NodeData = oVhv;
using EdgeData = EqhX;
using NodeDataType = HierarchicNodeType;
using PortConstraint = Jlly;
using PortSide = Nqzi;
using PortConstraintSetter = Iqqv;
using ItemFactory = NqVt;
using ItemSet = Iqap;
using HashMap = Bqwq;
using ObjectList = Lqf3;
using Maps = uhOT;
using DataProviders = Jh3E;
using DataProviderAdapter = DataProviderBase;
using IncrementalHints = TlzK;
using IncrementalHint = ihHA;
using IncrementalHintMap = Rl8D.YlIy;
using HintType = Rl8D.hlI2;
using GroupHintHandler = Lquc;
using TabularGroupOptimizer = oqeq;
using LayoutState = YlAN;
using NodeCollector = Eq1q;
using ConstraintData = CAMh;
using ConstraintRemapping = Aq3z;
using TabularGroupKeys = rlDQ;
using NodeIdKeys = ElHJ;
using LayeringKeys = LlQv;
using LayerIdKeys = rlDZ;
using SketchGraphKeys = vqP2;
using SketchKeys = Lq3O;
using SketchGraphs = tq6k;
using NodeMapping = Vqa3;
using Iterators = mqf8;
using EntryIterator = IIterator;
using MapEntry = YqwA;
using AbortHandlers = khli;

/// <summary>
/// Lets a single member node stand in for each tabular group while the layers are assigned
/// and restores the members and their edges afterwards.
/// </summary>
internal class TabularGroupSupport
{
	private LayeredGraph layeredGraph;
	private GraphHider hider;
	private GroupingSupport groupingSupport;
	/// <summary>
	/// Each edge whose source contract moved to a replacement node, mapped to that old source;
	/// restoreEdges reads it back.
	/// </summary>
	private EdgeMap originalSources;
	/// <summary>
	/// Each edge whose target contract moved to a replacement node, mapped to that old target.
	/// </summary>
	private EdgeMap originalTargets;
	/// <summary>
	/// Stays null until createTabularGroups runs; hasTabularGroups and most public methods test it
	/// first.
	/// </summary>
	internal TabularGroup[] tableGroups;
	/// <summary>
	/// The layer id provider that replaceLayerIds swapped out; LayerIdProvider falls back to it and
	/// restoreLayerIds puts it back.
	/// </summary>
	private IDataProvider originalLayerIds;
	/// <summary>
	/// Maps each tabular group node to itself and each of its descendants to that group node.
	/// </summary>
	private NodeMap node2TabularGroup;
	private TabularGroupOptimizer optimizer;
	/// <summary>
	/// Result of the constraint remapping in remapConstraints, handed back to ConstraintRemapping
	/// in restoreConstraints.
	/// </summary>
	private ObjectList remappedConstraintIds;
	private ConstraintData constraints;

	public TabularGroupSupport(LayeredGraph g)
	{
		this.layeredGraph = g;
	}

	internal virtual bool isTabularGroupNode(Node n)
	{
		// True only for nodes that node2TabularGroup knows and for which groupingSupport.f also
		// holds.
		return getTabularGroup(n) != null && groupingSupport.f(n);
	}

	internal virtual Node getTabularGroup(Node node)
	{
		if (node != null && node2TabularGroup != null)
		{
			return (Node) node2TabularGroup.Get(node);
		}
		return null;
	}

	/// <summary>
	/// Helper nodes of type ProxyForEdgeAtGroup, BackLoopCorner or BackLoopConnector are looked up
	/// through data.kjge() instead of themselves, so they resolve to the group of that node.
	/// </summary>
	internal virtual Node getTabularGroup(Node node, NodeData data)
	{
		if (node == null || node2TabularGroup == null)
		{
			return null;
		}
		if (data != null && (data.Wjg7 == NodeDataType.ProxyForEdgeAtGroup || data.Wjg7 == NodeDataType.BackLoopCorner || data.Wjg7 == NodeDataType.BackLoopConnector))
		{
			return (Node) node2TabularGroup.Get(data.kjge());
		}
		return (Node) node2TabularGroup.Get(node);
	}

	/// <summary>
	/// The helper types count as inside only when the node given by kjge has a tabular group other
	/// than itself; because a group node maps to itself, a helper whose kjge is the group node is
	/// not inside.
	/// </summary>
	internal virtual bool isInTabularGroup(Node node, NodeData data)
	{
		if (getTabularGroup(node) != null)
		{
			return true;
		}
		if (data == null)
		{
			return false;
		}
		if (data.Wjg7 != NodeDataType.ProxyForEdgeAtGroup && data.Wjg7 != NodeDataType.BackLoopCorner && data.Wjg7 != NodeDataType.BackLoopConnector)
		{
			return false;
		}
		Node group = getTabularGroup(data.kjge());
		return group != null && group != data.kjge();
	}

	internal virtual bool isEdgeWithinTabularGroup(Edge e, LayoutDataProvider pcs)
	{
		// Edges of type DirectGroupContentEdge never count as inside, even when both ends belong
		// to one group.
		if (pcs.Ajgf(e).Wjg7 == EdgeDataType.DirectGroupContentEdge)
		{
			return false;
		}
		if (!hasTabularGroups())
		{
			return false;
		}
		Node source = e.Source;
		Node target = e.Target;
		Node st = this.getTabularGroup(source, pcs.rjgw(source));
		if (st == null)
		{
			return false;
		}
		// Both ends must resolve, helper nodes included, to the same non-null group node.
		return st == this.getTabularGroup(target, pcs.rjgw(target));
	}

	internal virtual bool hasTabularGroups()
	{
		return tableGroups != null;
	}

	/// <summary>
	/// Wraps the graph's hint provider under slza so that propagated hints take precedence; without
	/// a hint provider or without tabular groups, the provider is left unchanged.
	/// </summary>
	internal static void installIncrementalHints(LayeredGraph layeredGraph)
	{
		IncrementalHints hints = IncrementalHints.qlzC(layeredGraph);
		if (hints == null)
		{
			return;
		}
		NodeList groupNodes = getTabularGroupNodes(layeredGraph);
		if (groupNodes.kqOp())
		{
			return;
		}
		GraphGrouping grouping = new GraphGrouping(layeredGraph);
		NodeMap propagatedHints = Maps.chOk();
		for (NodeCursor it = groupNodes.iqsw(); it.vj5N(); it.fj57())
		{
			propagateIncrementalHint(it.qjnJ, grouping, layeredGraph, hints, propagatedHints);
		}
		grouping.TjeK();
		IDataProvider originalHints = layeredGraph.ijb7(IncrementalHints.slza);
		// The old provider is kept inside HintProvider as the fallback for every node that has no
		// propagated hint.
		layeredGraph.ujeh(IncrementalHints.slza, new HintProvider(propagatedHints, originalHints));
	}

	/// <summary>
	/// Works in two passes: first both ends of every edge in the graph, then the same-layer edges
	/// listed by ljgM for nodes that lie inside a tabular group and have a DjgN value above zero.
	/// </summary>
	internal virtual void applyPortConstraints(Layers layers, LayoutDataProvider pcs, PortConstraintSetter constraint)
	{
		if (!hasTabularGroups())
		{
			return;
		}

		for (EdgeCursor it = layeredGraph.Cjbp(); it.vj5N(); it.fj57())
		{
			Edge e = it.SjnK;
			this.applyPortConstraints(e, pcs, constraint, true);
			this.applyPortConstraints(e, pcs, constraint, false);
		}

		for (int i = 0; i < layers.Size(); i++)
		{
			for (ListCell cell = layers.Hjgy(i).fj5h.kqOD; cell != null; cell = cell.ShGg())
			{
				Node node = (Node) cell.AhGX;
				NodeData data = pcs.rjgw(node);
				if (data.DjgN() <= 0 || !this.isInTabularGroup(node, data))
				{
					continue;
				}
				for (ListCell edgeCell = data.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
				{
					Edge sameLayerEdge = (Edge) edgeCell.AhGX;
					// For a same-layer edge, the end that gets the constraint is the one at the
					// node being visited.
					this.applyPortConstraints(sameLayerEdge, pcs, constraint, sameLayerEdge.Source == node);
				}
			}
		}
	}

	/// <summary>
	/// Acts only on an end that lies inside a tabular group, has no port constraint yet, and whose
	/// edge joins two nodes with the same JjgX value; the side is North when pjtc holds and South
	/// otherwise.
	/// </summary>
	private void applyPortConstraints(Edge e, LayoutDataProvider pcs, PortConstraintSetter constraint, bool source)
	{
		Node node = source ? e.Source : e.Target;

		if (!isInTabularGroup(node, pcs.rjgw(source ? e.Source : e.Target)))
		{
			return;
		}
		EdgeData epcs = pcs.Ajgf(e);
		PortConstraint pc = source ? epcs.yjt7() : epcs.yjtk();

		NodeData targetData = pcs.rjgw(e.Target);
		NodeData sourceData = pcs.rjgw(e.Source);

		// For example, with JjgX values 3 and 3 the difference is 0 and b1 is true; with 3 and 4
		// nothing is set.
		bool b1 = (targetData.JjgX() - sourceData.JjgX()) == 0;

		if ((pc == null) && (b1))
		{
			constraint.jjt3(e, source, PortConstraint.Create(epcs.pjtc() ? PortSide.North : PortSide.South, false));
		}
	}

	/// <summary>
	/// Considers only edges whose source lies in a tabular group; the factory is cast to
	/// PortConstraintSetter, so a factory of any other type makes the cast throw.
	/// </summary>
	internal virtual void applyPortConstraints(EdgeList edges, LayoutDataProvider pcs, ItemFactory constraint)
	{
		if (!hasTabularGroups())
		{
			return;
		}

		for (ListCell cell = edges.kqOD; cell != null; cell = cell.ShGg())
		{
			Edge e = (Edge) cell.AhGX;
			if (getTabularGroup(e.Source) == null)
			{
				continue;
			}

			applyPortConstraints(e, pcs, (PortConstraintSetter) constraint);
		}
	}

	/// <summary>
	/// Unlike the same-layer overload, this gives North to both ends of the edge when they lack a
	/// constraint, whatever their layers.
	/// </summary>
	private void applyPortConstraints(Edge e, LayoutDataProvider pcs, PortConstraintSetter constraint)
	{
		EdgeData ecps = pcs.Ajgf(e);
		PortConstraint pc1 = ecps.yjt7();
		PortConstraint pc2 = ecps.yjtk();

		if (pc1 == null)
		{
			constraint.jjt3(e, true, PortConstraint.Create(PortSide.North, false));
		}
		if (pc2 == null)
		{
			constraint.jjt3(e, false, PortConstraint.Create(PortSide.North, false));
		}
	}

	/// <summary>
	/// The group node's own hint is used if it has one, else the first hinted descendant in wYUa
	/// order; with no hint at all nothing is written. Plain descendants get that hint, while the
	/// group node and nested groups (vYUD true) get null. Because HintProvider treats null as
	/// absent, those nodes keep their original hint. For example, a group G without a hint and
	/// descendants A (a group), b, and c (hint H) gives b and c the hint H, while G and A keep
	/// their own.
	/// </summary>
	private static void propagateIncrementalHint(Node node, GraphGrouping membership, LayeredGraph graph, IncrementalHints hints, NodeMap propagatedHints)
	{
		IDataProvider hintProvider = graph.ijb7(IncrementalHints.slza);
		IncrementalHint hint = (IncrementalHint) hintProvider.Get(node);
		NodeList descendants = null;

		if (hint == null)
		{
			// the group has no hint of its own, so the first hinted descendant provides it
			descendants = membership.wYUa(node);
			for (NodeCursor it = descendants.iqsw(); it.vj5N(); it.fj57())
			{
				IncrementalHint descendantHint = (IncrementalHint) hintProvider.Get(it.qjnJ);
				if (descendantHint != null)
				{
					hint = descendantHint;
					break;
				}
			}
		}

		if (hint == null)
		{
			return;
		}
		if (descendants == null)
		{
			descendants = membership.wYUa(node);
		}

		propagatedHints.Set(node, null);
		for (NodeCursor it = descendants.iqsw(); it.vj5N(); it.fj57())
		{
			Node descendant = it.qjnJ;
			if (membership.vYUD(descendant))
			{
				propagatedHints.Set(descendant, null);
			}
			else
			{
				propagatedHints.Set(descendant, hint);
			}
		}
	}

	/// <summary>
	/// Returns null when the graph has no Ll8m provider or no flagged group; in the second case
	/// groupingSupport.d and c have both been called. Otherwise the returned map exists only when
	/// createReplacementMap is true, and findReplacementNode fills it with replacement node to
	/// original group entries.
	/// </summary>
	internal virtual NodeMap initialize(bool createReplacementMap)
	{
		if (layeredGraph.ijb7(TabularGroupKeys.Ll8m) == null)
		{
			return null;
		}
		groupingSupport.d();
		NodeList groupNodes = getTabularGroupNodes(layeredGraph);
		if (groupNodes.kqOp())
		{
			groupingSupport.c();
			return null;
		}
		NodeMap replacementMap = createReplacementMap ? layeredGraph.IjbT() : null;
		this.createTabularGroups(groupNodes, replacementMap);
		this.originalSources = layeredGraph.Cjb0();
		this.originalTargets = layeredGraph.Cjb0();
		this.hider = new GraphHider(layeredGraph);
		// Registers this object so that getInstance on the same graph returns it.
		layeredGraph.ujeh(InstanceDpKey, DataProviders.oh3x(this));
		return replacementMap;
	}

	/// <summary>
	/// Layer ids and constraint ids are remapped before contract, while group nodes and all members
	/// are still in place; contraction then runs group by group.
	/// </summary>
	internal virtual void contractTabularGroups()
	{
		if (tableGroups == null)
		{
			return;
		}
		groupingSupport.d();
		this.replaceLayerIds();
		remapConstraints();
		for (int i = 0; i < tableGroups.Length; i++)
		{
			tableGroups[i].contract(hider, originalSources, originalTargets);
		}
		groupingSupport.c();
	}

	/// <summary>
	/// Fills tableGroups in the order of groupNodes, so index i matches the i-th group node found.
	/// </summary>
	private void createTabularGroups(NodeList groupNodes, NodeMap replacementMap)
	{
		tableGroups = new TabularGroup[groupNodes.Count];
		node2TabularGroup = Maps.chOk();
		GraphGrouping grouping = new GraphGrouping(layeredGraph);
		IDataProvider originalNodes = layeredGraph.ijb7(LayeringKeys.QlQB);
		int i = 0;
		for (NodeCursor it = groupNodes.iqsw(); it.vj5N(); it.fj57())
		{
			Node groupNode = it.qjnJ;
			NodeList descendants = grouping.wYUa(groupNode);
			tableGroups[i++] = new TabularGroup(layeredGraph, groupNode, descendants, grouping, replacementMap, originalNodes);
			node2TabularGroup.Set(groupNode, groupNode);
			for (NodeCursor members = descendants.iqsw(); members.vj5N(); members.fj57())
			{
				node2TabularGroup.Set(members.qjnJ, groupNode);
			}
		}
		grouping.TjeK();
	}

	/// <summary>
	/// Walks the nesting from the children of kYUL, skipping nodes for which vYUD is false. A
	/// flagged group is collected and not entered, and an unflagged group has its children queued.
	/// The result therefore holds only flagged groups with no flagged ancestor; it is empty when
	/// the Ll8m provider is absent.
	/// </summary>
	internal static NodeList getTabularGroupNodes(LayeredGraph graph)
	{
		NodeList result = new NodeList();
		IDataProvider tabularGroupFlags = graph.ijb7(TabularGroupKeys.Ll8m);
		if (tabularGroupFlags == null)
		{
			return result;
		}

		GraphGrouping membership = new GraphGrouping(graph);
		NodeList queue = membership.aYUs(membership.kYUL);
		while (!queue.kqOp())
		{
			Node node = queue.GqsS();
			if (!membership.vYUD(node))
			{
				continue;
			}
			if (tabularGroupFlags.GetBool(node))
			{
				result.Add(node);
			}
			else
			{
				queue.WqOY(membership.aYUs(node));
			}
		}
		membership.TjeK();
		return result;
	}

	/// <summary>
	/// Builds a list of ids for every current node and a map that sends the group node's id and
	/// each member id to the replacement node's id. The replacement's own id is left out, so it is
	/// not mapped to itself. Returns early, leaving remappedConstraintIds untouched, when
	/// ConstraintRemapping.a finds no constraints.
	/// </summary>
	private void remapConstraints()
	{
		constraints = ConstraintRemapping.a(layeredGraph);
		if (constraints == null)
		{
			return;
		}
		IDataProvider ids = layeredGraph.ijb7(NodeIdKeys.FlHK);
		IList<object> nodeIds = new ObjectList();
		for (NodeCursor it = layeredGraph.Vjbm(); it.vj5N(); it.fj57())
		{
			nodeIds.Add(getId(it.qjnJ, ids));
		}
		HashMap replacements = new HashMap();
		for (int i = 0; i < tableGroups.Length; i++)
		{
			TabularGroup group = tableGroups[i];
			object replacementId = getId(group.replacementNode, ids);
			replacements.set_Item(getId(group.groupNode, ids), replacementId);
			for (NodeCursor it = group.descendants.iqsw(); it.vj5N(); it.fj57())
			{
				object id = getId(it.qjnJ, ids);
				if (!id.Equals(replacementId))
				{
					replacements.set_Item(id, replacementId);
				}
			}
		}
		remappedConstraintIds = ConstraintRemapping.a(nodeIds, constraints, (IDictionary<object, object>) replacements);
	}

	/// <summary>
	/// Falls back to the node object itself when there is no id provider or no id for that node, so
	/// ids and nodes can be mixed as keys.
	/// </summary>
	private static object getId(Node node, IDataProvider ids)
	{
		if (ids != null && ids.Get(node) != null)
		{
			return ids.Get(node);
		}
		return node;
	}

	private void restoreConstraints()
	{
		ConstraintRemapping.a(constraints, (IList<object>) remappedConstraintIds);
	}

	/// <summary>
	/// Saves the KlDy provider and installs a LayerIdProvider in which each replacement node
	/// reports its group node's layer id. For example, a group node with id 4 makes its replacement
	/// report 4, while all other nodes still read from the saved provider.
	/// </summary>
	private void replaceLayerIds()
	{
		originalLayerIds = layeredGraph.ijb7(LayerIdKeys.KlDy);
		if (originalLayerIds == null)
		{
			return;
		}
		NodeMap layerIds = Maps.chOk();
		for (int i = 0; i < tableGroups.Length; i++)
		{
			TabularGroup group = tableGroups[i];
			int layerId = originalLayerIds.GetInt(group.groupNode);
			layerIds.SetInt(group.replacementNode, layerId);
		}
		layeredGraph.ujeh(LayerIdKeys.KlDy, new LayerIdProvider(this, layerIds));
	}

	/// <summary>
	/// Does nothing when replaceLayerIds found no provider to save.
	/// </summary>
	private void restoreLayerIds()
	{
		if (originalLayerIds != null)
		{
			layeredGraph.ujeh(LayerIdKeys.KlDy, originalLayerIds);
		}
	}

	/// <summary>
	/// Unhides everything with hider.xY6i, then for each group reads the replacement node's layer
	/// index from JjgX and points edges back at their recorded ends. It then adds every member
	/// other than the replacement and the KlQe-excluded nodes to that same layer. Layer ids and
	/// constraints are restored only after all groups are expanded.
	/// </summary>
	internal virtual void expandTabularGroups(Layers layers, LayoutDataProvider pcs)
	{
		if (tableGroups == null)
		{
			return;
		}
		groupingSupport.d();
		hider.xY6i();
		IDataProvider excluded = layeredGraph.ijb7(LayeringKeys.KlQe);
		for (int i = 0; i < tableGroups.Length; i++)
		{
			TabularGroup group = tableGroups[i];
			int layerIndex = pcs.rjgw(group.replacementNode).JjgX();
			Layer layer = layers.Hjgy(layerIndex);
			group.restoreEdges(originalSources, originalTargets);
			for (NodeCursor it = group.descendants.iqsw(); it.vj5N(); it.fj57())
			{
				Node member = it.qjnJ;
				if (member == group.replacementNode)
				{
					continue;
				}
				if (excluded != null && excluded.GetBool(member))
				{
					continue;
				}
				layer.Add(member);
			}
		}
		groupingSupport.c();
		groupingSupport.a(layers);
		groupingSupport.c(layers);
		this.restoreLayerIds();
		restoreConstraints();
	}

	/// <summary>
	/// The optimizer is created once, on the first call, and is handed the new state on every call.
	/// </summary>
	internal virtual void initializeOptimizer(LayoutState state)
	{
		if (optimizer == null)
		{
			optimizer = new TabularGroupOptimizer(layeredGraph, this, groupingSupport);
		}
		optimizer.a(state);
	}

	/// <summary>
	/// Skips optimization when there are no groups, when initializeOptimizer has not run, when
	/// remainingTime is below 50, or when the abort handler's nYq9 reports true.
	/// </summary>
	internal virtual void optimize(LayoutDataProvider pcs, long remainingTime)
	{
		if (!hasTabularGroups() || optimizer == null)
		{
			return;
		}
		if (remainingTime < 50L || AbortHandlers.shl7(layeredGraph).nYq9())
		{
			return;
		}
		optimizer.a(pcs);
	}

	/// <summary>
	/// Calls Ijbk on the instance key and Fjbv on both edge maps, then clears every reference; the
	/// object cannot be used after this, since layeredGraph is null.
	/// </summary>
	internal virtual void dispose()
	{
		layeredGraph.Ijbk(InstanceDpKey);
		groupingSupport = null;
		node2TabularGroup = null;
		tableGroups = null;
		hider = null;
		originalLayerIds = null;
		layeredGraph.Fjbv(originalSources);
		layeredGraph.Fjbv(originalTargets);
		originalSources = null;
		originalTargets = null;
		layeredGraph = null;
	}

	internal virtual void setGroupingSupport(GroupingSupport support)
	{
		groupingSupport = support;
	}

	/// <summary>
	/// Asks the provider registered by initialize for the graph object; it returns null when that
	/// graph has no such provider.
	/// </summary>
	internal static TabularGroupSupport getInstance(Graph graph)
	{
		IDataProvider provider = graph.ijb7(InstanceDpKey);
		if (provider != null)
		{
			return (TabularGroupSupport) provider.Get(graph);
		}
		return null;
	}

	/// <summary>
	/// Returns an empty SketchChanges when either the cl8p or the Ll8m provider is missing, or when
	/// no tabular group exists. Otherwise it uses the sketch graph or creates one, sorts the
	/// children of each group and nested group with the comparer from cl8p, and links consecutive
	/// children by sketch edges. Every edit is recorded in the result so that undoSketchOrder can
	/// revert it.
	/// </summary>
	internal virtual SketchChanges applySketchOrder(IncrementalHintMap hints, GroupHintHandler hintHandler)
	{
		SketchChanges result = new SketchChanges();
		IDataProvider childOrders = layeredGraph.ijb7(TabularGroupKeys.cl8p);
		IDataProvider tabularGroupFlags = layeredGraph.ijb7(TabularGroupKeys.Ll8m);
		if (childOrders == null || tabularGroupFlags == null)
		{
			return result;
		}
		NodeList queue = getTabularGroupNodes(layeredGraph);
		if (queue.kqOp())
		{
			return result;
		}

		IDataProvider ids = layeredGraph.ijb7(NodeIdKeys.FlHK);
		Graph sketch = SketchGraphs.b(layeredGraph);
		if (sketch == null)
		{
			sketch = SketchGraphs.a(layeredGraph);
			result.sketchCreated = true;
		}
		IDictionary<object, object> id2SketchNode = (IDictionary<object, object>) sketch.ijb7(SketchGraphKeys.NqPb).Get(layeredGraph);
		NodeMapping sketch2Node = new NodeMapping(layeredGraph.yAmf());
		// Builds the reverse lookup from sketch node to graph node through the shared ids, so
		// sketch edges can be checked against a group's children below.
		for (NodeCursor it = layeredGraph.Vjbm(); it.vj5N(); it.fj57())
		{
			Node node = it.qjnJ;
			Node sketchNode = (Node) id2SketchNode[getId(node, ids)];
			if (sketchNode != null)
			{
				sketch2Node.a((object) sketchNode, (object) node);
			}
		}

		NodeMap sketchData = (NodeMap) (object) sketch.ijb7(SketchGraphKeys.BqPi);
		GraphGrouping grouping = new GraphGrouping(layeredGraph);
		while (!queue.kqOp())
		{
			Node groupNode = queue.GqsS();
			IComparer<object> childOrder = (IComparer<object>) childOrders.Get(groupNode);
			NodeList children = grouping.aYUs(groupNode);
			for (NodeCursor it = children.iqsw(); it.vj5N(); it.fj57())
			{
				Node child = it.qjnJ;
				// Nested group children are queued too, so their children are ordered in later
				// rounds.
				if (grouping.vYUD(child))
				{
					queue.zqOU(child);
				}
			}
			// Groups without a comparer are still walked for nested groups but are left unordered.
			if (childOrder == null)
			{
				continue;
			}
			children.iqOg(childOrder);

			if (hints != null)
			{
				// the first unhinted plain child keeps its place, all others are laid out anew
				Node anchor = null;
				for (NodeCursor it = children.iqsw(); it.vj5N(); it.fj57())
				{
					Node child = it.qjnJ;
					if (hints.Get(child) == null && !grouping.vYUD(child))
					{
						anchor = child;
						break;
					}
				}
				// Plain children get hint SlIN, and group children get jlIM plus the group hint
				// handler; children that already have a hint keep it.
				for (NodeCursor it = children.iqsw(); it.vj5N(); it.fj57())
				{
					Node child = it.qjnJ;
					if (child == anchor || hints.Get(child) != null)
					{
						continue;
					}
					if (!grouping.vYUD(child))
					{
						hints.a(child, HintType.SlIN);
					}
					else
					{
						hints.a(child, HintType.jlIM);
						hintHandler.a(child, layeredGraph, grouping, hints);
					}
				}
				// Every edge at every descendant of the group is hinted SlIN as well.
				for (NodeCursor it = grouping.wYUa(groupNode).iqsw(); it.vj5N(); it.fj57())
				{
					for (EdgeCursor edges = it.qjnJ.QApv(); edges.vj5N(); edges.fj57())
					{
						hints.a(edges.SjnK, HintType.SlIN);
					}
				}
			}

			// Each child that has a sketch entry has its sketch data saved in originalValues and
			// then cleared. Sketch edges between two children of the same group are removed, so
			// that only the new chain fixes their order.
			if (id2SketchNode.Count > 0)
			{
				ItemSet childSet = null;
				for (NodeCursor it = children.iqsw(); it.vj5N(); it.fj57())
				{
					object id = getId(it.qjnJ, ids);
					if (!id2SketchNode.ContainsKey(id))
					{
						continue;
					}
					result.originalValues.set_Item(id2SketchNode[id], sketchData.Get(id2SketchNode[id]));
					sketchData.Set(id2SketchNode[id], null);
					if (childSet == null)
					{
						childSet = new ItemSet((IEnumerable<object>) children);
					}
					Node sketchNode = (Node) id2SketchNode[id];
					if (sketchNode == null)
					{
						sketchNode = SketchGraphs.a(sketch, id, id2SketchNode, (NodeMapping) null);
						result.createdNodes.Add(sketchNode);
					}
					// The edges are copied into a list first, so that removing one does not
					// disturb the walk.
					for (EdgeCursor edges = new EdgeList(sketchNode.QApv()).thhs(); edges.vj5N(); edges.fj57())
					{
						Edge edge = edges.SjnK;
						Node opposite = edge.jAye(sketchNode);
						if (childSet.c(sketch2Node.b((object) opposite)))
						{
							result.removedEdges.Add(edge);
							sketch.kjbl(edge);
						}
					}
				}
			}

			// chain the children in their sorted order
			Node previous = null;
			for (NodeCursor it = children.iqsw(); it.vj5N(); it.fj57())
			{
				Node child = it.qjnJ;
				if (previous != null)
				{
					object previousId = getId(previous, ids);
					object childId = getId(child, ids);
					Node source = (Node) id2SketchNode[previousId];
					Node target = (Node) id2SketchNode[childId];
					if (source == null)
					{
						source = SketchGraphs.a(sketch, previousId, id2SketchNode, (NodeMapping) null);
						result.createdNodes.Add(source);
					}
					if (target == null)
					{
						target = SketchGraphs.a(sketch, childId, id2SketchNode, (NodeMapping) null);
						result.createdNodes.Add(target);
					}
					// An edge is added only if Djb1 reports none from source to target; for
					// example, sorted children a, b, c produce a→b and b→c.
					if (!sketch.Djb1(source, target))
					{
						Edge newEdge = sketch.fjbV(source, target);
						result.createdEdges.Add(newEdge);
					}
				}
				previous = child;
			}
		}
		grouping.TjeK();
		return result;
	}

	/// <summary>
	/// When applySketchOrder created the sketch, the whole Hq31 data is dropped and nothing else is
	/// needed. Otherwise it restores the saved sketch data values, deletes the added edges, re-adds
	/// the removed ones with hjbR, and deletes the added nodes last, after the edges attached to
	/// them are gone.
	/// </summary>
	internal virtual void undoSketchOrder(SketchChanges changes)
	{
		if (changes.sketchCreated)
		{
			layeredGraph.Ijbk(SketchKeys.Hq31);
			return;
		}
		Graph sketch = SketchGraphs.b(layeredGraph);
		if (changes.isEmpty())
		{
			return;
		}
		if (sketch == null)
		{
			return;
		}

		NodeMap sketchData = (NodeMap) (object) sketch.ijb7(SketchGraphKeys.BqPi);
		EntryIterator entries = Iterators.c<object>(changes.originalValues.r7());
		while (entries.HasNext())
		{
			MapEntry entry = (MapEntry) entries.Next();
			Node node = (Node) entry.rz();
			sketchData.Set(node, entry.r0());
		}
		for (EdgeCursor it = changes.createdEdges.thhs(); it.vj5N(); it.fj57())
		{
			sketch.kjbl(it.SjnK);
		}
		for (EdgeCursor it = changes.removedEdges.thhs(); it.vj5N(); it.fj57())
		{
			sketch.hjbR(it.SjnK);
		}
		for (NodeCursor it = changes.createdNodes.iqsw(); it.vj5N(); it.fj57())
		{
			sketch.ejbq(it.qjnJ);
		}
	}

	/// <summary>
	/// Passes groupingSupport.BjeZ of the group to the collector once for every node of the layer
	/// inside a tabular group, so one group may be passed several times.
	/// </summary>
	internal virtual void collectTabularGroups(NodeCollector collector, Layer layer, LayoutDataProvider pcs)
	{
		if (!hasTabularGroups())
		{
			return;
		}
		for (ListCell cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
		{
			Node node = (Node) cell.AhGX;
			NodeData data = pcs.rjgw(node);
			if (!this.isInTabularGroup(node, data))
			{
				continue;
			}
			collector.a(groupingSupport.BjeZ(this.getTabularGroup(node, data)));
		}
	}

	/// <summary>
	/// Key under which initialize registers this object on the graph.
	/// </summary>
	private static readonly object InstanceDpKey = "y.layout.hierarchic.incremental.TabularGroupSupport.INSTANCE_DPKEY";

	/// <summary>
	/// Returns the propagated hint when one is non-null and otherwise asks the original provider,
	/// so null entries in propagatedHints mean keep the original.
	/// </summary>
	private sealed class HintProvider : DataProviderAdapter
	{
		private readonly NodeMap propagatedHints;
		private readonly IDataProvider originalHints;

		public HintProvider(NodeMap propagatedHints, IDataProvider originalHints)
		{
			this.propagatedHints = propagatedHints;
			this.originalHints = originalHints;
		}

		public override object Get(object item)
		{
			IncrementalHint hint = (IncrementalHint) propagatedHints.Get(item);
			if (hint != null)
			{
				return hint;
			}
			return originalHints.Get(item);
		}
	}

	/// <summary>
	/// Replacement nodes answer from layerIds, and every other node answers from the support's
	/// saved originalLayerIds.
	/// </summary>
	private sealed class LayerIdProvider : DataProviderAdapter
	{
		private readonly NodeMap layerIds;
		private readonly TabularGroupSupport support;

		public LayerIdProvider(TabularGroupSupport support, NodeMap layerIds)
		{
			this.support = support;
			this.layerIds = layerIds;
		}

		public override int GetInt(object item)
		{
			if (layerIds.Get(item) != null)
			{
				return layerIds.GetInt(item);
			}
			return support.originalLayerIds.GetInt(item);
		}
	}

	/// <summary>
	/// One contracted group: its group node, its descendants as both a list and a set for
	/// membership tests, and the member that stands in for it.
	/// </summary>
	internal class TabularGroup
	{
		internal readonly LayeredGraph graph;
		internal readonly Node groupNode;
		internal readonly Node replacementNode;
		internal readonly NodeList descendants;
		internal readonly ItemSet descendantSet;

		internal TabularGroup(LayeredGraph graph, Node groupNode, NodeList descendants, GraphGrouping grouping, NodeMap replacementMap, IDataProvider originalNodes)
		{
			this.graph = graph;
			this.groupNode = groupNode;
			this.descendants = descendants;
			this.descendantSet = new ItemSet((IEnumerable<object>) descendants);
			this.replacementNode = findReplacementNode(grouping, replacementMap, originalNodes);
		}

		/// <summary>
		/// Skips KlQe-excluded nodes. The first direct child of the group is returned at once, as
		/// is the first descendant when there is no replacement map; in those cases nothing is
		/// written to the map. Otherwise the first descendant becomes the candidate and is mapped
		/// to the group's QlQB entry, or to the group node itself. For example, with descendants x
		/// (inside a nested group) and then y (a direct child), the result is y. With no usable
		/// descendant it throws.
		/// </summary>
		private Node findReplacementNode(GraphGrouping grouping, NodeMap replacementMap, IDataProvider originalNodes)
		{
			IDataProvider excluded = graph.ijb7(LayeringKeys.KlQe);
			Node candidate = null;
			for (NodeCursor it = descendants.iqsw(); it.vj5N(); it.fj57())
			{
				Node node = it.qjnJ;
				if (excluded != null && excluded.GetBool(node))
				{
					continue;
				}
				Node parent = grouping.MYUt(node);
				if (groupNode == parent || replacementMap == null)
				{
					return node;
				}
				if (candidate == null)
				{
					candidate = node;
				}
			}
			if (candidate == null)
			{
				throw new InvalidOperationException("Found no replacement node for tabular group.");
			}
			object original;
			if (originalNodes != null && originalNodes.Get(groupNode) != null)
			{
				original = originalNodes.Get(groupNode);
			}
			else
			{
				original = groupNode;
			}
			replacementMap.Set(candidate, original);
			return candidate;
		}

		/// <summary>
		/// For each member except the replacement, edges with both ends among the descendants are
		/// hidden when SjbO holds. Every other edge has its member end moved to the replacement
		/// node and the old end recorded; for example, an edge m→o becomes r→o, with m stored in
		/// originalSources. The member is hidden last. The edge list is copied because moving and
		/// hiding edges changes the member's own edges.
		/// </summary>
		internal void contract(GraphHider hider, EdgeMap originalSources, EdgeMap originalTargets)
		{
			for (NodeCursor it = descendants.iqsw(); it.vj5N(); it.fj57())
			{
				Node member = it.qjnJ;
				if (member == replacementNode)
				{
					continue;
				}
				for (EdgeCursor edges = new EdgeList(member.QApv()).thhs(); edges.vj5N(); edges.fj57())
				{
					Edge e = edges.SjnK;
					if (descendantSet.c((object) e.Source) && descendantSet.c((object) e.Target))
					{
						if (graph.SjbO(e))
						{
							hider.xjbP(e);
						}
						continue;
					}
					if (e.Source == member)
					{
						originalSources.Set(e, e.Source);
						graph.xjbG(e, replacementNode, e.Target);
					}
					else
					{
						originalTargets.Set(e, e.Target);
						graph.xjbG(e, e.Source, replacementNode);
					}
				}
				hider.xjbP(member);
			}
		}

		/// <summary>
		/// Returns the recorded source, or the current one for edges that contract never moved.
		/// </summary>
		private Node getOriginalSource(Edge e, EdgeMap originalSources)
		{
			Node source = (Node) originalSources.Get(e);
			if (source != null)
			{
				return source;
			}
			return e.Source;
		}

		private Node getOriginalTarget(Edge e, EdgeMap originalTargets)
		{
			Node target = (Node) originalTargets.Get(e);
			if (target != null)
			{
				return target;
			}
			return e.Target;
		}

		/// <summary>
		/// Calls xjbG only when at least one end actually differs.
		/// </summary>
		private void changeEdge(Edge e, Node source, Node target)
		{
			if (source != e.Source || target != e.Target)
			{
				graph.xjbG(e, source, target);
			}
		}

		/// <summary>
		/// Walks a copy of the replacement node's edges, since changing an edge removes it from
		/// that node, and sets each edge back to its recorded ends; the entries stay in the maps.
		/// </summary>
		internal void restoreEdges(EdgeMap originalSources, EdgeMap originalTargets)
		{
			for (EdgeCursor it = new EdgeList(replacementNode.QApv()).thhs(); it.vj5N(); it.fj57())
			{
				Edge e = it.SjnK;
				changeEdge(e, getOriginalSource(e, originalSources), getOriginalTarget(e, originalTargets));
			}
		}
	}

	/// <summary>
	/// Record of every sketch edit made by applySketchOrder, consumed by undoSketchOrder.
	/// </summary>
	internal class SketchChanges
	{
		internal bool sketchCreated;
		internal HashMap originalValues;
		internal NodeList createdNodes;
		internal EdgeList removedEdges;
		internal EdgeList createdEdges;

		internal SketchChanges()
		{
			originalValues = new HashMap();
			removedEdges = new EdgeList();
			createdEdges = new EdgeList();
			createdNodes = new NodeList();
		}

		/// <summary>
		/// undoSketchOrder returns early when this holds and the sketch was not created by
		/// applySketchOrder.
		/// </summary>
		public virtual bool isEmpty()
		{
			return originalValues.r1() && createdNodes.kqOp() && removedEdges.kqOp() && createdEdges.kqOp();
		}
	}
}
}
