/*
 * Prepares the mV0i set by d1 and its LqyC graph, optionally adds side constraints, and runs an
 * aViZ configured from the stored settings. It then scales the resulting node positions by wVPo
 * and writes them back to the graph. d1 must be called before ej5P. d2 should set wVPo, because
 * its default of 0 places every node at (0, 0). The other setters only store values that ej5P
 * reads.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;

namespace qAP9
{
	internal class nVPM : eVGC
	{
		private mV0i info;
		private LqyC graph;

		private short objective;
		private short version;

		/// <summary>
		/// Passed to the aViZ before layout; defaults to 3.
		/// </summary>
		private int protection = 3;
		public int wVPo;
		private bool preventOverlaps;

		public nVPM()
		{
		}

		public virtual void d1(mV0i pInfo)
		{
			info = pInfo;
			// info.a() must return an LqyC, or this cast throws.
			graph = (LqyC)info.a();
		}

		public virtual void d2(int pBase)
		{
			wVPo = pBase;
		}

		public virtual void a(short pObjective)
		{
			objective = pObjective;
		}

		public virtual void b(short pVersion)
		{
			version = pVersion;
		}

		public virtual int a()
		{
			return protection;
		}

		public virtual void a(int pProt)
		{
			protection = pProt;
		}

		public virtual bool b()
		{
			return preventOverlaps;
		}

		public virtual void a(bool pPrevent)
		{
			preventOverlaps = pPrevent;
		}

		public virtual void ej5P()
		{
			zaldaNia.Algorithms.Edge[] relevantEdges = graph.yAmn();
			for (int i = 0; i < relevantEdges.Length; i++)
			{
				zaldaNia.Algorithms.Edge edge = relevantEdges[i];
				// Edges for which info.f returns true are skipped and not passed to rj5e.
				if (info.f(edge))
				{
					continue;
				}

				info.rj5e(edge);
			}

			fqJR eIt = info.a().Cjbp();
			while (eIt.vj5N())
			{
				info.b(eIt.SjnK, 1);
				info.b(eIt.SjnK, 1.0);
				eIt.fj57();
			}

			IDataProvider criticalEdges = graph.ijb7(YV2s.rV2a);

			// Only objective 1 adds constraints; any other value skips this block.
			if (objective == 1)
			{
				WVYw vIt = info.c();
				while (vIt.vj5N())
				{
					VVY4 vertex = (VVY4)vIt.sj55;
					if (criticalEdges.GetBool(vertex))
					{
						rAp6[] sides = new rAp6[4];
						fqJR adjIt = vertex.b();
						while (adjIt.vj5N())
						{
							zaldaNia.Algorithms.Edge adjEdge = adjIt.SjnK;
							// Only edges for which info.Vjew gives 1 fill a slot; the index from
							// Kj26(...).Vjew() must lie in 0 to 3, and slots never filled stay
							// null.
							if (info.Vjew(adjEdge) == 1)
							{
								sides[info.Kj26(adjEdge).Vjew()] = adjEdge.Source;
							}

							adjIt.fj57();
						}

						// Both constraints use the values 2 and 1 and differ in their slots and in
						// the VVeD value.
						uVez firstConstraint = new uVez(sides[1], sides[0], 2, 1, VVeD.pVeI);
						info.a(firstConstraint);
						uVez secondConstraint = new uVez(sides[2], sides[1], 2, 1, VVeD.QVef);
						info.a(secondConstraint);
					}

					vIt.fj57();
				}
			}

			aViZ orientedLayouter = new aViZ();
			orientedLayouter.a(protection);

			// Versions other than 0, 1 and 2 add no components to the layouter.
			if (version == 0)
			{
				orientedLayouter.a(new HVNi());
				orientedLayouter.a(new uVNP());
			}
			else if (version == 2)
			{
				orientedLayouter.a(new iVN2());
				orientedLayouter.a(new uVNP());
			}
			else if (version == 1)
			{
				orientedLayouter.a(new gVMK());
				orientedLayouter.a(new uVNP());
			}

			NqCc n2pMap = graph.IjbT();

			// n2pMap is handed over last; after that it holds an fhpl for each node, which the
			// loop below reads.
			orientedLayouter.a(info);
			orientedLayouter.b(preventOverlaps);
			orientedLayouter.a(n2pMap);

			int scaleX = wVPo;
			int scaleY = wVPo;
			gqJh nIt = graph.Vjbm();
			while (nIt.vj5N())
			{
				rAp6 node = nIt.qjnJ;
				fhpl pos = (fhpl)n2pMap.Get(node);
				// With wVPo of 10, a position of (2, 3) becomes (20, 30) in both the map and the
				// graph.
				pos = new fhpl(pos.X * scaleX, pos.Y * scaleY);
				n2pMap.Set(node, pos);
				graph.djKu(node, pos.X, pos.Y);
				nIt.fj57();
			}

			// n2pMap is released once every node position has been written.
			graph.Djb6(n2pMap);
		}
	}
}
