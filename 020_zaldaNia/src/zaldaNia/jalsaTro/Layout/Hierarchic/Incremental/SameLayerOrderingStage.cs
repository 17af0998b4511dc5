/*
 * Orders the nodes inside each layer while keeping edges whose two ends lie in the same layer out
 * of the way. RemoveItems runs the steps in a fixed order. CreateSameLayerData splits each such
 * edge at a new dummy node, and CreateCrossingComparerCouple builds out-edge and in-edge comparers
 * on an OrderingState. OrderLayers then passes each normal node with those comparers to the
 * subclass's OrderNode, and RouteSameLayerEdges puts each original edge back and deletes the
 * dummies. SameLayerData is the state shared between the first and last steps, and
 * WeightedNodeComparer breaks comparer ties by averaged port-candidate positions.
 */
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Base class for algorithms that determine a sequencing of nodes within each layer.
	/// </summary>
	public abstract class SameLayerOrderingStage : IItemPlanner
    {
        /// <summary>
        /// Backs Placement as an sbyte; it is handed unchanged to each WeightedNodeComparer, which
        /// casts it back to LayoutOrientation.
        /// </summary>
        private sbyte _layoutOrientation_FIELD;

	    /// <summary>
	    /// Left to subclasses; RemoveItems here does not call it.
	    /// </summary>
	    public abstract void PlaceItems(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

	    /// <summary>
	    /// Called by OrderLayers once per normal node, with the in-edge and out-edge comparers
	    /// built in CreateCrossingComparerCouple.
	    /// </summary>
	    protected abstract void OrderNode(Node node, IComparer inEdgeOrder, IComparer outEdgeOrder, LayoutGraph graph, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

        /// <summary>
        /// Backs the Ordering property, holding a FlowDirection as its int value;
        /// WeightedNodeComparer receives it as its iterations argument and casts it back to
        /// FlowDirection.
        /// </summary>
        private int _crossingReductionHeuristicIterations_FIELD = 4;

	    protected SameLayerOrderingStage()
	    {
	        _layoutOrientation_FIELD = 0;
	        this._crossingReductionHeuristicIterations_FIELD = 4;
	    }

        public virtual FlowDirection Ordering
		{
		    get
		    {
		        return (FlowDirection) this._crossingReductionHeuristicIterations_FIELD;
		    }
		    set
		    {
		        // The cast keeps the enum's underlying integer, so the getter returns exactly the
		        // value set.
		        this._crossingReductionHeuristicIterations_FIELD = (int) value;
		    }
		}

	    /// <summary>
		/// Gets or sets the layout orientation.
		/// </summary>
		public virtual LayoutOrientation Placement
		{
		    get { return (LayoutOrientation) this._layoutOrientation_FIELD; }
		    set { this._layoutOrientation_FIELD = (sbyte) value; }
		}

        /// <summary>
        /// The order matters: dummies must exist before the comparers are built, because the arrays
        /// there are sized by graph.N and indexed by dummy Index. Edges are restored only after
        /// every layer has been ordered.
        /// </summary>
        public virtual void RemoveItems(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
        {
            SameLayerData sameLayerData = CreateSameLayerData(graph, layers, ldp, itemFactory);

            IComparer[] crossingComparerCouple = CreateCrossingComparerCouple(sameLayerData, graph, layers, ldp);

            // Index 0 holds the out-edge comparer and index 1 the in-edge one, so they are swapped
            // here to match the parameter order.
            OrderLayers(crossingComparerCouple[1], crossingComparerCouple[0], graph, layers, ldp, itemFactory);

            RouteSameLayerEdges(sameLayerData, graph, ldp, itemFactory);
        }

		/// <summary>
		/// Orders the regular nodes of each layer.
		/// </summary>
		/// <param name="graph">The <quote>core</quote> data structure to be layouted.
		/// </param>
		/// <param name="layers">The layers whose nodes are ordered.
		/// </param>
		/// <param name="ldp">The provider of properties, which are attached to the nodes
		/// and edges of the given graph.
		/// </param>
		protected virtual void OrderLayers(IComparer inEdgeOrder, IComparer outEdgeOrder, LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			// Layers are visited from index 0 upward; within a layer, cells are followed from
			// FirstCell through Previous() until null.
			for (int i = 0; i < layers.Size(); i++)
			{
				ILayer currentLayer = layers.GetRow(i);
				for (LinkedNode cell = currentLayer.List.FirstCell; cell!=null;cell = cell.Previous())
				{
					Node currentNode = (Node)cell.Info;
					// Only NodeKind.Normal nodes are passed to OrderNode; nodes of any other kind
					// are skipped.
					if (ldp.GetNodeData(currentNode).Type != NodeKind.Normal)
						continue;
					OrderNode(currentNode, inEdgeOrder, outEdgeOrder, graph, ldp, itemFactory);
				}
			}
		}

	    protected virtual SameLayerData CreateSameLayerData(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			SameLayerData sameLayerData = new SameLayerData();
			for (int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				for (LinkedNode cell = layer.List.FirstCell; cell!=null;cell = cell.Previous())
				{
					Node currentNode = (Node)cell.Info;
					INodeInfo currentNodeItem = ldp.GetNodeData(currentNode);
					// Nodes whose CellCount() is zero or less are skipped without looking at their
					// edges.
					if (currentNodeItem.CellCount() <= 0)
						continue;
					for (LinkedNode edgeCell = currentNodeItem.FirstSameLayerEdgeCell; edgeCell!=null;edgeCell = edgeCell.Previous())
					{
						Edge currentEdge = (Edge)edgeCell.Info;
						// Only the source end handles an edge, so meeting the same edge from its
						// target node creates no second dummy.
						if (!currentEdge.Source.Equals(currentNode))
							continue;
						Node sameLayerDummy = graph.CreateNode();
						// The mapping is recorded before rewiring so that RouteSameLayerEdges can
						// find the edge from its dummy later.
						sameLayerData.Add(sameLayerDummy, currentEdge);
						// Upper edges pass the dummy as the first node argument of both calls, and
						// the others pass it second. RouteSameLayerEdges later tells the two cases
						// apart by whether the dummy has outgoing edges.
						if (ldp.GetEdgeData(currentEdge).UpperSameLayerEdge)
						{
							itemFactory.RedirectEdge(sameLayerDummy, currentNode, currentEdge, false, true);
							itemFactory.ReconnectEdge(sameLayerDummy, currentEdge.Target, currentEdge, false, true);
						}
						else
						{
							itemFactory.ReconnectEdge(currentNode, sameLayerDummy, currentEdge, true, false);
							itemFactory.RedirectEdge(currentEdge.Target, sameLayerDummy, currentEdge, true, false);
						}
					}
				}
			}
			return sameLayerData;
		}

	    protected virtual void RouteSameLayerEdges(SameLayerData sameLayerData, LayoutGraph graph, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			INodeCursor dummyNodeCell = sameLayerData.DummyNodes.Nodes();
			while (dummyNodeCell.Ok)
			{
				Node dummyNode = dummyNodeCell.Node;
				Edge originalEdge = sameLayerData.GetOriginalEdge(dummyNode);
				// The original edge goes back into the graph first, so its port constraints and
				// ends can be set below.
				graph.ReinsertEdge(originalEdge);
				IEdgeData originalEdgeItem = ldp.GetEdgeData(originalEdge);
				
				// The first and last edges at the dummy are taken as its two helper edges.
				// Whichever one touches the original source decides which port constraint goes to
				// which end.
				if (dummyNode.OutDegree > 0)
				{
					Edge originalOutEdge = dummyNode.FirstOutEdge;
					Edge newOutEdge = dummyNode.LastOutEdge;
					IEdgeData originalOutEdgeItem = ldp.GetEdgeData(originalOutEdge);
					IEdgeData newOutEdgeItem = ldp.GetEdgeData(newOutEdge);
					// Example: for an original edge A→B, if the first out-edge ends at A, A gets
					// that edge's Tpc as source port and B gets the last edge's Tpc. If it ends at
					// B, the roles swap, so either branch keeps the direction A→B.
					if (originalOutEdge.Target == originalEdge.Source)
					{
						// Constraints are written only where they differ from the original edge's
						// current ones.
						if (originalOutEdgeItem.Tpc != originalEdgeItem.Spc)
						{
							itemFactory.SetPortConstraint(originalEdge, true, originalOutEdgeItem.Tpc);
						}
						if (newOutEdgeItem.Tpc != originalEdgeItem.Tpc)
						{
							itemFactory.SetPortConstraint(originalEdge, false, newOutEdgeItem.Tpc);
						}
						// The ends are taken from the ends of the helper edges. The reinserted
						// edge therefore joins the same nodes that the ordering assigned.
						graph.ChangeEdge(originalEdge, originalOutEdge.Target, newOutEdge.Target);
					}
					else
					{
						if (newOutEdgeItem.Tpc != originalEdgeItem.Spc)
						{
							itemFactory.SetPortConstraint(originalEdge, true, newOutEdgeItem.Tpc);
						}
						if (originalOutEdgeItem.Tpc != originalEdgeItem.Tpc)
						{
							itemFactory.SetPortConstraint(originalEdge, false, originalOutEdgeItem.Tpc);
						}
						graph.ChangeEdge(originalEdge, newOutEdge.Target, originalOutEdge.Target);
					}
				}
				else
				{
					Edge originalInEdge = dummyNode.FirstInEdge;
					Edge newInEdge = dummyNode.LastInEdge;
					IEdgeData originalInEdgeItem = ldp.GetEdgeData(originalInEdge);
					IEdgeData newInEdgeItem = ldp.GetEdgeData(newInEdge);

					// Same choice as above for a dummy with only incoming edges, using the helper
					// edges' source ends and Spc values.
					if (originalInEdge.Source == originalEdge.Source)
					{
						if (originalInEdgeItem.Spc != originalEdgeItem.Spc)
						{
							itemFactory.SetPortConstraint(originalEdge, true, originalInEdgeItem.Spc);
						}
						if (newInEdgeItem.Spc != originalEdgeItem.Tpc)
						{
							itemFactory.SetPortConstraint(originalEdge, false, newInEdgeItem.Spc);
						}
						graph.ChangeEdge(originalEdge, originalInEdge.Source, newInEdge.Source);
					}
					else
					{
						if (newInEdgeItem.Spc != originalEdgeItem.Spc)
						{
							itemFactory.SetPortConstraint(originalEdge, true, newInEdgeItem.Spc);
						}
						if (originalInEdgeItem.Spc != originalEdgeItem.Tpc)
						{
							itemFactory.SetPortConstraint(originalEdge, false, originalInEdgeItem.Spc);
						}
						graph.ChangeEdge(originalEdge, newInEdge.Source, originalInEdge.Source);
					}
				}
				dummyNodeCell.Next();
			}

			// Dummies are removed only after every original edge has been reinserted and moved
			// onto its real end nodes.
			INodeCursor removeCell = sameLayerData.DummyNodes.Nodes();
			while (removeCell.Ok)
			{
				graph.RemoveNode(removeCell.Node);
				removeCell.Next();
			}
		}

	    private IComparer[] CreateCrossingComparerCouple(SameLayerData sameLayerData, LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
	    {
            // graph.N already counts the dummies made in CreateSameLayerData, so their Index
            // values fit this array.
            int[] crossingNumber = new int[graph.N];
            OrderingState view = OrderingState.Create(graph, layers, ldp, crossingNumber, new int[graph.N], new sbyte[graph.E], new int[graph.E], new sbyte[graph.E], new int[graph.E], 1, 0);
            INodeCursor dummyNodeCell = sameLayerData.DummyNodes.Nodes();
            while (dummyNodeCell.Ok)
            {
                int index = dummyNodeCell.Node.Index;
                // Each dummy gets -1 in the crossing-number array handed to OrderingState.
                crossingNumber[index] = -1;
                dummyNodeCell.Next();
            }
            IComparer outEdgeOrder = view.GetComparer(false);
            // Only a crossing-number comparer gets the extra tie-break. Its existing secondary
            // comparer becomes the delegate, so port-candidate averages decide only when that
            // delegate returns 0.
            if (outEdgeOrder is OrderingState.CrossingNumberOutEdgeComparer)
            {
                OrderingState.CrossingNumberOutEdgeComparer crossingNumberOutEdgeComparer = (OrderingState.CrossingNumberOutEdgeComparer) outEdgeOrder;
                // The out-edge side reads source port-candidate lists; the in-edge side below
                // reads target lists.
                crossingNumberOutEdgeComparer.SetSecondaryComparer(new WeightedNodeComparer(graph.GetDataProvider(PortCandidate.SourcePcListDpKey), crossingNumberOutEdgeComparer.GetSecondaryComparer(), _layoutOrientation_FIELD, this._crossingReductionHeuristicIterations_FIELD));
            }
            IComparer inEdgeOrder = view.GetComparer(true);
            if (inEdgeOrder is OrderingState.CrossingNumberInEdgeComparer)
            {
                OrderingState.CrossingNumberInEdgeComparer crossingNumberInEdgeComparer = (OrderingState.CrossingNumberInEdgeComparer) inEdgeOrder;
                crossingNumberInEdgeComparer.SetSecondaryComparer(new WeightedNodeComparer(graph.GetDataProvider(PortCandidate.TargetPcListDpKey), crossingNumberInEdgeComparer.GetSecondaryComparer(), _layoutOrientation_FIELD, this._crossingReductionHeuristicIterations_FIELD));
            }

	        // Out-edge comparer first and in-edge second; RemoveItems relies on this order.
	        return new IComparer[]{outEdgeOrder, inEdgeOrder};
	    }

		/// <summary>
		/// Keeps the dummies in insertion order, plus a hashed map back to the edge each one
		/// replaces. Adding the same dummy twice lists it twice but keeps only the last edge.
		/// </summary>
		public class SameLayerData
		{
			private readonly NodeList sameLayerDummies;
			private readonly INodeMap sameLayerDummyOriginalEdge;
			/// <summary>
			/// Creates a new instance of <c>
			/// SameLayerOrderingStage.SameLayerData
			/// </c>
			/// .
			/// </summary>
			public SameLayerData()
			{
				sameLayerDummies = new NodeList();
				sameLayerDummyOriginalEdge = MapFactory.CreateHashedNodeMap();
			}
			
			public virtual void Add(Node sameLayerDummy, Edge originalEdge)
			{
				sameLayerDummies.Add(sameLayerDummy);
				sameLayerDummyOriginalEdge.Set(sameLayerDummy, originalEdge);
			}
			
			public virtual NodeList DummyNodes
			{
				get
				{
					return sameLayerDummies;
				}
			}
			
			public virtual Edge GetOriginalEdge(Node sameLayerDummy)
			{
				return (Edge) sameLayerDummyOriginalEdge.Get(sameLayerDummy);
			}
		}
		
		internal class WeightedNodeComparer : IComparer, IStableComparer
		{
			private readonly IDataAccessor crossings;
			private readonly IComparer mDelegateComparer;
			private readonly sbyte heuristic;
			private readonly int iterations;

			/// <summary>
			/// heuristic receives the stage's orientation value and iterations its flow-direction
			/// value; both are used only to compute mirrored x positions.
			/// </summary>
			internal WeightedNodeComparer(IDataAccessor crossings, IComparer delegateComparer, sbyte heuristic, int iterations)
			{
				this.crossings = crossings;
				mDelegateComparer = delegateComparer;
				this.iterations = iterations;
				this.heuristic = heuristic;
			}
			/// <summary>
			/// Comparer implementation based on comparing
			/// the averaged port candidate values associated with nodes.
			/// </summary>
			/// <param name="o1">first node to compare</param>
			/// <param name="o2">second node to compare</param>
			/// <returns>negative value,if o1 &#60; o2,  positive value if o1 &#62; o2,0 else</returns>
			public virtual int Compare(object o1,object o2)
			{
				// The delegate's verdict wins whenever it sees a difference; a null delegate is
				// skipped.
				if(mDelegateComparer != null && mDelegateComparer.Compare(o1, o2) != 0)
					return mDelegateComparer.Compare(o1, o2);
				// Without an accessor, only the delegate can order items.
				if(crossings == null)
					return 0;
				
				zaldaNia.jalsaTro.Util.ICollection sourceCollection = (zaldaNia.jalsaTro.Util.ICollection) crossings.Get(o1);
				zaldaNia.jalsaTro.Util.ICollection targetCollection = (zaldaNia.jalsaTro.Util.ICollection) crossings.Get(o2);
				// A missing collection sorts before a present one, and two missing collections
				// compare equal.
				if(sourceCollection == null && targetCollection == null)
					return 0;
				if(sourceCollection == null)
					return -1;
				if(targetCollection == null)
					return 1;
				
				double cross1 = 0;
				for(IIterator portCandidateEnumerator = sourceCollection.GetIterator(); portCandidateEnumerator.HasNext;)
				{
					PortCandidate cB = (PortCandidate) portCandidateEnumerator.Next();
						cross1 = cross1 + cB.GetMirroredX((LayoutOrientation) heuristic, (FlowDirection) iterations);
				}
				
				// The sum becomes the mean mirrored x over the candidates of o1.
				cross1 = cross1 / sourceCollection.Count;
				
				double cross2 = 0;
				for(IIterator portCandidateEnumerator = targetCollection.GetIterator(); portCandidateEnumerator.HasNext;)
				{
					PortCandidate cB = (PortCandidate) portCandidateEnumerator.Next();
						cross2 = cross2 + cB.GetMirroredX((LayoutOrientation) heuristic, (FlowDirection) iterations);
				}
				cross2 = cross2 / targetCollection.Count;
				
				// Only the sign is returned. Example: candidates at mirrored x 2 and 4 average 3;
				// against a single candidate at 5 the difference is -2, so the result is -1 and o1
				// sorts first.
				return MathUtils.Sign(100d * (cross1 - cross2));
			}
		}
	}
}
