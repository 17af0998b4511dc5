/*
 * Runs a multi-pass grid layout over the graph that d1 takes from its helper, with tVGJ as the
 * grid spacing. ej5P first processes edges and sets per-edge values. If the graph has size data
 * under SVGr.gVGt, it then splits layer edges, adds uVez constraints and shortcut edges, and
 * expands each boxed node into bends and connectors. Their lengths come from box or size values
 * divided by tVGJ. Finally it configures an aViZ with layerCount, the flag and a style-chosen pair
 * of strategies, and multiplies the resulting positions by tVGJ. d1 and d2 must be called before
 * ej5P, because ej5P dereferences graph and divides by tVGJ.
 */
using System;

using zaldaNia.Algorithms;
using qAP9;


namespace qAP9
{	
	internal class jVGk:eVGC
	{
		/// <summary>
		/// Set only by d1; ej5P reads and writes all of its per-edge data through this helper.
		/// </summary>
		private mV0i graphHelper;
		private LqyC graph;
		/// <summary>
		/// Assigned inside ej5P from graphHelper.b(). c(Edge) dereferences it, so c only works once
		/// ej5P has run that assignment.
		/// </summary>
		internal XV3n EVGo;
		/// <summary>
		/// Read by the switch in ej5P: 0, 1 and 2 each pick a strategy, and any other value gives
		/// aViZ none.
		/// </summary>
		private short style;
		/// <summary>
		/// Grid spacing, used as the divisor when box and size values become lengths and as the
		/// multiplier for final positions.
		/// </summary>
		public int tVGJ;
		private bool diagramFlag;
		/// <summary>
		/// Defaults to 3 and is passed to aViZ.a before the layout runs.
		/// </summary>
		private int layerCount = 3;
		
		public jVGk()
		{
		}
		
		public virtual void  d1(mV0i d)
		{
			graphHelper = d;
			// The cast throws InvalidCastException if the helper's graph is not an LqyC.
			graph = (LqyC) graphHelper.a();
		}
		
		public virtual void  d2(int d)
		{
			tVGJ = d;
		}
		
		
		public virtual void  a(short A_0)
		{
			style = A_0;
		}
		
		public virtual int  a()
		{
			return layerCount;
		}

        public virtual void a(int A_0)
        {
            layerCount = A_0;
        }

        public virtual bool b()
        {
            return diagramFlag;
        }

        public virtual void a(bool A_0)
        {
            diagramFlag = A_0;
        }

