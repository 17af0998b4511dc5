/*
 * Computes a node order for TqLU from one starting edge. Target gets number 1, then Search numbers
 * the rest depth-first from source into PqLB entries in DqLF. mqL0 stores the edge each node was
 * reached by, and pqL6 the edge that last lowered KqLe. A second pass walks a list seeded with
 * target and source, appending each node to the result. For each unused edge it collects a chain
 * of unplaced nodes through pqL6 or mqL0 and inserts it via WqOm at the current cell. The maps are
 * created anew in each a(IEdge) call and released before it returns.
 */
namespace qAP9
{
	using IEdge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	internal class zqL9
	{
		internal Graph TqLU;

		internal NqCc DqLF;

		internal NqCc sqLT;

		internal NqCc mqL0;

		internal NqCc pqL6;

		internal XqXT AqLv;
		public zqL9(Graph g)
		{
			this.TqLU = g;
		}

		/// <summary>
		/// Starts from the first edge of TqLU.aApH whose gAy7() is false.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]virtual public Cqsf a()
		{
			rAp6 first = TqLU.aApH;
			IEdge chosen = null;
			for (fqJR cursor = first.QApv(); cursor.vj5N(); cursor.fj57())
			{
				IEdge edge = cursor.SjnK;
				if (!edge.gAy7())
				{
					chosen = edge;
					break;
				}
			}
			return a(chosen);
		}

		public virtual Cqsf a(IEdge startEdge)
		{
			Cqsf order = new Cqsf();

			sqLT = TqLU.IjbT();
			DqLF = TqLU.IjbT();
			mqL0 = TqLU.IjbT();
			pqL6 = TqLU.IjbT();
			AqLv = TqLU.Cjb0();

			IEdge edge = startEdge;
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			mqL0.Set(target, edge);
			mqL0.Set(source, edge);

			for (gqJh nodes = TqLU.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				DqLF.Set(nodes.qjnJ, new zqL9.PqLB());
			}

			zqL9.PqLB targetInfo = (zqL9.PqLB)DqLF.Get(target);
			// Target takes number 1 and Search starts at 2, so the search treats target as visited
			// and never enters it. Unreached nodes keep 0.
			targetInfo.RqLE = 1;
			targetInfo.KqLe = 1;
			Search(source, (zqL9.PqLB)DqLF.Get(source), 2);
			// Source, target and the start edge are marked as placed before the pass, so chains
			// stop at them.
			sqLT.SetBool(source, true);
			sqLT.SetBool(target, true);
			AqLv.SetBool(edge, true);

			Cqsf pending = new Cqsf();
			pending.zqOU(target);
			pending.zqOU(source);
			Cqsf path = new Cqsf();

			for (HhGx cell = pending.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 node = (rAp6)cell.AhGX;
				order.XqOG(node);
				for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
				{
					edge = edges.SjnK;
					if (AqLv.GetBool(edge))
					{
						continue;
					}
					AqLv.SetBool(edge, true);
					rAp6 opposite = edge.jAye(node);
					// A self-loop joins a node to itself and adds no chain.
					if (node == opposite)
					{
						continue;
					}

					path.Clear();
					// If this edge is the one opposite was reached by, walk from opposite along
					// pqL6 edges until a placed node.
					if (mqL0.Get(opposite) == edge)
					{
						CollectPath(opposite, path, pqL6);
					}
					else
					{
						int number = ((zqL9.PqLB)DqLF.Get(opposite)).RqLE;
						// Otherwise walk up mqL0 edges from opposite, but only when node was
						// numbered before opposite.
						if (((zqL9.PqLB)DqLF.Get(node)).RqLE < number)
						{
							CollectPath(opposite, path, mqL0);
						}
					}

					for (HhGx pathCell = path.kqOD; pathCell != null; pathCell = pathCell.ShGg())
					{
						pending.WqOm(pathCell.AhGX, cell);
					}
				}
			}

			TqLU.Djb6(sqLT);

			TqLU.Djb6(DqLF);

			TqLU.Djb6(mqL0);

			TqLU.Djb6(pqL6);

			TqLU.Fjbv(AqLv);
			return order;
		}

		private int Search(rAp6 node, zqL9.PqLB info, int counter)
		{
			info.RqLE = counter;
			info.KqLe = counter;

			counter++;

			for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
			{
				IEdge edge = edges.SjnK;
				rAp6 opposite = edge.jAye(node);
				if (node == opposite)
				{
					continue;
				}

				zqL9.PqLB oppositeInfo = (zqL9.PqLB)DqLF.Get(opposite);
				if (oppositeInfo.RqLE == 0)
				{
					mqL0.Set(opposite, edge);
					counter = Search(opposite, oppositeInfo, counter);
					// A child's lower KqLe lifts into node, and pqL6 records the edge that led to
					// it.
					if (oppositeInfo.KqLe < info.KqLe)
					{
						info.KqLe = oppositeInfo.KqLe;
						pqL6.Set(node, edge);
					}
				}
				else
				{
					// An edge to an already numbered node can lower KqLe directly to that node's
					// number.
					if (oppositeInfo.RqLE < info.KqLe)
					{
						info.KqLe = oppositeInfo.RqLE;
						pqL6.Set(node, edge);
					}
				}
			}
			return counter;
		}

		/// <summary>
		/// Adds nodes to path, marking each node and its edgeMap edge as used, until a node in sqLT
		/// is reached. Every unplaced node on the way needs an entry in edgeMap.
		/// </summary>
		private void CollectPath(rAp6 node, Cqsf path, NqCc edgeMap)
		{
			while (!sqLT.GetBool(node))
			{
				IEdge edge = (IEdge)edgeMap.Get(node);

				path.zqOU(node);
				sqLT.SetBool(node, true);
				AqLv.SetBool(edge, true);
				node = edge.jAye(node);
			}
		}

		internal class PqLB
		{
			/// <summary>
			/// RqLE = 0 means the node has not been numbered yet.
			/// </summary>
			internal int RqLE = 0;
			internal int KqLe = 0;
		}
	}
}
