/*
 * Computes a layering for a graph that may already hold layers, placing the remaining nodes while
 * respecting partition rows, user layer constraints and optional extra edge weights. The entry
 * method has several exits. It can hand the work to the core layerer, either directly, wrapped, or
 * through a weighted layerer. Otherwise it builds a separate work graph in which one node stands
 * for each existing layer, each node pooled at the top or bottom, and each helper.
 * BuildLayerStructure adds row separators and constraint edges, AssignComponentLayers computes
 * preliminary layers, AddEdgeConstraints turns original edges into weighted length constraints,
 * and LayerWorkGraph solves them per connected component. CompactComponents then pulls components
 * up within their rows. The instance fields hold the state of one run and are filled in that
 * order, so the private methods rely on what the entry method set up before them.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Layerer that inserts nodes into an existing layering while respecting layer constraints,
	/// partition rows and additional edge weights.
	/// </summary>
	public class ElLC : UqAo
	{
		/// <remarks>
		/// the layer node that represents the topmost layer
		/// </remarks>
		private rAp6 topLayerNode;

		/// <remarks>
		/// the layer node that represents the bottommost layer
		/// </remarks>
		private rAp6 bottomLayerNode;

		/// <remarks>
		/// contains all helper nodes that have been added for edge constraints
		/// </remarks>
		private Cqsf helperNodes;

		/// <summary>
		/// Nodes flagged true here are kept out of the layering. With no existing layers they are
		/// marked as not to be assigned, and they are hidden from the input graph while layers are
		/// computed. Null means there are no such nodes.
		/// </summary>
		private NqCc incrementalNodes;

		/// <remarks>
		/// edges attached to the first or the last layer node
		/// </remarks>
		private Lqf3 boundaryEdges;

		/// <remarks>
		/// the layer nodes of the partition rows; the first is the top layer node and the last the bottom layer node
		/// </remarks>
		private rAp6[] layerNodes;

		/// <remarks>
		/// the core layerer
		/// </remarks>
		private readonly UqAo coreLayerer;

		/// <remarks>
		/// provides access to the user defined layer constraints
		/// </remarks>
		private IDataProvider nodeConstraints;

		/// <summary>
		/// Maps the object a layer constraint refers to (the original node from the ElHJ.FlHK
		/// provider when present, else the node itself) to the node of the input graph. It is
		/// filled anew on each run and cleared at its end.
		/// </summary>
		private Bqwq nodeById;

		/// <summary>
		/// True when the input graph has neither partition rows nor user layer constraints;
		/// together with additionalWeights it decides whether the work graph is used at all.
		/// </summary>
		private bool noLayerConstraints;

		/// <remarks>
		/// The modified graph on which the algorithm operates.
		/// </remarks>
		private LqyC workGraph;

		/// <summary>
		/// Weight of each work graph edge passed to the layering solver; row separator edges get 0.
		/// </summary>
		private XqXT edgeWeights;

		/// <summary>
		/// Minimum layer distance of each work graph edge in doubled units: 2 means one full layer,
		/// 1 leaves room for a row separator between two layers, and 0 allows equal layers.
		/// </summary>
		private XqXT minLengths;

		/// <remarks>
		/// The mapping between the nodes of the modified graph and the original nodes they represent.
		/// </remarks>
		private NqCc groupedNodes;

		/// <summary>
		/// Preliminary layer of each work graph node from AssignComponentLayers. The top layer node
		/// gets -1 and the bottom node one past the largest layer. AddEdgeConstraint uses these
		/// values to orient helper nodes.
		/// </summary>
		private NqCc layerIndices;

		/// <remarks>
		/// Mapping between the original nodes and the nodes of the modified graph
		/// </remarks>
		private NqCc representatives;

		/// <summary>
		/// Optional per-edge extra weights read from PlLZ; when set, GetEdgeWeight uses them,
		/// clamped at zero.
		/// </summary>
		private IDataProvider additionalWeights;

		/// <summary>
		/// Weight of the strong edge of each helper node. It is reset per run, grows by the a()
		/// value of each kept order constraint, then by 10 plus the weight of every constrained
		/// edge.
		/// </summary>
		private int helperWeight;

		/// <summary>
		/// Original edges whose representatives lay in different work graph components before the
		/// temporary edges were added.
		/// </summary>
		private Phhn crossComponentEdges;

		/// <summary>
		/// Original edges whose representatives already lay in one work graph component before the
		/// temporary edges were added.
		/// </summary>
		private Phhn sameComponentEdges;

		/// <remarks>
		/// Mapping between the helper nodes and the original edge the helper node was
		/// created for.
		/// </remarks>
		private NqCc helperNodeEdges;

		private Phhn sameLayerEdges;

		/// <summary>
		/// When true, HasSameLayerEdges reports none, so the second solve that separates the ends
		/// of same-layer edges is skipped.
		/// </summary>
		private bool ignoreSameLayerEdges;

		/// <remarks>
		/// Constructs a new instance using the argument layering algorithm to
		/// calculate layerings.
		/// </remarks>
		public ElLC([NotNull] UqAo coreLayerer)
		{
			incrementalNodes = null;
			// A null core layerer is rejected here because the entry method and
			// UsesSimpleCoreLayerer read the field without checks.
			if (coreLayerer == null)
			{
				throw new ArgumentException("Core layerer must not be null!");
			}
			this.coreLayerer = coreLayerer;
		}

		/// <summary>
		/// Whether same-layer edges stay in their layers instead of triggering the separating
		/// second pass.
		/// </summary>
		public virtual bool VY3E()
		{
			return ignoreSameLayerEdges;
		}

		public virtual void PY3e(bool e)
		{
			ignoreSameLayerEdges = e;
		}

		/// <summary>
		/// Nodes kept out of the layering by the entry method; null when every node takes part.
		/// </summary>
		internal virtual NqCc nY32()
		{
			return incrementalNodes;
		}

		internal virtual void qY3b(NqCc e)
		{
			incrementalNodes = e;
		}

		/// <summary>
		/// Writes the layering into layers. Nodes already in layers keep the order of their layers,
		/// with empty layers inserted in front of them. The nodes selected for assignment are added
		/// to their computed layers, and layers are appended at the end when needed. With varying
		/// edge weights, or when neither constraints nor extra weights apply, the method delegates
		/// and returns early.
		/// </summary>
		public virtual void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp)
		{
			// Varying or non-positive edge weights are handled entirely by the weighted layerer
			// mq2m. The extra weights are registered under its key only for the duration of that
			// call.
			if (HasVaryingEdgeWeights(graph))
			{
				IDataProvider additional = graph.ijb7(PlLZ);
				if (additional != null)
				{
					graph.ujeh(mq2m.Xq22, additional);
				}
				mq2m weightedLayerer = new mq2m(coreLayerer);
				weightedLayerer.b(incrementalNodes);
				bool unconstrained = !HasLayerConstraints(graph);
				// Without row or layer constraints and with a Jlt4 or olfl core, the weighted
				// layerer replaces the wrapper's inner layerer and wraps the old one, so the
				// wrapper's own steps still run. The old inner layerer is put back after the call,
				// leaving coreLayerer unchanged for later runs.
				if (unconstrained && (object)coreLayerer is Jlt4)
				{
					Jlt4 wrapper = (Jlt4)(object)coreLayerer;
					UqAo inner = wrapper.XY3j;
					wrapper.XY3j = weightedLayerer;
					weightedLayerer.a(inner);
					coreLayerer.qjrj(graph, layers, ldp);
					wrapper.XY3j = inner;
				}
				else if (unconstrained && (object)coreLayerer is olfl)
				{
					olfl wrapper = (olfl)(object)coreLayerer;
					UqAo inner = wrapper.XY3j;
					wrapper.XY3j = weightedLayerer;
					weightedLayerer.a(inner);
					coreLayerer.qjrj(graph, layers, ldp);
					wrapper.XY3j = inner;
				}
				else
				{
					weightedLayerer.qjrj(graph, layers, ldp);
				}
				if (additional != null)
				{
					graph.Ijbk(mq2m.Xq22);
				}
				return;
			}
			// An empty layers structure means a full layering is requested. Otherwise the nodes to
			// place are those flagged in the Rl8D.UlIR provider, and the call does nothing when
			// that provider is absent.
			bool noLayers = layers.Size() == 0;
			Lqf3 nodesToAssign = new Lqf3(64);
			IDataProvider layeredNodes;
			if (noLayers)
			{
				NqCc layeredMap = uhOT.chOk();
				layeredNodes = layeredMap;
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					// Incremental nodes are flagged as not layered and not collected; every other
					// node is collected for assignment.
					if (incrementalNodes != null && incrementalNodes.GetBool(node))
					{
						layeredMap.SetBool(node, false);
					}
					else
					{
						nodesToAssign.Add(node);
						layeredMap.SetBool(node, true);
					}
				}
				// Shortcut: when every node is to be placed, no extra weights exist and the core
				// layering already fits the partition grid, the core layerer alone produces the
				// result.
				if (nodesToAssign.Count == graph.yAmf() && graph.ijb7(PlLZ) == null && CoreLayeringFitsGrid(graph, coreLayerer))
				{
					RunCoreLayerer(graph, layers, ldp);
					return;
				}
			}
			else
			{
				layeredNodes = graph.ijb7(Rl8D.UlIR);
				if (layeredNodes == null)
				{
					return;
				}
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					if (layeredNodes.GetBool(node))
					{
						nodesToAssign.Add(node);
					}
				}
			}
			// The provider under wqu7.Uquk is asked once, with the graph itself as key, for the
			// per-node constraint provider.
			IDataProvider constraintProvider = graph.ijb7(wqu7.Uquk);
			if (constraintProvider == null)
			{
				nodeConstraints = null;
			}
			else
			{
				nodeConstraints = (IDataProvider)constraintProvider.Get(graph);
			}
			noLayerConstraints = !HasLayerConstraints(graph);
			workGraph = new vqgT();
			khli.Hhlk(graph, workGraph);
			additionalWeights = graph.ijb7(PlLZ);
			// representatives maps input nodes to work nodes, and groupedNodes maps each work node
			// to the input nodes it stands for; these two maps are kept in step by every later
			// merge.
			representatives = uhOT.chOk();
			groupedNodes = workGraph.IjbT();
			helperWeight = 0;
			edgeWeights = workGraph.Cjb0();
			minLengths = workGraph.Cjb0();
			// One work node per existing layer stands for all nodes of that layer, so existing
			// layers move as blocks and keep their order.
			rAp6[] existingLayerNodes = new rAp6[layers.Size()];
			NqCc layerPositions = uhOT.chOk();
			XqXT layerChainEdges = uhOT.ahOd();
			for (int index = 0; index < existingLayerNodes.Length; index++)
			{
				// Create a node for each layer.
				rAp6 layerNode = workGraph.tjbA();
				existingLayerNodes[index] = layerNode;
				int weight = 0;
				for (HhGx cell = layers.Hjgy(index).fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					rAp6 member = (rAp6)cell.AhGX;
					weight += member.YAp5();
					representatives.Set(member, layerNode);
					// Position codes decide later which existing nodes may take top or bottom
					// constraints: 4 for the only layer, 2 for the first, 3 for the last and 1 for
					// inner layers. Position 0 is treated as a node outside the existing layers.
					if (existingLayerNodes.Length == 1)
					{
						layerPositions.SetInt(member, 4);
					}
					else if (index == 0)
					{
						layerPositions.SetInt(member, 2);
					}
					else if (index == existingLayerNodes.Length - 1)
					{
						layerPositions.SetInt(member, 3);
					}
					else
					{
						layerPositions.SetInt(member, 1);
					}
				}
				groupedNodes.Set(layerNode, new Cqsf(layers.Hjgy(index).fj5h));
				// Consecutive layer nodes are chained with minimum length 2, one full layer in
				// doubled units. Each chain edge is weighted by the summed YAp5 values of the
				// lower layer's nodes and marked in layerChainEdges.
				if (index > 0)
				{
					rAp6 previous = existingLayerNodes[index - 1];
					zaldaNia.Algorithms.Edge chainEdge = workGraph.fjbV(previous, layerNode);
					layerChainEdges.SetBool(chainEdge, true);
					minLengths.SetInt(chainEdge, 2);
					edgeWeights.SetInt(chainEdge, weight);
				}
			}
			// Constraints name other nodes by their original object, so nodeById is keyed the same
			// way as constraint lookups.
			IDataProvider originalNodes = graph.ijb7(ElHJ.FlHK);
			nodeById = new Bqwq();
			if (originalNodes == null)
			{
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					nodeById[node] = node;
				}
			}
			else
			{
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					object original = originalNodes.Get(node) != null ? originalNodes.Get(node) : node;
					nodeById[original] = node;
				}
			}
			sameLayerEdges = new Phhn();
			// BuildLayerStructure is needed only when constraints or extra weights exist. Without
			// either, the method returns below before any later step reads the fields it sets.
			if (!noLayerConstraints || additionalWeights != null)
			{
				BuildLayerStructure(graph, (IDataProvider)layerPositions, (IDataProvider)layerChainEdges);
			}
			chOO hider = new chOO(graph);
			// Incremental nodes are hidden from the input graph during every layering below and
			// restored by xY6i before returning.
			if (incrementalNodes != null)
			{
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					if (incrementalNodes.GetBool(node))
					{
						hider.xjbP(node);
					}
				}
			}
			// With nothing to respect, the work graph is not used: RunCoreLayerer runs when rr()
			// holds or no layers exist, and Uq2j runs otherwise.
			if (noLayerConstraints && additionalWeights == null)
			{
				if (nodesToAssign.rr() | noLayers)
				{
					RunCoreLayerer(graph, layers, ldp);
				}
				else
				{
					new Uq2j().qjrj(graph, layers, ldp);
				}
				hider.xY6i();
				return;
			}
			// The constraint pipeline runs in a fixed order. Preliminary layers come first,
			// because AddEdgeConstraint orients helpers by them. Then one solve runs, and a second
			// only if some edge between non-incremental nodes landed in a single layer.
			AssignComponentLayers((zaldaNia.Algorithms.Graph)graph, layeredNodes);
			helperNodeEdges = uhOT.chOk();
			AddEdgeConstraints(graph);
			NqCc layering = uhOT.chOk();
			LayerWorkGraph(graph, layering, incrementalNodes);
			if (HasSameLayerEdges(graph, layering, incrementalNodes))
			{
				SeparateSameLayerEdges(layering, sameLayerEdges);
				LayerWorkGraph(graph, layering, incrementalNodes);
			}
			CompactComponents(graph, layering);
			int layerCount = 0;
			// Existing layers are renumbered by inserting empty layers in front of each one until
			// its index reaches the layer its first node received. Example: targets 1 and 3 for
			// two existing layers insert one layer at 0 and then one at 2, leaving the old layers
			// at 1 and 3.
			for (int index = 0; index < existingLayerNodes.Length; index++)
			{
				rAp6 member = ((Cqsf)groupedNodes.Get(existingLayerNodes[index])).CqsZ();
				int targetLayer = layering.GetInt(member);
				while (targetLayer > layerCount)
				{
					layers.HjgS(olD3.Normal, layerCount);
					layerCount++;
				}
				layerCount++;
			}
			// Each node to assign goes to its computed layer; layers are appended at the end until
			// that index exists.
			IIterator iterator = nodesToAssign.ri();
			while (iterator.HasNext())
			{
				rAp6 node = (rAp6)iterator.Next();
				int layer = layering.GetInt(node);
				while (layer >= layers.Size())
				{
					layers.HjgS(olD3.Normal, layers.Size());
				}
				layers.Hjgy(layer).Add(node);
			}
			hider.xY6i();
			nodeById.Clear();
		}

		/// <remarks>
		/// Whether any node of the graph has a user defined layer constraint.
		/// </remarks>
		private static bool HasNodeConstraints(LqyC graph)
		{
			IDataProvider constraintProvider = graph.ijb7(wqu7.Uquk);
			if (constraintProvider != null)
			{
				if (constraintProvider.Get(graph) != null)
				{
					IDataProvider constraints = (IDataProvider)constraintProvider.Get(graph);
					IDataProvider originalNodes = graph.ijb7(ElHJ.FlHK);
					for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
					{
						rAp6 node = cursor.qjnJ;
						// Constraints are keyed by the original node when ElHJ.FlHK supplies one,
						// matching the lookups in BuildLayerStructure and nodeById.
						object key = node;
						if (originalNodes != null && originalNodes.Get(node) != null)
						{
							key = originalNodes.Get(node);
						}
						if (constraints.Get(key) != null)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <remarks>
		/// Removes unused layers between the components of the layering.
		/// </remarks>
		private void CompactComponents(LqyC graph, NqCc layering)
		{
			IDataProvider gridCells = graph.ijb7(TlzK.slza);
			// Without the row structure built by BuildLayerStructure there are no boundary edges
			// or separators, and nothing is compacted.
			if (boundaryEdges == null || layerNodes == null || layerNodes.Length < 2)
			{
				return;
			}
			// Boundary edges and inner row separators are removed so that the components found
			// next are linked only by real constraints and edges, not through shared separator
			// nodes.
			IIterator edgeIterator = boundaryEdges.ri();
			while (edgeIterator.HasNext())
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edgeIterator.Next();
				if (workGraph.SjbO(edge))
				{
					workGraph.kjbl(edge);
				}
			}
			for (int i = 1; i < layerNodes.Length - 1; i++)
			{
				workGraph.ejbq(layerNodes[i]);
			}
			Cqsf[] components = AhRC.XhRr(workGraph);
			Cqsf[] componentMembers = new Cqsf[components.Length];
			// Each work component is translated into the input nodes its work nodes stand for;
			// work nodes without a group contribute nothing.
			for (int i = 0; i < components.Length; i++)
			{
				Cqsf component = components[i];
				componentMembers[i] = new Cqsf();
				for (gqJh cursor = component.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					Cqsf members = (Cqsf)groupedNodes.Get(cursor.qjnJ);
					if (members != null)
					{
						componentMembers[i].WqOY(members);
					}
				}
			}
			// rowMinLayer[r] is the smallest layer used by any node of row r, which is where that
			// row starts. Row 0 is forced to start at layer 0.
			int[] rowMinLayer = new int[layerNodes.Length - 1];
			for (int i = 0; i < rowMinLayer.Length; i++)
			{
				rowMinLayer[i] = int.MaxValue;
			}
			int maxLayer = 0;
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				int layer = layering.GetInt(node);
				maxLayer = Math.Max(maxLayer, layer);
				ihHA cell = gridCells != null ? (ihHA)gridCells.Get(node) : null;
				if (cell != null && cell.Bj5G != null && cell.Bj5G.jjg4() >= 0)
				{
					rowMinLayer[cell.Bj5G.jjg4()] = Math.Min(rowMinLayer[cell.Bj5G.jjg4()], layer);
				}
			}
			rowMinLayer[0] = 0;
			// rowOfLayer assigns each layer to the row it belongs to. Example: row starts 0, 4,
			// unused, 7 with largest layer 9 give layers 0 to 3 row 0, layers 4 to 6 row 1, and
			// layers 7 to 9 row 3.
			int[] rowOfLayer = new int[maxLayer + 1];
			int lastLayer = -1;
			int currentRow = 0;
			for (int row = 0; row < rowMinLayer.Length; row++)
			{
				int minLayer = rowMinLayer[row];
				if (minLayer == int.MaxValue)
				{
					continue;
				}
				for (int layer = lastLayer + 1; layer < minLayer; layer++)
				{
					rowOfLayer[layer] = currentRow;
				}
				currentRow = row;
				lastLayer = minLayer - 1;
			}
			for (int layer = lastLayer + 1; layer < rowOfLayer.Length; layer++)
			{
				rowOfLayer[layer] = currentRow;
			}
			// A component is shifted up only when all its members lie in one row, and then by the
			// gap between its smallest layer and that row's start. Example: a component at layers
			// 6 to 8 in a row starting at 4 moves to layers 4 to 6.
			for (int i = 0; i < componentMembers.Length; i++)
			{
				Cqsf members = componentMembers[i];
				if (members.Count == 0)
				{
					continue;
				}
				gqJh cursor = members.iqsw();
				int minLayer = layering.GetInt(cursor.qjnJ);
				int row = rowOfLayer[minLayer];
				bool sameRow = true;
				for (; cursor.vj5N(); cursor.fj57())
				{
					int layer = layering.GetInt(cursor.qjnJ);
					if (rowOfLayer[layer] != row)
					{
						sameRow = false;
						break;
					}
					minLayer = Math.Min(minLayer, layer);
				}
				if (!sameRow)
				{
					continue;
				}
				int shift = minLayer - rowMinLayer[row];
				if (shift <= 0)
				{
					continue;
				}
				for (gqJh memberCursor = members.iqsw(); memberCursor.vj5N(); memberCursor.fj57())
				{
					rAp6 member = memberCursor.qjnJ;
					layering.SetInt(member, layering.GetInt(member) - shift);
				}
			}
		}

		/// <remarks>
		/// Whether an edge between two already layered nodes ends up within a single layer.
		/// </remarks>
		private bool HasSameLayerEdges(LqyC graph, NqCc layering, NqCc excludedNodes)
		{
			if (ignoreSameLayerEdges)
			{
				return false;
			}
			// Edges touching an excluded node are skipped, since LayerWorkGraph writes no layer
			// for excluded nodes.
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge e = cursor.SjnK;
				if (excludedNodes != null)
				{
					if (excludedNodes.GetBool(e.Source) || excludedNodes.GetBool(e.Target))
					{
						continue;
					}
				}
				if (layering.GetInt(e.Source) == layering.GetInt(e.Target))
				{
					return true;
				}
			}
			return false;
		}

		/// <remarks>
		/// Replaces the helper nodes by direct edges between the nodes they connect.
		/// </remarks>
		private void SeparateSameLayerEdges(NqCc layering, Phhn addedEdges)
		{
			// Turns each helper into a direct edge now that layers are known, so the second solve
			// keeps a fixed direction and a minimum gap. Pairs that ended in one layer are ordered
			// afterwards by a topological order.
			Cqsf sameLayerHelpers = new Cqsf();
			Vqa3 firstEnds = new Vqa3();
			Vqa3 secondEnds = new Vqa3();
			// Both out-neighbours are recorded before any helper is removed, because removing a
			// helper takes its edges with it.
			for (gqJh cursor = helperNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 helper = cursor.qjnJ;
				gqJh successors = helper.HApe();
				rAp6 first = successors.qjnJ;
				successors.fj57();
				rAp6 second = successors.qjnJ;
				firstEnds.a((object)helper, (object)first);
				secondEnds.a((object)helper, (object)second);
			}
			for (gqJh cursor = helperNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				workGraph.ejbq(cursor.qjnJ);
			}
			Iqap boundary = new Iqap((System.Collections.Generic.IEnumerable<object>)boundaryEdges);
			for (gqJh cursor = helperNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 helper = cursor.qjnJ;
				rAp6 first = (rAp6)firstEnds.b((object)helper);
				rAp6 second = (rAp6)secondEnds.b((object)helper);
				int firstLayer = layering.GetInt(((Cqsf)groupedNodes.Get(first)).CqsZ());
				int secondLayer = layering.GetInt(((Cqsf)groupedNodes.Get(second)).CqsZ());
				if (first == second)
				{
					continue;
				}
				if (firstLayer == secondLayer)
				{
					sameLayerHelpers.Add(helper);
					continue;
				}
				// Ends in different layers get an edge from the upper end to the lower one with
				// minimum length twice their layer distance, so the current gap becomes a lower
				// bound. Example: layers 2 and 5 give minimum length 6. An existing edge is
				// reused, with length and weight only raised, unless it is a boundary edge.
				if (firstLayer < secondLayer)
				{
					zaldaNia.Algorithms.Edge edge = first.aApi(second);
					if (edge == null || boundary.c((object)edge))
					{
						edge = workGraph.fjbV(first, second);
						minLengths.SetInt(edge, 2 * (secondLayer - firstLayer));
						edgeWeights.SetInt(edge, 1);
					}
					else
					{
						minLengths.SetInt(edge, Math.Max(minLengths.GetInt(edge), 2 * (secondLayer - firstLayer)));
						edgeWeights.SetInt(edge, Math.Max(edgeWeights.GetInt(edge), 1));
					}
				}
				else
				{
					zaldaNia.Algorithms.Edge edge = first.EApM(second);
					if (edge == null || boundary.c((object)edge))
					{
						edge = workGraph.fjbV(second, first);
						minLengths.SetInt(edge, 2 * (firstLayer - secondLayer));
						edgeWeights.SetInt(edge, 1);
					}
					else
					{
						minLengths.SetInt(edge, Math.Max(minLengths.GetInt(edge), 2 * (firstLayer - secondLayer)));
						edgeWeights.SetInt(edge, Math.Max(edgeWeights.GetInt(edge), 1));
					}
				}
			}
			// A topological order of the work graph, now including the new edges, gives the
			// direction for pairs in one layer. Orienting each such edge along that order keeps it
			// from closing a cycle while the work graph is acyclic.
			NqCc topologicalLayering = workGraph.IjbT();
			khjP.Jhj9(khjP.HhjY(workGraph), topologicalLayering);
			for (gqJh cursor = sameLayerHelpers.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 helper = cursor.qjnJ;
				rAp6 first = (rAp6)firstEnds.b((object)helper);
				int firstIndex = topologicalLayering.GetInt(first);
				rAp6 second = (rAp6)secondEnds.b((object)helper);
				int secondIndex = topologicalLayering.GetInt(second);
				if (firstIndex > secondIndex)
				{
					zaldaNia.Algorithms.Edge edge = first.EApM(second);
					if (edge == null || boundary.c((object)edge))
					{
						edge = workGraph.fjbV(second, first);
						minLengths.SetInt(edge, 2);
						edgeWeights.SetInt(edge, 1);
					}
					else
					{
						minLengths.SetInt(edge, Math.Max(minLengths.GetInt(edge), 2));
					}
				}
				else
				{
					zaldaNia.Algorithms.Edge edge = first.aApi(second);
					if (edge == null || boundary.c((object)edge))
					{
						edge = workGraph.fjbV(first, second);
						minLengths.SetInt(edge, 2);
						edgeWeights.SetInt(edge, 1);
					}
					else
					{
						minLengths.SetInt(edge, Math.Max(minLengths.GetInt(edge), 2));
					}
				}
			}
			workGraph.Djb6(topologicalLayering);
		}

		/// <remarks>
		/// Removes edges until the graph is acyclic and returns the removed edges.
		/// Edges with the lowest weight are removed first.
		/// </remarks>
		internal static Phhn b(zaldaNia.Algorithms.Graph graph, IDataProvider weights)
		{
			Phhn removedEdges = new Phhn();
			// An acyclic graph, which includes one without edges, returns at once, so graph.uApV
			// below always names an edge.
			if (ihRE.fhRe(graph))
			{
				return removedEdges;
			}
			// Without weights every edge counts 1, which leads to the unweighted branch below.
			if (weights == null)
			{
				weights = Jh3E.oh3x((object)1);
			}
			bool weighted = false;
			XqXT remainingWeights = uhOT.ahOd();
			int firstWeight = weights.GetInt(graph.uApV);
			// Edges flagged by gAy7 are removed and reported at once. Weights are copied so they
			// can be used up during the cycle search, and weighted becomes true as soon as one
			// weight differs from the first edge's.
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (edge.gAy7())
				{
					removedEdges.Add(edge);
					graph.kjbl(edge);
				}
				int weight = weights.GetInt(edge);
				remainingWeights.SetInt(edge, weight);
				if (weight != firstWeight)
				{
					weighted = true;
				}
			}
			// Nodes with EApx() at most 1 are hidden while cycles are searched: leafHider holds
			// them for the whole call and cycleHider holds cycle sources until re-insertion
			// starts.
			chOO leafHider = new chOO(graph);
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (node.EApx() <= 1)
				{
					leafHider.xjbP(node);
				}
			}
			Phhn cycleEdges = new Phhn();
			chOO cycleHider = new chOO(graph);
			Phhn cycle;
			// Each found cycle is broken. Unweighted, all its edges are removed. Weighted, the
			// smallest remaining weight on the cycle is subtracted from each of its edges and
			// those reaching 0 are removed, so light edges go first. Example: weights 3, 5, 2
			// become 1, 3, 0, and only the third edge is removed.
			while (!(cycle = Hhhj.Hhh3(graph, true)).kqOp())
			{
				int minWeight;
				if (!weighted)
				{
					minWeight = 1;
				}
				else
				{
					minWeight = int.MaxValue;
					for (fqJR cycleCursor = cycle.thhs(); cycleCursor.vj5N(); cycleCursor.fj57())
					{
						int weight = remainingWeights.GetInt(cycleCursor.SjnK);
						if (weight < minWeight)
						{
							minWeight = weight;
						}
					}
				}
				Cqsf sources = new Cqsf();
				for (fqJR cycleCursor = cycle.thhs(); cycleCursor.vj5N(); cycleCursor.fj57())
				{
					zaldaNia.Algorithms.Edge edge = cycleCursor.SjnK;
					sources.Add(edge.Source);
					if (!weighted)
					{
						cycleEdges.Add(edge);
						graph.kjbl(edge);
					}
					else
					{
						int rest = remainingWeights.GetInt(edge) - minWeight;
						remainingWeights.SetInt(edge, rest);
						if (rest == 0)
						{
							cycleEdges.Add(edge);
							graph.kjbl(edge);
						}
					}
				}
				for (gqJh nodeCursor = sources.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
				{
					rAp6 node = nodeCursor.qjnJ;
					if (node.EApx() <= 1)
					{
						cycleHider.xjbP(node);
					}
				}
			}
			// Removed cycle edges are re-inserted, heaviest original weight first. Forward edges
			// simply stay. A backward edge stays out only if its source is reachable from its
			// target; otherwise it stays and the topological numbers are recomputed to include it.
			cycleHider.xY6i();
			if (weighted)
			{
				cycleEdges.iqOg(new ElLC.slnm(weights));
			}
			int[] topologicalNumbers = new int[graph.yAmf()];
			khjP.Bhjj(graph, topologicalNumbers);
			for (fqJR cursor = cycleEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				graph.hjbR(edge);
				if (topologicalNumbers[edge.Source.mApJ()] > topologicalNumbers[edge.Target.mApJ()])
				{
					if (IsReachable(edge.Target, edge.Source, topologicalNumbers))
					{
						graph.kjbl(edge);
						removedEdges.Add(edge);
					}
					else
					{
						khjP.Bhjj(graph, topologicalNumbers);
					}
				}
			}
			leafHider.xY6i();
			return removedEdges;
		}

		/// <remarks>
		/// Whether target can be reached from source using only nodes with a lower topological number than target.
		/// </remarks>
		private static bool IsReachable(rAp6 source, rAp6 target, int[] topologicalNumbers)
		{
			if (source == target)
			{
				return true;
			}
			// Because the numbers follow a topological order, a path to target can only pass
			// through nodes numbered below it, so every other node is skipped.
			int limit = topologicalNumbers[target.mApJ()];
			Cqsf queue = new Cqsf(source);
			Iqap visited = new Iqap();
			visited.b((object)source);
			while (!queue.kqOp())
			{
				for (gqJh successors = queue.GqsS().LApb(); successors.vj5N(); successors.fj57())
				{
					rAp6 successor = successors.qjnJ;
					if (successor == target)
					{
						return true;
					}
					if (topologicalNumbers[successor.mApJ()] >= limit)
					{
						continue;
					}
					if (visited.c((object)successor))
					{
						continue;
					}
					visited.b((object)successor);
					queue.Add(successor);
				}
			}
			return false;
		}

		/// <remarks>
		/// Adds the constraints for all edges that connect layered nodes.
		/// </remarks>
		private void AddEdgeConstraints(LqyC graph)
		{
			helperNodes = new Cqsf();
			// helperWeight ends above the summed weight of all constrained edges, so a helper's
			// strong edge outweighs all edge weights together. Example: three edges of weight 1
			// and no order constraints give 13.
			helperWeight += 10;
			for (fqJR cursor = sameComponentEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				helperWeight += GetEdgeWeight(cursor.SjnK);
			}
			for (fqJR cursor = crossComponentEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				helperWeight += GetEdgeWeight(cursor.SjnK);
			}
			for (fqJR cursor = sameComponentEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				AddEdgeConstraint(cursor.SjnK, graph);
			}
			for (fqJR cursor = crossComponentEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				AddEdgeConstraint(cursor.SjnK, graph);
			}
		}

		/// <summary>
		/// Adds the work graph constraint for one original edge between different representatives.
		/// When the row ranges of its ends do not overlap, the row order fixes the direction and a
		/// direct edge of length 2 carries the edge weight. Otherwise a helper is added with the
		/// end of smaller preliminary layer first, or flagged sameLayer when both are equal.
		/// </summary>
		private void AddEdgeConstraint(zaldaNia.Algorithms.Edge edge, LqyC graph)
		{
			rAp6 source = (rAp6)representatives.Get(edge.Source);
			rAp6 target = (rAp6)representatives.Get(edge.Target);
			// May occur if both nodes are represented by the same node.
			if (source == target)
			{
				return;
			}
			Fq1H sourceRows = Fq1H.a(edge.Source, graph);
			Fq1H targetRows = Fq1H.a(edge.Target, graph);
			// Example: source in rows 0 to 0 and target in rows 2 to 3 fail the first test (0 > 3)
			// but pass the second (2 > 0), and since 0 <= 3 the edge runs from source to target.
			if (sourceRows.b() > targetRows.a() || targetRows.b() > sourceRows.a())
			{
				zaldaNia.Algorithms.Edge constraintEdge;
				if (sourceRows.b() <= targetRows.a())
				{
					constraintEdge = workGraph.fjbV(source, target);
				}
				else
				{
					constraintEdge = workGraph.fjbV(target, source);
				}
				int weight = GetEdgeWeight(edge);
				edgeWeights.SetInt(constraintEdge, weight);
				minLengths.SetInt(constraintEdge, 2);
				return;
			}
			int sourceLayer = layerIndices.GetInt(source);
			int targetLayer = layerIndices.GetInt(target);
			if (sourceLayer < targetLayer)
			{
				AddHelperNode(source, target, edge, false);
				return;
			}
			if (sourceLayer == targetLayer)
			{
				AddHelperNode(source, target, edge, true);
				return;
			}
			AddHelperNode(target, source, edge, false);
		}

		/// <remarks>
		/// Get the cost of an edge. If a cost mapping was installed by the user, we honor the cost.
		/// Otherwise we return 1.
		/// </remarks>
		private int GetEdgeWeight(zaldaNia.Algorithms.Edge edge)
		{
			if (additionalWeights != null)
			{
				// Negative extra weights count as 0.
				return System.Math.Max(0, additionalWeights.GetInt(edge));
			}
			return 1;
		}

		/// <remarks>
		/// Connects two nodes by a helper node.
		/// </remarks>
		private void AddHelperNode(rAp6 first, rAp6 second, zaldaNia.Algorithms.Edge edge, bool sameLayer)
		{
			// The helper gets edges to both ends. The edge to first carries helperWeight with
			// length 0. The edge to second carries the original edge weight with length 2, or
			// helperWeight and length 0 when both ends are to share a layer. helperNodeEdges keeps
			// the original edge for each helper.
			rAp6 helper = workGraph.tjbA();
			helperNodes.Add(helper);
			helperNodeEdges.Set(helper, edge);
			zaldaNia.Algorithms.Edge e1 = workGraph.fjbV(helper, first);
			edgeWeights.SetInt(e1, helperWeight);
			minLengths.SetInt(e1, 0);
			zaldaNia.Algorithms.Edge e2 = workGraph.fjbV(helper, second);
			int len = GetEdgeWeight(edge);
			edgeWeights.SetInt(e2, sameLayer ? helperWeight : len);
			minLengths.SetInt(e2, sameLayer ? 0 : 2);
		}

		/// <remarks>
		/// Checks whether the core layerer can be used directly to layer the components.
		/// </remarks>
		private bool UsesSimpleCoreLayerer()
		{
			// Only hlS6, YlS3 and dlLg, after unwrapping, are used directly by
			// AssignComponentLayers; any other core is replaced by a YlS3 there.
			object layerer = FindCoreLayerer(coreLayerer);
			return layerer is hlS6 || layerer is YlS3 || layerer is dlLg;
		}

		/// <remarks>
		/// Finds the core layerer of the specified layerer
		/// </remarks>
		private static object FindCoreLayerer(UqAo layerer)
		{
			// Unwraps at most one olfl and then at most one NqUY; deeper nesting is returned as
			// found.
			object current = layerer;
			if (current is olfl)
			{
				current = ((olfl)current).XY3j;
			}
			if (current is NqUY)
			{
				current = ((NqUY)current).a();
			}
			return current;
		}

		/// <remarks>
		/// Computes the layering the specified layerer would create for the graph.
		/// </remarks>
		private static IDataProvider ComputeCoreLayering(LqyC graph, UqAo layerer)
		{
			if (layerer == null)
			{
				return null;
			}
			// An rlDZ core reuses the layering stored under rlDZ.KlDy instead of computing one.
			if (FindCoreLayerer(layerer) is rlDZ)
			{
				return graph.ijb7(rlDZ.KlDy);
			}
			// Other layerers run on an rqyb copy of the graph, and the copy's layers are mapped
			// back to the input nodes through Ajah.
			rqyb copy = new rqyb(graph);
			NqCc copyLayers = copy.IjbT();
			Phhn reversedEdges = new Phhn();
			new wqmJ(layerer).njrP(copy, copyLayers, reversedEdges);
			NqCc layering = uhOT.chOk();
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 copyNode = copy.Ajah(cursor.qjnJ);
				layering.SetInt(cursor.qjnJ, copyLayers.GetInt(copyNode));
			}
			return layering;
		}

		/// <returns>
		/// <see langword="true"/> if the layering of the core layerer already fits the partition rows,
		/// <see langword="false"/> otherwise
		/// </returns>
		private static bool CoreLayeringFitsGrid(LqyC graph, UqAo layerer)
		{
			// Without a grid the answer is false, so the shortcut in the entry method is only
			// taken for graphs with partition rows; any node constraint also rules it out.
			if (TlzK.qlzC(graph) == null)
			{
				return false;
			}
			if (HasNodeConstraints(graph))
			{
				return false;
			}
			return IsLayeringCompatible(graph, ComputeCoreLayering(graph, layerer));
		}

		/// <returns>
		/// <see langword="true"/> if the layering places the nodes of each layer in a single partition row
		/// and the rows do not decrease with the layers, <see langword="false"/> otherwise
		/// </returns>
		private static bool IsLayeringCompatible(LqyC graph, IDataProvider layering)
		{
			IDataProvider gridCells = graph.ijb7(TlzK.slza);
			if (layering == null)
			{
				return false;
			}
			if (gridCells == null)
			{
				return false;
			}
			// Nodes are sorted by the comparator aA0I.IA0S builds from the layering. Walking them,
			// the row index may never drop, and two nodes in one layer must share a row. Each node
			// is compared only with the last node that had a grid cell. Example: (layer 0, row 0),
			// (layer 1, row 0), (layer 1, row 1) fails at the third node.
			Cqsf nodes = new Cqsf(graph.Vjbm());
			nodes.iqOg(aA0I.IA0S(layering));
			int lastRow = -1, lastLayer = -1;
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				ihHA cell = (ihHA)gridCells.Get(node);
				if (cell == null)
				{
					continue;
				}
				int layer = layering.GetInt(node);
				int row = cell.Bj5G.jjg4();
				if (row < lastRow)
				{
					return false;
				}
				if (layer == lastLayer && row != lastRow)
				{
					return false;
				}
				lastLayer = layer;
				lastRow = row;
			}
			return true;
		}

		/// <remarks>
		/// Assigns preliminary layer indices to the nodes of the modified graph.
		/// </remarks>
		private void AssignComponentLayers(zaldaNia.Algorithms.Graph graph, IDataProvider layeredNodes)
		{
			layerIndices = workGraph.IjbT();
			crossComponentEdges = new Phhn();
			sameComponentEdges = new Phhn();
			Phhn reversedEdges = new Phhn();
			Phhn temporaryEdges = new Phhn();
			// Edges of the top and bottom layer nodes are hidden so components are computed
			// without them. They come back before those two nodes get their layer indices.
			chOO hider = new chOO(workGraph);
			if (topLayerNode != null)
			{
				hider.xjbP(topLayerNode.QApv());
			}
			if (bottomLayerNode != null)
			{
				hider.xjbP(bottomLayerNode.QApv());
			}
			NqCc componentIds = workGraph.IjbT();
			AhRC.qhRt(workGraph, componentIds);
			XqXT weights = uhOT.ahOd();
			// Existing work edges weigh the input graph's edge count plus one and temporary edges
			// weigh 1, so on any cycle through a temporary edge, cycle breaking cuts temporary
			// edges first.
			int defaultWeight = graph.vAmy() + 1;
			for (fqJR cursor = workGraph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				weights.SetInt(cursor.SjnK, defaultWeight);
			}
			XqXT originalEdges = uhOT.ahOd();
			workGraph.ujeh(originalEdgesKey, originalEdges);
			// Each original edge with at least one layered end becomes a temporary edge between
			// the representatives, remembered in originalEdges. Its same or cross component class
			// uses component ids computed before any temporary edge existed.
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (!layeredNodes.GetBool(edge.Source) && !layeredNodes.GetBool(edge.Target))
				{
					continue;
				}
				rAp6 source = (rAp6)representatives.Get(edge.Source);
				rAp6 target = (rAp6)representatives.Get(edge.Target);
				if (source == target)
				{
					continue;
				}
				int sourceComponent = componentIds.GetInt(source);
				int targetComponent = componentIds.GetInt(target);
				zaldaNia.Algorithms.Edge temporaryEdge = workGraph.fjbV(source, target);
				originalEdges.Set(temporaryEdge, edge);
				weights.SetInt(temporaryEdge, 1);
				temporaryEdges.Add(temporaryEdge);
				if (sourceComponent == targetComponent)
				{
					sameComponentEdges.Add(edge);
				}
				else
				{
					crossComponentEdges.Add(edge);
				}
			}
			// After cycles are broken, every component is linked from topLayerNode so all of them
			// hang off the top node for the layerer.
			b((zaldaNia.Algorithms.Graph)workGraph, (IDataProvider)weights);
			Cqsf[] components = AhRC.XhRr(workGraph);
			for (int i = 0; i < components.Length; i++)
			{
				rAp6 first = components[i].CqsZ();
				if (first != topLayerNode)
				{
					workGraph.fjbV(topLayerNode, first);
				}
			}
			UqAo layerer;
			if (UsesSimpleCoreLayerer())
			{
				layerer = coreLayerer;
			}
			else
			{
				layerer = new YlS3();
			}
			// The layerer returns the largest layer, which places bottomLayerNode one below it.
			// Reversed edges are turned back, and temporary edges that survived are deleted, so
			// only the layer indices remain.
			int maxLayer = new wqmJ(layerer).njrP(workGraph, layerIndices, reversedEdges);
			workGraph.Ijbk(originalEdgesKey);
			for (fqJR cursor = reversedEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				workGraph.ReverseEdge(cursor.SjnK);
			}
			for (fqJR cursor = temporaryEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (workGraph.SjbO(edge))
				{
					workGraph.kjbl(edge);
				}
			}
			hider.xY6i();
			if (topLayerNode != null)
			{
				layerIndices.SetInt(topLayerNode, -1);
			}
			if (bottomLayerNode != null)
			{
				layerIndices.SetInt(bottomLayerNode, maxLayer + 1);
			}
			workGraph.Djb6(componentIds);
		}

		/// <remarks>
		/// Layers each component of the modified graph and writes the layers of the
		/// represented nodes into the given layering.
		/// </remarks>
		private int LayerWorkGraph(LqyC graph, NqCc layering, NqCc excludedNodes)
		{
			// Each connected component is solved on its own by ohYl.JhYh with edgeWeights and
			// minLengths while the filter keeps just that component visible. Every input node gets
			// the layer of its work node unless excludedNodes flags it.
			NqCc workLayering = workGraph.IjbT();
			NqCc nodeLayers = graph.IjbT();
			NqCc componentIds = workGraph.IjbT();
			int componentCount = AhRC.qhRt(workGraph, componentIds);
			GhOA componentFilter = new GhOA(workGraph, componentIds);
			for (int component = 0; component < componentCount; component++)
			{
				componentFilter.OY6v((object)component);
				ohYl.JhYh(workGraph, workLayering, edgeWeights, minLengths, long.MaxValue);
				for (gqJh cursor = workGraph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					int layer = workLayering.GetInt(node);
					Cqsf members = (Cqsf)groupedNodes.Get(node);
					if (members == null)
					{
						continue;
					}
					for (gqJh memberCursor = members.iqsw(); memberCursor.vj5N(); memberCursor.fj57())
					{
						rAp6 member = memberCursor.qjnJ;
						if (excludedNodes == null || !excludedNodes.GetBool(member))
						{
							nodeLayers.SetInt(member, layer);
						}
					}
				}
			}
			// rlDZ.RYON turns the raw values in nodeLayers into the final layering, and its count
			// is returned after the temporary maps are released.
			int layerCount = new rlDZ().RYON(graph, nodeLayers, layering);
			graph.Djb6(nodeLayers);
			workGraph.Djb6(workLayering);
			workGraph.Djb6(componentIds);
			componentFilter.xY6i();
			return layerCount;
		}

		/// <summary>
		/// Runs the core layerer wrapped in an olfl unless it already is an olfl or an rlDZ, and
		/// returns the resulting number of layers.
		/// </summary>
		private int RunCoreLayerer(LqyC graph, TVhJ layers, pVhg ldp)
		{
			if ((object)coreLayerer is olfl || (object)coreLayerer is rlDZ)
			{
				coreLayerer.qjrj(graph, layers, ldp);
				return layers.Size();
			}
			new olfl(coreLayerer).qjrj(graph, layers, ldp);
			return layers.Size();
		}

		/// <summary>
		/// Throws when the work graph still contains a cycle.
		/// </summary>
		protected virtual void HY3i()
		{
			if (!ihRE.fhRe(workGraph))
			{
				throw new ArgumentException("Circular constraints detected");
			}
		}

		/// <remarks>
		/// Whether the graph has edge weights that are not positive or differ from each other.
		/// </remarks>
		private static bool HasVaryingEdgeWeights(LqyC graph)
		{
			// Example: weights 1, 1, 1 give false; weights 1, 2 give true; a single weight of 0
			// gives true. A graph without edges or without the rlDQ.sl8H provider gives false.
			IDataProvider weights = graph.ijb7(rlDQ.sl8H);
			if (weights == null)
			{
				return false;
			}
			if (graph.vAmy() == 0)
			{
				return false;
			}
			double firstWeight = weights.GetDouble(graph.uApV);
			for (fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
			{
				double edgeWeight = weights.GetDouble(edgeCursor.SjnK);
				if (edgeWeight <= 0)
				{
					return true;
				}
				if (edgeWeight != firstWeight)
				{
					return true;
				}
			}
			return false;
		}

		/// <remarks>
		/// Whether the graph has partition rows or user defined layer constraints.
		/// </remarks>
		private static bool HasLayerConstraints(LqyC graph)
		{
			if (TlzK.qlzC(graph) != null)
			{
				return true;
			}
			if (HasNodeConstraints(graph))
			{
				return true;
			}
			return false;
		}

		/// <remarks>
		/// Finds a path between the two nodes along which they may be merged, or <see langword="null"/>
		/// if a path requires a positive distance.
		/// </remarks>
		private Cqsf FindMergePath(rAp6 source, rAp6 target)
		{
			if (source == null || target == null)
			{
				return null;
			}
			if (source == target)
			{
				return null;
			}
			// Merging is allowed only when the ends may share a layer. With no path either way,
			// the pair itself is returned. A path whose summed lengths are 0 is returned with
			// every node on it, because those nodes lie between the two ends. Any positive length
			// forces a gap and yields null.
			Cqsf path = new Cqsf();
			int length = FindLongestPath(workGraph, source, target, (IDataProvider)minLengths, path);
			// FindLongestPath signals a missing path by an empty path rather than by its length,
			// so emptiness is what is tested.
			if (path.kqOp())
			{
				int reverseLength = FindLongestPath(workGraph, target, source, (IDataProvider)minLengths, path);
				if (path.kqOp())
				{
					path.Add(source);
					path.Add(target);
					return path;
				}
				if (reverseLength <= 0)
				{
					return path;
				}
				return null;
			}
			if (length > 0)
			{
				return null;
			}
			return path;
		}

		/// <remarks>
		/// Computes a longest path from <code>source</code> to <code>target</code> in topological order.
		/// The path is stored in <code>path</code> and its length is returned.
		/// </remarks>
		private static int FindLongestPath(zaldaNia.Algorithms.Graph graph, rAp6 source, rAp6 target, IDataProvider lengths, Cqsf path)
		{
			path.Clear();
			// Distance -1 marks nodes not reached from source. The walk starts at source in
			// topological order, since earlier nodes cannot be reached. If target is never reached
			// or precedes source, 0 is returned with an empty path.
			int[] distance = new int[graph.qAm8()];
			Mqfm.b(distance, -1);
			distance[source.mApJ()] = 0;
			rAp6[] predecessors = new rAp6[graph.qAm8()];
			gqJh cursor = khjP.HhjY(graph).iqsw();
			while (cursor.vj5N() && cursor.qjnJ != source)
			{
				cursor.fj57();
			}
			for (; cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (distance[node.mApJ()] < 0)
				{
					if (node == target)
					{
						return 0;
					}
					continue;
				}
				if (node == target)
				{
					// Predecessors are followed from target back to source, whose predecessor
					// stays null, and each node is passed to bqOR.
					for (rAp6 current = target; current != null; current = predecessors[current.mApJ()])
					{
						path.bqOR(current);
					}
					return distance[node.mApJ()];
				}
				for (fqJR outCursor = node.BApE(null); outCursor.vj5N(); outCursor.fj57())
				{
					zaldaNia.Algorithms.Edge edge = outCursor.SjnK;
					int targetIndex = edge.Target.mApJ();
					// An unreached node has no predecessor, so its first relaxation always sets
					// its distance.
					if (predecessors[targetIndex] == null || distance[node.mApJ()] + lengths.GetInt(edge) > distance[targetIndex])
					{
						predecessors[targetIndex] = node;
						distance[targetIndex] = distance[node.mApJ()] + lengths.GetInt(edge);
					}
				}
			}
			return 0;
		}

		/// <remarks>
		/// Creates the layer nodes of the partition rows, connects the represented nodes to them
		/// and applies the user defined layer constraints.
		/// </remarks>
		private void BuildLayerStructure(LqyC graph, IDataProvider layerPositions, IDataProvider layerChainEdges)
		{
			IDataProvider originalNodes = graph.ijb7(ElHJ.FlHK);
			topLayerNode = workGraph.tjbA();
			groupedNodes.Set(topLayerNode, new Cqsf());
			bottomLayerNode = workGraph.tjbA();
			groupedNodes.Set(bottomLayerNode, new Cqsf());
			boundaryEdges = new Lqf3();
			TlzK grid = TlzK.qlzC(graph);
			layerNodes = null;
			int rowCount;
			// With fewer than two partition rows, one row lies between the top and bottom nodes,
			// joined by a boundary edge of length 0 and weight 0.
			if (grid == null || grid.eYFs().Count <= 1)
			{
				layerNodes = new rAp6[2];
				layerNodes[0] = topLayerNode;
				layerNodes[1] = bottomLayerNode;
				zaldaNia.Algorithms.Edge edge = workGraph.fjbV(layerNodes[0], layerNodes[1]);
				boundaryEdges.Add(edge);
				minLengths.SetInt(edge, 0);
				edgeWeights.SetInt(edge, 0);
				rowCount = 1;
			}
			else
			{
				// layerNodes[i] separates row i-1 from row i. Separator edges have length 1 at
				// both ends and 2 inside, for example top -1- L1 -2- L2 -1- bottom for three rows.
				// Members then sit on the odd offsets between separators, so adjacent rows end at
				// least one full layer apart.
				rowCount = grid.eYFs().Count;
				layerNodes = new rAp6[rowCount + 1];
				layerNodes[0] = topLayerNode;
				layerNodes[rowCount] = bottomLayerNode;
				for (int i = 1; i < rowCount; i++)
				{
					layerNodes[i] = workGraph.tjbA();
					zaldaNia.Algorithms.Edge edge = workGraph.fjbV(layerNodes[i - 1], layerNodes[i]);
					if (i == 1)
					{
						minLengths.SetInt(edge, 1);
					}
					else
					{
						minLengths.SetInt(edge, 2);
					}
					edgeWeights.SetInt(edge, 0);
				}
				zaldaNia.Algorithms.Edge lastEdge = workGraph.fjbV(layerNodes[rowCount - 1], layerNodes[rowCount]);
				minLengths.SetInt(lastEdge, 1);
				edgeWeights.SetInt(lastEdge, 0);
			}
			qqOh mergeConstraints = new qqOh();
			qqOh orderConstraints = new qqOh();
			// Each input node is tied to its row range by an edge from the separator above its
			// first row and one to the separator below its last row. These have length 1, or 0 and
			// recorded as boundary edges at the very top and bottom. A representative that is that
			// separator itself gets no edge.
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				int position = layerPositions.GetInt(node);
				rAp6 representative = GetRepresentative(node);
				Fq1H rows = Fq1H.a(node, graph);
				rAp6 rowStart = layerNodes[rows.b()];
				if (rowStart != representative)
				{
					zaldaNia.Algorithms.Edge edge = workGraph.fjbV(rowStart, representative);
					int minLength;
					if (rows.b() != 0)
					{
						minLength = 1;
					}
					else
					{
						minLength = 0;
						boundaryEdges.Add(edge);
					}
					minLengths.SetInt(edge, minLength);
					edgeWeights.SetInt(edge, 0);
				}
				rAp6 rowEnd = layerNodes[rows.a() + 1];
				if (rowEnd != representative)
				{
					zaldaNia.Algorithms.Edge edge = workGraph.fjbV(representative, rowEnd);
					int minLength;
					if (rows.a() != layerNodes.Length - 2)
					{
						minLength = 1;
					}
					else
					{
						minLength = 0;
						boundaryEdges.Add(edge);
					}
					minLengths.SetInt(edge, minLength);
					edgeWeights.SetInt(edge, 0);
				}
				kq0M topConstraint = null;
				kq0M bottomConstraint = null;
				object key = node;
				if (originalNodes != null && originalNodes.Get(node) != null)
				{
					key = originalNodes.Get(node);
				}
				if (nodeConstraints == null)
				{
					continue;
				}
				qqOh constraints = (qqOh)nodeConstraints.Get(key);
				if (constraints == null)
				{
					continue;
				}
				// Relative constraints (types 0, -1, 1) need a known other node and are ignored
				// when both nodes sit in existing layers. Type 0 is kept only for overlapping row
				// ranges. Types -1 and 1 are kept only if the rows allow that order, each adding
				// its a() to helperWeight. Types 2 and -2 keep the constraint with the highest
				// YjL0 value.
				for (WVYw constraintCursor = constraints.Cursor(); constraintCursor.vj5N(); constraintCursor.fj57())
				{
					object current = constraintCursor.sj55;
					if (!(current is kq0M))
					{
						continue;
					}
					kq0M constraint = (kq0M)current;
					sbyte type = constraint.b();
					if ((type == 0 || type == -1 || type == 1) && nodeById[constraint.c()] != null)
					{
						rAp6 other = (rAp6)nodeById[constraint.c()];
						if (layerPositions.GetInt(other) != 0 && position != 0)
						{
							continue;
						}
						Fq1H otherRows = Fq1H.a(other, graph);
						if (type == 0)
						{
							int first = Math.Max(rows.b(), otherRows.b());
							int last = Math.Min(rows.a(), otherRows.a());
							if (first <= last)
							{
								mergeConstraints.Add(new ElLC.Kln9(node, constraint));
							}
						}
						else if (type == -1)
						{
							if (otherRows.b() <= rows.a())
							{
								orderConstraints.Add(new ElLC.Kln9(node, constraint));
								helperWeight += constraint.a();
							}
						}
						else
						{
							if (rows.a() <= otherRows.a())
							{
								orderConstraints.Add(new ElLC.Kln9(node, constraint));
								helperWeight += constraint.a();
							}
						}
					}
					else if (type == 2)
					{
						// Type 2 applies to new nodes or those in the first or only existing
						// layer, and only when the node's rows start at row 0.
						if ((position == 0 || position == 2 || position == 4) && rows.b() == 0)
						{
							if (topConstraint == null || topConstraint.YjL0() < constraint.YjL0())
							{
								topConstraint = constraint;
							}
						}
					}
					else if (type == -2)
					{
						// Type -2 applies to new nodes or those in the last or only existing
						// layer, and only when the node's rows end at the last row.
						if ((position == 0 || position == 3 || position == 4) && rows.a() == rowCount - 1)
						{
							if (bottomConstraint == null || bottomConstraint.YjL0() < constraint.YjL0())
							{
								bottomConstraint = constraint;
							}
						}
					}
				}
				// A node already pooled in one end is not moved to the other. Otherwise the top
				// wins only if its YjL0 value is strictly larger, so ties go to the bottom.
				if (bottomConstraint != null && representative == topLayerNode)
				{
					continue;
				}
				if (topConstraint != null && representative == bottomLayerNode)
				{
					continue;
				}
				rAp6 target = null;
				if (topConstraint != null && (bottomConstraint == null || topConstraint.YjL0() > bottomConstraint.YjL0()))
				{
					target = topLayerNode;
				}
				else if (bottomConstraint != null)
				{
					target = bottomLayerNode;
				}
				if (target == null)
				{
					continue;
				}
				// All input nodes of the representative move to the chosen end node, skipping
				// those already there.
				Cqsf members = (Cqsf)groupedNodes.Get(representative);
				if (members != null)
				{
					Cqsf targetMembers = (Cqsf)groupedNodes.Get(target);
					for (gqJh memberCursor = members.iqsw(); memberCursor.vj5N(); memberCursor.fj57())
					{
						rAp6 member = memberCursor.qjnJ;
						if (representatives.Get(member) != (object)target)
						{
							targetMembers.Add(member);
							representatives.Set(member, target);
						}
					}
				}
				// An existing layer node hands its chain edges to the end node before being
				// hidden, which keeps the existing layers in order.
				if (position != 0)
				{
					for (fqJR edgeCursor = new Phhn(representative.QApv()).thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						if (!layerChainEdges.GetBool(edge))
						{
							continue;
						}
						rAp6 newSource = edge.Source == representative ? target : edge.Source;
						rAp6 newTarget = edge.Source == representative ? edge.Target : target;
						workGraph.xjbG(edge, newSource, newTarget);
					}
				}
				if (representative != topLayerNode && representative != bottomLayerNode)
				{
					workGraph.ejbq(representative);
				}
			}
			// Each kept order constraint becomes an edge between representatives, with direction
			// from its type, length twice d(), weight a() and priority YjL0. Every other work edge
			// gets the largest priority times the edge count plus one, so b drops constraint edges
			// before structural ones. Example: priorities 1 and 3 with 20 work edges give 63.
			if (!orderConstraints.kqOp())
			{
				XqXT priorities = uhOT.ahOd();
				int maxPriority = 1;
				for (WVYw constraintCursor = orderConstraints.Cursor(); constraintCursor.vj5N(); constraintCursor.fj57())
				{
					ElLC.Kln9 constraint = (ElLC.Kln9)constraintCursor.sj55;
					rAp6 source = GetRepresentative(constraint.SlnU);
					rAp6 referenced = (rAp6)nodeById[constraint.SlnF.c()];
					rAp6 target = GetRepresentative(referenced);
					if (source == target || target == null)
					{
						continue;
					}
					zaldaNia.Algorithms.Edge edge = null;
					if (constraint.a() == -1)
					{
						edge = workGraph.fjbV(source, target);
					}
					else if (constraint.a() == 1)
					{
						edge = workGraph.fjbV(target, source);
					}
					if (edge == null)
					{
						continue;
					}
					priorities.SetInt(edge, constraint.b());
					maxPriority = Math.Max(maxPriority, constraint.b());
					minLengths.SetInt(edge, constraint.SlnF.d() * 2);
					edgeWeights.SetInt(edge, constraint.SlnF.a());
				}
				maxPriority *= workGraph.vAmy() + 1;
				for (fqJR edgeCursor = workGraph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					if (priorities.GetInt(edge) == 0)
					{
						priorities.SetInt(edge, maxPriority);
					}
				}
				b((zaldaNia.Algorithms.Graph)workGraph, (IDataProvider)priorities);
			}
			// Merge constraints are handled by descending YjL0 value. Each merges every node of
			// its merge path into the source's representative, then breaks any cycle the merge
			// created using unit weights.
			if (!mergeConstraints.kqOp())
			{
				mergeConstraints.iqOg(new ElLC.uln1());
				for (WVYw constraintCursor = mergeConstraints.Cursor(); constraintCursor.vj5N(); constraintCursor.fj57())
				{
					ElLC.Kln9 constraint = (ElLC.Kln9)constraintCursor.sj55;
					rAp6 source = GetRepresentative(constraint.SlnU);
					rAp6 referenced = (rAp6)nodeById[constraint.SlnF.c()];
					rAp6 target = GetRepresentative(referenced);
					Cqsf path = FindMergePath(source, target);
					if (path == null)
					{
						continue;
					}
					for (gqJh pathCursor = path.iqsw(); pathCursor.vj5N(); pathCursor.fj57())
					{
						if (pathCursor.qjnJ != source)
						{
							MergeNodes(source, pathCursor.qjnJ);
						}
					}
					b((zaldaNia.Algorithms.Graph)workGraph, (IDataProvider)null);
				}
			}
		}

		/// <remarks>
		/// Moves the edges and the represented nodes of <code>merged</code> to <code>target</code>
		/// and hides <code>merged</code>.
		/// </remarks>
		private void MergeNodes(rAp6 target, rAp6 merged)
		{
			// Edge lists are copied first because xjbG changes them while they are walked. Top and
			// bottom references follow the merged node so later steps still find the end nodes.
			for (fqJR outCursor = new Phhn(merged.BApE(null)).thhs(); outCursor.vj5N(); outCursor.fj57())
			{
				workGraph.xjbG(outCursor.SjnK, target, outCursor.SjnK.Target);
			}
			for (fqJR inCursor = new Phhn(merged.mApB(null)).thhs(); inCursor.vj5N(); inCursor.fj57())
			{
				workGraph.xjbG(inCursor.SjnK, inCursor.SjnK.Source, target);
			}
			Cqsf targetMembers = (Cqsf)groupedNodes.Get(target);
			Cqsf mergedMembers = (Cqsf)groupedNodes.Get(merged);
			if (targetMembers != null && mergedMembers != null)
			{
				for (gqJh cursor = mergedMembers.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 member = cursor.qjnJ;
					targetMembers.Add(member);
					representatives.Set(member, target);
				}
			}
			if (merged == bottomLayerNode)
			{
				bottomLayerNode = target;
			}
			if (merged == topLayerNode)
			{
				topLayerNode = target;
			}
			workGraph.ejbq(merged);
		}

		/// <remarks>
		/// Returns the node of the modified graph that represents the given node and creates it if needed.
		/// </remarks>
		private rAp6 GetRepresentative(rAp6 node)
		{
			if (node == null)
			{
				return null;
			}
			// Nodes outside existing layers get their own work node on first use, with a
			// one-member group.
			rAp6 representative = (rAp6)representatives.Get(node);
			if (representative == null)
			{
				representative = workGraph.tjbA();
				representatives.Set(node, representative);
				Cqsf members = new Cqsf();
				members.Add(node);
				groupedNodes.Set(representative, members);
			}
			return representative;
		}

		/// <summary>
		/// Key under which AssignComponentLayers registers the map from temporary edges to original
		/// edges on the work graph, only while its layerer runs.
		/// </summary>
		[NotNull]
		private static readonly phhg<zaldaNia.Algorithms.Edge> originalEdgesKey = new phhg<zaldaNia.Algorithms.Edge>(typeof(ElLC), "ConstraintIncrementalLayerer", "OriginalEdgesDpKey");

		/// <remarks>
		/// Key for an additional weight of the edges.
		/// </remarks>
		[NotNull]
		public static readonly phhg<int> PlLZ = new phhg<int>(typeof(ElLC), "ConstraintIncrementalLayerer", "AdditionalEdgeWeightDpKey");

		/// <summary>
		/// Orders Kln9 pairs by YjL0 value, largest first; equal values compare as 0.
		/// </summary>
		internal sealed class uln1 : System.Collections.Generic.IComparer<object>
		{
			public int Compare(object e, object f)
			{
				ElLC.Kln9 p1 = (ElLC.Kln9)e;
				ElLC.Kln9 p2 = (ElLC.Kln9)f;
				if (p1.b() > p2.b())
				{
					return -1;
				}
				if (p1.b() < p2.b())
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Orders items by the int the given provider returns, largest first; b uses it to
		/// re-insert heavier cycle edges first.
		/// </summary>
		internal sealed class slnm : System.Collections.Generic.IComparer<object>
		{
			private IDataProvider olnp;
			internal slnm(IDataProvider e)
			{
				olnp = e;
			}

			public int Compare(object e, object f)
			{
				int n1 = olnp.GetInt(e);
				int n2 = olnp.GetInt(f);
				if (n1 > n2)
				{
					return -1;
				}
				if (n1 < n2)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Pairs an input node with one of its constraints; a() returns the constraint type and b()
		/// its YjL0 value.
		/// </summary>
		internal class Kln9
		{
			internal rAp6 SlnU;
			internal kq0M SlnF;
			internal Kln9(rAp6 node, kq0M layer)
			{
				SlnU = node;
				SlnF = layer;
			}

			internal virtual sbyte a()
			{
				return SlnF.b();
			}

			internal virtual int b()
			{
				return SlnF.YjL0();
			}
		}
	}
}
