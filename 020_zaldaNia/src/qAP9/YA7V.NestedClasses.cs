/*
 * Supports the router with label obstacles, per-edge data providers, port bookkeeping and sort
 * orders. PAcl turns node labels that stick out of their node into temporary dummy nodes in the
 * graph, and removes them on its next call or when asked. yAcu sums port multiplicities per side
 * and per rounded point, and keeps cell lists per direction, addressed by the bit values 1, 2, 4
 * and 8. The comparers order three things: edges around a node by the centre of the neighbouring
 * channel, segments by their y coordinate, and edges by descending crossing count from an array
 * indexed by edge index. The last three methods read the provider registered under iAMY.LAMu for a
 * node.
 */
using System.Collections;

namespace qAP9
{
	internal partial class YA7V : nAvr
	{
		private static readonly ThhK<bool> nA71 = new ThhK<bool>(typeof(YA7V), "OrthogonalEdgeRouter"
			, "OrthogonalEdgeRouterNodeSizeCheckedDpKey");

		/// <summary>
		/// Keeps its dummies between calls, so the graph holds at most one set of label dummies
		/// from this instance at a time. b() has to run once they are no longer needed, to take
		/// them out.
		/// </summary>
		private class PAcl
		{
			private LqyC graph;

			private Cqsf dummyNodes;

			internal PAcl(LqyC graphArg)
			{
				graph = graphArg;
				dummyNodes = new Cqsf();
			}

			/// <summary>
			/// Removes the previous dummies first. Then, for every label of every node that does
			/// not lie inside its node's bounds, it creates a dummy node with the label's location
			/// and size. Nodes for which Ej2R returns null are skipped. The same list object is
			/// returned each time, and the next call empties it.
			/// </summary>
			public virtual Cqsf a()
			{
				b();
				gqJh cursor = graph.Vjbm();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					vAxE nodeBounds = graph.QjaU(node);
					gAYd[] labels = graph.Ej2R(cursor.qjnJ);
					if (labels == null)
					{
						cursor.fj57();
						continue;
					}
					for (int i = 0; i < labels.Length; i++)
					{
						vAxE labelBounds = labels[i].Oje4;
						// With a tolerance of 3, a label may reach up to just under 3 past each
						// side of the node and still count as inside.
						if (a(nodeBounds, labelBounds, System.Convert.ToDouble(3)))
						{
							continue;
						}
						rAp6 dummy = graph.tjbA();
						// The size is at least 1 in each direction, so a label of width 0 and
						// height 12 gives a 1 x 12 dummy.
						graph.Mjem(dummy, System.Math.Max(System.Convert.ToDouble(1), labelBounds.Width), System
							.Math.Max(System.Convert.ToDouble(1), labelBounds.Height));
						graph.Hje1(dummy, labelBounds.Location);
						dummyNodes.Add(dummy);
					}
					cursor.fj57();
				}
				return dummyNodes;
			}