        public virtual void  ej5P()
		{
			// Each edge for which graphHelper.f returns false is handed to rj5e before any layer
			// work.
			Edge[] edges = graph.yAmn();
			for (int index = 0; index < edges.Length; index++)
			{
				Edge edge = edges[index];
				if (!graphHelper.f(edge))
				{
					graphHelper.rj5e(edge);
				}
			}
			// Only layers flagged true here take part in the two per-layer passes below.
			IDataProvider mainLayers = graph.ijb7(YV2s.rV2a);
			EVGo = (XV3n) graphHelper.b();
			// Every edge from the helper's enumeration gets value 1 here; the loop after the size
			// passes sets them all to 1 again.
			for (fqJR cursor = graphHelper.a().Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				graphHelper.b(cursor.SjnK, 1);
			}
			IDataProvider sizes = graph.ijb7(SVGr.gVGt);
			// Without size data, the layer and node passes are skipped entirely and only the final
			// reset and aViZ run.
			if (sizes != null)
			{
				for (WVYw layerCursor = graphHelper.c(); layerCursor.vj5N(); layerCursor.fj57())
				{
					VVY4 layer = (VVY4) layerCursor.sj55;
					if (!mainLayers.GetBool(layer))
					{
						continue;
					}
					for (fqJR edgeCursor = layer.b(); edgeCursor.vj5N(); edgeCursor.fj57())
					{
						Edge layerEdge = edgeCursor.SjnK;
						// Only edges whose Vjew is 1 and whose source has an XApW above 2 are
						// split.
						if (graphHelper.Vjew(layerEdge) != 1 || layerEdge.Source.XApW() <= 2)
						{
							continue;
						}
						Edge next = a(layerEdge);
						VVeD nextDirection = graphHelper.Kj26(next);
						graphHelper.Kj26(layerEdge);
						Edge splitEdge = layerEdge;
						// When this edge's direction and that of a(layerEdge) differ in e(), the
						// split moves to c(b(layerEdge)), and the first branch below then gives
						// layerEdge value 2. Otherwise the edge itself is split and next gets 1.
						if (graphHelper.Kj26(layerEdge).e() != nextDirection.e())
						{
							splitEdge = c(b(layerEdge));
						}
						EVGo.Kj26(splitEdge);
						rAp6 bend = EVGo.BjeZ(splitEdge);
						Edge first = bend.EApM(splitEdge.Source);
						Edge second = bend.aApi(splitEdge.Target);
						VVeD direction = graphHelper.Kj26(splitEdge);
						// These values are carried onto the halves: firstValue goes onto first in
						// the moved case, reverseValue goes onto c(second) in the direct case.
						int firstValue = graphHelper.Vjew(splitEdge);
						int reverseValue = graphHelper.Vjew(c(splitEdge));
						if (!ReferenceEquals(splitEdge, layerEdge))
						{
							graphHelper.a(first, direction);
							graphHelper.a(second, direction.b());
							graphHelper.i(first);
							graphHelper.i(second);
							graphHelper.a(second, 1);
							graphHelper.a(first, firstValue);
							graphHelper.a(c(first), 3);
							graphHelper.a(c(second), 1);
							graphHelper.a(layerEdge, 2);
						}
						else
						{
							graphHelper.a(first, direction.a());
							graphHelper.a(second, direction);
							graphHelper.i(first);
							graphHelper.i(second);
							graphHelper.a(second, 1);
							graphHelper.a(first, 2);
							graphHelper.a(c(first), 3);
							graphHelper.a(c(second), reverseValue);
							graphHelper.a(next, 1);
						}
						graphHelper.b(first, 1);
						graphHelper.b(second, 1);
						graphHelper.b(c(first), 1);
						graphHelper.b(c(second), 1);
					}
					// Indexed by the direction's Vjew(), so that value must lie in 0..3. Slots 0,
					// 1 and 2 feed the two uVez constraints, and a slot with no matching edge
					// stays null.
					rAp6[] sources = new rAp6[4];
					for (fqJR edgeCursor = layer.b(); edgeCursor.vj5N(); edgeCursor.fj57())
					{
						Edge layerEdge = edgeCursor.SjnK;
						if (graphHelper.Vjew(layerEdge) == 1)
						{
							sources[graphHelper.Kj26(layerEdge).Vjew()] = layerEdge.Source;
						}
					}
					int[] size = (int[]) sizes.Get(layer);
					if (size != null)
					{
						// Example: size[0] = 25 and tVGJ = 10 give floor(2.5) = 2, plus 1, so
						// lowerLength is 3.
						int lowerLength = gqw7.a(Math.Floor((float)size[0] / (float)tVGJ)) + 1;
						int upperLength = gqw7.a(Math.Floor((float)size[1] / (float)tVGJ)) + 1;
						// lower links sources[1] to sources[0] with pVeI; upper links sources[2]
						// to sources[1] with QVef, using size[1].
						uVez lower = new uVez(sources[1], sources[0], lowerLength, 1, VVeD.pVeI);
						graphHelper.a(lower);
						uVez upper = new uVez(sources[2], sources[1], upperLength, 1, VVeD.QVef);
						graphHelper.a(upper);
					}
				}
				for (WVYw layerCursor = graphHelper.c(); layerCursor.vj5N(); layerCursor.fj57())
				{
					VVY4 layer = (VVY4) layerCursor.sj55;
					if (!mainLayers.GetBool(layer))
					{
						continue;
					}
					fqJR edgeCursor = layer.b();
					// The count is taken before the cursor skips ahead to the first edge with Vjew
					// 1. The loop then advances with qjnW exactly that many times from there.
					int edgeCount = edgeCursor.lj5o;
					while (edgeCursor.vj5N() && graphHelper.Vjew(edgeCursor.SjnK) != 1)
					{
						edgeCursor.fj57();
					}
					Edge previous = null;
					for (int step = 0; step < edgeCount; step++)
					{
						Edge current = edgeCursor.SjnK;
						Edge reverse = EVGo.n(current);
						Edge before = c(b(reverse));
						Edge after = a(current);
						// When the direction of before (through c()) does not match that of after,
						// the chain is broken and previous is cleared.
						if (!graphHelper.Kj26(before).c().b(graphHelper.Kj26(after)))
						{
							previous = null;
						}
						else
						{
							VVY4 beforeLayer = EVGo.cjdR(before);
							// A shortcut is added only when before's source has EApx 2 and either
							// no chain is open (after's target has EApx 2) or the chain's last
							// c(before) is after. This lets consecutive shortcuts chain.
							if ((previous == null ? after.Target.EApx() == 2 : ReferenceEquals(previous, after)) && before.Source.EApx() == 2)
							{
								previous = c(before);
								Edge shortcut = graph.fjbV(after.Target, before.Source);
								EVGo.Kj26(shortcut);
								EVGo.a(beforeLayer, shortcut);
								graphHelper.a(shortcut, 1);
								graphHelper.a(c(shortcut), 3);
								graphHelper.a(before, 1);
								// Lowers the value of the edge following the shortcut by one, for
								// example 3 becomes 2.
								graphHelper.a(a(shortcut), graphHelper.Vjew(a(shortcut)) - 1);
								graphHelper.a(shortcut, graphHelper.Kj26(current));
								graphHelper.a(c(shortcut), graphHelper.Kj26(c(current)));
								graphHelper.b(shortcut, 1);
								graphHelper.b(c(shortcut), 1);
								graphHelper.p();
								graphHelper.NjeW();
								graphHelper.n();
							}
						}
						edgeCursor.qjnW();
					}
				}
				for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
				{
					rAp6 node = nodeCursor.qjnJ;
					sizes = graph.ijb7(SVGr.gVGt);
					// Nodes without a box entry in the size data are left unchanged.
					Bhm5 box = (Bhm5) sizes.Get(node);
					if (box == null)
					{
						continue;
					}
					Phhn nodeEdges = new Phhn(node.BApE(null));
					for (fqJR edgeCursor = nodeEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
					{
						Edge edge = edgeCursor.SjnK;
						VVeD direction = graphHelper.Kj26(edge);
						int sourceValue = graphHelper.Vjew(edge);
						int targetValue = graphHelper.Vjew(c(edge));
						// Direction, both values and the label are read from the unsplit edge,
						// then written onto its two halves.
						string label = graphHelper.BjeZ(edge);
						// When Sj52 is true, the split is made on EVGo.n(edge) instead of the edge
						// itself.
						rAp6 bend = EVGo.BjeZ(EVGo.Sj52(edge) ? EVGo.n(edge) : edge);
						Edge first = bend.EApM(edge.Source);
						Edge second = bend.aApi(edge.Target);
						graphHelper.a(first, direction.ToString());
						graphHelper.i(first);
						graphHelper.a(second, label);
						graphHelper.i(second);
						graphHelper.a(EVGo.n(second), targetValue);
						graphHelper.a(first, sourceValue);
						graphHelper.a(second, 2);
						graphHelper.a(EVGo.n(first), 2);
						graphHelper.b(first, 1d);
						graphHelper.b(EVGo.n(first), 1d);
						graphHelper.b(second, 1d);
						graphHelper.b(EVGo.n(second), 1d);
						double length;
						// Uses half of EhmX when direction.d() holds, else half of rhmJ. Example:
						// EhmX = 40 and tVGJ = 10 give floor(2) + 1 = 3.
						if (direction.d())
						{
							length = Math.Floor(0.5 * box.EhmX / (float)tVGJ) + 1d;
						}
						else
						{
							length = Math.Floor(0.5 * box.rhmJ / (float)tVGJ) + 1d;
						}
						graphHelper.b(first, gqw7.a(length));
						graphHelper.b(EVGo.n(first), gqw7.a(length));
						graphHelper.b(second, 1);
						graphHelper.b(EVGo.n(second), 1);
					}
					// A node with XApW 1 gets a new dummy node and a stub edge in its first edge's
					// layer. The stub's length is the half width when firstDirection.e() is false
					// and the half height otherwise.
					if (node.XApW() == 1)
					{
						Edge firstEdge = node.GApt;
						VVY4 firstLayer = EVGo.cjdR(firstEdge);
						VVeD firstDirection = graphHelper.Kj26(firstEdge);
						rAp6 dummy = graph.tjbA();
						Edge stub = graph.fjbV(node, dummy);
						EVGo.Kj26(stub);
						EVGo.a(stub, dummy, firstLayer);
						graphHelper.a(stub, 2);
						graphHelper.a(c(stub), 4);
						graphHelper.a(firstEdge, 2);
						graphHelper.a(stub, firstDirection.c());
						graphHelper.i(stub);
						int halfWidth = gqw7.a(Math.Floor(0.5 * box.EhmX / (float)tVGJ)) + 1;
						int halfHeight = gqw7.a(Math.Floor(0.5 * box.rhmJ / (float)tVGJ)) + 1;
						if (!firstDirection.e())
						{
							graphHelper.b(stub, halfWidth);
							graphHelper.b(c(stub), halfWidth);
						}
						else
						{
							graphHelper.b(stub, halfHeight);
							graphHelper.b(c(stub), halfHeight);
						}
					}
					// Starts at node.LApa, so the first connector joins that edge to the node's
					// first listed edge; each later one joins consecutive edges.
					Edge previous = node.LApa;
					for (fqJR edgeCursor = new Phhn(node.BApE(null)).thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
					{
						Edge current = edgeCursor.SjnK;
						VVeD direction = graphHelper.Kj26(current);
						int kind = graphHelper.Vjew(current);
						graphHelper.BjeZ(current);
						rAp6 currentTarget = current.Target;
						rAp6 previousTarget = previous.Target;
						VVY4 currentLayer = EVGo.cjdR(current);
						EVGo.n(previous);
						Edge anchor = c(b(c(previous)));
						Edge inner = a(c(current));
						int innerValue = graphHelper.Vjew(inner);
						Edge previousReverse = c(previous);
						int previousValue = graphHelper.Vjew(previousReverse);
						// The connector runs from the previous target to the current target and is
						// placed in currentLayer using anchor and current.
						Edge connector = graph.fjbV(previousTarget, currentTarget);
						EVGo.Kj26(connector);
						EVGo.a(currentLayer, connector, anchor, current);
						// kind selects the bend count: 1 splits the connector in two, 2 in three
						// through EVGo.a(connector, 2), and 3 in four. Any other kind leaves it
						// whole.
						if (kind == 1)
						{
							rAp6 bend = EVGo.BjeZ(connector);
							Edge first = bend.EApM(connector.Source);
							Edge second = bend.aApi(connector.Target);
							graphHelper.a(first, direction.ToString());
							graphHelper.i(first);
							graphHelper.a(second, direction.a().ToString());
							graphHelper.i(second);
							graphHelper.a(inner, 1);
							graphHelper.a(first, 1);
							graphHelper.a(c(first), 1);
							graphHelper.a(second, 3);
							graphHelper.a(c(second), 1);
							graphHelper.a(c(previous), 1);
							graphHelper.b(first, graphHelper.l(previous));
							graphHelper.b(EVGo.n(first), graphHelper.l(first));
							graphHelper.b(second, graphHelper.l(current));
							graphHelper.b(EVGo.n(second), graphHelper.l(second));
						}
						else if (kind == 2)
						{
							Phhn bendEdges = EVGo.a(connector, 2);
							Edge first = bendEdges.Ohh8();
							Edge second = bendEdges.Ohh8();
							Edge third = bendEdges.Ohh8();
							graphHelper.a(first, direction.b().ToString());
							graphHelper.i(first);
							graphHelper.a(second, direction.ToString());
							graphHelper.i(second);
							graphHelper.a(third, direction.a().ToString());
							graphHelper.i(third);
							graphHelper.a(inner, innerValue - 1);
							graphHelper.a(first, previousValue - 1);
							graphHelper.a(EVGo.n(first), 1);
							graphHelper.a(second, 3);
							graphHelper.a(EVGo.n(second), 1);
							graphHelper.a(third, 3);
							graphHelper.a(EVGo.n(third), 1);
							graphHelper.a(EVGo.n(previous), 1);
							// Example: EhmX 40, rhmJ 20 and tVGJ 10 give value 5 and value2 3,
							// swapped when d() holds. Without the swap, first and third get 5/2 +
							// 1 = 3 and second gets 3.
							int value = gqw7.a(Math.Floor(box.EhmX / (float)tVGJ)) + 1;
							int value2 = gqw7.a(Math.Floor(box.rhmJ / (float)tVGJ)) + 1;
							if (direction.d())
							{
								int num = value;
								value = value2;
								value2 = num;
							}
							graphHelper.b(first, value / 2 + 1);
							graphHelper.b(EVGo.n(first), graphHelper.l(first));
							graphHelper.b(second, value2);
							graphHelper.b(EVGo.n(second), graphHelper.l(second));
							graphHelper.b(third, value / 2 + 1);
							graphHelper.b(EVGo.n(third), graphHelper.l(third));
						}
						else if (kind == 3)
						{
							Phhn bendEdges = EVGo.a(connector, 3);
							Edge first = bendEdges.Ohh8();
							Edge second = bendEdges.Ohh8();
							Edge third = bendEdges.Ohh8();
							Edge fourth = bendEdges.Ohh8();
							graphHelper.a(first, direction.c().ToString());
							graphHelper.i(first);
							graphHelper.a(second, direction.b().ToString());
							graphHelper.i(second);
							graphHelper.a(third, direction.ToString());
							graphHelper.i(third);
							graphHelper.a(fourth, direction.a());
							graphHelper.i(fourth);
							graphHelper.a(inner, 1);
							graphHelper.a(first, 1);
							graphHelper.a(EVGo.n(first), 1);
							graphHelper.a(second, 3);
							graphHelper.a(EVGo.n(second), 1);
							graphHelper.a(third, 3);
							graphHelper.a(EVGo.n(third), 1);
							graphHelper.a(fourth, 3);
							graphHelper.a(EVGo.n(fourth), 1);
							graphHelper.a(EVGo.n(previous), 1);
							int value = gqw7.a(Math.Floor(box.EhmX / (float)tVGJ)) + 1;
							int value2 = gqw7.a(Math.Floor(box.rhmJ / (float)tVGJ)) + 1;
							if (direction.d())
							{
								int num = value;
								value = value2;
								value2 = num;
							}
							// Here the segments alternate: value2/2+1, value+1, value2+1, then
							// value/2+1, with each reverse copying its forward length via l().
							graphHelper.b(first, value2 / 2 + 1);
							graphHelper.b(EVGo.n(first), graphHelper.l(first));
							graphHelper.b(second, value + 1);
							graphHelper.b(EVGo.n(second), graphHelper.l(second));
							graphHelper.b(third, value2 + 1);
							graphHelper.b(EVGo.n(third), graphHelper.l(third));
							graphHelper.b(fourth, value / 2 + 1);
							graphHelper.b(EVGo.n(fourth), graphHelper.l(fourth));
						}
						previous = current;
					}
				}
			}
			for (fqJR cursor = graphHelper.a().Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				graphHelper.b(cursor.SjnK, 1d);
			}
			aViZ planarizer = new aViZ();
			planarizer.a(layerCount);
			// Styles 0, 1 and 2 each set a different mVMC together with a uVNP.
			switch (style)
			{
				case 0:
					planarizer.a((mVMC) new HVNi());
					planarizer.a((EVvM) new uVNP());
					break;
				case 1:
					planarizer.a((mVMC) new gVMK());
					planarizer.a((EVvM) new uVNP());
					break;
				case 2:
					planarizer.a((mVMC) new iVN2());
					planarizer.a((EVvM) new uVNP());
					break;
				default:
					break;
			}
			// The positions map is filled through aViZ.a after the helper and flag are set, then
			// read back below.
			NqCc positions = graph.IjbT();
			planarizer.a(graphHelper);
			planarizer.b(diagramFlag);
			planarizer.a(positions);
			int scaleX = tVGJ;
			int scaleY = tVGJ;
			for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
			{
				rAp6 node = nodeCursor.qjnJ;
				fhpl position = (fhpl) positions.Get(node);
				// Scales both axes by tVGJ, for example (2, 3) with tVGJ 10 becomes (20, 30), and
				// stores the result in the map and on the node.
				fhpl scaled = new fhpl(position.X * scaleX, position.Y * scaleY);
				positions.Set(node, scaled);
				graph.djKu(node, scaled.X, scaled.Y);
			}
			graph.Djb6(positions);
		}
		/// <summary>
		/// Returns gAyd, or the source's GApt when gAyd is null.
		/// </summary>
		internal virtual Edge a(Edge A_0)
		{
            Edge gAyd2 = A_0.gAyd;
            if (gAyd2 != null)
            {
                return gAyd2;
            }
            return A_0.Source.GApt;
		}
		/// <summary>
		/// Returns YAyo, or the source's LApa when YAyo is null.
		/// </summary>
		internal virtual Edge b(Edge A_0)
		{
            Edge YAyo2 = A_0.YAyo;
            if (YAyo2 != null)
            {
                return YAyo2;
            }
            return A_0.Source.LApa;
		}
		/// <summary>
		/// Delegates to EVGo.n, so EVGo must already be assigned by ej5P.
		/// </summary>
		internal virtual Edge c(Edge A_0)
		{
			return EVGo.n(A_0);
		}
	}
}
