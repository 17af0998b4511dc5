using zaldaNia.Algorithms;

namespace qAP9
{
	internal class tAUH
	{
		/// <summary>
		///     nodes that have been inserted temporarily and are removed again after the port assignment
		/// </summary>
		private readonly Cqsf insertedNodes;

		/// <summary>
		///     the port candidates per node
		/// </summary>
		private readonly IlmA portCandidates;

		internal tAUH(IlmA candidates) : base()
		{
			insertedNodes = new Cqsf();
			portCandidates = candidates;
		}

		/// <summary>
		///     Performs the actual layout of the given graph.
		/// </summary>
		/// <param name="graph"> the graph to arrange </param>
		internal virtual DA9c c(LqyC graph)
		{
			if(!AnyNodeHasCandidates(graph))
			{
				return null;
			}

			Cqsf roots = CollectRoots(graph);
			NqCc inserted = uhOT.chOk();
			InsertIntermediateNodes(graph, inserted);
			NqCc classes = uhOT.chOk();
			ClassifyNodes(graph, classes, inserted);
			DA9c data = new CAUl().a(graph, roots, inserted, classes, portCandidates);
			AssignPortCandidates(graph, data);
			RemoveInsertedNodes(graph);
			return data;
		}

		/// <summary>
		///     Clear the temporary data structures.
		/// </summary>
		/// <param name="dataProvider"> </param>
		/// <param name="graph">        the layout graph </param>
		internal virtual void a(DA9c dataProvider, LqyC graph)
		{
			if(dataProvider != null)
			{
				dataProvider.c();
			}
		}

		private bool HasPortCandidates(rAp6 node)
		{
			return portCandidates.Fj4u(node) != null;
		}

		/// <summary>
		///     Checks if at least one node possesses candidate ports.
		/// </summary>
		/// <param name="graph"> the layout graph. </param>
		private bool AnyNodeHasCandidates(zaldaNia.Algorithms.Graph graph)
		{
			gqJh nodes = graph.Vjbm();
			while(nodes.vj5N())
			{
				if(this.HasPortCandidates(nodes.qjnJ))
				{
					return true;
				}

				nodes.fj57();
			}

			return false;
		}

		/// <summary>
		///     Collects the nodes that possess port candidates while their parent has none or that have no parent.
		/// </summary>
		/// <param name="graph"> </param>
		private Cqsf CollectRoots(LqyC graph)
		{
			// nodes with candidates whose parent has none
			Cqsf result = new Cqsf();
			rAp6 root = ahuU.vhui(graph);
			// contains the visited nodes
			Cqsf visited = new Cqsf();
			Cqsf queue = new Cqsf(root);
			//BFS in the tree
			while(!queue.kqOp())
			{
				rAp6 current = queue.GqsS();
				visited.Add(current);
				queue.LqOu(current.LApb());
			}

			visited.LqOx();
			gqJh nodes = visited.iqsw();
			while(nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				rAp6 parent;
				if(node.YAp5() == 0)
				{
					parent = null;
				}
				else
				{
					parent = node.cAp2().qjnJ;
				}

				if(this.HasPortCandidates(node))
				{
					if(parent == null)
					{
						result.Add(node);
					}
					else if(!this.HasPortCandidates(parent))
					{
						result.Add(node);
					}
				}

				nodes.fj57();
			}

			return result;
		}

		/// <summary>
		///     Assigns port candidates to the nodes that possess candidates and are not marked.
		/// </summary>
		private void AssignPortCandidates(LqyC graph, DA9c data)
		{
			IDataAcceptor writableMap = null;
			IDataProvider sideMap = graph.ijb7(bljL.Sljn);
			if(sideMap is IDataAcceptor)
			{
				writableMap = (IDataAcceptor)sideMap;
			}

			gqJh nodes = graph.Vjbm();
			while(nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if(!data.b(node) && this.HasPortCandidates(node))
				{
					int direction = data.i(node);
					bljL.tlYH current = sideMap == null ? null : (bljL.tlYH)sideMap.Get(node);
					bool keepSide = current != null && current.MlYA == 3 && (direction == 1 || direction == 0);
					if(writableMap != null)
					{
						writableMap.Set(node, new bljL.tlYH(keepSide ? 3 : direction));
					}

					bljL.Fljw candidateSet = portCandidates.Fj4u(node);
					if(direction == 4)
					{
						tlPe candidate = new tlPe();
						double size = System.Math.Max(candidateSet.d().Ljwy(), candidateSet.d().Fjwf());
						candidate.Gjij(size);
						candidateSet.a(candidate);
						rAp6 markedChild = null;
						gqJh children = node.LApb();
						while(children.vj5N())
						{
							rAp6 child = children.qjnJ;
							if(data.b(child))
							{
								markedChild = child;
								break;
							}

							children.fj57();
						}

						if(markedChild != null)
						{
							bljL helper = new bljL();
							int childDirection = data.i(markedChild);
							cAUo childCandidate = helper.zjZL(markedChild, childDirection, keepSide);
							candidate.YjZ9 = childCandidate;
						}
					}
					else
					{
						cAUo newCandidate = candidateSet.d().zjZL(node, direction, keepSide);
						candidateSet.a(newCandidate);
					}
				}

				nodes.fj57();
			}
		}