			/// <summary>
			/// True when inner lies within outer grown by d on all four sides, with strict
			/// comparisons. Example with outer (0,0,10,10) and d 3: an inner at x -2 passes because
			/// 0 &lt; 1, and an inner at x -3 fails because 0 &lt; 0 is false.
			/// </summary>
			private bool a(vAxE outer, vAxE inner, double d)
			{
				if (outer.Y < inner.Y + d)
				{
					if (outer.X < inner.X + d)
					{
						if ((outer.Y + outer.Height) > (inner.Y + inner.Height - d))
						{
							return (outer.X + outer.Width) > (inner.X + inner.Width - d);
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Deletes every dummy made by a() from the graph through ejbq and empties the list, so
			/// a second call in a row does nothing.
			/// </summary>
			public virtual void b()
			{
				if (!dummyNodes.kqOp())
				{
					gqJh cursor = dummyNodes.iqsw();
					while (cursor.vj5N())
					{
						graph.ejbq(cursor.qjnJ);
						cursor.fj57();
					}
					dummyNodes.Clear();
				}
			}
		}

		/// <summary>
		/// For an edge key, returns router.c(edge, true) wrapped by Jlly.Create; pAcj below does
		/// the same with false. A key that is not an Edge throws InvalidCastException.
		/// </summary>
		private sealed class TAcG : DataProviderBase
		{
			private readonly YA7V router;

			public TAcG(YA7V routerArg)
			{
				router = routerArg;
			}

			public override object Get(object j)
			{
				return Jlly.Create(default(Nqzi), router.c((zaldaNia.Algorithms.Edge)j, true));
			}
		}

		private sealed class pAcj : DataProviderBase
		{
			private readonly YA7V router;

			public pAcj(YA7V routerArg)
			{
				router = routerArg;
			}

			public override object Get(object j)
			{
				return Jlly.Create(default(Nqzi), router.c((zaldaNia.Algorithms.Edge)j, false));
			}
		}

		/// <summary>
		/// Side counts start at -1, meaning no port without XjIk has been seen on that side. Ports
		/// with XjIk set are counted per rounded point instead. Side counts use indexes 0 to 3 for
		/// east, west, south and north, while the cell lists use another order for the bits 4 and
		/// 8.
		/// </summary>
		internal class yAcu
		{
			private Bqwq pointCounts;

			private qqOh[] sideLists;

			private int[] sideCounts;

			private qqOh ports;

			internal yAcu(eqUe source)
				: this()
			{
				for (IIterator cursor = source.PjL3; cursor.HasNext(); )
				{
					eqUe.zqUN entry = (eqUe.zqUN)cursor.Next();
					LllN port = entry.OjL9;
					ports.Add(port);
					if (!port.XjIk)
					{
						if (port.WjIM(lqzF._east))
						{
							// Max turns the initial -1 into 0 before adding: starting from -1,
							// entries of 2 and 3 give 2 and then 5. A port that matches several
							// sides is added to each of them.
							sideCounts[0] = System.Math.Max(sideCounts[0], 0) + entry.djLR();
						}
						if (port.WjIM(lqzF._west))
						{
							sideCounts[1] = System.Math.Max(sideCounts[1], 0) + entry.djLR();
						}
						if (port.WjIM(lqzF._south))
						{
							sideCounts[2] = System.Math.Max(sideCounts[2], 0) + entry.djLR();
						}
						if (port.WjIM(lqzF._north))
						{
							sideCounts[3] = System.Math.Max(sideCounts[3], 0) + entry.djLR();
						}
						continue;
					}
					object key = a(port.Qjx2(), port.VjIx());
					int count = entry.djLR();
					// Repeated points add up: entries of 2 and 1 at the same key give 3.
					if (pointCounts.ContainsKey(key))
					{
						count += gqw7.b((System.IConvertible)(System.Nullable<int>)pointCounts.get_Item(key));
					}
					pointCounts.set_Item(key, (object)count);
				}
			}

			internal yAcu()
			{
				pointCounts = null;
				sideLists = new qqOh[4];
				sideCounts = new int[4];
				ports = new qqOh();
				pointCounts = new Bqwq();
				for (int i = 0; i < 4; i++)
				{
					sideLists[i] = new qqOh();
					// -1 marks a side with no ports, which a(int) reports as int.MaxValue.
					sideCounts[i] = -1;
				}
			}

			/// <summary>
			/// The key is each coordinate times 10, floored. (12.37, 4.01) gives (123, 40), so
			/// points that differ only after the first decimal share a count. -0.05 floors to -1.
			/// </summary>
			private static object a(double d, double d2)
			{
				return new fhpl((double)gqw7.a(System.Math.Floor(d * 10.0)), (double)gqw7.a(System
					.Math.Floor(d2 * 10.0)));
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual qqOh a()
			{
				return ports;
			}

			/// <summary>
			/// Returns -1 when nothing was counted at the rounded point.
			/// </summary>
			public virtual int b(double d, double d2)
			{
				object key = a(d, d2);
				return (!pointCounts.ContainsKey(key)) ? (-1) : gqw7.b((System.IConvertible)(System.Nullable
					<int>)pointCounts.get_Item(key));
			}

			/// <summary>
			/// Sums the side counts for the bits of i (1 east, 2 west, 4 south, 8 north). Any
			/// requested side without ports gives int.MaxValue. With counts {2,-1,0,5}: i 5 gives
			/// 2, i 3 gives int.MaxValue, and i 0 gives 0.
			/// </summary>
			public virtual int a(int i)
			{
				int j = 0;
				if ((i & 1) != 0)
				{
					if (sideCounts[0] < 0)
					{
						return int.MaxValue;
					}
					j += sideCounts[0];
				}
				if ((i & 2) != 0)
				{
					if (sideCounts[1] < 0)
					{
						return int.MaxValue;
					}
					j += sideCounts[1];
				}
				if ((i & 4) != 0)
				{
					if (sideCounts[2] < 0)
					{
						return int.MaxValue;
					}
					j += sideCounts[2];
				}
				if ((i & 8) != 0)
				{
					if (sideCounts[3] < 0)
					{
						return int.MaxValue;
					}
					j += sideCounts[3];
				}
				return j;
			}

			/// <summary>
			/// Takes exactly one bit. Bit 4 maps to list 3 and bit 8 to list 2, unlike sideCounts;
			/// any other value, including a combined mask, throws.
			/// </summary>
			public virtual HhGx a(fhpl point, int i)
			{
				if (i == 1)
				{
					return sideLists[0].XqOG(point);
				}
				if (i == 4)
				{
					return sideLists[3].XqOG(point);
				}
				if (i == 2)
				{
					return sideLists[1].XqOG(point);
				}
				if (i == 8)
				{
					return sideLists[2].XqOG(point);
				}
				throw new System.Exception("unknown direction");
			}

			public virtual void a(HhGx cell, int i)
			{
				if (i == 1)
				{
					sideLists[0].WqOM(cell);
					return;
				}
				if (i == 4)
				{
					sideLists[3].WqOM(cell);
					return;
				}
				if (i == 2)
				{
					sideLists[1].WqOM(cell);
					return;
				}
				if (i == 8)
				{
					sideLists[2].WqOM(cell);
					return;
				}
				throw new System.Exception("unknown direction");
			}

			/// <summary>
			/// Builds a new list from the lists of all bits set in i, in bit order 1, 2, 4, 8,
			/// using the same index mapping as the single-bit methods.
			/// </summary>
			public virtual qqOh b(int i)
			{
				qqOh result = new qqOh();
				if ((i & 1) != 0)
				{
					result.WqOY(sideLists[0]);
				}
				if ((i & 2) != 0)
				{
					result.WqOY(sideLists[1]);
				}
				if ((i & 4) != 0)
				{
					result.WqOY(sideLists[3]);
				}
				if ((i & 8) != 0)
				{
					result.WqOY(sideLists[2]);
				}
				return result;
			}
		}

		/// <summary>
		/// Orders the edges at node by a coordinate of the opposite endpoint. That coordinate is
		/// the centre (u+v)/2 of the endpoint's descriptor, so u 10 and v 30 give 20. Without a
		/// descriptor it is a centre coordinate of vA7E when the endpoint is referenceNode and of
		/// rA7e otherwise, picked by interval.y().
		/// </summary>
		private sealed class DAcT : System.Collections.Generic.IComparer<object>
		{
			private readonly rAp6 node;

			private readonly rAp6 referenceNode;

			private readonly aAgi interval;

			private readonly YA7V router;

			public DAcT(YA7V routerArg, rAp6 nodeArg, rAp6 referenceNodeArg, aAgi intervalArg)
			{
				router = routerArg;
				node = nodeArg;
				referenceNode = referenceNodeArg;
				interval = intervalArg;
			}

			public int Compare(object j, object k)
			{
				rAp6 first = ((zaldaNia.Algorithms.Edge)j).jAye(node);
				rAp6 second = ((zaldaNia.Algorithms.Edge)k).jAye(node);
				aAgi firstInterval = (aAgi)router.wA7k.Get(first);
				aAgi secondInterval = (aAgi)router.wA7k.Get(second);
				double w;
				if (firstInterval != null)
				{
					w = 0.5 * (firstInterval.u() + firstInterval.v());
				}
				else
				{
					rAp6 end = ((object)first == (object)referenceNode) ? router.vA7E : router.rA7e;
					w = interval.y() ? router.PA7m.EjKF(end) : router.PA7m.ajKU(end);
				}
				double @as;
				if (secondInterval != null)
				{
					@as = 0.5 * (secondInterval.u() + secondInterval.v());
				}
				else
				{
					rAp6 end = ((object)second == (object)referenceNode) ? router.vA7E : router.rA7e;
					@as = interval.y() ? router.PA7m.EjKF(end) : router.PA7m.ajKU(end);
				}
				if (w < @as)
				{
					return -1;
				}
				if (w > @as)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Orders SAcb segments by the y coordinate (LhpO) of CAci; ad relies on this for its
		/// sorted horizontal segments and its binary search keys.
		/// </summary>
		private sealed class kAcE : System.Collections.Generic.IComparer<object>
		{
			public kAcE()
			{
			}

			public int Compare(object j, object k)
			{
				return aA0I.uA6H(((YA7V.SAcb)j).CAci.LhpO, ((YA7V.SAcb)k).CAci.LhpO);
			}
		}

		/// <summary>
		/// Orders edges by values[edge index]. k's value is passed first, which reverses the order
		/// aA0I.a gives for j and k.
		/// </summary>
		private sealed class OAce : System.Collections.Generic.IComparer<object>
		{
			private readonly int[] values;

			public OAce(int[] valuesArg)
			{
				values = valuesArg;
			}

			public int Compare(object j, object k)
			{
				zaldaNia.Algorithms.Edge l = (zaldaNia.Algorithms.Edge)j;
				zaldaNia.Algorithms.Edge m = (zaldaNia.Algorithms.Edge)k;
				return aA0I.a(values[m.nAyb()], values[l.nAyb()]);
			}
		}

		/// <summary>
		/// A segment from CAci to rAcM of edge dAcN. ad also uses it as a search key with only CAci
		/// set.
		/// </summary>
		internal class SAcb
		{
			internal fhpl CAci;

			internal fhpl rAcM;

			internal zaldaNia.Algorithms.Edge dAcN;

			internal SAcb(fhpl j, fhpl k, zaldaNia.Algorithms.Edge l)
			{
				CAci = j;
				rAcM = k;
				dAcN = l;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool ar()
		{
			return bAkz;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void i(bool j)
		{
			bAkz = j;
		}

		/// <summary>
		/// True when a provider is registered under iAMY.LAMu and holds any non-null value for the
		/// node. e and f instead require the value to equal iAMY.vAM3 or iAMY.nAMO. All three
		/// return false when no provider is registered.
		/// </summary>
		internal virtual bool d(rAp6 A_0)
		{
			IDataProvider iamr = PA7m.ijb7(iAMY.LAMu);
			if (iamr != null)
			{
				if (iamr.Get(A_0) != null)
				{
					return true;
				}
			}
			return false;
		}

		internal virtual bool e(rAp6 A_0)
		{
			IDataProvider iamr = PA7m.ijb7(iAMY.LAMu);
			return iamr != null && iAMY.vAM3.Equals(iamr.Get(A_0));
		}

		internal virtual bool f(rAp6 A_0)
		{
			IDataProvider iamr = PA7m.ijb7(iAMY.LAMu);
			return iamr != null && iAMY.nAMO.Equals(iamr.Get(A_0));
		}
	}
}
