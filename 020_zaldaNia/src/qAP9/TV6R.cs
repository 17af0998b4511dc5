namespace qAP9
{
	using System.Collections.Generic;
	using System.Text;
	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	internal class TV6R
	{
		public static readonly phhg<bool> TV6G = new phhg<bool>(typeof(TV6R), "FlipTransformationHelper","GroupBorderDpKey");

		private TV6R()
		{
		}

		/// <summary>
		/// Performs the flip transformation on the given network until no
		/// border edge can be flipped anymore. </summary>
		/// <param name="network"> network to be transformed </param>
		public static void a(mV0i network)
		{
			Graph graph = network.a();
			IDataProvider set = graph.ijb7(TV6G);
			XqXT map = uhOT.hhOb(new double[graph.vAmy()]);
			bool changed = true;
			while (changed)
			{
				changed = false;
				gqJh nodeIt = graph.Vjbm();
				while (nodeIt.vj5N())
				{
					Edge border = FindFlippableBorder(nodeIt.qjnJ, network, set);
					if (border != null)
					{
						ReorderEdges(border, map, network); // modify outgoing ordering of the source
						InvertEdge(border, network); // invert edge and adjust its bends
						changed = true;
					}
					nodeIt.fj57();
				}
			}
		}

		/// <summary>
		/// Modify the outgoing ordering of the given edge's source node. </summary>
		/// <param name="border"> the border edge which is currently directed outwards </param>
		/// <param name="nodeEdgeOrder"> map from edges to their position in the node's ordering </param>
		/// <param name="network"> network of edges and nodes </param>
		private static void ReorderEdges(Edge border, XqXT nodeEdgeOrder, mV0i network)
		{
			rAp6 source = border.Source;

			fqJR edgeIt = source.BApE(border);
			nodeEdgeOrder.SetDouble(edgeIt.SjnK, 1.0);
			edgeIt.qjnW();
			nodeEdgeOrder.SetDouble(edgeIt.SjnK, 0.0);
			edgeIt.qjnW();
			nodeEdgeOrder.SetDouble(edgeIt.SjnK, 2.0);
			source.RApk(new TV6R.EdgeOrderComparer(nodeEdgeOrder));

			XV3n graphWrapper = (XV3n) network.b();
			zaldaNia.Algorithms.Edge firstEdge = graphWrapper.l().b().SjnK;
			graphWrapper.cjdR();
			graphWrapper.d(graphWrapper.cjdR(firstEdge));
		}

		/// <summary>
		/// Inverts the dip strings of the given edge and of the edges reached
		/// from its target, then inverts the edge itself. </summary>
		/// <param name="border"> edge  </param>
		/// <param name="network"> network of edges and nodes </param>
		private static void InvertEdge(Edge border, mV0i network)
		{
			XV3n graphWrapper = (XV3n) network.b();

			// --- invert bends
			Phhn bends = new Phhn();
			if (!graphWrapper.Sj52(border))
			{
				bends.Add(border);
			}
			ISet<object> flattenedNodes = new oqwb();
			flattenedNodes.Add(border.Source);
			flattenedNodes.Add(border.Target);

			Cqsf pending = new Cqsf(border.Target);

			while (!pending.kqOp())
			{
				fqJR edgeIt = pending.GqsS().BApE(null);
				while (edgeIt.vj5N())
				{
					Edge e = edgeIt.SjnK;
					if (mqf8.a<object>(flattenedNodes, e.Target))
					{
						pending.Add(e.Target);
					}
					if (!graphWrapper.Sj52(e))
					{
						bends.Add(e);
					}
					edgeIt.fj57();
				}
			}
			fqJR bendIt = bends.thhs();
			while (bendIt.vj5N())
			{
				Edge e = bendIt.SjnK;
				string dipString = InvertDipString(network.BjeZ(e));
				network.a(e, dipString);
				network.i(e);
				bendIt.fj57();
			}

			// --- invert edge
			network.c(border.Source);
		}

		/// <summary>
		/// Inverts the dip string. </summary>
		/// <param name="dipString"> dip string </param>
		/// <returns> inverted dip string </returns>
		private static string InvertDipString(string dipString)
		{
			char[] chars = dipString.ToCharArray();
			StringBuilder strb = new StringBuilder(chars.Length);
			for (int i = 0; i < chars.Length; i++)
			{
				VVeD dir = VVeD.a(chars[i]);
				strb.Append(dir.c().BjeZ());
			}
			return strb.ToString();
		}

		/// <summary>
		/// Returns the border edge of the given node that may be flipped, or null. </summary>
		/// <param name="node"> node </param>
		/// <param name="network"> network of edges and nodes </param>
		/// <param name="set"> groups </param>
		private static Edge FindFlippableBorder(rAp6 node, mV0i network, IDataProvider set)
		{
			if (network.Vjew(node))
			{
				if (node.EApx() == 6)
				{
					Edge firstEdge = node.GApt;
					VVeD firstDir = network.Kj26(firstEdge);
					Edge secondEdge = firstEdge.gAyd;
					VVeD secondDir = network.Kj26(secondEdge);
					Edge thirdEdge = secondEdge.gAyd;
					VVeD thirdDir = network.Kj26(thirdEdge);

					Edge result = null;
					if (firstDir.b(secondDir))
					{
						return null;
					}
					else if (firstDir.b(thirdDir))
					{
						return null;
					}
					else if (secondDir.b(thirdDir))
					{
						return null;
					}
					else if (firstDir.b(secondDir.c()))
					{
						result = thirdEdge;
					}
					else if (firstDir.b(thirdDir.c()))
					{
						result = secondEdge;
					}
					else
					{
						result = firstEdge;
					}

					XV3n graphWrapper = (XV3n) network.b();
					VVY4 nodeType = graphWrapper.cjdR(result);
					// handle behind nodes
					Edge cand = graphWrapper.q(result);
					VVY4 candType = graphWrapper.cjdR(cand);

					if (set != null && set.GetBool(cand))
					{
						return null;
					}
					if (nodeType == graphWrapper.l())
					{
						return null;
					}
					if (nodeType == candType)
					{
						return null;
					}
					if (nodeType != graphWrapper.cjdR(graphWrapper.n(result)))
					{
						return null;
					}
					if (candType == graphWrapper.l())
					{
						return result;
					}

					bool candInSet = HasOutgoingInSet(candType, set);
					bool nodeInSet = HasOutgoingInSet(nodeType, set);

					if (candInSet && !nodeInSet)
					{
						return result;
					}
					if (!candInSet && nodeInSet)
					{
						return null;
					}
					if (CountOutgoing(nodeType) - GetPosition(result, graphWrapper) >= CountOutgoing(candType))
					{
						return null;
					}
					return result;
				}
				else
				{
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns whether one outgoing elements of a node is in the given group.
		/// </summary>
		/// <param name="type"> hierarchy node </param>
		/// <param name="set"> group nodes </param>
		/// <returns> whether one outgoing elements of a node is in the given group </returns>
		private static bool HasOutgoingInSet(VVY4 type, IDataProvider set)
		{
			if (set != null)
			{
				fqJR outIt = type.b();
				while (outIt.vj5N())
				{
					if (set.GetBool(outIt.SjnK))
					{
						return true;
					}
					outIt.fj57();
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the position of the given hierarchy edge in the node's assembly.
		/// </summary>
		/// <param name="edge"> hierarchy edge </param>
		/// <param name="graphWrapper"> wrapper around the hierarchy graph </param>
		/// <returns> position of the given hierarchy edge in the node's assembly </returns>
		private static int GetPosition(Edge edge, XV3n graphWrapper)
		{
			int result = 1;
			Edge prev = graphWrapper.n(edge);
			Edge cur = edge;
			while (cur != prev)
			{
				cur = graphWrapper.p(graphWrapper.n(cur));
				result++;
			}
			return result;
		}

		/// <summary>
		/// Returns the number of outgoing borders of the given type. </summary>
		/// <param name="type"> hierarchy type </param>
		/// <returns> the number of outgoing borders of the given type </returns>
		private static int CountOutgoing(VVY4 type)
		{
			return type.b().lj5o;
		}



		/// <summary>
		/// Inner class <code>EdgeOrderComparer</code> simply compares
		/// the order value of the given edges.
		/// </summary>
		private sealed class EdgeOrderComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly XqXT order;

			public EdgeOrderComparer(XqXT xmap)
			{
				order = xmap;
			}

			public int Compare(object obj1, object obj2)
			{
				double d1 = order.GetDouble(obj1);
				double d2 = order.GetDouble(obj2);
				return aA0I.uA6H(d1, d2);
			}
		}
	}

}