		/// <summary>
		///     Clean up after the algorithm: reconnect the moved edges to their original source and remove the inserted nodes.
		/// </summary>
		/// <param name="graph"> the graph to clean up </param>
		private void RemoveInsertedNodes(LqyC graph)
		{
			if(!insertedNodes.kqOp())
			{
				gqJh nodes = insertedNodes.iqsw();
				while(nodes.vj5N())
				{
					rAp6 inserted = nodes.qjnJ;
					rAp6 source = inserted.CApn.Source;
					zaldaNia.Algorithms.Edge edge = inserted.GApt;
					while(edge != null)
					{
						zaldaNia.Algorithms.Edge next = edge.gAyd;
						graph.xjbG(edge, source, edge.Target);
						edge = next;
					}

					graph.ejbq(inserted);
					nodes.fj57();
				}
			}
		}


		private static bool IsMarkedWithParent(rAp6 node, IDataProvider marks)
		{
			if(marks == null)
			{
				return false;
			}

			if(node.YAp5() == 0)
			{
				return false;
			}

			return marks.GetBool(node);
		}

		/// <summary>
		///     Inserts a node between a parent and those of its children that are not marked, and records it
		///     as inserted.
		/// </summary>
		/// <param name="graph">         the input graph </param>
		/// <param name="insertedMarks"> marks the inserted nodes </param>
		private void InsertIntermediateNodes(LqyC graph, NqCc insertedMarks)
		{
			IDataProvider marks = graph.ijb7(tlPe.DlPb);
			if(marks == null)
			{
				return;
			}

			System.Collections.Generic.ISet<object> handled = new oqwb();
			gqJh nodes = graph.Vjbm();
			while(nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if(IsMarkedWithParent(node, marks) && mqf8.a<object>(handled, node))
				{
					rAp6 parent = node.CApn.Source;
					rAp6 inserted = graph.tjbA();
					graph.Mjem(inserted, 1.0d, 1.0d);
					zaldaNia.Algorithms.Edge edge = parent.GApt;
					while(edge != null)
					{
						zaldaNia.Algorithms.Edge next = edge.gAyd;
						rAp6 target = edge.Target;
						if(marks.GetBool(target))
						{
							handled.Add(target);
						}
						else
						{
							graph.xjbG(edge, inserted, target);
						}

						edge = next;
					}

					if(inserted.XApW() <= 0)
					{
						graph.ejbq(inserted);
					}
					else
					{
						graph.fjbV(parent, inserted);
						insertedNodes.Add(inserted);
						insertedMarks.SetBool(inserted, true);
					}
				}

				nodes.fj57();
			}
		}

		/// <summary>
		///     Counts the children of the given node that have no children themselves.
		/// </summary>
		/// <param name="node"> the node to inspect </param>
		/// <returns> the number of leaf children </returns>
		internal static int a(rAp6 node)
		{
			if(node.XApW() == 0)
			{
				return 0;
			}

			int count = 0;
			gqJh children = node.LApb();
			while(children.vj5N())
			{
				if(children.qjnJ.XApW() == 0)
				{
					count++;
				}

				children.fj57();
			}

			return count;
		}

		/// <summary>
		///     Assigns a class to each node, depending on whether it is connected to a marked node, whether it has
		///     a single child, whether all of at least four children are leaves and whether it has been inserted.
		/// </summary>
		/// <param name="graph"> </param>
		/// <param name="classes">  </param>
		/// <param name="inserted"> </param>
		private void ClassifyNodes(LqyC graph, NqCc classes, IDataProvider inserted)
		{
			IDataProvider marks = graph.ijb7(tlPe.DlPb);
			gqJh nodes = graph.Vjbm();
			while(nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if(IsConnectedToMarked(node, marks))
				{
					classes.SetInt(node, 1);
				}
				else if(node.XApW() == 1)
				{
					classes.SetInt(node, 3);
				}
				else
				{
					int leaves = a(node);
					if(leaves == node.XApW() && leaves >= 4)
					{
						if(!inserted.GetBool(node))
						{
							classes.SetInt(node, 2);
						}
						else
						{
							classes.SetInt(node, 5);
						}
					}
					else
					{
						if(!inserted.GetBool(node))
						{
							classes.SetInt(node, 0);
						}
						else
						{
							classes.SetInt(node, 4);
						}
					}
				}

				nodes.fj57();
			}
		}

		/// <summary>
		///     Checks whether the specified node has a child that is marked.
		/// </summary>
		/// <param name="node"> the node in question </param>
		/// <returns> whether a child of the node is marked. </returns>
		private static bool IsConnectedToMarked(rAp6 node, IDataProvider marks)
		{
			if(marks == null)
			{
				return false;
			}

			gqJh children = node.LApb();
			while(children.vj5N())
			{
				if(IsMarkedWithParent(children.qjnJ, marks))
				{
					return true;
				}

				children.fj57();
			}

			return false;
		}
	}
}
