/*
 * Computes a layering for an incremental hierarchic layout that respects layer constraints and
 * partition grid rows. ApplyLayering builds an auxiliary network graph with several kinds of node:
 * one chained node per existing layer, representative nodes for the other input nodes, and top,
 * bottom and row nodes. Its edges come from constraints and input edges. When there are no
 * constraints and no edge weights, the work goes to the core layerer instead.
 * BuildConstraintNetwork, AssignInitialLayers and CreateNetworkEdges must run in that order, since
 * each reads fields the one before sets, such as topNode, initialLayers and crossEdges. RunSimplex
 * solves each network component and maps ranks back to input nodes; SeparateSameLayerEdges reruns
 * it when same-layer edges remain, CompactComponents lifts row-local components, and ApplyLayering
 * then inserts layers and places incremental nodes, with representatives and nodeGroups linking
 * input nodes and network nodes throughout.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>A technique for computing layers.</summary>
	/// <remarks>
	/// Layer constraints and partition grid rows are respected by the resulting layering.
	/// </remarks>
	public class ConstraintIncrementalLayerer : ISequenceOptimizer
	{
		private const int MinimumLength = 2;
		/// <summary>
		/// Network node shared by all nodes merged to the top; BuildConstraintNetwork may replace
		/// it with the kept node of a same-layer merge, and AssignInitialLayers ranks it -1.
		/// </summary>
		private Node topNode;
		/// <summary>
		/// Counterpart of topNode at the bottom end; AssignInitialLayers ranks it one past the
		/// largest initial rank.
		/// </summary>
		private Node bottomNode;
		/// <summary>
		/// Network nodes made by CreateHelperNode, one per incremental input edge that did not get
		/// a direct cross-row edge; SeparateSameLayerEdges replaces them.
		/// </summary>
		private rejiofas helperNodes;
		/// <summary>
		/// When set, nodes for which it returns true are not marked incremental on a first
		/// layering, are ignored by the same-layer check and get no rank copied in RunSimplex.
		/// </summary>
		private INodeMap virtualNodeMap;
		/// <summary>
		/// Length-0 edges tying representatives to topNode, bottomNode or outer row boundaries;
		/// CompactComponents passes them to dctsqoftbh, and SeparateSameLayerEdges never reuses
		/// them.
		/// </summary>
		private ObjectList anchorEdges;
		/// <summary>
		/// Row boundary nodes: index 0 is topNode, the last index is bottomNode, and nodes of row k
		/// are tied between entries k and k + 1.
		/// </summary>
		private Node[] rowNodes;
		private readonly ISequenceOptimizer coreLayerer;
		private IDataMapReader constraintMap;
		/// <summary>
		/// Maps node ids back to input nodes so the values a() returns can be resolved; without a
		/// node id provider each node is its own key.
		/// </summary>
		private DataMap idToNode;
		private bool unconstrained;
		/// <summary>
		/// Auxiliary graph whose ranks become layers; a new one is made on every ApplyLayering
		/// call.
		/// </summary>
		private LayoutGraph network;
		/// <summary>
		/// Weights of network edges, handed together with minLengths to Simplex.
		/// </summary>
		private IEdgeMap edgeWeights;
		private IEdgeMap minLengths;
		/// <summary>
		/// Maps each network node to the input nodes it stands for: an existing layer's node list,
		/// a singleton, or an empty list for topNode and bottomNode.
		/// </summary>
		private INodeMap nodeGroups;
		/// <summary>
		/// Ranks from the group layering of the network; CreateNetworkEdge reads them to decide
		/// which end of a helper node comes first.
		/// </summary>
		private INodeMap initialLayers;
		/// <summary>
		/// Maps each input node to its network node; merges in BuildConstraintNetwork redirect
		/// every member of a group at once.
		/// </summary>
		private INodeMap representatives;
		private IDataMapReader edgeWeightProvider;
		/// <summary>
		/// Weight for helper edges that should stay short; CreateNetworkEdges raises it above the
		/// total weight of the edges it handles.
		/// </summary>
		private int heavyWeight;
		/// <summary>
		/// Incremental input edges whose representatives were in different network components
		/// before any input edge was inserted.
		/// </summary>
		private EdgeList crossEdges;
		private EdgeList sameComponentEdges;
		/// <summary>
		/// Maps each helper node to the input edge it was made for.
		/// </summary>
		private INodeMap helperNodeEdges;
		private EdgeList extraEdges;
		private bool allowSameLayerEdges;
		/// <summary>
		/// Graph data key for an int weight per input edge; if present, the network path runs even
		/// when nothing is constrained, and negative weights count as 0.
		/// </summary>
		public static readonly string EdgeWeightsDpKey = "y.layout.hierarchic.incremental.ConstraintIncrementalLayerer.EDGE_WEIGHTS_DPKEY";
		/// <summary>
		/// Key under which the map from inserted network edges to their input edges is registered
		/// on the network while GroupLayerer runs.
		/// </summary>
		private static readonly string OrigEdgesDpKey = "y.layout.hierarchic.incremental.ConstraintIncrementalLayerer.ORIG_EDGES";
		/// <summary>
		/// Creates a new instance of ConstraintIncrementalLayerer.
		/// </summary>
		public ConstraintIncrementalLayerer(ISequenceOptimizer coreLayerer)
		{
			// coreLayerer serves the unconstrained path directly and is handed to GroupLayerer for
			// the initial network ranks.
			this.virtualNodeMap = null;
			this.coreLayerer = coreLayerer;
		}

		/// <summary>
		/// Gets whether same-layer edges should be allowed in the resulting layering.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This property is <see langword="false" /> by default, which means
		/// that this stage will guarantee that source and target node of an edge 
		/// never are placed on the same layer.
		/// </para>
		/// <para>
		/// If this property is set to <see langword="true" />, the resulting layering
		/// may contain edges where source and target node are placed on the same layer.
		/// </para>
		/// </remarks>
		public virtual bool AllowSameLayerEdges {
            get { return this.allowSameLayerEdges; }
            set { this.allowSameLayerEdges = value; }
		}

		/// <summary>
		/// Query mapping for virtual nodes, or null if none is used.
		/// </summary>
		/// <returns>The map instance, or null.</returns>
		internal virtual INodeMap GetVirtualNodeMap()
		{
			return virtualNodeMap;
		}

		/// <summary>
		/// Sets the mapping that marks virtual nodes.
		/// </summary>
		/// <param name="virtualNodeMap">the map which returns <c>true</c> for all virtual nodes; null if not set.</param>
		internal virtual void SetVirtualNodeMap(INodeMap virtualNodeMap)
		{
			this.virtualNodeMap = virtualNodeMap;
		}

		/// <summary>
		/// Existing layers keep their nodes but may get empty layers inserted before them, and each
		/// incremental node is added to the layer its rank names. If layers already exist,
		/// incremental marks come from the graph, and without them the method returns unchanged.
		/// </summary>
		public virtual void ApplyLayering(LayoutGraph g, ILayerList layers, IIncrementalItemInfoProvider ldp)
		{
			bool isEmpty = layers.Size() == 0;
			IDataMapReader incrementalNodes;
			ObjectList incrementalNodeList = new ObjectList(64);
			if (!isEmpty) {
				incrementalNodes = g.jhnrddgjtljrbas(GraphElementDataFactory.IncrementalNodesDpKey);
				if (incrementalNodes == null) {
					return;
				}
				for (INodeCursor nc = g.khrgpfroknjss(); nc.IsValid; nc.Next()) {
					Node node = nc.Node;
					if (incrementalNodes.GetBool(node)) {
						incrementalNodeList.Add(node);
					}
				}
			} else {
				// Nothing is layered yet, so every non-virtual node is treated as new and marked
				// in a fresh map.
				INodeMap incrementalMap = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
				for (INodeCursor nc = g.khrgpfroknjss(); nc.IsValid; nc.Next()) {
					Node u = nc.Node;
					if (virtualNodeMap != null && virtualNodeMap.GetBool(u)) {
						incrementalMap.SetBool(u, false);
					} else {
						incrementalNodeList.Add(u);
						incrementalMap.SetBool(u, true);
					}
				}
				incrementalNodes = incrementalMap;
			}

			// The memento entry holds, under the graph itself as key, the map from node ids to
			// constraint lists.
			IDataMapReader memento = g.jhnrddgjtljrbas(LayerConstraintKeys.LayerConstraintsMementoDpKey);
			if (memento == null) {
				this.constraintMap = null;
			} else {
				this.constraintMap = (IDataMapReader)memento.Get(g);
			}
			// Must follow the constraintMap assignment, since HasConstraints reads that field.
			this.unconstrained = !this.HasConstraints(g);
			this.network = new DefaultLayoutGraph();
			this.edgeWeightProvider = g.jhnrddgjtljrbas(EdgeWeightsDpKey);
			this.representatives = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
			this.nodeGroups = this.network.offdnherdbpbh();
			// heavyWeight restarts at 0 each call; relative constraints and CreateNetworkEdges
			// build it up.
			this.heavyWeight = 0;
			this.edgeWeights = this.network.oimdrdfneblet();
			this.minLengths = this.network.oimdrdfneblet();

			// Each existing layer becomes one network node that all its nodes share, so the layer
			// moves as a whole. Chain edges between consecutive layer nodes get minimum length 2
			// and the in-degree sum of the later layer as weight; a layer with nodes of in-degree
			// 2 and 3 gives weight 5.
			Node[] layerNodes = new Node[layers.Size()];
			for (int i = 0; i < layerNodes.Length; i++) {
				Node layerNode = this.network.tpeofjrqdn();
				layerNodes[i] = layerNode;
				int inDegreeSum = 0;
				for (CellCursor cell = layers.qnbifmke(i).List.FirstCell; cell != null; cell = cell.qnng()) {
					Node node = (Node)cell.Info;
					inDegreeSum += node.InDegree;
					this.representatives.Set(node, layerNode);
				}
				// The layer's own node list serves as its group; the final loop reads its first
				// node to find where the layer was ranked.
				this.nodeGroups.Set(layerNode, layers.qnbifmke(i).List);
				if (i > 0) {
					Edge chainEdge = this.network.CreateEdge(layerNodes[i - 1], layerNode);
					this.minLengths.SetInt(chainEdge, 2);
					this.edgeWeights.SetInt(chainEdge, inDegreeSum);
				}
			}

			// Keys match those HasConstraints and BuildConstraintNetwork use: a node's id when it
			// has one, else the node itself.
			IDataMapReader nodeIds = g.jhnrddgjtljrbas(NodeIdKeys.NodeIdDpKey);
			this.idToNode = new DataMap();
			if (nodeIds == null) {
				for (INodeCursor nc = g.khrgpfroknjss(); nc.IsValid; nc.Next()) {
					Node node = nc.Node;
					this.idToNode.Put(node, node);
				}
			} else {
				for (INodeCursor nc = g.khrgpfroknjss(); nc.IsValid; nc.Next()) {
					Node node = nc.Node;
					object id = nodeIds.Get(node) != null ? nodeIds.Get(node) : node;
					this.idToNode.Put(id, node);
				}
			}
			this.extraEdges = new EdgeList();

			// With no constraints and no edge weights the network is not needed, and the core
			// layerer does the work.
			bool useCoreLayerer = this.unconstrained && this.edgeWeightProvider == null;
			if (!useCoreLayerer) {
				this.BuildConstraintNetwork(g);
			}
			// ihpc is applied to every virtual node here, and dhddtjghd is called before each exit
			// below.
			zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider = new zaldaNia.jalsaTro.Algorithms.Util.rraifosapk(g);
			if (virtualNodeMap != null) {
				for (INodeCursor nc = g.khrgpfroknjss(); nc.IsValid; nc.Next()) {
					Node node = nc.Node;
					if (virtualNodeMap.GetBool(node)) {
						hider.ihpc(node);
					}
				}
			}
			if (useCoreLayerer) {
				// A first layering, or one with no incremental nodes, goes to ApplyCoreLayering;
				// otherwise CoreLayererAssigner places the new nodes.
				if (incrementalNodeList.Empty || isEmpty) {
					this.ApplyCoreLayering(g, layers, ldp);
				} else {
					new CoreLayererAssigner().ApplyLayering(g, layers, ldp);
				}
				hider.dhddtjghd();
				return;
			}

			// AssignInitialLayers fills initialLayers, crossEdges and sameComponentEdges for
			// CreateNetworkEdges, and helperNodeEdges must exist before CreateHelperNode writes to
			// it.
			this.AssignInitialLayers(g, incrementalNodes);
			this.helperNodeEdges = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
			this.CreateNetworkEdges(g);
			INodeMap layering = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
			this.RunSimplex(g, layering, virtualNodeMap);
			// A second simplex run happens only when a non-virtual edge still has both ends on one
			// layer and that is not allowed; the added edges carry minimum length 2 between such
			// ends.
			if (this.HasSameLayerEdges(g, layering, virtualNodeMap)) {
				this.SeparateSameLayerEdges(layering, this.extraEdges);
				this.RunSimplex(g, layering, virtualNodeMap);
			}
			this.CompactComponents(g, layering);

			// Inserts empty layers so each existing layer lands on its first node's rank. Example:
			// ranks 0 and 2 for layers 0 and 1 insert one empty layer at index 1, moving old layer
			// 1 to index 2.
			int layerIndex = 0;
			for (int i = 0; i < layerNodes.Length; i++) {
				Node first = ((rejiofas)this.nodeGroups.Get(layerNodes[i])).FirstNode();
				int targetLayer = layering.GetInt(first);
				while (targetLayer > layerIndex) {
					layers.Insert(LayerItemType.Normal, layerIndex);
					layerIndex++;
				}
				layerIndex++;
			}
			// Incremental nodes go to the layer their rank names, with empty layers appended when
			// the rank lies past the end.
			for (zaldaNia.jalsaTro.Util.IIterator it = incrementalNodeList.soshdlmf(); it.HasNext; ) {
				Node node = (Node)it.Next();
				int layer = layering.GetInt(node);
				while (layer >= layers.Size()) {
					layers.Insert(LayerItemType.Normal, layers.Size());
				}
				layers.qnbifmke(layer).Add(node);
			}
			hider.dhddtjghd();
			// idToNode holds input nodes for this call only.
			this.idToNode.Clear();
		}

		/// <summary>
		/// Moves connected components that lie within a single partition row up to the first layer of that row.
		/// </summary>
		private void CompactComponents(LayoutGraph inGraph, INodeMap layering)
		{
			// Nothing is compacted without anchor edges or with fewer than two row nodes.
			IDataMapReader partitionCellDP = inGraph.jhnrddgjtljrbas(GroupPartitioner.PartitionCellDpKey);
			if (this.anchorEdges == null || this.rowNodes == null || this.rowNodes.Length < 2) {
				return;
			}
			// Anchor edges go to dctsqoftbh and inner row nodes to omatgrfkgg before components
			// are computed, so those elements no longer join components together.
			for (zaldaNia.jalsaTro.Util.IIterator it = this.anchorEdges.soshdlmf(); it.HasNext; ) {
				Edge edge = (Edge)it.Next();
				if (this.network.Contains(edge)) {
					this.network.dctsqoftbh(edge);
				}
			}
			for (int i = 1; i < this.rowNodes.Length - 1; i++) {
				this.network.omatgrfkgg(this.rowNodes[i]);
			}

			// Each network component becomes the set of input nodes it represents; network nodes
			// without a group add nothing.
			rejiofas[] networkComponents = habromfcsrhipkajg.dgsadnaeqnksasgmpgq(this.network);
			rejiofas[] components = new rejiofas[networkComponents.Length];
			for (int i = 0; i < networkComponents.Length; i++) {
				components[i] = new rejiofas();
				for (INodeCursor nc = networkComponents[i].Nodes(); nc.IsValid; nc.Next()) {
					rejiofas group = (rejiofas)this.nodeGroups.Get(nc.Node);
					if (group != null) {
						components[i].drngaj(group);
					}
				}
			}

			// Lowest layer used by each partition row; rows with no nodes stay at int.MaxValue,
			// and row 0 is forced to start at layer 0.
			int[] rowMinLayer = new int[this.rowNodes.Length - 1];
			for (int i = 0; i < rowMinLayer.Length; i++) {
				rowMinLayer[i] = int.MaxValue;
			}
			int maxLayer = 0;
			for (INodeCursor nc = inGraph.khrgpfroknjss(); nc.IsValid; nc.Next()) {
				Node node = nc.Node;
				int layer = layering.GetInt(node);
				maxLayer = System.Math.Max(maxLayer, layer);
				PartitionCell cell = partitionCellDP != null ? (PartitionCell)partitionCellDP.Get(node) : null;
				if (cell != null && cell.Row != null && cell.Row.Index >= 0) {
					rowMinLayer[cell.Row.Index] = System.Math.Min(rowMinLayer[cell.Row.Index], layer);
				}
			}
			rowMinLayer[0] = 0;

			// Assigns each layer to a row, each used row running from its lowest layer up to the
			// next used row's. Example: rowMinLayer [0, 4, MaxValue, 7] puts layers 0–3 in row 0,
			// 4–6 in row 1 and 7 onward in row 3; row 2 is skipped.
			int[] rowOfLayer = new int[maxLayer + 1];
			int lastLayer = -1;
			int currentRow = 0;
			for (int row = 0; row < rowMinLayer.Length; row++) {
				int minLayer = rowMinLayer[row];
				if (minLayer == int.MaxValue) {
					continue;
				}
				for (int layer = lastLayer + 1; layer < minLayer; layer++) {
					rowOfLayer[layer] = currentRow;
				}
				currentRow = row;
				lastLayer = minLayer - 1;
			}
			for (int layer = lastLayer + 1; layer < rowOfLayer.Length; layer++) {
				rowOfLayer[layer] = currentRow;
			}

			// A component is shifted only if all its nodes lie in one row, and then by the gap to
			// that row's first layer. Example: a component on layers 5 and 6 in a row starting at
			// 4 moves to layers 4 and 5.
			for (int i = 0; i < components.Length; i++) {
				rejiofas component = components[i];
				if (component.Count == 0) {
					continue;
				}
				INodeCursor nc = component.Nodes();
				// minLayer starts from the first node, which the loop below checks again along
				// with the rest.
				int minLayer = layering.GetInt(nc.Node);
				int row = rowOfLayer[minLayer];
				bool sameRow = true;
				for (; nc.IsValid; nc.Next()) {
					int layer = layering.GetInt(nc.Node);
					if (rowOfLayer[layer] != row) {
						sameRow = false;
						break;
					}
					minLayer = System.Math.Min(minLayer, layer);
				}
				if (!sameRow) {
					continue;
				}
				int shift = minLayer - rowMinLayer[row];
				if (shift <= 0) {
					continue;
				}
				for (INodeCursor sc = component.Nodes(); sc.IsValid; sc.Next()) {
					Node node = sc.Node;
					layering.SetInt(node, layering.GetInt(node) - shift);
				}
			}
		}

		/// <summary>
		/// Checks whether the layering places both end nodes of a non-virtual edge on the same layer.
		/// </summary>
		private bool HasSameLayerEdges(LayoutGraph inGraph, INodeMap layering, INodeMap virtualNodes)
		{
			// With same-layer edges allowed there is never anything to separate.
			if (this.allowSameLayerEdges) {
				return false;
			}
			for (IEdgeCursor ec = inGraph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
				Edge edge = ec.Edge;
				// Edges touching a virtual node are ignored.
				if (virtualNodes != null && (virtualNodes.GetBool(edge.Source) || virtualNodes.GetBool(edge.Target))) {
					continue;
				}
				if (layering.GetInt(edge.Source) == layering.GetInt(edge.Target)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces the helper nodes by direct edges so that no edge ends on its own layer.
		/// </summary>
		private void SeparateSameLayerEdges(INodeMap layering, EdgeList pendingEdges)
		{
			// Both ends of each helper are read before the helpers go to omatgrfkgg, because they
			// come from the helper's own cursor; CreateHelperNode joined each helper to exactly
			// two nodes.
			rejiofas sameLayerNodes = new rejiofas();
			DataMap firstOf = new DataMap();
			DataMap secondOf = new DataMap();
			for (INodeCursor nc = this.helperNodes.Nodes(); nc.IsValid; nc.Next()) {
				Node helper = nc.Node;
				INodeCursor successors = helper.lldkdhmhmrkimcpbk();
				Node first = successors.Node;
				successors.Next();
				Node second = successors.Node;
				firstOf.Put(helper, first);
				secondOf.Put(helper, second);
			}
			for (INodeCursor nc = this.helperNodes.Nodes(); nc.IsValid; nc.Next()) {
				this.network.omatgrfkgg(nc.Node);
			}

			// Existing anchor edges are never reused; a new edge is made instead.
			ObjectSet anchors = new ObjectSet(this.anchorEdges);
			for (INodeCursor nc = this.helperNodes.Nodes(); nc.IsValid; nc.Next()) {
				Node helper = nc.Node;
				Node source = (Node)firstOf.Get(helper);
				Node target = (Node)secondOf.Get(helper);
				// Ranks come from the first member of each end's group. Ends on different ranks
				// get an edge from the lower to the higher rank with minimum length twice the gap;
				// a non-anchor edge found between them has its length and weight raised instead.
				// Example: source rank 3, target rank 1 give an edge target→source of length 4.
				int sourceLayer = layering.GetInt(((rejiofas)this.nodeGroups.Get(source)).FirstNode());
				int targetLayer = layering.GetInt(((rejiofas)this.nodeGroups.Get(target)).FirstNode());
				if (source == target) {
					continue;
				}
				// Pairs on one rank are set aside, since their direction comes from an order of
				// the whole network taken after all other edges exist.
				if (sourceLayer == targetLayer) {
					sameLayerNodes.Add(helper);
				} else if (sourceLayer < targetLayer) {
					Edge edge = source.omgohphqt(target);
					if (edge != null && !anchors.Contains(edge)) {
						this.minLengths.SetInt(edge, System.Math.Max(this.minLengths.GetInt(edge), 2 * (targetLayer - sourceLayer)));
						this.edgeWeights.SetInt(edge, System.Math.Max(this.edgeWeights.GetInt(edge), 1));
					} else {
						edge = this.network.CreateEdge(source, target);
						this.minLengths.SetInt(edge, 2 * (targetLayer - sourceLayer));
						this.edgeWeights.SetInt(edge, 1);
					}
				} else {
					Edge edge = source.drbbnjripbm(target);
					if (edge != null && !anchors.Contains(edge)) {
						this.minLengths.SetInt(edge, System.Math.Max(this.minLengths.GetInt(edge), 2 * (sourceLayer - targetLayer)));
						this.edgeWeights.SetInt(edge, System.Math.Max(this.edgeWeights.GetInt(edge), 1));
					} else {
						edge = this.network.CreateEdge(target, source);
						this.minLengths.SetInt(edge, 2 * (sourceLayer - targetLayer));
						this.edgeWeights.SetInt(edge, 1);
					}
				}
			}

			// shtgiflsso writes an order of network nodes into order; each same-layer pair gets a
			// length-2 edge from the earlier to the later node, source first on a tie, and the
			// order map is released at the end.
			INodeMap order = this.network.offdnherdbpbh();
			shtgiflsso.bhdfhpsgj(shtgiflsso.betskbsmard(this.network), order);
			for (INodeCursor nc = sameLayerNodes.Nodes(); nc.IsValid; nc.Next()) {
				Node helper = nc.Node;
				Node source = (Node)firstOf.Get(helper);
				int sourceOrder = order.GetInt(source);
				Node target = (Node)secondOf.Get(helper);
				int targetOrder = order.GetInt(target);
				if (sourceOrder > targetOrder) {
					Edge edge = source.drbbnjripbm(target);
					if (edge != null && !anchors.Contains(edge)) {
						this.minLengths.SetInt(edge, System.Math.Max(this.minLengths.GetInt(edge), 2));
					} else {
						edge = this.network.CreateEdge(target, source);
						this.minLengths.SetInt(edge, 2);
						this.edgeWeights.SetInt(edge, 1);
					}
				} else {
					Edge edge = source.omgohphqt(target);
					if (edge != null && !anchors.Contains(edge)) {
						this.minLengths.SetInt(edge, System.Math.Max(this.minLengths.GetInt(edge), 2));
					} else {
						edge = this.network.CreateEdge(source, target);
						this.minLengths.SetInt(edge, 2);
						this.edgeWeights.SetInt(edge, 1);
					}
				}
			}
			this.network.ffdasmrfprlscf(order);
		}

		/// <summary>
		/// Removes edges of minimal cost from all cycles until the graph is acyclic,
		/// then re-inserts removed edges that do not close a cycle.
		/// </summary>
		internal static void MakeAcyclic(Graph graph, IDataMapReader edgeCosts)
		{
			// Returns at once when lctfosocp holds, the same test VerifyAcyclic throws on.
			if (qpljtcoepirb.lctfosocp(graph)) {
				return;
			}
			// Without given costs, a map built from the value 1 is used.
			if (edgeCosts == null) {
				edgeCosts = zaldaNia.jalsaTro.Algorithms.Util.aeisclmcjdpng.shhrhmgqnnnbcgcnpdtfrrefjl(1);
			}
			// Costs are copied because the loop lowers them; edgeCosts itself is only read and
			// later orders the re-insertion.
			IEdgeMap costs = zaldaNia.jalsaTro.Algorithms.Util.nfts.lsmkgcijetgqblhncfr();
			for (IEdgeCursor ec = graph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
				Edge e = ec.Edge;
				costs.SetInt(e, edgeCosts.GetInt(e));
			}
			EdgeList removed = new EdgeList();
			EdgeList cycle;
			// Runs while gibpqdqqk returns a cycle. A one-edge cycle loses that edge outright;
			// otherwise each cycle edge is lowered by the cheapest cost and those reaching 0 are
			// recorded and passed to dctsqoftbh. Example: costs 3, 5, 3 become 0, 2, 0, taking out
			// two edges and leaving the third at 2 for later cycles.
			while (!(cycle = rjtrro.gibpqdqqk(graph, true)).Empty) {
				if (cycle.Count == 1) {
					Edge selfLoop = cycle.accookrro();
					removed.Add(selfLoop);
					graph.dctsqoftbh(selfLoop);
					continue;
				}
				int min = int.MaxValue;
				for (IEdgeCursor ec = cycle.Edges(); ec.IsValid; ec.Next()) {
					int cost = costs.GetInt(ec.Edge);
					if (cost < min) {
						min = cost;
					}
				}
				for (IEdgeCursor ec = cycle.Edges(); ec.IsValid; ec.Next()) {
					Edge e = ec.Edge;
					int diff = costs.GetInt(e) - min;
					costs.SetInt(e, diff);
					if (diff == 0) {
						removed.Add(e);
						graph.dctsqoftbh(e);
					}
				}
			}
			// Removed edges are tried back in falling original cost, and each stays only while
			// lctfosocp still holds, so costlier edges get the first chance to return.
			removed.Sort(new DataMapComparer(edgeCosts));
			for (IEdgeCursor ec = removed.Edges(); ec.IsValid; ec.Next()) {
				Edge e = ec.Edge;
				graph.pedsgpjiibqi(e);
				if (!qpljtcoepirb.lctfosocp(graph)) {
					graph.dctsqoftbh(e);
				}
			}
		}

		/// <summary>
		/// Constructs the network edges for all edges of the input graph.
		/// </summary>
		private void CreateNetworkEdges(LayoutGraph inGraph)
		{
			// Before any helper is built, heavyWeight gains 10 plus the weight of every edge
			// handled below, so it exceeds all of them together; with no relative constraints,
			// three edges of weight 1 make it 13.
			IDataMapReader partitionCellDP = inGraph.jhnrddgjtljrbas(GroupPartitioner.PartitionCellDpKey);
			this.helperNodes = new rejiofas();
			this.heavyWeight += 10;
			for (IEdgeCursor ec = this.sameComponentEdges.Edges(); ec.IsValid; ec.Next()) {
				this.heavyWeight += this.GetEdgeWeight(ec.Edge);
			}
			for (IEdgeCursor ec = this.crossEdges.Edges(); ec.IsValid; ec.Next()) {
				this.heavyWeight += this.GetEdgeWeight(ec.Edge);
			}
			for (IEdgeCursor ec = this.sameComponentEdges.Edges(); ec.IsValid; ec.Next()) {
				this.CreateNetworkEdge(ec.Edge, partitionCellDP);
			}
			for (IEdgeCursor ec = this.crossEdges.Edges(); ec.IsValid; ec.Next()) {
				this.CreateNetworkEdge(ec.Edge, partitionCellDP);
			}
		}

		/// <summary>
		/// Edges whose two ends share a representative add nothing to the network.
		/// </summary>
		private void CreateNetworkEdge(Edge edge, IDataMapReader partitionCellDP)
		{
			Node source = (Node)this.representatives.Get(edge.Source);
			Node target = (Node)this.representatives.Get(edge.Target);
			if (source == target) {
				return;
			}
			PartitionCell cellS = null;
			PartitionCell cellT = null;
			if (partitionCellDP != null) {
				cellS = (PartitionCell)partitionCellDP.Get(edge.Source);
				cellT = (PartitionCell)partitionCellDP.Get(edge.Target);
			}
			// Ends in different partition rows get a direct edge from the lower row index to the
			// higher, whatever the input edge's direction, with minimum length 2 and the input
			// edge's weight.
			if (cellS != null && cellT != null && cellS.Row.Index != cellT.Row.Index) {
				Edge networkEdge;
				if (cellS.Row.Index <= cellT.Row.Index) {
					networkEdge = this.network.CreateEdge(source, target);
				} else {
					networkEdge = this.network.CreateEdge(target, source);
				}
				int weight = this.GetEdgeWeight(edge);
				this.edgeWeights.SetInt(networkEdge, weight);
				this.minLengths.SetInt(networkEdge, 2);
				return;
			}
			// Otherwise a helper is added with the end of lower initial rank first; ends on the
			// same initial rank make a balanced helper.
			int sourceLayer = this.initialLayers.GetInt(source);
			int targetLayer = this.initialLayers.GetInt(target);
			if (sourceLayer < targetLayer) {
				this.CreateHelperNode(source, target, edge, false);
			} else if (sourceLayer != targetLayer) {
				this.CreateHelperNode(target, source, edge, false);
			} else {
				this.CreateHelperNode(source, target, edge, true);
			}
		}

		/// <summary>
		/// Weight from EdgeWeightsDpKey clamped to at least 0, or 1 when no weights are given.
		/// </summary>
		private int GetEdgeWeight(Edge edge)
		{
			if (this.edgeWeightProvider != null) {
				return System.Math.Max(0, this.edgeWeightProvider.GetInt(edge));
			}
			else {
				return 1;
			}
		}

		/// <summary>
		/// Takes a network node from tpeofjrqdn and joins it to first with weight heavyWeight and
		/// length 0, and to second with the input edge's weight and length 2; balanced helpers use
		/// heavyWeight and length 0 for both.
		/// </summary>
		private void CreateHelperNode(Node first, Node second, Edge origEdge, bool balanced)
		{
			Node helper = this.network.tpeofjrqdn();
			this.helperNodes.Add(helper);
			this.helperNodeEdges.Set(helper, origEdge);
			Edge e1 = this.network.CreateEdge(helper, first);
			this.edgeWeights.SetInt(e1, this.heavyWeight);
			this.minLengths.SetInt(e1, 0);
			Edge e2 = this.network.CreateEdge(helper, second);
			int edgeWeight = this.GetEdgeWeight(origEdge);
			this.edgeWeights.SetInt(e2, balanced ? this.heavyWeight : edgeWeight);
			this.minLengths.SetInt(e2, balanced ? 0 : 2);
		}

		/// <summary>
		/// Inserts the edges of incremental nodes into the network and computes an initial layering.
		/// </summary>
		private void AssignInitialLayers(Graph graph, IDataMapReader incrementalNodes)
		{
			this.initialLayers = this.network.offdnherdbpbh();
			this.crossEdges = new EdgeList();
			this.sameComponentEdges = new EdgeList();
			EdgeList reversedEdges = new EdgeList();
			EdgeList insertedEdges = new EdgeList();
			// ihpc is given the edges of topNode and bottomNode before components are numbered,
			// and dhddtjghd is called near the end.
			zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider = new zaldaNia.jalsaTro.Algorithms.Util.rraifosapk(this.network);
			if (topNode != null) {
				hider.ihpc(topNode.qetabofqmmnpr());
			}
			if (bottomNode != null) {
				hider.ihpc(bottomNode.qetabofqmmnpr());
			}
			// Components are numbered before any input edge is inserted, so same-component means
			// connected through the network built so far.
			INodeMap componentIds = this.network.offdnherdbpbh();
			habromfcsrhipkajg.dgsadnaeqnksasgmpgq(this.network, componentIds);
			IEdgeMap weights = zaldaNia.jalsaTro.Algorithms.Util.nfts.lsmkgcijetgqblhncfr();
			// Existing network edges weigh one more than the input edge count and inserted edges
			// weigh 1, so MakeAcyclic cuts inserted edges first. Example: with 10 input edges, a
			// cycle of one existing edge (11) and one inserted edge (1) loses the inserted edge.
			int existingWeight = graph.EdgeCount + 1;
			for (IEdgeCursor ec = this.network.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
				weights.SetInt(ec.Edge, existingWeight);
			}
			IEdgeMap origEdges = zaldaNia.jalsaTro.Algorithms.Util.nfts.lsmkgcijetgqblhncfr();
			this.network.dfkdnmlkqegqlma(OrigEdgesDpKey, origEdges);
			for (IEdgeCursor ec = graph.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
				Edge edge = ec.Edge;
				// Only edges touching an incremental node are inserted.
				if (!incrementalNodes.GetBool(edge.Source) && !incrementalNodes.GetBool(edge.Target)) {
					continue;
				}
				Node source = (Node)this.representatives.Get(edge.Source);
				Node target = (Node)this.representatives.Get(edge.Target);
				if (source == target) {
					continue;
				}
				int sourceComponent = componentIds.GetInt(source);
				int targetComponent = componentIds.GetInt(target);
				Edge inserted = this.network.CreateEdge(source, target);
				origEdges.Set(inserted, edge);
				weights.SetInt(inserted, 1);
				insertedEdges.Add(inserted);
				if (sourceComponent == targetComponent) {
					this.sameComponentEdges.Add(edge);
				} else {
					this.crossEdges.Add(edge);
				}
			}
			MakeAcyclic(this.network, weights);
			rejiofas[] components = habromfcsrhipkajg.dgsadnaeqnksasgmpgq(this.network);
			// Every component's first node gets an edge from topNode, unless that node is topNode.
			for (int i = 0; i < components.Length; i++) {
				Node first = components[i].FirstNode();
				if (first != topNode) {
					this.network.CreateEdge(topNode, first);
				}
			}
			// GroupLayerer ranks the network into initialLayers and returns maxLayer; ckhdfokdsso
			// is then called on each edge placed in reversedEdges, and the OrigEdges map is
			// registered only for this call.
			GroupLayerer groupLayerer = new GroupLayerer(this.coreLayerer);
			int maxLayer = groupLayerer.gpeojrlgmernhji(this.network, this.initialLayers, reversedEdges);
			this.network.jnmkinoqrjhkagoqtf(OrigEdgesDpKey);
			for (IEdgeCursor ec = reversedEdges.Edges(); ec.IsValid; ec.Next()) {
				this.network.ckhdfokdsso(ec.Edge);
			}
			// Inserted edges serve only this initial ranking; CreateNetworkEdges builds the
			// lasting ones.
			for (IEdgeCursor ec = insertedEdges.Edges(); ec.IsValid; ec.Next()) {
				Edge edge = ec.Edge;
				if (this.network.Contains(edge)) {
					this.network.dctsqoftbh(edge);
				}
			}
			hider.dhddtjghd();
			// topNode is ranked just above and bottomNode just below all ranks GroupLayerer gave.
			if (topNode != null) {
				this.initialLayers.SetInt(topNode, -1);
			}
			if (bottomNode != null) {
				this.initialLayers.SetInt(bottomNode, maxLayer + 1);
			}
			this.network.ffdasmrfprlscf(componentIds);
		}

		/// <summary>
		/// Solves the network simplex for every component and transfers the result to the original nodes.
		/// </summary>
		private int RunSimplex(LayoutGraph inGraph, INodeMap layering, INodeMap virtualNodes)
		{
			// Simplex runs once per network component, selected through componentHider, and each
			// rank is copied to every non-virtual input node in that network node's group.
			INodeMap networkLayers = this.network.offdnherdbpbh();
			INodeMap inLayers = inGraph.offdnherdbpbh();
			INodeMap componentIds = this.network.offdnherdbpbh();
			int componentCount = habromfcsrhipkajg.dgsadnaeqnksasgmpgq(this.network, componentIds);
			zaldaNia.jalsaTro.Algorithms.Util.jiddnkmrjcjmolhiiehpo componentHider = new zaldaNia.jalsaTro.Algorithms.Util.jiddnkmrjcjmolhiiehpo(this.network, componentIds);
			for (int component = 0; component < componentCount; component++) {
				componentHider.jgcqjggjmhfligeq(component);
				brapdaitcnpmqnp.Simplex(this.network, networkLayers, this.edgeWeights, this.minLengths);
				for (INodeCursor nc = this.network.khrgpfroknjss(); nc.IsValid; nc.Next()) {
					Node networkNode = nc.Node;
					int layer = networkLayers.GetInt(networkNode);
					rejiofas group = (rejiofas)this.nodeGroups.Get(networkNode);
					if (group == null) {
						continue;
					}
					for (INodeCursor gc = group.Nodes(); gc.IsValid; gc.Next()) {
						Node node = gc.Node;
						if (virtualNodes == null || !virtualNodes.GetBool(node)) {
							inLayers.SetInt(node, layer);
						}
					}
				}
			}
			// SimplexRanker turns the copied ranks into the final layering, its return value
			// becomes the result, and the temporary maps are released afterwards.
			int result = new SimplexRanker().omgboadph(inGraph, inLayers, layering);
			inGraph.ffdasmrfprlscf(inLayers);
			this.network.ffdasmrfprlscf(networkLayers);
			this.network.ffdasmrfprlscf(componentIds);
			componentHider.dhddtjghd();
			return result;
		}

		private int ApplyCoreLayering(LayoutGraph graph, ILayerList layers, IIncrementalItemInfoProvider ldp)
		{
			// A core layerer that already is a CoreLayerer is used directly, any other is wrapped
			// in one; the result is the layer count afterwards.
			if (this.coreLayerer is CoreLayerer) {
				this.coreLayerer.ApplyLayering(graph, layers, ldp);
				return layers.Size();
			}
			new CoreLayerer(this.coreLayerer).ApplyLayering(graph, layers, ldp);
			return layers.Size();
		}

		protected virtual void VerifyAcyclic()
		{
			// Throws when the network fails the lctfosocp test.
			if (!qpljtcoepirb.lctfosocp(this.network)) {
				throw new ArgumentException("Circular constraints detected");
			}
		}

		/// <summary>
		/// Returns whether any node has dirty, i.e., constrained, layer.
		/// </summary>
		/// <param name="inGraph">the graph to be checked</param>
		/// <returns>whether a partition grid exists or any node in <c>inGraph</c> is constrained</returns>
		private bool HasConstraints(LayoutGraph inGraph)
		{
			// A partition grid counts as a constraint by itself; otherwise a node is constrained
			// when constraintMap has a non-null entry under its id, or under the node when it has
			// no id.
			if (GroupPartitioner.gsjckjnnjlmblflr(inGraph) != null) {
				return true;
			}
			if (this.constraintMap == null) {
				return false;
			}
			IDataMapReader nodeIdDP = inGraph.jhnrddgjtljrbas(NodeIdKeys.NodeIdDpKey);
			for (INodeCursor nodes = inGraph.khrgpfroknjss(); nodes.IsValid; nodes.Next()) {
				Node node = nodes.Node;
				object odt = node;
				if (nodeIdDP != null && nodeIdDP.Get(node) != null) {
					odt = nodeIdDP.Get(node);
				}
				PointPath ld = (PointPath)this.constraintMap.Get(odt);
				if (ld != null) {
					return true;
				}
			}
			return false;
		}

		private bool AreConnected(Node first, Node second)
		{
			// Tries egree.klssnqen from first to second, then from second to first if that gave
			// nothing; null or empty in both directions means not connected.
			EdgeList res = egree.klssnqen(this.network, first, second, true);
			if (res == null || res.Empty) {
				res = egree.klssnqen(this.network, second, first, true);
				if (res == null) {
					return false;
				}
				return !res.Empty;
			}
			return true;
		}

		/// <summary>
		/// Constructs the network of anchors, partition rows and layer constraints.
		/// </summary>
		private void BuildConstraintNetwork(LayoutGraph inGraph)
		{
			IDataMapReader nodeIdDP = inGraph.jhnrddgjtljrbas(NodeIdKeys.NodeIdDpKey);
			// topNode and bottomNode start with empty groups so merges can add members to them.
			this.topNode = this.network.tpeofjrqdn();
			this.nodeGroups.Set(this.topNode, new rejiofas());
			this.bottomNode = this.network.tpeofjrqdn();
			this.nodeGroups.Set(this.bottomNode, new rejiofas());
			this.anchorEdges = new ObjectList();

			GroupPartitioner partitionGridInfo = GroupPartitioner.gsjckjnnjlmblflr(inGraph);
			this.rowNodes = null;
			int rowCount;
			// With more than one row, row nodes are chained from topNode to bottomNode with weight
			// 0, length 1 on the first and last link and 2 between inner rows. Example: three rows
			// give top→r1 (1), r1→r2 (2), r2→bottom (1).
			if (partitionGridInfo != null && partitionGridInfo.Rows.Count > 1) {
				rowCount = partitionGridInfo.Rows.Count;
				this.rowNodes = new Node[rowCount + 1];
				this.rowNodes[0] = this.topNode;
				this.rowNodes[rowCount] = this.bottomNode;
				for (int i = 1; i < rowCount; i++) {
					this.rowNodes[i] = this.network.tpeofjrqdn();
					Edge rowEdge = this.network.CreateEdge(this.rowNodes[i - 1], this.rowNodes[i]);
					this.minLengths.SetInt(rowEdge, i == 1 ? 1 : 2);
					this.edgeWeights.SetInt(rowEdge, 0);
				}
				Edge lastRowEdge = this.network.CreateEdge(this.rowNodes[rowCount - 1], this.rowNodes[rowCount]);
				this.minLengths.SetInt(lastRowEdge, 1);
				this.edgeWeights.SetInt(lastRowEdge, 0);
			}
			else {
				// Without a grid, one length-0 anchor edge joins topNode to bottomNode and
				// rowCount is 1.
				this.rowNodes = new Node[2];
				this.rowNodes[0] = this.topNode;
				this.rowNodes[1] = this.bottomNode;
				Edge e = this.network.CreateEdge(this.rowNodes[0], this.rowNodes[1]);
				this.anchorEdges.Add(e);
				this.minLengths.SetInt(e, 0);
				this.edgeWeights.SetInt(e, 0);
				rowCount = 1;
			}

			PointPath sameLayerConstraints = new PointPath();
			PointPath relativeConstraints = new PointPath();
			IDataMapReader partitionCellDP = inGraph.jhnrddgjtljrbas(GroupPartitioner.PartitionCellDpKey);
			for (INodeCursor nodes = inGraph.khrgpfroknjss(); nodes.IsValid; nodes.Next()) {
				Node node = nodes.Node;
				// Every node gets a network node; nodes outside existing layers get a new
				// singleton one here.
				Node rep = this.GetRepresentative(node);
				PartitionCell cell = null;
				// A node in a non-spanning row k is tied between rowNodes[k] and rowNodes[k+1]
				// with length 1 on each side, or 0 where the row touches topNode or bottomNode;
				// those length-0 edges are anchors. Spanning cells get no row edges.
				if (partitionCellDP != null && partitionCellDP.Get(node) != null) {
					cell = (PartitionCell)partitionCellDP.Get(node);
					if (!cell.IsSpanning) {
						LayerRow row = cell.Row;
						if (row != null && row.Index >= 0) {
							Edge inEdge = this.network.CreateEdge(this.rowNodes[row.Index], rep);
							int minLength = 1;
							if (row.Index == 0) {
								minLength = 0;
								this.anchorEdges.Add(inEdge);
							}
							this.minLengths.SetInt(inEdge, minLength);
							this.edgeWeights.SetInt(inEdge, 0);
							Edge outEdge = this.network.CreateEdge(rep, this.rowNodes[row.Index + 1]);
							minLength = 1;
							if (row.Index == this.rowNodes.Length - 2) {
								minLength = 0;
								this.anchorEdges.Add(outEdge);
							}
							this.minLengths.SetInt(outEdge, minLength);
							this.edgeWeights.SetInt(outEdge, 0);
						}
					}
				} else {
					// Nodes without a cell are anchored to topNode and bottomNode by length-0
					// edges.
					Edge anchorEdge = this.network.CreateEdge(this.topNode, rep);
					this.minLengths.SetInt(anchorEdge, 0);
					this.edgeWeights.SetInt(anchorEdge, 0);
					this.anchorEdges.Add(anchorEdge);
					anchorEdge = this.network.CreateEdge(rep, this.bottomNode);
					this.minLengths.SetInt(anchorEdge, 0);
					this.edgeWeights.SetInt(anchorEdge, 0);
					this.anchorEdges.Add(anchorEdge);
				}

				ConstraintInfo topConstraint = null;
				ConstraintInfo bottomConstraint = null;
				object key = node;
				if (nodeIdDP != null && nodeIdDP.Get(node) != null) {
					key = nodeIdDP.Get(node);
				}
				// Anchoring above happens for every node; only constraint handling is skipped when
				// there is no map or entry.
				if (this.constraintMap == null) {
					continue;
				}
				PointPath constraints = (PointPath)this.constraintMap.Get(key);
				if (constraints == null) {
					continue;
				}
				// Entries that are not ConstraintInfo are skipped. Cases 2 and -2 keep the
				// highest-tpgafscl candidate, only for nodes without a cell or in the first or
				// last row; case 0 collects when rows match or a cell is missing; cases 1 and -1
				// collect when the row order allows and add c() to heavyWeight.
				for (ICursor cursor = constraints.Cursor(); cursor.IsValid; cursor.Next()) {
					if (!(cursor.Current is ConstraintInfo)) {
						continue;
					}
					ConstraintInfo constraint = (ConstraintInfo)cursor.Current;
					Node other = (Node)this.idToNode.Get(constraint.a());
					switch (constraint.d()) {
						case 2:
							if (cell == null || cell.Row.Index == 0) {
								if (topConstraint == null || topConstraint.tpgafscl < constraint.tpgafscl) {
									topConstraint = constraint;
								}
							}
							break;
						case -2:
							if (cell == null || cell.Row.Index == rowCount - 1) {
								if (bottomConstraint == null || bottomConstraint.tpgafscl < constraint.tpgafscl) {
									bottomConstraint = constraint;
								}
							}
							break;
						case 0: {
							PartitionCell otherCell = partitionCellDP != null ? (PartitionCell)partitionCellDP.Get(other) : null;
							if (cell == null || otherCell == null || cell.Row == otherCell.Row) {
								sameLayerConstraints.Add(new ConstraintEntry(node, constraint));
							}
							break;
						}
						case 1: {
							PartitionCell otherCell = partitionCellDP != null ? (PartitionCell)partitionCellDP.Get(other) : null;
							if (cell == null || otherCell == null || cell.Row.Index >= otherCell.Row.Index) {
								relativeConstraints.Add(new ConstraintEntry(node, constraint));
								this.heavyWeight += constraint.c();
							}
							break;
						}
						case -1: {
							PartitionCell otherCell = partitionCellDP != null ? (PartitionCell)partitionCellDP.Get(other) : null;
							if (cell == null || otherCell == null || cell.Row.Index <= otherCell.Row.Index) {
								relativeConstraints.Add(new ConstraintEntry(node, constraint));
								this.heavyWeight += constraint.c();
							}
							break;
						}
					}
				}

				// With both a case 2 and a case -2 candidate, the node joins bottomNode unless the
				// case 2 one has strictly higher tpgafscl.
				Node mergeTarget = null;
				if (topConstraint != null && bottomConstraint != null) {
					mergeTarget = topConstraint.tpgafscl <= bottomConstraint.tpgafscl ? this.bottomNode : this.topNode;
				} else if (topConstraint != null) {
					mergeTarget = this.topNode;
				} else if (bottomConstraint != null) {
					mergeTarget = this.bottomNode;
				}
				// Every member of the node's group moves into the target's group and is redirected
				// to it, then rep is passed to omatgrfkgg.
				if (mergeTarget != null) {
					rejiofas group = (rejiofas)this.nodeGroups.Get(rep);
					if (group != null) {
						rejiofas targetGroup = (rejiofas)this.nodeGroups.Get(mergeTarget);
						for (INodeCursor gc = group.Nodes(); gc.IsValid; gc.Next()) {
							Node member = gc.Node;
							targetGroup.Add(member);
							this.representatives.Set(member, mergeTarget);
						}
					}
					this.network.omatgrfkgg(rep);
				}
			}

			// Each relative constraint becomes an edge, source→target for kind -1 and
			// target→source for kind 1, with minimum length b() * 2, weight c() and its span as
			// acyclicity cost.
			if (!relativeConstraints.Empty) {
				IEdgeMap constraintWeights = zaldaNia.jalsaTro.Algorithms.Util.nfts.lsmkgcijetgqblhncfr();
				int maxWeight = 1;
				for (ICursor cursor = relativeConstraints.Cursor(); cursor.IsValid; cursor.Next()) {
					ConstraintEntry entry = (ConstraintEntry)cursor.Current;
					Node source = this.GetRepresentative(entry.node);
					Node target = this.GetRepresentative((Node)this.idToNode.Get(entry.constraint.a()));
					if (source == target || target == null) {
						continue;
					}
					Edge constraintEdge = null;
					if (entry.GetConstraintKind() == -1) {
						constraintEdge = this.network.CreateEdge(source, target);
					} else if (entry.GetConstraintKind() == 1) {
						constraintEdge = this.network.CreateEdge(target, source);
					}
					if (constraintEdge != null) {
						constraintWeights.SetInt(constraintEdge, entry.GetConstraintSpan());
						maxWeight = System.Math.Max(maxWeight, entry.GetConstraintSpan());
						this.minLengths.SetInt(constraintEdge, entry.constraint.b() * 2);
						this.edgeWeights.SetInt(constraintEdge, entry.constraint.c());
					}
				}
				// Every edge still at cost 0 gets the largest span times the edge count plus one,
				// so MakeAcyclic breaks cycles through constraint edges first. Example: spans 3
				// and 5 in a 20-edge network give other edges 105.
				maxWeight *= this.network.EdgeCount + 1;
				for (IEdgeCursor ec = this.network.qetabofqmmnpr(); ec.IsValid; ec.Next()) {
					Edge edge = ec.Edge;
					if (constraintWeights.GetInt(edge) == 0) {
						constraintWeights.SetInt(edge, maxWeight);
					}
				}
				MakeAcyclic(this.network, constraintWeights);
			}

			// Pairs merge largest span first; pairs sharing a representative, with an unresolved
			// partner, or reported connected by AreConnected are skipped.
			if (!sameLayerConstraints.Empty) {
				sameLayerConstraints.Sort(new LayerCostComparer());
				for (ICursor cursor = sameLayerConstraints.Cursor(); cursor.IsValid; cursor.Next()) {
					ConstraintEntry entry = (ConstraintEntry)cursor.Current;
					Node kept = this.GetRepresentative(entry.node);
					Node merged = this.GetRepresentative((Node)this.idToNode.Get(entry.constraint.a()));
					if (kept == merged || merged == null || this.AreConnected(kept, merged)) {
						continue;
					}
					// Edge lists are copied first, then brdnslefpq is called per edge with kept in
					// merged's place.
					EdgeList outEdges = new EdgeList(merged.hqdjhijrnojqgnrq());
					for (IEdgeCursor ec = outEdges.Edges(); ec.IsValid; ec.Next()) {
						Edge edge = ec.Edge;
						this.network.brdnslefpq(edge, kept, edge.Target);
					}
					EdgeList inEdges = new EdgeList(merged.fnftajagronrhmk());
					for (IEdgeCursor ec = inEdges.Edges(); ec.IsValid; ec.Next()) {
						Edge edge = ec.Edge;
						this.network.brdnslefpq(edge, edge.Source, kept);
					}
					rejiofas mergedGroup = (rejiofas)this.nodeGroups.Get(merged);
					rejiofas keptGroup = (rejiofas)this.nodeGroups.Get(kept);
					if (mergedGroup != null) {
						for (INodeCursor nc = mergedGroup.Nodes(); nc.IsValid; nc.Next()) {
							Node member = nc.Node;
							keptGroup.Add(member);
							this.representatives.Set(member, kept);
						}
					}
					// If merged was topNode or bottomNode, kept takes over that field so later
					// steps reach it through these fields.
					if (merged == this.bottomNode) {
						this.bottomNode = kept;
					}
					if (merged == this.topNode) {
						this.topNode = kept;
					}
					this.network.omatgrfkgg(merged);
				}
			}
		}

		/// <summary>
		/// Returns the network node that represents the given node, creating it if necessary.
		/// </summary>
		private Node GetRepresentative(Node node)
		{
			// Returns null for null, the known representative if any, else a new network node with
			// a one-member group.
			if (node == null) {
				return null;
			}
			Node res = (Node)this.representatives.Get(node);
			if (res != null) {
				return res;
			}
			res = this.network.tpeofjrqdn();
			this.representatives.Set(node, res);
			rejiofas tmp = new rejiofas();
			tmp.Add(node);
			this.nodeGroups.Set(res, tmp);
			return res;
		}

		/// <summary>
		/// Orders ConstraintEntry objects by falling span; equal spans compare as 0.
		/// </summary>
		internal sealed class LayerCostComparer : System.Collections.IComparer
		{
			public int Compare(object o1, object o2)
			{
				ConstraintEntry first = (ConstraintEntry)o1;
				ConstraintEntry second = (ConstraintEntry)o2;
				if (first.GetConstraintSpan() > second.GetConstraintSpan()) {
					return -1;
				}
				if (first.GetConstraintSpan() < second.GetConstraintSpan()) {
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Orders objects by falling int value in map, so MakeAcyclic re-inserts its costliest
		/// edges first.
		/// </summary>
		internal sealed class DataMapComparer : System.Collections.IComparer
		{
			private IDataMapReader map;

			internal DataMapComparer(IDataMapReader map)
			{
				this.map = map;
			}

			public int Compare(object o1, object o2)
			{
				int first = this.map.GetInt(o1);
				int second = this.map.GetInt(o2);
				if (first > second) {
					return -1;
				}
				if (first < second) {
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Pairs a constrained node with one of its ConstraintInfo entries, so constraints can be
		/// sorted and applied after all nodes are anchored.
		/// </summary>
		internal class ConstraintEntry
		{
			internal Node node;
			internal ConstraintInfo constraint;

			internal ConstraintEntry(Node node, ConstraintInfo constraint)
			{
				this.node = node;
				this.constraint = constraint;
			}

			/// <summary>
			/// Returns d() of the constraint, the value BuildConstraintNetwork switches on.
			/// </summary>
			internal virtual sbyte GetConstraintKind()
			{
				return constraint.d();
			}

			/// <summary>
			/// Returns tpgafscl, the sort key and the acyclicity cost of relative constraint edges.
			/// </summary>
			internal virtual int GetConstraintSpan()
			{
				return constraint.tpgafscl;
			}
		}
	}
}
