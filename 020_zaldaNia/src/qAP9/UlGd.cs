/*
 * Inserts a graph node for each temporary group descriptor supplied through the blGx provider,
 * runs Yji9 on the enlarged graph, then passes each inserted node's QjaU result to its descriptor
 * and removes the node again. CopyAndCollapseTempGroups first mirrors the grouping hierarchy as a
 * tree and splices one node per descriptor above the topmost nodes that carry it. ApplyLayout then
 * walks that tree parent-first to create real nodes and point every node at its resolved parent.
 * SaveGraphData must run before any of these writes: it wraps the providers under the affected
 * keys so values land in private maps, and RestoreGraph re-registers the originals afterwards.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Inserts temporary group nodes into a graph.
	/// </summary>
	///<remarks>
	/// For each temporary group a group node is inserted into the grouping hierarchy before the core layout runs.
	/// Afterwards the layout of each inserted node is passed to its descriptor and the node is removed again.
	///</remarks>
	public class UlGd : nAvr
	{
		/// <summary>
		/// These wrappers are created by SaveGraphData and restored by RestoreGraph; between those
		/// calls they shadow the graph's registered providers.
		/// </summary>
		PreservingDataProvider CenterNodeManager;
		PreservingDataProvider LabelManager;
		PreservingDataProvider ColorManager;
		PreservingDataProvider OriginalNodeChainRootHandler;
		PreservingDataProvider foldedLabel;
		/// <summary>
		/// Wraps the provider under LlQv.QlQB so that nodes unknown to it, such as inserted nodes,
		/// still yield an id: the node itself.
		/// </summary>
		PreservingIdProvider TemporaryGroupShapeManager;
		/// <summary>
		/// Created lazily by AssignLayouter, so the Qlmf.rlm4 key is left untouched when no
		/// descriptor carries a layouter.
		/// </summary>
		PreservingDataProvider foldedGroups;

		/// <summary>
		/// Identifier for the temporary group node descriptor data provider.
		/// </summary>
		/// <remarks>
		/// Using this data provider, one can specify which groups are considered temporary.
		/// </remarks>
		/// <seealso cref="AlGg"/>
		[NotNull]
		public static readonly ThhK<UlGb> blGx
            = new ThhK<UlGb>(typeof (UlGd), "TemporaryGroupNodeInsertionStage", "TemporaryGroupDescriptorDpKey");

		/// <summary>
		/// Identifier for the data provider which specifies the inserted group nodes.
		/// </summary>
		/// <seealso cref="blGx"/>
		[NotNull]
		public static readonly ThhK<bool> AlGg
            = new ThhK<bool>(typeof (UlGd), "TemporaryGroupNodeInsertionStage", "InsertedGroupNodeDpKey");

		/// <summary>
		/// Creates a new instance that uses the given core layouter.
		/// </summary>
		/// <param name="core">The core layouter.</param>
		public UlGd([CanBeNull] jAYF core = null) : base(core)
		{
        }

		/// <summary>
		/// Calls the implementation of this stage.
		/// </summary>
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			Vqa3 tempGroup2Root = new Vqa3();
			Vqa3 originalRoot2TempGroup = new Vqa3();
			// Keys of tempGroup2Root are tree copies and its values are graph nodes;
			// originalRoot2TempGroup maps each inserted copy to its descriptor.
			zaldaNia.Algorithms.Graph tempGroupSubgraph = CopyAndCollapseTempGroups(tempGroup2Root, originalRoot2TempGroup, graph);
			if (tempGroupSubgraph == null)
			{
				//no temp groups
				Yji9(graph);
				return;
			}

			// The extra one is tempRoot; with no inserted copies the counts match, and the graph
			// is laid out unchanged without wrapping any provider.
			if (tempGroupSubgraph.yAmf() == graph.yAmf() + 1)
			{
				//no group node was inserted
				Yji9(graph);
				return;
			}

			SaveGraphData(graph);

			NqCc insertedNodes = uhOT.chOk();
			graph.ujeh(AlGg, insertedNodes);
			// Children are queued only after their parent is taken, so a parent copy always has
			// its graph node in tempGroup2Root before any child reads it.
			Cqsf subgraphCursor = new Cqsf(tempGroupSubgraph.aApH.LApb());
			Cqsf tempGroupCursor = new Cqsf();
			NqCc node2Descriptor = graph.IjbT();

			while (!subgraphCursor.kqOp())
			{
				rAp6 copy = subgraphCursor.GqsS();
				rAp6 parentCopy = Parent(copy);
				// Copies directly under tempRoot have no entry in tempGroup2Root, so their parent
				// resolves to null.
				rAp6 parent = parentCopy == null ? null : (rAp6) tempGroup2Root.b(parentCopy);

				rAp6 node = (rAp6) tempGroup2Root.b(copy);
				if (node != null)
				{
					// An existing node keeps its identity but now stores the id of its resolved
					// parent, which can be an inserted node.
					LabelManager.SetValue(node, TemporaryGroupShapeManager.Get(parent));
				}
				else
				{
					// A copy with no graph node is an inserted temporary group, so a real node is
					// created and mapped back for its children.
					node = graph.tjbA();
					graph.Mjem(node, 1d, 1d);
					tempGroup2Root.a(copy, node);
					tempGroupCursor.Add(node);

					CenterNodeManager.SetBool(node, true);
					LabelManager.SetValue(node, TemporaryGroupShapeManager.Get(parent));

					UlGb descriptor = (UlGb) originalRoot2TempGroup.b(copy);
					if (descriptor != null)
					{
						node2Descriptor.Set(node, descriptor);
						ColorManager.SetValue(node, descriptor.vjwo);
						OriginalNodeChainRootHandler.SetValue(node, descriptor.TjwJ);
						foldedLabel.SetValue(node, descriptor.GjwC);
					}

					insertedNodes.SetBool(node, true);
				}

				subgraphCursor.LqOu(copy.LApb());
			}

			klQi tempGroupDescriptorCursor = new klQi(graph);
			for (gqJh cursor = tempGroupCursor.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				UlGb descriptor = (UlGb) node2Descriptor.Get(node);
				if (descriptor != null && descriptor.Sjwk != null)
				{
					// Only descriptors whose Sjwk is set get an entry in foldedGroups.
					AssignLayouter(node, graph, descriptor.Sjwk);
				}
			}
			tempGroupDescriptorCursor.TjeK();

			Yji9(graph);

			for (gqJh cursor = tempGroupCursor.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				UlGb descriptor = (UlGb) node2Descriptor.Get(node);
				if (descriptor != null)
				{
					// The descriptor receives the result before the node is removed, because QjaU
					// can only be asked while the node still exists.
					descriptor.hjws(graph.QjaU(node));
				}
				graph.ejbq(node);
			}

			// Cleanup runs in reverse: drop the descriptor map and the AlGg registration, then put
			// back every shadowed provider.
			graph.Djb6(node2Descriptor);
			graph.Ijbk(AlGg);
			RestoreGraph();
		}

		void AssignLayouter(rAp6 node, LqyC graph, jAYF layouter)
		{
			if (foldedGroups == null)
			{
				// Constructing the wrapper before registering it captures the provider previously
				// under Qlmf.rlm4 as its fallback.
				foldedGroups = new PreservingDataProvider(graph, Qlmf.rlm4);
				graph.ujeh(Qlmf.rlm4, foldedGroups);
			}
			foldedGroups.SetValue(node, layouter);
		}

		static rAp6 Parent(rAp6 node)
		{
			// In the copied tree each node is the target of at most one edge, so the source of
			// CApn is its parent; tempRoot yields null.
			if (node.YAp5() != 0)
			{
				return node.CApn.Source;
			}
			else
			{
				return null;
			}
		}

		//save data providers and register writable wrappers instead
		void SaveGraphData(LqyC graph)
		{
			// Each wrapper reads the current provider under its key in its constructor and is
			// registered only afterwards; registering first would make it wrap itself.
			CenterNodeManager = new PreservingDataProvider(graph, LlQv.KlQe);
			graph.ujeh(LlQv.KlQe, CenterNodeManager);

			LabelManager = new PreservingDataProvider(graph, LlQv.ilQE);
			graph.ujeh(LlQv.ilQE, LabelManager);

			// TemporaryGroupShapeManager shadows the provider under LlQv.QlQB.
			TemporaryGroupShapeManager = new PreservingIdProvider(graph, graph.ijb7(LlQv.QlQB));
			graph.ujeh(LlQv.QlQB, TemporaryGroupShapeManager);

			ColorManager = new PreservingDataProvider(graph, LlQv.TlQ2);
			graph.ujeh(LlQv.TlQ2, ColorManager);

			OriginalNodeChainRootHandler = new PreservingDataProvider(graph, LlQv.YlQb);
			graph.ujeh(LlQv.YlQb, OriginalNodeChainRootHandler);

			foldedLabel = new PreservingDataProvider(graph, Wlql.LlqP);
			graph.ujeh(Wlql.LlqP, foldedLabel);
		}

		//restore the saved data providers
		void RestoreGraph()
		{
			// Each check lets restoration run for wrappers that were never created; foldedGroups
			// is reset so the next run creates it anew.
			if (CenterNodeManager != null)
			{
				CenterNodeManager.Restore();
			}

			if (LabelManager != null)
			{
				LabelManager.Restore();
			}

			if (TemporaryGroupShapeManager != null)
			{
				TemporaryGroupShapeManager.Restore();
			}

			if (ColorManager != null)
			{
				ColorManager.Restore();
			}

			if (OriginalNodeChainRootHandler != null)
			{
				OriginalNodeChainRootHandler.Restore();
			}

			if (foldedLabel != null)
			{
				foldedLabel.Restore();
			}

			if (foldedGroups != null)
			{
				foldedGroups.Restore();
				foldedGroups = null;
			}
		}

		private class PreservingIdProvider : DataProviderBase
		{
            readonly zaldaNia.Algorithms.Graph graph;
            readonly IDataProvider original;

            internal PreservingIdProvider(zaldaNia.Algorithms.Graph graph, IDataProvider preserveHandler)
            {
                this.graph = graph;
                this.original = preserveHandler;
            }

            internal virtual void Restore()
            {
                // With no earlier provider the key is removed instead of being left pointing at
                // this wrapper.
                if (original != null)
                {
                    graph.ujeh(LlQv.QlQB, original);
                }
                else
                {
                    graph.Ijbk(LlQv.QlQB);
                }
            }

            public override object Get(object node)
            {
                if (original != null)
                {
                    object temp = original.Get(node);
                    // A node the original provider does not know serves as its own id, so inserted
                    // nodes can be referenced as parents.
                    if (temp == null)
                        return node;
                    return temp;
                }
                return node;
            }
        }

		//stores values on top of the provider registered under a key and re-registers that provider on Restore
		class PreservingDataProvider : DataProviderBase
		{
            readonly zaldaNia.Algorithms.Graph graph;
            readonly object key;
            readonly NqCc values;
            readonly IDataProvider original;

            internal PreservingDataProvider(zaldaNia.Algorithms.Graph graph, object key)
			{
                this.graph = graph;
                this.key = key;
				// The original provider is captured here and stays the fallback for every read.
				original = graph.ijb7(key);
                values = graph.IjbT();
			}

			internal virtual void Restore()
			{
                // Writes made through this wrapper are discarded when the map is disposed.
                graph.Djb6(values);

				if (original != null)
				{
                    graph.ujeh(key, original);
				}
				else
				{
                    graph.Ijbk(key);
				}
			}

			public override object Get(object key)
			{
				if (original == null)
				{
					return values.Get(key);
				}
				else
				{
					object temp = values.Get(key);
					// A null local value means nothing was stored, so the read falls through to
					// the original provider.
					if (temp == null)
					{
						return original.Get(key);
					}
					else
					{
						return temp;
					}
				}
			}

			public override bool GetBool(object key)
			{
				if (original == null)
				{
					return values.GetBool(key);
				}
				else
				{
					// Presence is tested with Get, not GetBool, so a stored false still overrides
					// an original true.
					if (values.Get(key) == null)
					{
						return original.GetBool(key);
					}
					else
					{
						return values.GetBool(key);
					}
				}
			}

			public virtual void SetValue(object key, object value)
			{
				values.Set(key, value);
			}

			public virtual void SetBool(object key, bool value)
			{
				values.SetBool(key, value);
			}
		}

		//copies the grouping hierarchy into a tree and inserts a node for each temporary group
		static zaldaNia.Algorithms.Graph CopyAndCollapseTempGroups(Vqa3 tempGroup2Root, Vqa3 originalRoot2TempGroup, LqyC graph)
		{
			// Without a descriptor provider there are no temporary groups, and the caller is
			// signalled with null.
			IDataProvider nodeToTempGroupHandler = graph.ijb7(blGx);
			if (nodeToTempGroupHandler == null)
			{
				return null;
			}

			zaldaNia.Algorithms.Graph tempGroupSubgraph = new zaldaNia.Algorithms.Graph();

			rAp6 tempRoot = tempGroupSubgraph.tjbA();

			klQi tempGroupDescriptorCursor = new klQi(graph);

			//maps each node of "graph" to its copy in the subgraph
			NqCc origNode2TempGroupOrRootCopy = graph.IjbT();

			// First pass: copy every node reachable from the hierarchy root kYUL, linking
			// top-level copies to tempRoot.
			Cqsf tempGroupCursor = new Cqsf(tempGroupDescriptorCursor.aYUs(tempGroupDescriptorCursor.kYUL));

			while (!tempGroupCursor.kqOp())
			{
				rAp6 origNode = tempGroupCursor.GqsS();
				rAp6 copiedNode = tempGroupSubgraph.tjbA();
				tempGroup2Root.a(copiedNode, origNode);
				origNode2TempGroupOrRootCopy.Set(origNode, copiedNode);

				rAp6 originalParent = tempGroupDescriptorCursor.MYUt(origNode);
				if (originalParent != null)
				{
					// If the parent has a descriptor, the child must carry an equal one, so a
					// descriptor never covers only part of a group.
					CheckSameTemporaryGroup(originalParent, origNode, nodeToTempGroupHandler);
					rAp6 parentCopy = (rAp6) origNode2TempGroupOrRootCopy.Get(originalParent);
					tempGroupSubgraph.fjbV(parentCopy, copiedNode);
				}
				else
				{
					tempGroupSubgraph.fjbV(tempRoot, copiedNode);
				}

				if (tempGroupDescriptorCursor.vYUD(origNode))
				{
					tempGroupCursor.WqOY(tempGroupDescriptorCursor.aYUs(origNode));
				}
			}

			Bqwq descriptor2TempGroup = new Bqwq();
			NqCc tempGroup2Parent = tempGroupSubgraph.IjbT();
			// Second pass: the hierarchy is walked again and stops descending at the first node
			// with a descriptor, since its descendants share it.
			tempGroupCursor.WqOY(tempGroupDescriptorCursor.aYUs(tempGroupDescriptorCursor.kYUL));

			while (!tempGroupCursor.kqOp())
			{
				rAp6 origNode = tempGroupCursor.GqsS();
				UlGb descriptor = (UlGb) nodeToTempGroupHandler.Get(origNode);
				if (descriptor == null)
				{
					if (tempGroupDescriptorCursor.vYUD(origNode))
					{
						tempGroupCursor.WqOY(tempGroupDescriptorCursor.aYUs(origNode));
					}
					continue;
				}

				zaldaNia.Algorithms.Edge inEdge = ((rAp6) origNode2TempGroupOrRootCopy.Get(origNode)).CApn;
				rAp6 parentCopy = inEdge.Source;

				//insert a node for the temporary group and all of its enclosing temporary groups
				for (UlGb current = descriptor; current != null; current = current.yjwx)
				{
					rAp6 tempGroupNode = (rAp6) descriptor2TempGroup[current];
					if (tempGroupNode != null)
					{
						// Every node with the same descriptor must sit under the same parent copy;
						// otherwise the nesting cannot be expressed.
						if (!ReferenceEquals(parentCopy, tempGroup2Parent.Get(tempGroupNode)))
						{
							throw new ArgumentException(
								"The specified temporary groups have to be hierarchically nested and comply with the current grouping structure.");
						}
						tempGroupSubgraph.xjbG(inEdge, tempGroupNode, inEdge.Target);
						break;
					}

					tempGroupNode = tempGroupSubgraph.tjbA();
					tempGroup2Parent.Set(tempGroupNode, parentCopy);
					tempGroupSubgraph.fjbV(tempGroupNode, inEdge.Target);
					tempGroupSubgraph.xjbG(inEdge, parentCopy, tempGroupNode);
					descriptor2TempGroup[current] = tempGroupNode;
					originalRoot2TempGroup.a(tempGroupNode, current);
				}
			}

			tempGroupSubgraph.Djb6(tempGroup2Parent);
			graph.Djb6(origNode2TempGroupOrRootCopy);
			tempGroupDescriptorCursor.TjeK();
			return tempGroupSubgraph;
		}

        private static void CheckSameTemporaryGroup(rAp6 origNode, rAp6 copiedNode, IDataProvider nodeToTempGroupHandler)
        {
            UlGb tempGroup = (UlGb) nodeToTempGroupHandler.Get(origNode);

            // Throws when the first node's descriptor is non-null and differs from the second
            // node's, including when the second has none.
            if (tempGroup != null && !tempGroup.Equals(nodeToTempGroupHandler.Get(copiedNode)))
            {
                throw new ArgumentException(
                    "Original group node is assigned to temporary group but not all descendant nodes are in the same temporary group.");
            }
        }
	}
}
