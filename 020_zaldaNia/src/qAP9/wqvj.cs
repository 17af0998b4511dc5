/*
 * Lays out a graph whose nodes carry subcomponent ids, using wqvj.ApplyLayout as the entry point.
 * A subcomponent that connects to exactly one outside node is first laid out alone beside that
 * node and, if the placement holds, merged into it. Every other subcomponent is laid out on its
 * own, framed by four side nodes through which its crossing edges are routed, and then stands in
 * as a single representative node in the main layout. The edge and node data providers of the
 * graph are overlaid with HqBh maps while this runs, and Cleanup restores them. A layer pass must
 * run before the main layout, because side choice and integration checks read the resulting
 * layers.
 */
namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;

	/// <summary>
	/// Lays out subcomponents separately and integrates those that are attached to a single node next to that node.
	/// </summary>
	internal class wqvj : nAvr
	{
		/// <summary>
		/// Tolerance for coordinate comparisons. A point within 0.0001 of a border counts as lying
		/// on it, and a node or edge that reaches past the attach node's bound by less than this
		/// still counts as beside it.
		/// </summary>
		private const double Epsilon = 0.0001;

		/// <summary>
		/// Private sentinels that mean "top level" and "no partition cell". They differ from null,
		/// which BuildSubcomponents uses for "no parent seen yet", and they never equal a real
		/// group node or cell.
		/// </summary>
		private static readonly object NoGroup = new object();
		private static readonly object NoCell = new object();

		/// <summary>
		/// Created only when layer, sequence or layer-hint data exists. It maps each representative
		/// to an array holding the ids of its nodes and the node collection.
		/// </summary>
		private HqBh subcomponentInfoMap;
		/// <summary>
		/// The providers found before CreateMaps wraps them in KeyFallbackMap. Cleanup puts them
		/// back, or removes the key when they were null.
		/// </summary>
		private IDataProvider originalGroupIdDp;
		private IDataProvider originalNodeIdDp;
		/// <summary>
		/// Read only by the internal accessor a(rAp6), which returns null while this is unset.
		/// </summary>
		private IDataProvider nodeInfoDp;
		/// <summary>
		/// Settings of the surrounding layout are read through this field throughout the run. It
		/// starts null and is dereferenced as soon as any node carries a subcomponent id, so it
		/// must be assigned before ApplyLayout runs.
		/// </summary>
		internal rlDQ pqvU = null;

		/// <summary>
		/// Stores the label layouts of integrated nodes relative to the node center. </summary>
		private HqBh nodeLabelMap;

		/// <summary>
		/// Stores the group of each subcomponent representative. </summary>
		private HqBh groupMap;

		/// <summary>
		/// Stores the partition cell of each subcomponent representative. </summary>
		private HqBh cellMap;

		/// <summary>
		/// Source and target port-constraint overlays (read by d), followed by source and target
		/// port-candidate overlays (read by c). Each is created with createIfMissing set to true,
		/// so each is always writable.
		/// </summary>
		internal HqBh tqv6;
		internal HqBh kqvv;
		internal HqBh uqvB;
		internal HqBh sqvE;
		/// <summary>
		/// The edge-group overlays are created with createIfMissing set to false. When the graph
		/// has no such data they stay disabled, and GroupEdges and PrepareCrossingEdges test this
		/// through a().
		/// </summary>
		private HqBh sourceGroupMap;
		private HqBh targetGroupMap;
		private HqBh sourcePortGroupMap;
		private HqBh targetPortGroupMap;
		private HqBh portDataMap;
		/// <summary>
		/// Overlay of rlDZ.KlDy, created only if that key is registered. Each representative
		/// receives the integer of the first node of its component.
		/// </summary>
		private HqBh layerMap;
		/// <summary>
		/// Filled by ComputeLayers with one layer per node. SpansLayer also accepts an int[] entry
		/// of low and high layer, so values of either shape may be stored here.
		/// </summary>
		private NqCc layerDp = null;

		/// <summary>
		/// Edges that connect different subcomponents. </summary>
		private Lqf3 crossingEdges = null;

		/// <summary>
		/// Keyed by crossing. For a same-layer edge between two subcomponents it records the side
		/// chosen when the first of its two ends is handled, so the second end gets a matching
		/// side.
		/// </summary>
		private Vqa3 assignedSides = null;

		/// <summary>
		/// Stores for each node its subcomponent. </summary>
		private NqCc nodeToSubcomponent = null;

		/// <summary>
		/// Stores for each integrated component the attach node in element 0, its representative in element 1, whether it is still integrated in element 2,
		/// the side at which it was placed in element 3 and its layout settings in element 4. </summary>
		private object[][] integrationInfo = null;

		/// <summary>
		/// Cleared only while ComputeLayers runs the nested layout. A call into ApplyLayout during
		/// that time goes straight to Yji9.
		/// </summary>
		private bool firstPass = true;

		public wqvj() : base(null)
		{
		}

		/// <summary>
		/// Runs in a fixed order. Subcomponents are built and checked, integration candidates are
		/// placed beside their attach nodes, layers are computed, accepted components are
		/// integrated, dummy nodes are inserted, the remaining components are laid out and routed,
		/// the main layout runs, and finally all temporary state is restored.
		/// </summary>
		public override void ApplyLayout(LqyC graph)
		{
			// This branch is taken for the nested call made from ComputeLayers, so subcomponents
			// are not processed twice.
			if (!firstPass)
			{
				Yji9(graph);
				return;
			}
			IDataProvider subcomponentDp = graph.ijb7(rlDQ.El8O);
			IDataProvider spacingDp = graph.ijb7(Rl8D.FlIV);
			// This per-run node map is released on both exit paths.
			nodeToSubcomponent = graph.IjbT();

			uq6n[] subcomponents = BuildSubcomponents(graph, subcomponentDp);
			// Null when there is no subcomponent provider or no node has an id. In that case the
			// plain layout runs, and none of the overlays have been registered yet.
			if (subcomponents == null)
			{
				Yji9(graph);
				graph.Djb6(nodeToSubcomponent);
				return;
			}

			// Must precede CollectCrossingEdges and DetermineIntegratedComponents, because
			// GetGroupId reads the group overlays created here.
			CreateMaps(graph);
			assignedSides = new Vqa3();
			if (!pqvU.CjMj())
			{
				nodeLabelMap = CreateMap(graph, DlAc.dlAx, true, true);
			}
			CollectCrossingEdges(graph);
			DetermineIntegratedComponents(graph, subcomponents);

			// Maps an attach node to a two-element array of components. DetermineAttachment allows
			// at most two per node, and they must lie on different sides.
			Vqa3 attachedComponents = new Vqa3(subcomponents.Length);
			chOO hider = new chOO(graph);
			for (int i = 0; i < subcomponents.Length; i++)
			{
				uq6n subcomponent = subcomponents[i];
				rAp6 attachNode = subcomponent.f();
				if (attachNode == null)
				{
					continue;
				}
				// The component's own layouter sees only the component, its attach node and the
				// attach node's self-loops. The attachment check then scans only those remaining
				// nodes and edges.
				IsolateComponent(hider, subcomponent);
				LayoutComponent(graph, subcomponent);
				if (!DetermineAttachment(graph, subcomponent, attachedComponents))
				{
					DiscardIntegration(graph, subcomponent, i);
				}
				else
				{
					// A second component accepted for the same attach node goes into slot 1. The
					// first stays in slot 0.
					if (attachedComponents.c(attachNode))
					{
						((uq6n[]) attachedComponents.b(attachNode))[1] = subcomponent;
					}
					else
					{
						attachedComponents.a(attachNode, new uq6n[] {subcomponent, null});
					}
					if (!subcomponent.GjMK())
					{
						// integrationInfo[i] exists here, because DetermineIntegratedComponents
						// fills a row for every component it gives an attach node, using the same
						// index i.
						integrationInfo[i][3] = IsTrailingSide(subcomponent);
					}
					subcomponent.c(graph);
				}
				// Brings back everything hidden by IsolateComponent before the next candidate is
				// processed.
				hider.xY6i();
			}

			// ComputeLayers temporarily reconnects the original crossing edges, so it must run
			// while they are still in the graph, before InsertDummyNodes hides them.
			// IntegrateComponents also reads the layers it produces.
			ComputeLayers(graph, subcomponents);
			IntegrateComponents(graph, subcomponents, attachedComponents);
			InsertDummyNodes(graph);

			// Handles components without an attach node, including those whose integration was
			// just discarded.
			for (int i = 0; i < subcomponents.Length; i++)
			{
				uq6n subcomponent = subcomponents[i];
				if (subcomponent.f() != null)
				{
					continue;
				}
				hider.bY6B();
				Cqsf componentNodes = subcomponent.a();
				// Hides everything, then shows only this component's nodes, and afterwards its
				// connector nodes, so that its layouter and the router work on it alone.
				hider.vY6M(componentNodes, true);
				LayoutComponent(graph, subcomponent);
				Cqsf inConnectors = subcomponent.i();
				if (inConnectors != null && !inConnectors.kqOp())
				{
					hider.vY6M(inConnectors, true);
				}
				Cqsf outConnectors = subcomponent.sj2T();
				if (outConnectors != null && !outConnectors.kqOp())
				{
					hider.vY6M(outConnectors, true);
				}
				// RouteConnectorEdges registers its own provider under this key and removes it
				// afterwards, so any provider that existed before is saved here and put back.
				IDataProvider routerSelection = graph.ijb7(bALm.pALU);
				RouteConnectorEdges(graph, subcomponent);
				if (routerSelection != null)
				{
					graph.ujeh(bALm.pALU, routerSelection);
				}
				// Uses the spacing stored for the representative, or the default spacing of pqvU
				// when there is no provider or no entry.
				double spacing = GetSpacing(subcomponent.b(), spacingDp);
				subcomponent.a(graph, pqvU.ojiL(), spacing);
				if (nodeLabelMap != null)
				{
					// Stores label offsets for the representative, so its labels keep their place
					// relative to its center.
					StoreNodeLabelOffsets(graph, subcomponent.b());
				}
				hider.xY6i();
				subcomponent.d(graph);
			}

			// Hides the nodes and connectors of every component, so the main layout sees only the
			// representatives and the dummy nodes.
			for (int i = 0; i < subcomponents.Length; i++)
			{
				uq6n subcomponent = subcomponents[i];
				hider.xjbP(subcomponent.a());
				Cqsf inConnectors = subcomponent.i();
				if (inConnectors != null && !inConnectors.kqOp())
				{
					hider.xjbP(inConnectors);
				}
				Cqsf outConnectors = subcomponent.sj2T();
				if (outConnectors != null && !outConnectors.kqOp())
				{
					hider.xjbP(outConnectors);
				}
			}

			PrepareCrossingEdges(graph);
			// For the main layout, a rlDZ layerer is swapped in and rlDQ layerDp is exposed under
			// rlDZ.KlDy. With TopDown subcomponents the mY1e slot is replaced and the
			// "HierarchicLayouter.replaceLayerHints" flag is set; otherwise fY19 is replaced.
			// Every change is undone right after Yji9.
			rlDZ layerer = new rlDZ();
			IDataProvider oldLayerDp = graph.ijb7(rlDZ.KlDy);
			graph.ujeh(rlDZ.KlDy, layerDp);
			bool fixedSubcomponents = pqvU.rY1k() == Dlaz.TopDown;
			bool oldAtNodeBorders = pqvU.gYOr();
			UqAo oldLayerer = null;
			// The WYOt setting is forced to false for the main run and reset to its earlier value
			// afterwards.
			pqvU.WYOt(false);
			if (fixedSubcomponents)
			{
				oldLayerer = pqvU.mY1e;
				pqvU.qY1R.CY14("HierarchicLayouter.replaceLayerHints", true);
				pqvU.mY1e = layerer;
			}
			else
			{
				oldLayerer = pqvU.fY19;
				pqvU.fY19 = layerer;
			}
			// Layer constraints are removed for the main run and put back only if they existed
			// before.
			IDataProvider layerConstraintDp = graph.ijb7(wqu7.Uquk);
			graph.Ijbk(wqu7.Uquk);
			Yji9(graph);
			if (layerConstraintDp != null)
			{
				graph.ujeh(wqu7.Uquk, layerConstraintDp);
			}
			pqvU.WYOt(oldAtNodeBorders);
			if (fixedSubcomponents)
			{
				pqvU.qY1R.CY14("HierarchicLayouter.replaceLayerHints", false);
				pqvU.mY1e = oldLayerer;
			}
			else
			{
				pqvU.fY19 = oldLayerer;
			}
			// Restores the previous layer provider, or removes the key when there was none.
			if (oldLayerDp != null)
			{
				graph.ujeh(rlDZ.KlDy, oldLayerDp);
			}
			else
			{
				graph.Ijbk(rlDZ.KlDy);
			}

			Vqa3 labelLayouts = new Vqa3();
			// Records label boxes in absolute coordinates before crossing.a(graph) moves each
			// original edge back. RestoreEdgeLabelLayouts then rebuilds label parameters that give
			// the same boxes.
			StoreEdgeLabelLayouts(graph, labelLayouts);
			hider.xY6i();
			for (int i = 0; i < subcomponents.Length; i++)
			{
				uq6n subcomponent = subcomponents[i];
				subcomponent.e(graph);
				subcomponent.f(graph);
				subcomponent.Vjew(graph);
			}
			// Runs after all nodes are shown again, because the merged route reads the paths of
			// the dummy edges.
			RestoreEdgePaths(graph);
			RestoreEdgeLabelLayouts(graph, labelLayouts);
			Cleanup(graph, subcomponents);
			graph.Djb6(nodeToSubcomponent);
		}

		/// <summary>
		/// Returns whether the component was placed at the side that follows its attach node with respect to the layout orientation. </summary>
		private bool? IsTrailingSide(uq6n component)
		{
			// Maps a compass side to "after the attach node" for the current orientation. With
			// TopToBottom, WEST gives false and EAST gives true. With LeftToRight, NORTH gives
			// true and SOUTH false. Any side other than the four compass sides throws.
			if (component.Vjew() == lqzF.WEST)
			{
				return new bool?(pqvU.ojiL() != YqQ4.TopToBottom);
			}
			else if (component.Vjew() == lqzF.EAST)
			{
				return new bool?(pqvU.ojiL() == YqQ4.TopToBottom);
			}
			else if (component.Vjew() == lqzF.NORTH)
			{
				return new bool?(pqvU.ojiL() == YqQ4.LeftToRight);
			}
			else if (component.Vjew() == lqzF.SOUTH)
			{
				return new bool?(!(pqvU.ojiL() == YqQ4.LeftToRight));
			}
			else
			{
				throw new System.InvalidOperationException("Unexpected component side: " + ((int) component.Vjew()));
			}
		}

		/// <summary>
		/// Hides everything except the component, its attach node and the self-loops at the attach node. </summary>
		private void IsolateComponent(chOO hider, uq6n component)
		{
			// Hides everything, then shows the component nodes and the attach node.
			hider.bY6B();
			Cqsf componentNodes = component.a();
			hider.vY6M(componentNodes, true);
			rAp6 attachNode = component.f();
			hider.gY6x(attachNode, true);
			fqJR attachNodeEdges = attachNode.BApE(null);
			while (attachNodeEdges.vj5N())
			{
				Edge edge = attachNodeEdges.SjnK;
				// Only edges of the attach node for which gAy7 holds are shown again. All its
				// other edges stay hidden.
				if (edge.gAy7())
				{
					hider.xjbP(edge);
				}
				attachNodeEdges.fj57();
			}
		}

		/// <summary>
		/// Returns true only when the layer lies strictly between the lowest and highest layer
		/// touched by the edge. An int[] entry supplies a low and high layer, and an int entry
		/// supplies a single layer.
		/// </summary>
		private bool SpansLayer(Edge edge, int layer)
		{
			rAp6 edgeSourceNode = edge.Source;
			rAp6 edgeTargetNode = edge.Target;
			object sourcePartition = layerDp.Get(edgeSourceNode);
			object targetPartition = layerDp.Get(edgeTargetNode);

			bool sourcePartitionHighLow = sourcePartition is int[];
			bool targetPartitionHighLow = targetPartition is int[];
			int highest, lowest;
			if (sourcePartitionHighLow && targetPartitionHighLow)
			{
				// both in subcomponent
				lowest = System.Math.Min(((int[])sourcePartition)[0], ((int[])targetPartition)[0]);
				highest = System.Math.Max(((int[])sourcePartition)[1], ((int[])targetPartition)[1]);
			}
			else if (sourcePartitionHighLow)
			{
				// source in subcomponent
				lowest = System.Math.Min(((int[])sourcePartition)[0], layerDp.GetInt(edgeTargetNode));
				highest = System.Math.Max(((int[])sourcePartition)[1], layerDp.GetInt(edgeTargetNode));
			}
			else if (targetPartitionHighLow)
			{
				// target in subcomponent
				lowest = System.Math.Min(layerDp.GetInt(edgeSourceNode), ((int[])targetPartition)[0]);
				highest = System.Math.Max(layerDp.GetInt(edgeSourceNode), ((int[])targetPartition)[1]);
			}
			else
			{
				lowest = System.Math.Min(layerDp.GetInt(edgeSourceNode), layerDp.GetInt(edgeTargetNode));
				highest = System.Math.Max(layerDp.GetInt(edgeSourceNode), layerDp.GetInt(edgeTargetNode));
			}
			// Example: source entry [2,4] and target layer 7 give the range 2..7. Layer 5 is
			// spanned, but layers 2 and 7 are not, because both bounds are exclusive.
			return lowest < layer && highest > layer;
		}

		/// <summary>
		/// Determines whether the component lies completely beside its attach node and if so, at which side. </summary>
		private bool DetermineAttachment(LqyC graph, uq6n component, Vqa3 attachedComponents)
		{
			if (component.GjMK())
			{
				return true;
			}
			rAp6 attachNode = component.f();
			// With a vertical flow, "beside" is measured along X; otherwise it is measured along
			// Y. GetExtent and the edge checks below use the same axis.
			bool vertical = pqvU.ojiL() == YqQ4.TopToBottom || pqvU.ojiL() == YqQ4.BottomToTop;

			double nodeLowerBound;
			double nodeUpperBound;
			eAYX bounds = graph.yj2l(attachNode);
			if (vertical)
			{
				nodeLowerBound = bounds.X;
				nodeUpperBound = bounds.X + bounds.Aj2A;
			}
			else
			{
				nodeLowerBound = bounds.Y;
				nodeUpperBound = bounds.Y + bounds.Vj2V;
			}
			bool before;

			// The first node other than the attach node fixes the side. Because the graph is
			// isolated, that node belongs to the component. Its extent must end at or before the
			// attach node's lower bound, or start at or after its upper bound.
			gqJh nodeCursor = graph.Vjbm();
			rAp6 firstNode = nodeCursor.qjnJ;
			if (firstNode == attachNode)
			{
				nodeCursor.fj57();
				firstNode = nodeCursor.qjnJ;
			}
			double[] extent = GetExtent(graph, firstNode, vertical);
			double limit;
			// Example: attach node X range 100..150 and first node extent 20..80 give before,
			// WEST, limit 100. An extent of 160..200 instead gives EAST with limit 150.
			if (extent[1] <= nodeLowerBound)
			{
				before = true;
				component.a(vertical ? lqzF.WEST : lqzF.NORTH);
				limit = nodeLowerBound;
			}
			else if (extent[0] >= nodeUpperBound)
			{
				before = false;
				component.a(vertical ? lqzF.EAST : lqzF.SOUTH);
				limit = nodeUpperBound;
			}
			else
			{
				// not beside the attach node
				return false;
			}
			// Rejects a third component for the same attach node, and a second one on the side
			// already taken by the first.
			uq6n[] registeredComponents = (uq6n[]) attachedComponents.b(attachNode);
			if (registeredComponents != null)
			{
				if (registeredComponents[0] != null && registeredComponents[1] != null)
				{
					return false;
				}
				if (registeredComponents[0].Vjew() == component.Vjew())
				{
					// same side as the already registered component
					return false;
				}
			}

			// Every other node, labels included, must stay on the chosen side within Epsilon. With
			// limit 100, a node ending at 100.00005 passes and one ending at 101 fails.
			nodeCursor.fj57();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (node != attachNode)
				{
					double[] nodeExtent = GetExtent(graph, node, vertical);
					double bound = before ? nodeExtent[1] : nodeExtent[0];
					if (before)
					{
						if (bound - Epsilon > limit)
						{
							return false;
						}
					}
					else if (bound + Epsilon < limit)
					{
						return false;
					}
				}
				nodeCursor.fj57();
			}

			// Each edge must leave the attach node only at the component's side. All of its path
			// points and label boxes must also stay on that side of the limit.
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				// Starts at the opposite extreme, so the bound becomes the maximum coordinate when
				// placed before and the minimum when placed after.
				double requiredBound = before ? double.MinValue : double.MaxValue;
				mhpm edgePath = VlAI.YlVF(graph, edge);
				if (edge.Source == attachNode && ConnectsAtForbiddenSide(graph, edge, bounds, edgePath, component.Vjew(), true))
				{
					return false;
				}
				if (edge.Target == attachNode && ConnectsAtForbiddenSide(graph, edge, bounds, edgePath, component.Vjew(), false))
				{
					return false;
				}
				qhmN pointCursor = edgePath.Points();
				while (pointCursor.vj5N())
				{
					double coordinate = vertical ? pointCursor.CjDf.rhp3 : pointCursor.CjDf.LhpO;
					if (before)
					{
						requiredBound = System.Math.Max(requiredBound, coordinate);
					}
					else
					{
						requiredBound = System.Math.Min(requiredBound, coordinate);
					}
					pointCursor.fj57();
				}

				foreach (PAYe labelLayout in graph.bjL5(edge))
				{
					vAxE boundingBox = labelLayout.hjez.HjEM(labelLayout.CjeS.lj5o, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), labelLayout.djeQ).Oje4;
					double currentMin = vertical ? boundingBox.BAxN : boundingBox.cAx7;
					double currentMax = currentMin + (vertical ? boundingBox.EhmX : boundingBox.rhmJ);
					if (before)
					{
						requiredBound = System.Math.Max(requiredBound, currentMax);
					}
					else
					{
						requiredBound = System.Math.Min(requiredBound, currentMin);
					}
				}

				if (before)
				{
					if (requiredBound - Epsilon > limit)
					{
						return false;
					}
				}
				else if (requiredBound + Epsilon < limit)
				{
					return false;
				}
				edgeCursor.fj57();
			}

			return true;
		}

		/// <summary>
		/// Returns whether the edge leaves the attach node at a side other than the side of the component. </summary>
		private bool ConnectsAtForbiddenSide(LqyC graph, Edge edge, eAYX attachNodeBounds, mhpm edgePath, lqzF componentSide, bool atSource)
		{
			// Checks the port point and the neighbouring path point taken from edgePath for that
			// end. Only the border named by componentSide is allowed, and touching any other
			// border returns true.
			fhpl endPoint = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
			fhpl nextPoint = atSource ? edgePath.UhpB : edgePath.ihpe;
			if (componentSide != lqzF.EAST && (d(endPoint, attachNodeBounds) || d(nextPoint, attachNodeBounds)))
			{
				return true;
			}
			if (componentSide != lqzF.WEST && (c(endPoint, attachNodeBounds) || c(nextPoint, attachNodeBounds)))
			{
				return true;
			}
			if (componentSide != lqzF.SOUTH && (a(endPoint, attachNodeBounds) || a(nextPoint, attachNodeBounds)))
			{
				return true;
			}
			if (componentSide != lqzF.NORTH && (b(endPoint, attachNodeBounds) || b(nextPoint, attachNodeBounds)))
			{
				return true;
			}
			return false;
		}

		// point lies on the right border
		public static bool d(fhpl point, eAYX bounds)
		{
			// rhp3 is compared with X bounds and LhpO with Y bounds. The range along the border is
			// inclusive and the distance across it must be under Epsilon, so a corner point passes
			// two of these tests. For X 0 and width 10, the point (10,5) lies on this border.
			if (point.LhpO >= bounds.Y && point.LhpO <= bounds.Y + bounds.Vj2V)
			{
				return System.Math.Abs(point.rhp3 - (bounds.X + bounds.Aj2A)) < Epsilon;
			}
			return false;
		}

		// point lies on the left border
		public static bool c(fhpl point, eAYX bounds)
		{
			if (point.LhpO >= bounds.Y && point.LhpO <= bounds.Y + bounds.Vj2V)
			{
				return System.Math.Abs(point.rhp3 - bounds.X) < Epsilon;
			}
			return false;
		}

		// point lies on the top border
		public static bool b(fhpl point, eAYX bounds)
		{
			if (point.rhp3 >= bounds.X && point.rhp3 <= bounds.X + bounds.Aj2A)
			{
				return System.Math.Abs(point.LhpO - bounds.Y) < Epsilon;
			}
			return false;
		}

		// point lies on the bottom border
		public static bool a(fhpl point, eAYX bounds)
		{
			if (point.rhp3 >= bounds.X && point.rhp3 <= bounds.X + bounds.Aj2A)
			{
				return System.Math.Abs(point.LhpO - (bounds.Y + bounds.Vj2V)) < Epsilon;
			}
			return false;
		}

		/// <summary>
		/// Returns [min, max] of the node along X when vertical, or along Y otherwise, widened by
		/// the boxes of the node's labels. Example: a node at 10..30 with a label box at 25..40
		/// gives [10, 40].
		/// </summary>
		private double[] GetExtent(LqyC graph, rAp6 node, bool vertical)
		{
			double[] extent = new double[2];
			if (vertical)
			{
				extent[0] = graph.nja3(node);
				extent[1] = extent[0] + graph.rjam(node);
			}
			else
			{
				extent[0] = graph.rjaO(node);
				extent[1] = extent[0] + graph.Cjap(node);
			}
			gAYd[] labels = graph.bjL5(node);
			for (int i = 0; i < labels.Length; i++)
			{
				gAYd label = labels[i];
				vAxE labelBox = label.hjez.HjEM(label.CjeS.lj5o, graph.yj2l(node), label.djeQ).Oje4;
				double currentMin = vertical ? labelBox.BAxN : labelBox.cAx7;
				double currentMax = currentMin + (vertical ? labelBox.EhmX : labelBox.rhmJ);
				extent[0] = System.Math.Min(currentMin, extent[0]);
				extent[1] = System.Math.Max(currentMax, extent[1]);
			}
			return extent;
		}

		/// <summary>
		/// Falls back to the spacing of pqvU.ojga when there is no provider or it has no entry for
		/// the node.
		/// </summary>
		private double GetSpacing(rAp6 node, IDataProvider spacingDp)
		{
			llfP spacing = spacingDp != null ? (llfP) spacingDp.Get(node) : null;
			if (spacing == null)
			{
				return pqvU.ojga.vYmJ();
			}
			return spacing.vYmJ();
		}

		/// <summary>
		/// Runs the layout once with every subcomponent replaced by its representative to obtain the layer of each node. </summary>
		private void ComputeLayers(LqyC graph, uq6n[] subcomponents)
		{
			// Temporarily attaches crossing edges to the representatives, so the nested run treats
			// each subcomponent as one node. The loop at the end moves them back to their original
			// ends.
			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				cqvs crossing = (cqvs) crossingEdges.get_Item(i);
				rAp6 source = crossing.a();
				rAp6 target = crossing.b();
				uq6n sourceComponent = crossing.e();
				if (sourceComponent != null)
				{
					source = sourceComponent.b();
				}
				uq6n targetComponent = crossing.f();
				if (targetComponent != null)
				{
					target = targetComponent.b();
				}
				graph.xjbG(crossing.Iqva(), source, target);
			}

			IDataProvider markDp = graph.ijb7(rlDQ.ol8R);
			// For TopDown, marks are copied onto each representative from the first node of its
			// component. They are placed over the original mark provider and restored after the
			// run.
			if (pqvU.rY1k() == Dlaz.TopDown && markDp != null)
			{
				CAMh representativeMarks = uhOT.ehOg();
				for (int i = 0; i < subcomponents.Length; i++)
				{
					rAp6 firstNode = subcomponents[i].a().CqsZ();
					Rl8D.hlI2 mark = (Rl8D.hlI2) markDp.Get(firstNode);
					if (mark != null)
					{
						representativeMarks.Set(subcomponents[i].b(), mark);
					}
				}
				graph.ujeh(rlDQ.ol8R, new gqDh((IDataProvider) representativeMarks, markDp));
			}

			chOO hider = new chOO(graph);
			for (int i = 0; i < subcomponents.Length; i++)
			{
				// Every component node is kept out of this run, leaving only representatives and
				// the nodes outside all subcomponents.
				hider.xjbP(subcomponents[i].a());
			}

			bool oldSetting = pqvU.bYOy();
			// The LYOS setting is forced to true for this run. Layer hints are removed, and a
			// fresh layerDp is registered under rlDQ.Rl8G, through which the run can record
			// layers.
			pqvU.LYOS(true);
			IDataProvider oldLayerDp = graph.ijb7(rlDQ.Rl8G);
			IDataProvider oldLayerHintDp = graph.ijb7(rlDQ.Xl8P);
			graph.Ijbk(rlDQ.Xl8P);
			layerDp = uhOT.chOk();
			graph.ujeh(rlDQ.Rl8G, layerDp);
			// While the flag is false, a call back into this stage's ApplyLayout skips
			// subcomponent handling.
			firstPass = false;
			pqvU.ApplyLayout(new rqyb(graph));
			firstPass = true;

			// Each node of a component takes its representative's layer. Later, SourceLayer,
			// TargetLayer and IsCrossedByOtherEdges read layers of both kinds.
			for (int i = 0; i < subcomponents.Length; i++)
			{
				uq6n subcomponent = subcomponents[i];
				int layer = layerDp.GetInt(subcomponent.b());
				gqJh nodeCursor = subcomponent.a().iqsw();
				while (nodeCursor.vj5N())
				{
					layerDp.SetInt(nodeCursor.qjnJ, layer);
					nodeCursor.fj57();
				}
			}

			if (oldLayerDp == null)
			{
				graph.Ijbk(rlDQ.Rl8G);
			}
			else
			{
				graph.ujeh(rlDQ.Rl8G, oldLayerDp);
			}
			if (oldLayerHintDp != null)
			{
				graph.ujeh(rlDQ.Xl8P, oldLayerHintDp);
			}
			pqvU.LYOS(oldSetting);
			hider.xY6i();
			if (pqvU.rY1k() == Dlaz.TopDown && markDp != null)
			{
				graph.ujeh(rlDQ.ol8R, markDp);
			}

			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				cqvs crossing = (cqvs) crossingEdges.get_Item(i);
				graph.xjbG(crossing.Iqva(), crossing.a(), crossing.b());
			}
		}

		private void CreateMaps(LqyC graph)
		{
			tqv6 = CreateMap(graph, Ulh1.Wlhm, false, true);
			kqvv = CreateMap(graph, Ulh1.Rlhp, false, true);
			uqvB = CreateMap(graph, LllN.dllK, false, true);
			sqvE = CreateMap(graph, LllN.sllC, false, true);
			nodeInfoDp = graph.ijb7(eqUe.wqU2);
			sourceGroupMap = CreateMap(graph, Ulh1.ylh9, false, false);
			targetGroupMap = CreateMap(graph, Ulh1.qlhU, false, false);
			sourcePortGroupMap = CreateMap(graph, Ulh1.RlhF, false, false);
			targetPortGroupMap = CreateMap(graph, Ulh1.vlhT, false, false);
			portDataMap = CreateMap(graph, Rl8D.PlIA, false, true);
			originalGroupIdDp = graph.ijb7(LlQv.QlQB);
			// Wraps the id providers so that a node or group without an id returns itself. Dummy
			// nodes and representatives then still yield a usable id.
			graph.ujeh(LlQv.QlQB, new KeyFallbackMap(originalGroupIdDp));
			originalNodeIdDp = graph.ijb7(ElHJ.FlHK);
			graph.ujeh(ElHJ.FlHK, new KeyFallbackMap(originalNodeIdDp));
		}

		private void Cleanup(LqyC graph, uq6n[] subcomponents)
		{
			for (int i = 0; i < subcomponents.Length; i++)
			{
				// Removes every remaining connector node and any representative still in the
				// graph. Representatives of integrated components were already removed by
				// IntegrateComponents.
				uq6n subcomponent = subcomponents[i];
				Cqsf inConnectors = subcomponent.i();
				if (inConnectors != null)
				{
					while (!inConnectors.kqOp())
					{
						graph.ejbq(inConnectors.GqsS());
					}
				}
				Cqsf outConnectors = subcomponent.sj2T();
				if (outConnectors != null)
				{
					while (!outConnectors.kqOp())
					{
						graph.ejbq(outConnectors.GqsS());
					}
				}
				if (graph.SjbO(subcomponent.b()))
				{
					graph.ejbq(subcomponent.b());
				}
			}
			// Removes the integration info that DetermineIntegratedComponents published under this
			// key.
			graph.Ijbk("SubcomponentStage.IntegratedComponentsInfoDpKey");
			if (nodeLabelMap != null)
			{
				nodeLabelMap.b();
				nodeLabelMap = null;
			}
			// Releases each overlay. A disabled overlay does nothing; the others restore the
			// provider they replaced or remove their key.
			tqv6.b();
			kqvv.b();
			uqvB.b();
			sqvE.b();
			portDataMap.b();
			sourceGroupMap.b();
			targetGroupMap.b();
			sourcePortGroupMap.b();
			targetPortGroupMap.b();
			if (groupMap != null)
			{
				groupMap.b();
				groupMap = null;
			}
			if (cellMap != null)
			{
				cellMap.b();
				cellMap = null;
			}
			if (subcomponentInfoMap != null)
			{
				subcomponentInfoMap.b();
				subcomponentInfoMap = null;
			}
			if (layerMap != null)
			{
				layerMap.b();
				layerMap = null;
			}
			if (originalGroupIdDp == null)
			{
				graph.Ijbk(LlQv.QlQB);
			}
			else
			{
				graph.ujeh(LlQv.QlQB, originalGroupIdDp);
			}
			if (originalNodeIdDp == null)
			{
				graph.Ijbk(ElHJ.FlHK);
			}
			else
			{
				graph.ujeh(ElHJ.FlHK, originalNodeIdDp);
			}
			if (layerDp != null)
			{
				graph.Djb6(layerDp);
			}
			assignedSides = null;
			integrationInfo = null;
			crossingEdges = null;
		}

		/// <summary>
		/// Reconnects the original crossing edges to the dummy edges and transfers port constraints and edge groups. </summary>
		private void PrepareCrossingEdges(LqyC graph)
		{
			// Group ids are rewritten only when at least one of the matching overlays is active.
			bool updateSourceGroups = !sourceGroupMap.a() || !sourcePortGroupMap.a();
			bool updateTargetGroups = !targetGroupMap.a() || !targetPortGroupMap.a();
			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				cqvs crossing = (cqvs) crossingEdges.get_Item(i);
				Edge dummyEdge = crossing.pqvI();
				// Skips crossings that have no dummy edge or whose dummy edge is no longer in the
				// graph.
				if (dummyEdge == null || !graph.SjbO(dummyEdge))
				{
					continue;
				}
				fhpl sourcePoint = graph.ajbS(dummyEdge);
				fhpl targetPoint = graph.wjaN(dummyEdge);
				// Moves the original edge onto the ends of the dummy edge. It then takes over the
				// dummy edge's end points and the outer port constraint stored by
				// AssignPortConstraints.
				crossing.a(graph, dummyEdge);
				Edge edge = crossing.Iqva();
				if (crossing.e() != null)
				{
					tqv6.a(edge, crossing.c());
					graph.Ija7(edge, sourcePoint);
					if (updateSourceGroups)
					{
						object groupId = sourceGroupMap.Get(edge);
						if (groupId != null)
						{
							// Appending the hash of the original end node keeps edges that share a
							// group id but start at different original nodes from being grouped
							// together at the representative.
							sourceGroupMap.a(edge, groupId.ToString() + crossing.Tqvf.GetHashCode());
						}
						object portGroupId = sourcePortGroupMap.Get(edge);
						if (portGroupId != null)
						{
							sourcePortGroupMap.a(edge, portGroupId.ToString() + crossing.Tqvf.GetHashCode());
						}
					}
				}
				if (crossing.f() != null)
				{
					kqvv.a(edge, crossing.d());
					graph.djak(edge, targetPoint);
					if (updateTargetGroups)
					{
						object groupId = targetGroupMap.Get(edge);
						if (groupId != null)
						{
							targetGroupMap.a(edge, groupId.ToString() + crossing.xqvw.GetHashCode());
						}
						object portGroupId = targetPortGroupMap.Get(edge);
						if (portGroupId != null)
						{
							targetPortGroupMap.a(edge, portGroupId.ToString() + crossing.xqvw.GetHashCode());
						}
					}
				}
			}
		}

		/// <summary>
		/// For each crossing, records the absolute label boxes on its current geometry.
		/// crossing.a(graph) then copies the edge's path onto the replaced dummy edge and
		/// reconnects the original edge to its original ends.
		/// </summary>
		private void StoreEdgeLabelLayouts(LqyC graph, Vqa3 labelLayouts)
		{
			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				cqvs crossing = (cqvs) crossingEdges.get_Item(i);
				Edge edge = crossing.Iqva();
				PAYe[] labels = graph.bjL5(edge);
				for (int j = 0; j < labels.Length; j++)
				{
					PAYe label = labels[j];
					Bhm5 labelSize = label.CjeS.lj5o;
					nhmK labelBox = label.hjez.HjEM(labelSize, graph.OjLx(edge), graph.OjLx(edge.Source), graph.OjLx(edge.Target), label.djeQ);
					labelLayouts.a(label, labelBox);
				}
				crossing.a(graph);
			}
		}

		/// <summary>
		/// Merges the paths through the dummy nodes into the original crossing edges. </summary>
		private void RestoreEdgePaths(LqyC graph)
		{
			// With two dummies, the route is the start point of the source dummy's CApn edge, the
			// bends of that edge, of the source dummy's GApt and of the target dummy's GApt, and
			// finally the end point of the target dummy's GApt. With one dummy, its two edges are
			// joined the same way.
			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				cqvs crossing = (cqvs) crossingEdges.get_Item(i);
				Edge edge = crossing.Iqva();
				qqOh edgeRoute = new qqOh();
				rAp6 sourceDummy = crossing.pqvD();
				rAp6 targetDummy = crossing.Kqv8();
				if (sourceDummy != null && targetDummy != null)
				{
					edgeRoute.Add(graph.ajbS(sourceDummy.CApn));
					edgeRoute.WqOY(graph.tja0(sourceDummy.CApn));
					edgeRoute.WqOY(graph.tja0(sourceDummy.GApt));
					edgeRoute.WqOY(graph.tja0(targetDummy.GApt));
					edgeRoute.Add(graph.wjaN(targetDummy.GApt));
				}
				else if (sourceDummy != null || targetDummy != null)
				{
					rAp6 dummy = sourceDummy != null ? sourceDummy : targetDummy;
					Edge inEdge = dummy.CApn;
					Edge outEdge = dummy.GApt;
					edgeRoute.Add(graph.ajbS(inEdge));
					edgeRoute.WqOY(graph.tja0(inEdge));
					edgeRoute.WqOY(graph.tja0(outEdge));
					edgeRoute.Add(graph.wjaN(outEdge));
				}
				graph.Ajbj(edge);
				graph.HjaB(edge, edgeRoute);
			}
		}

		/// <summary>
		/// Converts each stored absolute box into a label parameter for the edge's final path, so
		/// the label stays where the main layout put it.
		/// </summary>
		private void RestoreEdgeLabelLayouts(LqyC graph, Vqa3 labelLayouts)
		{
			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				Edge edge = ((cqvs) crossingEdges.get_Item(i)).Iqva();
				PAYe[] labels = graph.bjL5(edge);
				for (int j = 0; j < labels.Length; j++)
				{
					PAYe label = labels[j];
					nhmK labelBox = (nhmK) labelLayouts.b(label);
					if (labelBox != null)
					{
						object parameter = label.hjez.GjEb(labelBox, graph.OjLx(edge), graph.OjLx(edge.Source), graph.OjLx(edge.Target));
						label.djeQ = parameter;
					}
				}
			}
		}

		/// <summary>
		/// Routes the edges between the component and its connector nodes around the component. </summary>
		private void RouteConnectorEdges(LqyC graph, uq6n component)
		{
			// Returns without routing when the component has no connectors.
			Cqsf inConnectors = component.i();
			Cqsf outConnectors = component.sj2T();
			if (inConnectors == null && outConnectors == null)
			{
				return;
			}
			// Maps each dummy node to the connector edge now attached to a side node.
			// ReconnectEdges uses it to move the connector back.
			NqCc originalEdges = graph.IjbT();
			XqXT edgeDescriptors = graph.Cjb0();
			graph.ujeh(bALm.pALU, edgeDescriptors);
			SideNode[] sideNodes = CreateSideNodes(graph, component, originalEdges);
			Lqf3 edgeGroups = GroupEdges(graph, sideNodes);
			bALm router = new bALm(null);
			qAKz descriptor = router.PjkT;
			// Both descriptor values start at 0. ConfigureEdgeDescriptors overrides one of them
			// per edge from that edge's port data.
			descriptor.OjNS(0d);
			descriptor.IjNQ(0d);
			router.ijkS(pqvU.GY3W());
			router.HjMY(pqvU.CjMj());
			router.sjMO(pqvU.Ejkv());
			NqCc selectedNodes = graph.IjbT();
			int[] sideCounts = new int[4];
			for (int i = 0; i < sideNodes.Length; i++)
			{
				if (sideNodes[i] != null)
				{
					selectedNodes.SetBool(sideNodes[i].Node, true);
					ConfigureEdgeDescriptors(sideNodes[i], descriptor, edgeDescriptors, sideCounts);
				}
			}
			// Index 0 wins ties. Counts {5,2,0,1} give Orthogonal. Counts {1,3,0,0} give
			// Octilinear, because index 3 is below index 1. Counts {0,0,0,2} give Curved.
			if (sideCounts[0] < sideCounts[3] || sideCounts[0] < sideCounts[2] || sideCounts[0] < sideCounts[1])
			{
				if (sideCounts[3] < sideCounts[2] || sideCounts[3] < sideCounts[1])
				{
					descriptor.vj7R(EdgeRouteStyle.Octilinear);
				}
				else
				{
					descriptor.vj7R(EdgeRouteStyle.Curved);
				}
			}
			else
			{
				descriptor.vj7R(EdgeRouteStyle.Orthogonal);
			}
			// Order matters: the end points are adjusted only after routing, port data is stored
			// from the routed paths, and grouped edges copy their representative's final path
			// before the side nodes are removed.
			RouteEdges(graph, router, selectedNodes);
			AdjustEndPoints(graph, component, sideNodes);
			for (int i = 0; i < sideNodes.Length; i++)
			{
				if (sideNodes[i] != null)
				{
					StorePortData(graph, sideNodes[i]);
				}
			}
			RestoreGroupedEdges(graph, edgeGroups);
			ReconnectEdges(graph, originalEdges, inConnectors, true);
			ReconnectEdges(graph, originalEdges, outConnectors, false);
			for (int i = 0; i < sideNodes.Length; i++)
			{
				if (sideNodes[i] != null)
				{
					graph.ejbq(sideNodes[i].Node);
				}
			}
			graph.Djb6(selectedNodes);
			graph.Djb6(originalEdges);
			graph.Ijbk(bALm.pALU);
			graph.Fjbv(edgeDescriptors);
		}

		/// <summary>
		/// Moves the edge ends at the side nodes to the border of the area covered by the component and its routed edges. </summary>
		private void AdjustEndPoints(LqyC graph, uq6n component, SideNode[] sideNodes)
		{
			// Collects the box of all routed paths and far ends. A near end counts only along its
			// own side: top and bottom ends add X, left and right ends add Y.
			double minX = double.MaxValue;
			double maxX = double.MinValue;
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			for (int i = 0; i < sideNodes.Length; i++)
			{
				SideNode sideNode = sideNodes[i];
				rAp6 node = sideNode.Node;
				fqJR edgeCursor = node.QApv();
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					qqOh path = graph.tja0(edge);
					fhpl farEnd = edge.Source == node ? graph.wjaN(edge) : graph.ajbS(edge);
					path.Add(farEnd);
					IIterator pointCursor = path.b();
					while (pointCursor.HasNext())
					{
						fhpl point = (fhpl) pointCursor.Next();
						minX = System.Math.Min(minX, point.X);
						maxX = System.Math.Max(maxX, point.X);
						minY = System.Math.Min(minY, point.Y);
						maxY = System.Math.Max(maxY, point.Y);
					}
					fhpl nearEnd = edge.Source == node ? graph.ajbS(edge) : graph.wjaN(edge);
					if (hqSe.cqSx.Equals(sideNode.Side) || hqSe.nqSg.Equals(sideNode.Side))
					{
						minX = System.Math.Min(minX, nearEnd.X);
						maxX = System.Math.Max(maxX, nearEnd.X);
					}
					else
					{
						minY = System.Math.Min(minY, nearEnd.Y);
						maxY = System.Math.Max(maxY, nearEnd.Y);
					}
					edgeCursor.fj57();
				}
			}
			// Widens the box to at least the component bounds. On the downstream side, the gap
			// beyond the component is raised to pqvU.sjXj(). Example: TopToBottom, component
			// bottom 200, maxY 210, distance 30 gives maxY 230.
			vAxE bounds = component.c();
			minX = System.Math.Min(minX, bounds.X);
			maxX = System.Math.Max(maxX, bounds.X + bounds.Width);
			minY = System.Math.Min(minY, bounds.Y);
			maxY = System.Math.Max(maxY, bounds.Y + bounds.Height);
			double distance = pqvU.sjXj();
			switch (pqvU.ojiL())
			{
				case YqQ4.LeftToRight:
					if (maxX - (bounds.X + bounds.Width) < distance)
					{
						maxX = bounds.X + bounds.Width + distance;
					}
					break;
				case YqQ4.BottomToTop:
					if (bounds.Y - minY < distance)
					{
						minY = bounds.Y - distance;
					}
					break;
				case YqQ4.RightToLeft:
					if (bounds.X - minX < distance)
					{
						minX = bounds.X - distance;
					}
					break;
				default:
					if (maxY - (bounds.Y + bounds.Height) < distance)
					{
						maxY = bounds.Y + bounds.Height + distance;
					}
					break;
			}

			// Moves each end at a side node onto the box: top ends to minY, bottom ends to maxY,
			// left ends to minX and right ends to maxX. The other coordinate is kept.
			for (int i = 0; i < sideNodes.Length; i++)
			{
				SideNode sideNode = sideNodes[i];
				rAp6 node = sideNode.Node;
				fqJR edgeCursor = node.QApv();
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					bool atSource = edge.Source == node;
					fhpl point = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
					fhpl newPoint;
					if (hqSe.cqSx.Equals(sideNode.Side))
					{
						newPoint = new fhpl(point.X, minY);
					}
					else if (hqSe.nqSg.Equals(sideNode.Side))
					{
						newPoint = new fhpl(point.X, maxY);
					}
					else if (hqSe.Left.Equals(sideNode.Side))
					{
						newPoint = new fhpl(minX, point.Y);
					}
					else
					{
						newPoint = new fhpl(maxX, point.Y);
					}
					if (atSource)
					{
						graph.Ija7(edge, newPoint);
					}
					else
					{
						graph.djak(edge, newPoint);
					}
					edgeCursor.fj57();
				}
			}
		}

		/// <summary>
		/// Hides all but one edge of each edge group at the side nodes. Returns the hidden groups or <c>null</c> if there are no edge groups. </summary>
		private Lqf3 GroupEdges(LqyC graph, SideNode[] sideNodes)
		{
			// Returns null when all four group overlays are disabled. Otherwise it returns a list,
			// which may be empty.
			if (sourceGroupMap.a() && targetGroupMap.a() && sourcePortGroupMap.a() && targetPortGroupMap.a())
			{
				return null;
			}
			Lqf3 groups = new Lqf3();
			for (int i = 0; i < sideNodes.Length; i++)
			{
				SideNode sideNode = sideNodes[i];
				if (sideNode.Edges.rr())
				{
					continue;
				}
				Bqwq edgesByGroup = new Bqwq();
				Lqf3 keys = new Lqf3();
				IIterator pairCursor = sideNode.Edges.ri();
				while (pairCursor.HasNext())
				{
					EdgePair pair = (EdgePair) pairCursor.Next();
					rAp6 opposite = pair.Replacement.jAye(sideNode.Node);
					// The group key combines the opposite node of the replacement edge with the
					// group id at the original edge's end next to the side node. Edges are grouped
					// only when both match.
					object groupId = pair.Replacement.Source != sideNode.Node ? GetGroupId(pair.Original, true) : GetGroupId(pair.Original, false);
					if (groupId != null)
					{
						GroupKey key = new GroupKey(opposite, groupId);
						if (!edgesByGroup.ContainsKey(key))
						{
							edgesByGroup.set_Item(key, new Phhn());
							keys.Add(key);
						}
						((Phhn) edgesByGroup.get_Item(key)).Add(pair.Replacement);
					}
				}
				if (edgesByGroup.r1())
				{
					continue;
				}
				IIterator keyCursor = keys.ri();
				while (keyCursor.HasNext())
				{
					GroupKey key = (GroupKey) keyCursor.Next();
					Phhn edges = (Phhn) edgesByGroup.get_Item(key);
					// A group of one needs no sharing and is skipped.
					if (edges.Count < 2)
					{
						continue;
					}
					Edge representative = edges.Ohh8();
					fqJR edgeCursor = edges.thhs();
					while (edgeCursor.vj5N())
					{
						graph.xjbP(edgeCursor.SjnK);
						edgeCursor.fj57();
					}
					edges.bqOR(representative);
					groups.Add(edges);
				}
			}
			return groups;
		}

		private void RestoreGroupedEdges(LqyC graph, Lqf3 groups)
		{
			// Does nothing for null or empty lists. Each edge gets its representative's path, and
			// edges in the other direction get a reversed copy that is built once per group.
			if (groups == null || groups.rr())
			{
				return;
			}
			for (int i = 0; i < groups.get_Count(); i++)
			{
				Phhn edges = (Phhn) groups.get_Item(i);
				Edge representative = edges.Ohh8();
				qqOh path = graph.njav(representative);
				qqOh reversedPath = null;
				fqJR edgeCursor = edges.thhs();
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					graph.Ajbj(edge);
					if (representative.Source == edge.Source)
					{
						graph.HjaB(edge, path);
					}
					else
					{
						if (reversedPath == null)
						{
							reversedPath = new qqOh((System.Collections.Generic.IEnumerable<object>) path);
							reversedPath.LqOx();
						}
						graph.HjaB(edge, reversedPath);
					}
					edgeCursor.fj57();
				}
			}
		}

		/// <summary>
		/// The edge-group id takes precedence over the port-group id. Returns null when neither is
		/// set.
		/// </summary>
		private object GetGroupId(Edge edge, bool atSource)
		{
			IDataProvider groupDp = atSource ? sourceGroupMap : targetGroupMap;
			if (groupDp != null)
			{
				object groupId = groupDp.Get(edge);
				if (groupId != null)
				{
					return groupId;
				}
			}
			IDataProvider portGroupDp = atSource ? sourcePortGroupMap : targetPortGroupMap;
			if (portGroupDp != null)
			{
				object portGroupId = portGroupDp.Get(edge);
				if (portGroupId != null)
				{
					return portGroupId;
				}
			}
			return null;
		}

		/// <summary>
		/// Stores the label layouts of the node relative to its center. </summary>
		private void StoreNodeLabelOffsets(LqyC graph, rAp6 node)
		{
			eAYX bounds = graph.yj2l(node);
			gAYd[] labels = graph.Ej2R(node);
			YlAN[] labelLayouts = new YlAN[labels.Length];
			for (int i = 0; i < labels.Length; i++)
			{
				nhmK labelBox = labels[i].hjez.HjEM(labels[i].CjeS.lj5o, bounds, labels[i].djeQ);
				// Stores label boxes relative to the node center. Example: a node at (100,50) of
				// size 40x20 has center (120,60), so a box at (130,40) is stored at (10,-20).
				labelLayouts[i] = new YlAN(labelBox.GYv7(-(bounds.X + bounds.Aj2A * 0.5), -(bounds.Y + bounds.Vj2V * 0.5)), (YlRY) null);
			}
			nodeLabelMap.a(node, labelLayouts);
		}

		private void ConfigureEdgeDescriptors(SideNode sideNode, qAKz descriptor, XqXT edgeDescriptors, int[] sideCounts)
		{
			IIterator pairCursor = sideNode.Edges.ri();
			while (pairCursor.HasNext())
			{
				EdgePair pair = (EdgePair) pairCursor.Next();
				Edge original = pair.Original;
				qAKz edgeDescriptor = descriptor.YjbH();
				ula6 portData = GetPortData(original);
				// Counts ends per value of the port data's zj7c, used as an index into sideCounts.
				// RouteConnectorEdges picks the route style from these counts.
				sideCounts[(int) portData.zj7c.HYpM()]++;
				// When the original source node belongs to a graph, the ljNy value is copied into
				// the descriptor. Otherwise the ajN4 value is copied.
				if (original.Source.Graph != null)
				{
					edgeDescriptor.OjNS(portData.ljNy());
				}
				else
				{
					edgeDescriptor.IjNQ(portData.ajN4());
				}
				edgeDescriptors.Set(pair.Replacement, edgeDescriptor);
			}
		}

		private void StorePortData(LqyC graph, SideNode sideNode)
		{
			IIterator pairCursor = sideNode.Edges.ri();
			while (pairCursor.HasNext())
			{
				EdgePair pair = (EdgePair) pairCursor.Next();
				Edge original = pair.Original;
				Edge replacement = pair.Replacement;
				qqOh path = graph.tja0(replacement);
				ula6 portData = GetPortData(original);
				// If the routed first or last segment at the original end is longer than the
				// stored value, a copy with that value set to 0 replaces the port data of the
				// original edge. Example: a segment of 25 against a stored 10 triggers the copy.
				if (original.Source.Graph == null)
				{
					fhpl targetPoint = graph.wjaN(replacement);
					fhpl lastBend = path.Count > 0 ? (fhpl) path.AqOs : graph.ajbS(replacement);
					if (targetPoint.XhpR(lastBend) > portData.ajN4())
					{
						ula6 newData = portData.YjbH();
						newData.IjNQ(0d);
						portDataMap.a(original, newData);
					}
				}
				else
				{
					fhpl sourcePoint = graph.ajbS(replacement);
					fhpl firstBend = path.Count > 0 ? (fhpl) path.HqOL : graph.wjaN(replacement);
					if (sourcePoint.XhpR(firstBend) > portData.ljNy())
					{
						ula6 newData = portData.YjbH();
						newData.OjNS(0d);
						portDataMap.a(original, newData);
					}
				}
			}
		}

		/// <summary>
		/// A disabled overlay is not registered, so the key keeps its previous provider, or stays
		/// absent.
		/// </summary>
		private static HqBh CreateMap(LqyC graph, object key, bool forNodes, bool createIfMissing)
		{
			HqBh map = new HqBh(graph, key, forNodes, createIfMissing);
			if (!map.a())
			{
				graph.ujeh(key, map);
			}
			return map;
		}

		/// <summary>
		/// Moves the connector nodes back to the ends of their original edges and reconnects the edges to them. </summary>
		private static void ReconnectEdges(LqyC graph, NqCc originalEdges, Cqsf connectors, bool atTarget)
		{
			if (originalEdges == null || connectors == null || connectors.kqOp())
			{
				return;
			}
			gqJh connectorCursor = connectors.iqsw();
			while (connectorCursor.vj5N())
			{
				rAp6 connector = connectorCursor.qjnJ;
				// Each connector is reinserted at its edge's end point. The edge is reconnected to
				// it, and that end point is set again after reconnecting.
				graph.Ajbj(connector);
				Edge edge = (Edge) originalEdges.Get(connector);
				if (!atTarget)
				{
					fhpl point = graph.ajbS(edge);
					graph.djKu(connector, point);
					graph.xjbG(edge, connector, edge.Target);
					graph.Ija7(edge, point);
				}
				else
				{
					fhpl point = graph.wjaN(edge);
					graph.djKu(connector, point);
					graph.xjbG(edge, edge.Source, connector);
					graph.djak(edge, point);
				}
				connectorCursor.fj57();
			}
		}

		private void RouteEdges(LqyC graph, bALm router, NqCc selectedNodes)
		{
			// Port candidates are removed during routing and the selection is set to the side
			// nodes. With RouteEdgesAtAffectedNodes, only edges at those nodes are rerouted. Every
			// provider that existed before is then restored.
			IDataProvider sourceCandidates = graph.ijb7(LllN.dllK);
			IDataProvider targetCandidates = graph.ijb7(LllN.sllC);
			graph.Ijbk(LllN.dllK);
			graph.Ijbk(LllN.sllC);
			object selectionKey = router.ujkW;
			IDataProvider oldSelection = graph.ijb7(selectionKey);
			router.Qjkg = zaldaNia.Layout.Router.Scope.RouteEdgesAtAffectedNodes;
			graph.ujeh(selectionKey, selectedNodes);
			router.ApplyLayout(graph);
			if (sourceCandidates != null)
			{
				graph.ujeh(LllN.dllK, sourceCandidates);
			}
			else
			{
				graph.Ijbk(LllN.dllK);
			}
			if (targetCandidates != null)
			{
				graph.ujeh(LllN.sllC, targetCandidates);
			}
			else
			{
				graph.Ijbk(LllN.sllC);
			}
			if (oldSelection != null)
			{
				graph.ujeh(selectionKey, oldSelection);
			}
			else
			{
				graph.Ijbk(selectionKey);
			}
		}

		/// <summary>
		/// Creates one node for each side of the component and connects the crossing edges of the component to them. </summary>
		private SideNode[] CreateSideNodes(LqyC graph, uq6n component, NqCc originalEdges)
		{
			Lqf3 outgoing = component.d();
			Lqf3 incoming = component.e();
			Lqf3 crossings = new Lqf3();
			if (outgoing != null)
			{
				crossings.ro(outgoing);
			}
			if (incoming != null)
			{
				crossings.ro(incoming);
			}
			// All four entries are filled only when the component has crossings. Otherwise all
			// four stay null.
			SideNode[] sideNodes = new SideNode[4];
			if (!crossings.rr())
			{
				sideNodes[0] = new SideNode(graph.tjbA(), hqSe.cqSx);
				sideNodes[1] = new SideNode(graph.tjbA(), hqSe.Right);
				sideNodes[2] = new SideNode(graph.tjbA(), hqSe.nqSg);
				sideNodes[3] = new SideNode(graph.tjbA(), hqSe.Left);
				Bqwq crossingsByGroup = new Bqwq();
				Lqf3 groups = new Lqf3();
				// Groups the crossings by the node at this component's end plus its group id.
				// Crossings without a group id stay ungrouped.
				for (int i = 0; i < crossings.get_Count(); i++)
				{
					cqvs crossing = (cqvs) crossings.get_Item(i);
					GroupKey key;
					if (crossing.e() == component)
					{
						object groupId = GetGroupId(crossing.Iqva(), true);
						key = groupId != null ? new GroupKey(crossing.Tqvf, groupId) : null;
					}
					else
					{
						object groupId = GetGroupId(crossing.Iqva(), false);
						key = groupId != null ? new GroupKey(crossing.xqvw, groupId) : null;
					}
					if (key != null)
					{
						if (!crossingsByGroup.ContainsKey(key))
						{
							crossingsByGroup.set_Item(key, new Lqf3());
							groups.Add(crossingsByGroup.get_Item(key));
						}
						((Lqf3) crossingsByGroup.get_Item(key)).Add(crossing);
					}
				}
				Vqa3 groupAssignments = null;
				if (!groups.rr())
				{
					groupAssignments = new Vqa3();
					IIterator groupCursor = groups.ri();
					while (groupCursor.HasNext())
					{
						Lqf3 group = (Lqf3) groupCursor.Next();
						// Only groups of two or more vote. Each same-layer member votes for the
						// side recorded in assignedSides, or for the downstream side's iqSN. Any
						// other member votes downstream when it leads toward a later layer, and
						// upstream otherwise.
						if (group.get_Count() >= 2)
						{
							int[] sideVotes = new int[4];
							int downstream = DownstreamSide().xqS2();
							int upstream = UpstreamSide().xqS2();
							IIterator memberCursor = group.ri();
							while (memberCursor.HasNext())
							{
								cqvs member = (cqvs) memberCursor.Next();
								bool atSource = member.e() == component;
								int sourceLayer = SourceLayer(member);
								int targetLayer = TargetLayer(member);
								if (sourceLayer == targetLayer)
								{
									if (assignedSides.c(member))
									{
										hqSe side = (hqSe) assignedSides.b(member);
										if (atSource)
										{
											sideVotes[side.xqS2()]++;
										}
										else
										{
											sideVotes[side.HqSk.xqS2()]++;
										}
									}
									else
									{
										sideVotes[DownstreamSide().iqSN.xqS2()]++;
									}
								}
								else if (atSource)
								{
									sideVotes[sourceLayer < targetLayer ? downstream : upstream]++;
								}
								else
								{
									sideVotes[sourceLayer > targetLayer ? downstream : upstream]++;
								}
							}
							PortAssignment groupAssignment = new PortAssignment(null, null, MostFrequentSide(sideVotes));
							IIterator constraintCursor = group.ri();
							while (constraintCursor.HasNext())
							{
								cqvs member = (cqvs) constraintCursor.Next();
								bool atSource = member.e() == component;
								// The first member with a constraint for which vjIS is false
								// overrides the group's constraint and candidate. The voted side
								// is kept.
								PortAssignment memberAssignment = GetPortConstraint(member.Iqva(), atSource);
								if (memberAssignment != null && !memberAssignment.Constraint.vjIS())
								{
									groupAssignment.Constraint = memberAssignment.Constraint;
									groupAssignment.Candidate = memberAssignment.Candidate;
									break;
								}
							}
							IIterator assignCursor = group.ri();
							while (assignCursor.HasNext())
							{
								groupAssignments.a(assignCursor.Next(), groupAssignment);
							}
						}
					}
				}
				for (int i = 0; i < crossings.get_Count(); i++)
				{
					cqvs crossing = (cqvs) crossings.get_Item(i);
					bool atSource = crossing.e() == component;
					rAp6 dummyNode = atSource ? crossing.pqvD() : crossing.Kqv8();
					PortAssignment assignment = null;
					hqSe side;
					if (groupAssignments != null && groupAssignments.c(crossing))
					{
						assignment = (PortAssignment) groupAssignments.b(crossing);
						side = assignment.Side;
					}
					else
					{
						// An ungrouped crossing takes its own constraint. A same-layer crossing
						// gets its side from DetermineSide, and any other crossing leaves by the
						// downstream or upstream side, depending on layer order.
						assignment = GetPortConstraint(crossing.Iqva(), atSource);
						int sourceLayer = SourceLayer(crossing);
						int targetLayer = TargetLayer(crossing);
						if (sourceLayer == targetLayer)
						{
							side = DetermineSide(crossing, atSource, assignment);
						}
						else if (atSource)
						{
							side = sourceLayer < targetLayer ? DownstreamSide() : UpstreamSide();
						}
						else
						{
							side = sourceLayer > targetLayer ? DownstreamSide() : UpstreamSide();
						}
					}
					SideNode sideNode = sideNodes[side.xqS2()];
					Edge connector;
					if (atSource)
					{
						connector = dummyNode.CApn;
						// Attaches the connector edge to the side node in place of the dummy node,
						// which is then hidden.
						graph.xjbG(connector, connector.Source, sideNode.Node);
					}
					else
					{
						connector = dummyNode.GApt;
						graph.xjbG(connector, sideNode.Node, connector.Target);
					}
					originalEdges.Set(dummyNode, connector);
					AssignPortConstraints(graph, crossing, atSource, connector, assignment, sideNode);
					sideNode.Add(crossing.Iqva(), connector);
					graph.xjbP(dummyNode);
				}
				PlaceSideNodes(graph, component, sideNodes);
			}
			return sideNodes;
		}

		private hqSe MostFrequentSide(int[] sideVotes)
		{
			// Starts at the downstream side, so it wins ties and all-zero votes; another side wins
			// only with a strictly higher count. Example with downstream index 2: votes {2,2,0,0}
			// give index 0.
			int best = DownstreamSide().xqS2();
			int bestCount = sideVotes[best];
			for (int i = 0; i < sideVotes.Length; i++)
			{
				if (sideVotes[i] > bestCount)
				{
					bestCount = sideVotes[i];
					best = i;
				}
			}
			if (best == 0)
			{
				return hqSe.cqSx;
			}
			if (best == 1)
			{
				return hqSe.Right;
			}
			if (best == 2)
			{
				return hqSe.nqSg;
			}
			return hqSe.Left;
		}

		/// <summary>
		/// Determines the side for an edge whose ends lie in the same layer. </summary>
		private hqSe DetermineSide(cqvs crossing, bool atSource, PortAssignment assignment)
		{
			// A crossing between two subcomponents gets a lateral side stored per crossing. The
			// end handled first records secondLateralSide. A crossing with an outside node keeps a
			// lateral constraint side if it has one, and otherwise gets secondLateralSide.
			hqSe firstLateralSide = DownstreamSide().UqSi;
			hqSe secondLateralSide = DownstreamSide().iqSN;
			uq6n otherComponent = atSource ? crossing.f() : crossing.e();
			if (otherComponent != null)
			{
				if (assignedSides.c(crossing))
				{
					hqSe side = (hqSe) assignedSides.b(crossing);
					return atSource ? side : side.HqSk;
				}
				assignedSides.a(crossing, secondLateralSide);
				return atSource ? secondLateralSide : firstLateralSide;
			}
			if (assignment != null)
			{
				hqSe side = SideOf(assignment.Constraint.BjIn());
				if (side.Equals(firstLateralSide) || side.Equals(secondLateralSide))
				{
					return side;
				}
			}
			return secondLateralSide;
		}

		/// <summary>
		/// Default orientation (TopToBottom) gives bottom, LeftToRight gives Right, RightToLeft
		/// gives Left, and BottomToTop gives top. UpstreamSide returns the opposite for each.
		/// </summary>
		private hqSe DownstreamSide()
		{
			switch (pqvU.ojiL())
			{
				case YqQ4.LeftToRight:
					return hqSe.Right;
				case YqQ4.RightToLeft:
					return hqSe.Left;
				case YqQ4.BottomToTop:
					return hqSe.cqSx;
				default:
					return hqSe.nqSg;
			}
		}

		private hqSe UpstreamSide()
		{
			switch (pqvU.ojiL())
			{
				case YqQ4.LeftToRight:
					return hqSe.Left;
				case YqQ4.RightToLeft:
					return hqSe.Right;
				case YqQ4.BottomToTop:
					return hqSe.nqSg;
				default:
					return hqSe.cqSx;
			}
		}

		/// <summary>
		/// A component end uses its representative's layer. Otherwise the original node's layer is
		/// used.
		/// </summary>
		private int SourceLayer(cqvs crossing)
		{
			if (crossing.e() != null)
			{
				return layerDp.GetInt(crossing.e().b());
			}
			return layerDp.GetInt(crossing.a());
		}

		private int TargetLayer(cqvs crossing)
		{
			if (crossing.f() != null)
			{
				return layerDp.GetInt(crossing.f().b());
			}
			return layerDp.GetInt(crossing.b());
		}

		/// <summary>
		/// Derives the port constraint of an edge end from its port candidates or its port constraint. </summary>
		private PortAssignment GetPortConstraint(Edge edge, bool atSource)
		{
			// Candidates are tried in order, and the first one with a usable direction decides the
			// result. A candidate with no usable direction is skipped. Without any match, the
			// result falls back to the edge's port constraint, or null.
			System.Collections.Generic.ICollection<object> candidates = c(edge, atSource);
			if (candidates != null)
			{
				IIterator candidateCursor = mqf8.c<object>(candidates);
				while (candidateCursor.HasNext())
				{
					LllN candidate = (LllN) candidateCursor.Next();
					if (candidate.WjI7() == lqzF.ANY)
					{
						return new PortAssignment(Jlly.Create(Nqzi.ANY, candidate.XjIk), candidate, null);
					}
					Jlly constraint = candidate.ijIg();
					if (!constraint.vjIS())
					{
						return new PortAssignment(constraint, candidate, null);
					}
					bool strong = candidate.XjIk;
					if (candidate.WjIM(lqzF.NORTH))
					{
						return new PortAssignment(Jlly.Create(Nqzi.NORTH, strong), candidate, null);
					}
					if (candidate.WjIM(lqzF.SOUTH))
					{
						return new PortAssignment(Jlly.Create(Nqzi.SOUTH, strong), candidate, null);
					}
					if (candidate.WjIM(lqzF.WEST))
					{
						return new PortAssignment(Jlly.Create(Nqzi.WEST, strong), candidate, null);
					}
					if (candidate.WjIM(lqzF.EAST))
					{
						return new PortAssignment(Jlly.Create(Nqzi.EAST, strong), candidate, null);
					}
					if (candidate.WjIM(lqzF.WITH_THE_FLOW))
					{
						return new PortAssignment(CreateFlowConstraint(16, strong), candidate, null);
					}
					if (candidate.WjIM(lqzF.AGAINST_THE_FLOW))
					{
						return new PortAssignment(CreateFlowConstraint(32, strong), candidate, null);
					}
					if (candidate.WjIM(lqzF.LEFT_IN_FLOW))
					{
						return new PortAssignment(CreateFlowConstraint(64, strong), candidate, null);
					}
					if (candidate.WjIM(lqzF.RIGHT_IN_FLOW))
					{
						return new PortAssignment(CreateFlowConstraint(128, strong), candidate, null);
					}
				}
			}
			Jlly portConstraint = d(edge, atSource);
			if (portConstraint == null)
			{
				return null;
			}
			return new PortAssignment(portConstraint, null, null);
		}

		/// <summary>
		/// Converts a flow relative direction (16 with the flow, 32 against the flow, 64 left in flow, 128 right in flow) into a port constraint. </summary>
		private Jlly CreateFlowConstraint(int direction, bool strong)
		{
			// Example: the default orientation maps "with the flow" to SOUTH and "left in flow" to
			// EAST. LeftToRight maps them to EAST and NORTH. Any other value throws.
			YqQ4 orientation = pqvU.ojiL();
			if (direction == 16 || direction == 32)
			{
				bool withFlow = direction == 16;
				switch (orientation)
				{
					case YqQ4.LeftToRight:
						return Jlly.Create(withFlow ? Nqzi.EAST : Nqzi.WEST, strong);
					case YqQ4.BottomToTop:
						return Jlly.Create(withFlow ? Nqzi.NORTH : Nqzi.SOUTH, strong);
					case YqQ4.RightToLeft:
						return Jlly.Create(withFlow ? Nqzi.WEST : Nqzi.EAST, strong);
					default:
						return Jlly.Create(withFlow ? Nqzi.SOUTH : Nqzi.NORTH, strong);
				}
			}
			if (direction == 64 || direction == 128)
			{
				bool leftInFlow = direction == 64;
				switch (orientation)
				{
					case YqQ4.LeftToRight:
						return Jlly.Create(leftInFlow ? Nqzi.NORTH : Nqzi.SOUTH, strong);
					case YqQ4.BottomToTop:
						return Jlly.Create(leftInFlow ? Nqzi.WEST : Nqzi.EAST, strong);
					case YqQ4.RightToLeft:
						return Jlly.Create(leftInFlow ? Nqzi.SOUTH : Nqzi.NORTH, strong);
					default:
						return Jlly.Create(leftInFlow ? Nqzi.EAST : Nqzi.WEST, strong);
				}
			}
			throw new System.ArgumentException("Unexpected port candidate flow specifier");
		}

		internal virtual LllN b(int direction, bool strong)
		{
			return LllN.Olld(CreateFlowConstraint(direction, strong));
		}

		internal virtual System.Collections.Generic.ICollection<object> c(Edge edge, bool atSource)
		{
			// Is null only before CreateMaps runs, because both candidate overlays are created
			// with createIfMissing set to true.
			IDataProvider candidateDp = atSource ? uqvB : sqvE;
			if (candidateDp == null)
			{
				return null;
			}
			return mqfE.b(candidateDp.Get(edge));
		}

		internal virtual Jlly d(Edge edge, bool atSource)
		{
			IDataProvider constraintDp = atSource ? tqv6 : kqvv;
			if (constraintDp == null)
			{
				return null;
			}
			return (Jlly) constraintDp.Get(edge);
		}

		internal virtual eqUe a(rAp6 node)
		{
			if (nodeInfoDp != null)
			{
				return (eqUe) nodeInfoDp.Get(node);
			}
			return null;
		}

		private void AssignPortConstraints(LqyC graph, cqvs crossing, bool atSource, Edge connector, PortAssignment assignment, SideNode sideNode)
		{
			Jlly outerConstraint;
			Jlly innerConstraint;
			// The outer constraint points away from the component and is strong. The inner
			// constraint points back toward the component and is weak. Example: side Right gives
			// outer EAST and inner WEST.
			if (hqSe.cqSx.Equals(sideNode.Side))
			{
				outerConstraint = Jlly.Create(Nqzi.NORTH, true);
				innerConstraint = Jlly.Create(Nqzi.SOUTH, false);
			}
			else if (hqSe.Right.Equals(sideNode.Side))
			{
				outerConstraint = Jlly.Create(Nqzi.EAST, true);
				innerConstraint = Jlly.Create(Nqzi.WEST, false);
			}
			else if (hqSe.nqSg.Equals(sideNode.Side))
			{
				outerConstraint = Jlly.Create(Nqzi.SOUTH, true);
				innerConstraint = Jlly.Create(Nqzi.NORTH, false);
			}
			else
			{
				outerConstraint = Jlly.Create(Nqzi.WEST, true);
				innerConstraint = Jlly.Create(Nqzi.EAST, false);
			}
			if (atSource)
			{
				crossing.a(outerConstraint);
			}
			else
			{
				crossing.b(outerConstraint);
			}
			HqBh constraintMap = atSource ? tqv6 : kqvv;
			if (assignment != null && assignment.Constraint != null)
			{
				// When VjIt holds, the connector end is fixed at the candidate's offsets, or at
				// the original edge's end point when there is no candidate.
				if (assignment.Constraint.VjIt())
				{
					if (assignment.Candidate != null)
					{
						double x = assignment.Candidate.Qjx2();
						double y = assignment.Candidate.VjIx();
						if (atSource)
						{
							graph.sjai(connector, new fhpl(x, y));
						}
						else
						{
							graph.PjaM(connector, new fhpl(x, y));
						}
					}
					else if (atSource)
					{
						graph.Ija7(connector, graph.ajbS(crossing.Iqva()));
					}
					else
					{
						graph.djak(connector, graph.wjaN(crossing.Iqva()));
					}
				}
				constraintMap.a(connector, assignment.Constraint);
			}
			if (atSource)
			{
				kqvv.a(connector, innerConstraint);
				// Marks the candidates of the connector and of the original edge at this end as
				// removed. Through HqBh.Removed, they read as null even when the original provider
				// has a value.
				uqvB.a(connector);
				uqvB.a(crossing.Iqva());
			}
			else
			{
				tqv6.a(connector, innerConstraint);
				sqvE.a(connector);
				sqvE.a(crossing.Iqva());
			}
		}

		private void PlaceSideNodes(LqyC graph, uq6n component, SideNode[] sideNodes)
		{
			SideNode top = sideNodes[hqSe.cqSx.xqS2()];
			SideNode bottom = sideNodes[hqSe.nqSg.xqS2()];
			SideNode left = sideNodes[hqSe.Left.xqS2()];
			SideNode right = sideNodes[hqSe.Right.xqS2()];
			double minX = double.MaxValue;
			double maxX = double.MinValue;
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			// The component bounds come from its nodes only. Labels are not included.
			gqJh nodeCursor = component.a().iqsw();
			while (nodeCursor.vj5N())
			{
				eAYX bounds = graph.yj2l(nodeCursor.qjnJ);
				minX = System.Math.Min(bounds.X, minX);
				maxX = System.Math.Max(bounds.X + bounds.Aj2A, maxX);
				minY = System.Math.Min(bounds.Y, minY);
				maxY = System.Math.Max(bounds.Y + bounds.Vj2V, maxY);
				nodeCursor.fj57();
			}
			component.a(new vAxE(minX, minY, maxX - minX, maxY - minY));
			// Adds a 60 margin on each side, and on the downstream side max(60, sjXj()). Example:
			// box 0..100 by 0..50, TopToBottom, sjXj 80 gives X -60..160 and Y -60..130.
			switch (pqvU.ojiL())
			{
				case YqQ4.LeftToRight:
					minX -= 60d;
					maxX += System.Math.Max(60d, pqvU.sjXj());
					minY -= 60d;
					maxY += 60d;
					break;
				case YqQ4.BottomToTop:
					minX -= 60d;
					maxX += 60d;
					minY -= System.Math.Max(60d, pqvU.sjXj());
					maxY += 60d;
					break;
				case YqQ4.RightToLeft:
					minX -= System.Math.Max(60d, pqvU.sjXj());
					maxX += 60d;
					minY -= 60d;
					maxY += 60d;
					break;
				default:
					minX -= 60d;
					maxX += 60d;
					minY -= 60d;
					maxY += System.Math.Max(60d, pqvU.sjXj());
					break;
			}
			double width = maxX - minX;
			double height = maxY - minY;
			// The side nodes are one-unit strips along the frame edges. The bottom strip sits at
			// maxY and the right strip at maxX.
			graph.Mjem(top.Node, width, 1d);
			graph.Mjem(bottom.Node, width, 1d);
			graph.Mjem(left.Node, 1d, height);
			graph.Mjem(right.Node, 1d, height);
			graph.Hje1(top.Node, minX, minY);
			graph.Hje1(bottom.Node, minX, maxY);
			graph.Hje1(left.Node, minX, minY);
			graph.Hje1(right.Node, maxX, minY);
		}

		private ula6 GetPortData(Edge edge)
		{
			// Falls back to pqvU.RjtC when the overlay is disabled or has no entry.
			if (!portDataMap.a())
			{
				ula6 portData = (ula6) portDataMap.Get(edge);
				if (portData != null)
				{
					return portData;
				}
			}
			return pqvU.RjtC;
		}

		private static hqSe SideOf(Nqzi side)
		{
			// Any side other than NORTH, EAST or WEST maps to bottom.
			switch (side)
			{
				case Nqzi.NORTH:
					return hqSe.cqSx;
				case Nqzi.EAST:
					return hqSe.Right;
				case Nqzi.WEST:
					return hqSe.Left;
				default:
					return hqSe.nqSg;
			}
		}

		/// <summary>
		/// Applies the component's own layout algorithm, if any, without the partitioning related data. </summary>
		private void LayoutComponent(LqyC graph, uq6n component)
		{
			// Returns at once when the component has no layouter of its own.
			jAYF layouter = component.tq6s.hY92;
			if (layouter == null)
			{
				return;
			}
			// Removes subcomponent ids, layer and sequence constraints, and the partition grid and
			// cell (these last two only when cellMap exists) for the component's own layout. Only
			// the providers that were present are put back.
			IDataProvider subcomponentDp = graph.ijb7(rlDQ.El8O);
			graph.Ijbk(rlDQ.El8O);
			// tq6s receives the component's attach node before the layout and null afterwards.
			component.tq6s.sY9k(component.f());
			IDataProvider layerConstraintDp = graph.ijb7(wqu7.Uquk);
			graph.Ijbk(wqu7.Uquk);
			IDataProvider sequenceConstraintDp = graph.ijb7(Lq3O.Hq31);
			graph.Ijbk(Lq3O.Hq31);
			IDataProvider partitionGridDp = null;
			IDataProvider partitionCellDp = null;
			if (cellMap != null)
			{
				partitionGridDp = graph.ijb7(TlzK.Mlzs);
				graph.Ijbk(TlzK.Mlzs);
				partitionCellDp = graph.ijb7(TlzK.slza);
				graph.Ijbk(TlzK.slza);
			}
			layouter.ApplyLayout(graph);
			if (subcomponentDp != null)
			{
				graph.ujeh(rlDQ.El8O, subcomponentDp);
			}
			component.tq6s.sY9k(null);
			if (partitionGridDp != null)
			{
				graph.ujeh(TlzK.Mlzs, partitionGridDp);
			}
			if (partitionCellDp != null)
			{
				graph.ujeh(TlzK.slza, partitionCellDp);
			}
			if (layerConstraintDp != null)
			{
				graph.ujeh(wqu7.Uquk, layerConstraintDp);
			}
			if (sequenceConstraintDp != null)
			{
				graph.ujeh(Lq3O.Hq31, sequenceConstraintDp);
			}
		}

		internal virtual uq6n b(rAp6 node)
		{
			return (uq6n) nodeToSubcomponent.Get(node);
		}

		/// <summary>
		/// Creates the subcomponents and validates that their nodes share the partition cell and the group hierarchy level. </summary>
		private uq6n[] BuildSubcomponents(LqyC graph, IDataProvider subcomponentDp)
		{
			if (subcomponentDp == null)
			{
				return null;
			}
			// Nodes are grouped by id in the order they are first seen, which fixes the index of
			// each component in the returned array.
			Bqwq nodesById = new Bqwq();
			Lqf3 ids = new Lqf3();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				tlyo id = (tlyo) subcomponentDp.Get(node);
				if (id != null)
				{
					if (!nodesById.ContainsKey(id))
					{
						nodesById.set_Item(id, new Cqsf());
						ids.Add(id);
					}
					((Cqsf) nodesById.get_Item(id)).Add(node);
				}
				nodeCursor.fj57();
			}
			if (ids.rr())
			{
				return null;
			}
			bool fixedSubcomponents = pqvU.rY1k() == Dlaz.TopDown;
			IDataProvider groupDp = graph.ijb7(LlQv.ilQE);
			klQi hierarchy = null;
			Cqsf groupNodes = null;
			IDataProvider groupIdDp = null;
			if (groupDp != null)
			{
				groupMap = CreateMap(graph, LlQv.ilQE, true, false);
				hierarchy = new klQi(graph);
				groupNodes = new Cqsf();
				groupIdDp = graph.ijb7(LlQv.QlQB);
			}
			if (TlzK.qlzC(graph) != null)
			{
				cellMap = CreateMap(graph, TlzK.slza, true, false);
			}
			// Component info is kept only when layer constraints, sequence constraints, layers or
			// layer hints are registered.
			if (graph.ijb7(wqu7.Uquk) != null || graph.ijb7(Lq3O.Hq31) != null || graph.ijb7(rlDQ.Rl8G) != null || graph.ijb7(rlDQ.Xl8P) != null)
			{
				subcomponentInfoMap = CreateMap(graph, rlDQ.El8O, true, false);
			}
			if (graph.ijb7(rlDZ.KlDy) != null)
			{
				layerMap = CreateMap(graph, rlDZ.KlDy, true, false);
			}
			IDataProvider nodeIdDp = graph.ijb7(ElHJ.FlHK);
			uq6n[] subcomponents = new uq6n[ids.get_Count()];
			for (int i = 0; i < ids.get_Count(); i++)
			{
				tlyo id = (tlyo) ids.get_Item(i);
				Cqsf nodes = (Cqsf) nodesById.get_Item(id);
				uq6n subcomponent = new uq6n(id, graph, nodes, fixedSubcomponents);
				subcomponents[i] = subcomponent;
				// Every node must match the first node's cell, where NoCell stands for "no cell".
				// Example: a first node in cell A and another node without a cell throw.
				object cell = NoCell;
				if (cellMap != null && cellMap.Get(nodes.CqsZ()) != null)
				{
					cell = cellMap.Get(nodes.CqsZ());
				}
				object parent = null;
				gqJh componentCursor = nodes.iqsw();
				while (componentCursor.vj5N())
				{
					rAp6 node = componentCursor.qjnJ;
					nodeToSubcomponent.Set(node, subcomponent);
					object nodeCell = NoCell;
					if (cellMap != null && cellMap.Get(node) != null)
					{
						nodeCell = cellMap.Get(node);
					}
					if (!cell.Equals(nodeCell))
					{
						throw new System.ArgumentException("Nodes in subcomponent need to be in the same partition grid cell");
					}
					if (hierarchy != null)
					{
						if (hierarchy.vYUD(node))
						{
							groupNodes.Add(node);
						}
						rAp6 parentNode = hierarchy.MYUt(node);
						// A parent that belongs to some subcomponent must carry the same id.
						// Otherwise all nodes must share one parent outside the component, or all
						// be top level.
						if (parentNode != null && subcomponentDp.Get(parentNode) != null)
						{
							if (!id.Equals(subcomponentDp.Get(parentNode)))
							{
								throw new System.ArgumentException("Group node must not be in different subcomponent than child node");
							}
						}
						else
						{
							object nodeParent = parentNode != null ? (object) parentNode : NoGroup;
							if (parent == null)
							{
								parent = nodeParent;
							}
							else if (parent != nodeParent)
							{
								throw new System.ArgumentException("Nodes in subcomponent must all belong to the same group hierarchy level");
							}
						}
					}
					componentCursor.fj57();
				}
				if (parent != null && parent != NoGroup)
				{
					groupMap.a(subcomponent.b(), groupIdDp.Get(parent));
				}
				if (cell != NoCell)
				{
					cellMap.a(subcomponent.b(), cell);
				}
				if (layerMap != null)
				{
					// The representative copies the layer integer of the first node only.
					layerMap.a(subcomponent.b(), layerMap.GetInt(nodes.CqsZ()));
				}
				if (subcomponentInfoMap != null)
				{
					Lqf3 nodeIds = new Lqf3(nodes.Count);
					gqJh idCursor = nodes.iqsw();
					while (idCursor.vj5N())
					{
						nodeIds.Add(MapNode(idCursor.qjnJ, nodeIdDp));
						idCursor.fj57();
					}
					object[] info = new object[2];
					info[0] = nodeIds;
					info[1] = nodes;
					subcomponentInfoMap.a(subcomponent.b(), info);
				}
			}
			// A group node in a subcomponent needs every descendant to carry its id.
			if (groupNodes != null && !groupNodes.kqOp())
			{
				gqJh groupCursor = groupNodes.iqsw();
				while (groupCursor.vj5N())
				{
					rAp6 groupNode = groupCursor.qjnJ;
					object groupId = subcomponentDp.Get(groupNode);
					gqJh descendantCursor = hierarchy.wYUa(groupNode).iqsw();
					while (descendantCursor.vj5N())
					{
						rAp6 descendant = descendantCursor.qjnJ;
						if (!groupId.Equals(subcomponentDp.Get(descendant)))
						{
							throw new System.ArgumentException("Group is part of a subcomponent but not all descendants are inthe same subcomponent");
						}
						descendantCursor.fj57();
					}
					groupCursor.fj57();
				}
			}
			if (hierarchy != null)
			{
				hierarchy.TjeK();
			}
			return subcomponents;
		}

		/// <summary>
		/// Uses the node's id when one is set, and otherwise the node itself.
		/// </summary>
		private static object MapNode(rAp6 node, IDataProvider mapping)
		{
			if (mapping != null && mapping.Get(node) != null)
			{
				return mapping.Get(node);
			}
			return node;
		}

		private void CollectCrossingEdges(LqyC graph)
		{
			crossingEdges = new Lqf3();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				uq6n sourceComponent = b(edge.Source);
				uq6n targetComponent = b(edge.Target);
				// Also collects edges with one end outside every subcomponent, since null differs
				// from any component. Edges whose two ends lie in the same component, or outside
				// all of them, are skipped.
				if (sourceComponent != targetComponent)
				{
					crossingEdges.Add(new cqvs(edge, sourceComponent, targetComponent));
				}
				edgeCursor.fj57();
			}
		}

		/// <summary>
		/// Replaces each crossing edge by a path through dummy nodes, one dummy node for each subcomponent end. </summary>
		private void InsertDummyNodes(LqyC graph)
		{
			// Each end inside a component gets a 1x1 dummy node. The recorded dummy edge is the
			// one between the two dummies, or between the dummy and the outside node. The original
			// edge is hidden.
			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				cqvs crossing = (cqvs) crossingEdges.get_Item(i);
				Edge edge = crossing.Iqva();
				uq6n sourceComponent = crossing.e();
				uq6n targetComponent = crossing.f();

				if (sourceComponent != null && targetComponent != null)
				{
					rAp6 sourceDummy = graph.tjbA();
					rAp6 targetDummy = graph.tjbA();
					graph.Mjem(sourceDummy, 1d, 1d);
					graph.Mjem(targetDummy, 1d, 1d);
					crossing.a(sourceDummy);
					crossing.b(targetDummy);
					sourceComponent.a(crossing);
					targetComponent.b(crossing);
					graph.fjbV(edge.Source, sourceDummy);
					Edge middleEdge = graph.fjbV(sourceDummy, targetDummy);
					crossing.b(middleEdge);
					graph.fjbV(targetDummy, edge.Target);
				}
				else
				{
					rAp6 dummy = graph.tjbA();
					graph.Mjem(dummy, 1d, 1d);
					if (sourceComponent != null)
					{
						crossing.a(dummy);
						graph.fjbV(edge.Source, dummy);
						Edge edgeFromDummy = graph.fjbV(dummy, edge.Target);
						crossing.b(edgeFromDummy);
						sourceComponent.a(crossing);
					}
					else if (targetComponent != null)
					{
						crossing.b(dummy);
						Edge edgeToDummy = graph.fjbV(edge.Source, dummy);
						crossing.b(edgeToDummy);
						graph.fjbV(dummy, edge.Target);
						targetComponent.b(crossing);
					}
				}
				graph.xjbP(edge);
			}
		}

		/// <summary>
		/// Determines the subcomponents that connect to a single node only and therefore may be placed next to that node. </summary>
		private void DetermineIntegratedComponents(LqyC graph, uq6n[] subcomponents)
		{
			// An end component becomes a candidate when all its crossings lead to a single other
			// node. A second distinct node, or a blocked attachment, rejects it permanently, and
			// components for which Kj26 holds are not considered.
			Vqa3 attachNodes = new Vqa3();
			Iqap rejected = new Iqap();
			Vqa3 componentCrossings = new Vqa3();
			IDataProvider excludedDp = graph.ijb7(LlQv.KlQe);
			for (int i = 0; i < crossingEdges.get_Count(); i++)
			{
				cqvs crossing = (cqvs) crossingEdges.get_Item(i);
				rAp6 source = crossing.a();
				rAp6 target = crossing.b();
				uq6n sourceComponent = crossing.gqvy;
				uq6n targetComponent = crossing.AqvS;
				if (sourceComponent != null && !rejected.c(sourceComponent) && !sourceComponent.Kj26())
				{
					if (IsAttachmentBlocked(target, source, crossing, excludedDp))
					{
						rejected.b(sourceComponent);
					}
					else
					{
						rAp6 attachNode = (rAp6) attachNodes.b(sourceComponent);
						if (attachNode == null)
						{
							attachNodes.a(sourceComponent, target);
							Lqf3 list = new Lqf3();
							list.Add(crossing);
							componentCrossings.a(sourceComponent, list);
						}
						else if (target == attachNode)
						{
							((Lqf3) componentCrossings.b(sourceComponent)).Add(crossing);
						}
						else
						{
							rejected.b(sourceComponent);
						}
					}
				}
				if (targetComponent != null && !rejected.c(targetComponent) && !targetComponent.Kj26())
				{
					if (IsAttachmentBlocked(source, target, crossing, excludedDp))
					{
						rejected.b(targetComponent);
					}
					else
					{
						rAp6 attachNode = (rAp6) attachNodes.b(targetComponent);
						if (attachNode == null)
						{
							attachNodes.a(targetComponent, source);
							Lqf3 list = new Lqf3();
							list.Add(crossing);
							componentCrossings.a(targetComponent, list);
						}
						else if (source == attachNode)
						{
							((Lqf3) componentCrossings.b(targetComponent)).Add(crossing);
						}
						else
						{
							rejected.b(targetComponent);
						}
					}
				}
			}

			// Rejects a candidate whose attach node lies in a different partition cell than the
			// component's first node.
			IDataProvider cellDp = graph.ijb7(TlzK.slza);
			if (attachNodes.a() > 0 && cellDp != null)
			{
				for (int i = 0; i < subcomponents.Length; i++)
				{
					uq6n subcomponent = subcomponents[i];
					rAp6 attachNode = (rAp6) attachNodes.b(subcomponent);
					if (!rejected.c(subcomponent) && attachNode != null && !subcomponent.GjMK())
					{
						object attachNodeCell = cellDp.Get(attachNode);
						object componentCell = cellDp.Get(subcomponent.a().CqsZ());
						if (!AreEqual(attachNodeCell, componentCell))
						{
							rejected.b(subcomponent);
						}
					}
				}
			}

			// For TopDown, also rejects a candidate that IsBlockedByOverlap reports.
			bool fixedSubcomponents = pqvU.rY1k() == Dlaz.TopDown;
			if (attachNodes.a() > 0 && fixedSubcomponents)
			{
				IDataProvider markDp = graph.ijb7(rlDQ.ol8R);
				for (int i = 0; i < subcomponents.Length; i++)
				{
					uq6n subcomponent = subcomponents[i];
					rAp6 attachNode = (rAp6) attachNodes.b(subcomponent);
					if (!rejected.c(subcomponent) && attachNode != null && !subcomponent.GjMK() && IsBlockedByOverlap(graph, subcomponent, attachNode, markDp))
					{
						rejected.b(subcomponent);
					}
				}
			}

			// The loop runs only if some candidate was found. Components with no crossings get a
			// null attach node here and then continue to the next component.
			for (int i = 0; i < subcomponents.Length && attachNodes.a() > 0; i++)
			{
				uq6n subcomponent = subcomponents[i];
				if (rejected.c(subcomponent))
				{
					continue;
				}
				rAp6 attachNode = (rAp6) attachNodes.b(subcomponent);
				subcomponent.a(attachNode);
				if (attachNode == null)
				{
					continue;
				}
				Lqf3 attachedCrossings = new Lqf3();
				subcomponent.Hq6z = ((LqyC) attachNode.Graph).Oja1(attachNode);
				Lqf3 crossingsOfComponent = (Lqf3) componentCrossings.b(subcomponent);
				for (int j = 0; j < crossingsOfComponent.get_Count(); j++)
				{
					attachedCrossings.Add(crossingsOfComponent.get_Item(j));
				}
				subcomponent.a(attachedCrossings);
				// Created on demand with one row per component, and published under a string key.
				// Rows stay null for components that do not integrate.
				if (integrationInfo == null)
				{
					integrationInfo = (object[][]) gqw7.a(typeof(object), subcomponents.Length, 5);
					graph.ujeh("SubcomponentStage.IntegratedComponentsInfoDpKey", Jh3E.oh3x(integrationInfo));
				}
				object[] info = new object[5];
				info[0] = attachNode;
				info[1] = subcomponent.b();
				info[2] = true;
				info[4] = subcomponent.tq6s;
				integrationInfo[i] = info;
			}
		}

		private bool IsAttachmentBlocked(rAp6 attachNode, rAp6 componentNode, cqvs crossing, IDataProvider excludedDp)
		{
			// An attach node inside another subcomponent blocks attachment. So does an excluded or
			// differently grouped node, or, unless GjMK holds, a group shared with another edge of
			// the outside node.
			if (nodeToSubcomponent.Get(attachNode) != null)
			{
				return true;
			}
			if (IsSeparated(excludedDp, componentNode, attachNode))
			{
				return true;
			}
			uq6n component = b(componentNode);
			if (component.GjMK())
			{
				return false;
			}
			return SharesGroupWithOutsideEdge(nodeToSubcomponent, component, crossing);
		}

		private bool IsBlockedByOverlap(LqyC graph, uq6n component, rAp6 attachNode, IDataProvider markDp)
		{
			Cqsf componentNodes = component.a();
			// With marks, a component with a Leading-marked node is never blocked, and a
			// Leading-marked attach node always is. Otherwise the component must overlap the
			// attach node along the flow axis.
			if (markDp != null)
			{
				if (ContainsPartitionedNode(component, markDp))
				{
					return false;
				}
				if (IsPartitioned(attachNode, markDp))
				{
					return true;
				}
			}
			eAYX attachNodeBounds = graph.yj2l(attachNode);
			DqDb componentBounds = VlAI.slVu(graph, componentNodes.iqsw());
			return !OverlapsInFlow(attachNodeBounds, componentBounds);
		}

		private bool OverlapsInFlow(eAYX nodeBounds, DqDb componentBounds)
		{
			// Example: TopToBottom, attach node Y 100..140 and component Y 150..300 do not
			// overlap. Touching intervals count as overlapping.
			bool vertical = pqvU.ojiL() == YqQ4.TopToBottom || pqvU.ojiL() == YqQ4.BottomToTop;
			double nodeMin = vertical ? nodeBounds.Y : nodeBounds.X;
			double nodeMax = vertical ? nodeBounds.Y + nodeBounds.Vj2V : nodeBounds.X + nodeBounds.Aj2A;
			double componentMin = vertical ? componentBounds.ojsB() : componentBounds.Ajs6();
			double componentMax = vertical ? componentBounds.sjsb() : componentBounds.rjse();
			return IntervalsOverlap(nodeMin, nodeMax, componentMin, componentMax);
		}

		private static bool IntervalsOverlap(double min, double max, double otherMin, double otherMax)
		{
			return otherMin <= max && otherMax >= min;
		}

		/// <summary>
		/// Returns whether the placed component lies at the wrong side or between its attach node and other elements of the attach node's layer. </summary>
		private bool IsCrossedByOtherEdges(LqyC graph, uq6n component, IDataProvider markDp, IDataProvider excludedDp)
		{
			// Only runs for TopDown when no component node is marked and GjMK is false. Otherwise
			// the placement is accepted.
			if (!(pqvU.rY1k() == Dlaz.TopDown) || ContainsMarkedNode(component, markDp))
			{
				return false;
			}
			if (component.GjMK())
			{
				return false;
			}
			bool vertical = pqvU.ojiL() == YqQ4.TopToBottom || pqvU.ojiL() == YqQ4.BottomToTop;
			DqDb componentBounds = component.qqvH;
			rAp6 attachNode = component.f();
			int attachLayer = layerDp.GetInt(attachNode);
			double layerMin = double.MaxValue;
			double layerMax = double.MinValue;
			bool placedBefore, isBefore;
			if (pqvU.ojiL() == YqQ4.TopToBottom)
			{
				placedBefore = component.Vjew() == lqzF.WEST;
				isBefore = componentBounds.djsi < graph.ajKU(attachNode);
			}
			else if (pqvU.ojiL() == YqQ4.BottomToTop)
			{
				placedBefore = component.Vjew() == lqzF.EAST;
				isBefore = componentBounds.djsi > graph.ajKU(attachNode);
			}
			else if (pqvU.ojiL() == YqQ4.LeftToRight)
			{
				placedBefore = component.Vjew() == lqzF.SOUTH;
				isBefore = componentBounds.pjsN > graph.EjKF(attachNode);
			}
			else
			{
				placedBefore = component.Vjew() == lqzF.NORTH;
				isBefore = componentBounds.pjsN < graph.EjKF(attachNode);
			}
			// The component must still lie on the side it was placed at, judged by djsi or pjsN
			// against the attach node's ajKU or EjKF.
			if (placedBefore != isBefore)
			{
				return true;
			}
			// The gap is the stretch between the component and the attach node, across the flow.
			// Edges crossing it disqualify the placement.
			double gapStart, gapEnd;
			if (vertical)
			{
				bool west = component.Vjew() == lqzF.WEST;
				gapStart = west ? componentBounds.Ajs6() : graph.nja3(attachNode) + graph.rjam(attachNode);
				gapEnd = west ? graph.nja3(attachNode) : componentBounds.rjse();
			}
			else
			{
				bool north = component.Vjew() == lqzF.NORTH;
				gapStart = north ? componentBounds.ojsB() : graph.rjaO(attachNode) + graph.Cjap(attachNode);
				gapEnd = north ? graph.rjaO(attachNode) : componentBounds.sjsb();
			}

			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				// Ignores component nodes, the representative, marked nodes and excluded nodes.
				// Any other node in the attach node's layer that lies on the component's side but
				// beyond the component disqualifies it.
				if (nodeToSubcomponent.Get(node) != (object) component && node != component.b() && !IsMarked(node, markDp))
				{
					if (excludedDp == null || !excludedDp.GetBool(node))
					{
						if (layerDp.GetInt(node) == attachLayer)
						{
							eAYX bounds = graph.yj2l(node);
							layerMin = System.Math.Min(layerMin, vertical ? bounds.Y : bounds.X);
							layerMax = System.Math.Max(layerMax, vertical ? bounds.Y + bounds.Vj2V : bounds.X + bounds.Aj2A);
							if (node != attachNode)
							{
								bool nodeBefore = IsBefore(graph, vertical, attachNode, node);
								if (placedBefore == nodeBefore)
								{
									if (placedBefore && IsBefore(graph, vertical, componentBounds, node))
									{
										return true;
									}
									if (!placedBefore && !IsBefore(graph, vertical, componentBounds, node))
									{
										return true;
									}
								}
							}
						}
					}
				}
				nodeCursor.fj57();
			}
			// The attach node itself is in this layer, so finding none means the layers are
			// inconsistent.
			if (layerMin == double.MaxValue)
			{
				throw new System.InvalidOperationException("Found no node on the integrated component's layer");
			}
			double layerCenter = (layerMin + layerMax) * 0.5;

			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				// An edge that passes through the layer with a segment crossing the layer center
				// within the gap disqualifies the placement.
				if (nodeToSubcomponent.Get(edge.Source) != (object) component && nodeToSubcomponent.Get(edge.Target) != (object) component && !IsMarked(edge, markDp) && !IsMarked(edge.Source, markDp) && !IsMarked(edge.Target, markDp) && SpansLayer(edge, layerDp.GetInt(attachNode)))
				{
					ohmq segmentCursor = graph.hja6(edge).ShpT();
					while (segmentCursor.vj5N())
					{
						AA4F segment = segmentCursor.xYv3;
						double minX = System.Math.Min(segment.mjxT.X, segment.djx6.X);
						double maxX = System.Math.Max(segment.mjxT.X, segment.djx6.X);
						double minY = System.Math.Min(segment.mjxT.Y, segment.djx6.Y);
						double maxY = System.Math.Max(segment.mjxT.Y, segment.djx6.Y);
						if ((vertical ? minY : minX) <= layerCenter && (vertical ? maxY : maxX) >= layerCenter && IntervalsOverlap(gapStart, gapEnd, vertical ? minX : minY, vertical ? maxX : maxY))
						{
							return true;
						}
						segmentCursor.fj57();
					}
				}
				edgeCursor.fj57();
			}
			return false;
		}

		private static bool ContainsMarkedNode(uq6n component, IDataProvider markDp)
		{
			if (markDp == null)
			{
				return false;
			}
			gqJh nodeCursor = component.a().iqsw();
			while (nodeCursor.vj5N())
			{
				if (IsMarked(nodeCursor.qjnJ, markDp))
				{
					return true;
				}
				nodeCursor.fj57();
			}
			return false;
		}

		private static bool IsMarked(object item, IDataProvider markDp)
		{
			if (markDp == null)
			{
				return false;
			}
			Rl8D.hlI2 mark = (Rl8D.hlI2) markDp.Get(item);
			if (mark == null)
			{
				return false;
			}
			// Leading and Trailing marks count here. IsPartitioned counts only Leading.
			return mark.a() == cqP1.Leading || mark.a() == cqP1.Trailing;
		}

		private static bool ContainsPartitionedNode(uq6n component, IDataProvider markDp)
		{
			if (markDp == null)
			{
				return false;
			}
			gqJh nodeCursor = component.a().iqsw();
			while (nodeCursor.vj5N())
			{
				if (IsPartitioned(nodeCursor.qjnJ, markDp))
				{
					return true;
				}
				nodeCursor.fj57();
			}
			return false;
		}

		private static bool IsPartitioned(object item, IDataProvider markDp)
		{
			if (markDp == null)
			{
				return false;
			}
			Rl8D.hlI2 mark = (Rl8D.hlI2) markDp.Get(item);
			if (mark == null)
			{
				return false;
			}
			return mark.a() == cqP1.Leading;
		}

		private bool IsBefore(LqyC graph, bool vertical, DqDb bounds, rAp6 node)
		{
			double reference = vertical ? graph.ajKU(node) : graph.EjKF(node);
			double value = vertical ? bounds.djsi : bounds.pjsN;
			return Precedes(reference, value);
		}

		private bool IsBefore(LqyC graph, bool vertical, rAp6 node, rAp6 other)
		{
			double reference = vertical ? graph.ajKU(node) : graph.EjKF(node);
			double value = vertical ? graph.ajKU(other) : graph.EjKF(other);
			return Precedes(reference, value);
		}

		private bool Precedes(double reference, double value)
		{
			// Defines "before" along the flow: TopToBottom and RightToLeft mean a smaller value,
			// BottomToTop and LeftToRight a larger one.
			if (pqvU.ojiL() == YqQ4.TopToBottom)
			{
				return value < reference;
			}
			if (pqvU.ojiL() == YqQ4.BottomToTop)
			{
				return value > reference;
			}
			if (pqvU.ojiL() == YqQ4.LeftToRight)
			{
				return value > reference;
			}
			return value < reference;
		}

		/// <summary>
		/// Returns whether the node outside the component has another edge that belongs to the same edge group as the crossing edge. </summary>
		private bool SharesGroupWithOutsideEdge(NqCc subcomponentDp, uq6n component, cqvs crossing)
		{
			Edge edge = crossing.OqvZ;
			// Checks the outside node's other edges, from nodes outside the component, for the
			// same group id at that node's end.
			bool sourceInside = subcomponentDp.Get(edge.Source) == (object) component;
			rAp6 outsideNode = sourceInside ? edge.Target : edge.Source;
			object groupId = sourceInside ? GetGroupId(edge, false) : GetGroupId(edge, true);
			if (groupId == null)
			{
				return false;
			}
			fqJR inEdges = outsideNode.mApB(null);
			while (inEdges.vj5N())
			{
				Edge inEdge = inEdges.SjnK;
				rAp6 source = inEdge.Source;
				if (subcomponentDp.Get(source) != (object) component && groupId.Equals(GetGroupId(inEdge, false)))
				{
					return true;
				}
				inEdges.fj57();
			}
			fqJR outEdges = outsideNode.BApE(null);
			while (outEdges.vj5N())
			{
				Edge outEdge = outEdges.SjnK;
				rAp6 target = outEdge.Target;
				if (subcomponentDp.Get(target) != (object) component && groupId.Equals(GetGroupId(outEdge, true)))
				{
					return true;
				}
				outEdges.fj57();
			}
			return false;
		}

		/// <summary>
		/// Integrates the placed components into their attach nodes or discards the integration if the placement turned out invalid. </summary>
		private void IntegrateComponents(LqyC graph, uq6n[] subcomponents, Vqa3 attachedComponents)
		{
			if (integrationInfo == null)
			{
				return;
			}
			IDataProvider excludedDp = graph.ijb7(LlQv.KlQe);
			IDataProvider markDp = graph.ijb7(rlDQ.ol8R);
			IDataProvider integratedNodesDp = graph.ijb7("YTF.IntegratedSubComponents.DpKey");
			int componentCount = subcomponents.Length;

			Cqsf attachNodes = new Cqsf();
			for (int i = 0; i < componentCount; i++)
			{
				uq6n subcomponent = subcomponents[i];
				rAp6 attachNode = subcomponent.f();
				if (attachNode != null)
				{
					// Discards components whose row was marked as no longer integrated, or whose
					// placement is crossed after layering.
					if (integrationInfo[i][2].Equals(false) || IsCrossedByOtherEdges(graph, subcomponent, markDp, excludedDp))
					{
						DiscardIntegration(graph, subcomponent, i);
					}
					else
					{
						attachNodes.Add(attachNode);
					}
				}
			}

			aqvq constraintBuilder = new aqvq(graph, this);
			gqJh attachNodeCursor = attachNodes.iqsw();
			while (attachNodeCursor.vj5N())
			{
				rAp6 attachNode = attachNodeCursor.qjnJ;
				uq6n[] components = (uq6n[]) attachedComponents.b(attachNode);
				if (components != null)
				{
					uq6n first = null;
					uq6n second = null;

					bool firstAttached = components[0] != null && components[0].f() == attachNode && !components[0].GjMK();
					bool secondAttached = components[1] != null && components[1].f() == attachNode && !components[1].GjMK();

					if (firstAttached)
					{
						first = components[0];
						second = secondAttached ? components[1] : null;
					}
					else if (secondAttached)
					{
						first = components[1];
					}
					if (first != null)
					{
						constraintBuilder.a(attachNode, first, second, layerDp);
					}
					// Removing the entry processes an attach node once, even when it appears twice
					// because two components attach to it.
					attachedComponents.a(attachNode);
				}
				attachNodeCursor.fj57();
			}

			chOO hider = new chOO(graph);
			for (int i = 0; i < componentCount; i++)
			{
				uq6n subcomponent = subcomponents[i];
				if (subcomponent.f() != null)
				{
					Lqf3 attachedCrossings = subcomponent.BjeZ();
					for (int j = 0; j < attachedCrossings.get_Count(); j++)
					{
						// Integrated crossings leave the list, so dummy insertion and edge
						// restoration skip them.
						crossingEdges.Remove(attachedCrossings.get_Item(j));
					}
					IsolateComponent(hider, subcomponent);
					subcomponent.b(graph);
					if (nodeLabelMap != null)
					{
						StoreNodeLabelOffsets(graph, subcomponent.f());
					}
					hider.xY6i();
					// The representative of an integrated component is removed for good.
					graph.ejbq(subcomponent.b());
				}
				// Called for every component. Those not integrated map their first node to null.
				if (integratedNodesDp is IDataAcceptor)
				{
					((IDataAcceptor) integratedNodesDp).Set(subcomponent.a().CqsZ(), subcomponent.f());
				}
			}
		}

		internal virtual void c(LqyC graph, uq6n component)
		{
			// Assumes integrationInfo exists. Finds the row whose representative matches and
			// discards only that one.
			for (int i = 0; i < integrationInfo.Length; i++)
			{
				if (integrationInfo[i] != null && integrationInfo[i][1] == (object) component.b())
				{
					DiscardIntegration(graph, component, i);
					return;
				}
			}
		}

		private void DiscardIntegration(LqyC graph, uq6n component, int index)
		{
			component.a(graph);
			component.a((rAp6) null);
			component.a((Lqf3) null);
			// Clearing the row keeps the component out of later integration steps.
			integrationInfo[index] = null;
		}

		private bool IsSeparated(IDataProvider excludedDp, rAp6 componentNode, rAp6 attachNode)
		{
			if (excludedDp != null && excludedDp.GetBool(attachNode))
			{
				return true;
			}
			// Without group data nodes count as grouped alike. Otherwise the component node's
			// group and the attach node's group are compared.
			if (groupMap == null)
			{
				return false;
			}
			object componentGroup = groupMap.Get(componentNode);
			object attachNodeGroup = groupMap.Get(attachNode);
			return !AreEqual(componentGroup, attachNodeGroup);
		}

		private static bool AreEqual(object first, object second)
		{
			// Null-safe equality: two nulls are equal, and null never equals a value.
			if (first == second)
			{
				return true;
			}
			if (first == null)
			{
				return false;
			}
			return first.Equals(second);
		}

		private class GroupKey
		{
			private readonly rAp6 node;
			private readonly object groupId;

			public GroupKey(rAp6 node, object groupId)
			{
				this.node = node;
				this.groupId = groupId;
			}

			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null || GetType() != obj.GetType())
				{
					return false;
				}
				GroupKey other = (GroupKey) obj;
				if (node != null ? !node.Equals(other.node) : other.node != null)
				{
					return false;
				}
				if (groupId != null ? !groupId.Equals(other.groupId) : other.groupId != null)
				{
					return false;
				}
				return true;
			}

			public override int GetHashCode()
			{
				int hash = node != null ? node.GetHashCode() : 0;
				// Example: node hash 7 and group hash 3 give 31 * 7 + 3 = 220.
				hash = 31 * hash + (groupId != null ? groupId.GetHashCode() : 0);
				return hash;
			}
		}

		private sealed class SideNode
		{
			internal readonly rAp6 Node;
			internal readonly hqSe Side;
			private readonly Lqf3 edges;

			internal SideNode(rAp6 node, hqSe side)
			{
				Node = node;
				Side = side;
				edges = new Lqf3();
			}

			internal void Add(Edge original, Edge replacement)
			{
				edges.Add(new EdgePair(original, replacement));
			}

			internal Lqf3 Edges
			{
				get { return edges; }
			}
		}

		private class EdgePair
		{
			private readonly Edge original;
			private readonly Edge replacement;

			internal EdgePair(Edge original, Edge replacement)
			{
				this.original = original;
				this.replacement = replacement;
			}

			internal virtual Edge Original
			{
				get { return original; }
			}

			internal virtual Edge Replacement
			{
				get { return replacement; }
			}
		}

		internal sealed class cqvs
		{
			/// <summary>
			/// Tqvf and xqvw are the original ends, fixed at construction. OqvZ can be moved, and
			/// cqvs.a(graph) uses Tqvf and xqvw to put it back.
			/// </summary>
			internal readonly rAp6 Tqvf;
			internal readonly rAp6 xqvw;
			internal Edge OqvZ;
			internal uq6n gqvy;
			internal uq6n AqvS;
			private rAp6 sourceDummy;
			private rAp6 targetDummy;
			private Edge replacedEdge;
			private Edge dummyEdge;
			private Jlly sourceConstraint;
			private Jlly targetConstraint;

			internal cqvs(Edge edge, uq6n sourceComponent, uq6n targetComponent)
			{
				Tqvf = edge.Source;
				xqvw = edge.Target;
				a(edge);
				a(sourceComponent);
				b(targetComponent);
			}

			internal rAp6 a()
			{
				return Tqvf;
			}

			internal rAp6 b()
			{
				return xqvw;
			}

			internal Jlly c()
			{
				return sourceConstraint;
			}

			internal void a(Jlly constraint)
			{
				sourceConstraint = constraint;
			}

			internal Jlly d()
			{
				return targetConstraint;
			}

			internal void b(Jlly constraint)
			{
				targetConstraint = constraint;
			}

			internal uq6n e()
			{
				return gqvy;
			}

			internal void a(uq6n component)
			{
				gqvy = component;
			}

			internal uq6n f()
			{
				return AqvS;
			}

			internal void b(uq6n component)
			{
				AqvS = component;
			}

			internal Edge Iqva()
			{
				return OqvZ;
			}

			internal void a(Edge edge)
			{
				OqvZ = edge;
			}

			internal rAp6 pqvD()
			{
				return sourceDummy;
			}

			internal void a(rAp6 node)
			{
				sourceDummy = node;
			}

			internal rAp6 Kqv8()
			{
				return targetDummy;
			}

			internal void b(rAp6 node)
			{
				targetDummy = node;
			}

			/// <summary>
			/// Stores the replaced edge, moves OqvZ onto its ends, then brings OqvZ back and hides
			/// the replacement.
			/// </summary>
			internal void a(LqyC graph, Edge replacement)
			{
				replacedEdge = replacement;
				graph.xjbG(OqvZ, replacement.Source, replacement.Target);
				graph.Ajbj(OqvZ);
				graph.xjbP(replacement);
			}

			/// <summary>
			/// Acts only after the call that takes a replacement. It copies OqvZ's path onto that
			/// edge, returns OqvZ to Tqvf and xqvw, hides it, and clears the stored edge, so a
			/// second call does nothing.
			/// </summary>
			internal void a(LqyC graph)
			{
				if (replacedEdge != null)
				{
					graph.Ajbj(replacedEdge);
					graph.HjaB(replacedEdge, graph.njav(OqvZ));
					graph.xjbG(OqvZ, Tqvf, xqvw);
					graph.xjbP(OqvZ);
					replacedEdge = null;
				}
			}

			internal Edge pqvI()
			{
				return dummyEdge;
			}

			internal void b(Edge edge)
			{
				dummyEdge = edge;
			}
		}

		/// <summary>
		/// Returns the value of the wrapped provider or the key itself if there is none. </summary>
		private sealed class KeyFallbackMap : DataProviderBase
		{
			private readonly IDataProvider wrapped;

			internal KeyFallbackMap(IDataProvider wrapped)
			{
				this.wrapped = wrapped;
			}

			public override object Get(object key)
			{
				object value = wrapped != null ? wrapped.Get(key) : null;
				if (value == null)
				{
					return key;
				}
				return value;
			}
		}

		/// <summary>
		/// Map that overlays an existing data provider and restores it when disposed. </summary>
		internal sealed class HqBh : DataProviderBase
		{
			/// <summary>
			/// Marks an item whose value was explicitly cleared. A plain null would fall through to
			/// the original provider.
			/// </summary>
			private static readonly object Removed = new object();

			private readonly zaldaNia.Algorithms.Graph graph;
			private readonly object key;
			private readonly bool forNodes;
			private CAMh map;
			private readonly IDataProvider original;
			private readonly bool disabled;

			internal HqBh(zaldaNia.Algorithms.Graph graph, object key, bool forNodes, bool createIfMissing)
			{
				this.graph = graph;
				this.key = key;
				this.forNodes = forNodes;
				original = graph.ijb7(key);
				// With no original provider and createIfMissing false, the map stays disabled:
				// reads give null or 0, writes are ignored, and b() does nothing.
				if (original == null && !createIfMissing)
				{
					disabled = true;
					return;
				}
				disabled = false;
				if (forNodes)
				{
					map = graph.IjbT();
				}
				else
				{
					map = graph.Cjb0();
				}
			}

			internal bool a()
			{
				return disabled;
			}

			/// <summary>
			/// Releases the node or edge map, then restores the original provider or removes the
			/// key.
			/// </summary>
			internal void b()
			{
				if (disabled)
				{
					return;
				}
				if (forNodes)
				{
					graph.Djb6((NqCc) map);
				}
				else
				{
					graph.Fjbv((XqXT) map);
				}
				if (original != null)
				{
					graph.ujeh(key, original);
				}
				else
				{
					graph.Ijbk(key);
				}
			}

			public override object Get(object item)
			{
				if (disabled)
				{
					return null;
				}
				// The overlay value wins. A missing entry falls back to the original provider, and
				// Removed reads as null.
				object value = map.Get(item);
				if (original != null && value == null)
				{
					return original.Get(item);
				}
				if (value == Removed)
				{
					return null;
				}
				return value;
			}

			public override int GetInt(object item)
			{
				if (disabled)
				{
					return 0;
				}
				// GetInt falls back to the original only when the overlay has no entry at all.
				if (original != null && map.Get(item) == null)
				{
					return original.GetInt(item);
				}
				return map.GetInt(item);
			}

			public void a(object item, object value)
			{
				if (!disabled)
				{
					map.Set(item, value);
				}
			}

			public void a(object item)
			{
				if (!disabled)
				{
					map.Set(item, Removed);
				}
			}

			public void a(object item, int value)
			{
				if (!disabled)
				{
					map.SetInt(item, value);
				}
			}
		}

		private sealed class PortAssignment
		{
			/// <summary>
			/// Constraint and Candidate are writable so a group can adopt a member's constraint
			/// after the voted side has been fixed.
			/// </summary>
			internal Jlly Constraint;
			internal LllN Candidate;
			internal readonly hqSe Side;

			internal PortAssignment(Jlly constraint, LllN candidate, hqSe side)
			{
				Constraint = constraint;
				Candidate = candidate;
				Side = side;
			}
		}
	}

}
