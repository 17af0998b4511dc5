/*
 * Keeps, for each edge, the list of labels attached to it, moves those lists along as edges are
 * split into segments or joined back, and then shifts label nodes sideways so they clear nearby
 * obstacles. Ojoc must run first: it creates the shared maps YVvR (edge to labels), lVvG (node to
 * label) and the flag map sVvY, and d later hands them back and nulls sVvY. lj5O sends each split
 * either to b (label lists per segment) or to c (label nodes and sizes), depending on the uVvu
 * flag that only kjok sets. a(gVBJ) then reads node bounds, runs four sweeps that move label
 * nodes, and writes each label's final center.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	
	internal class BV6y : QVjJ
	{
		/// <summary>
		/// Set only through a(mV0i). kjok, a(gVBJ), GetDirection and GetRealEdge use it without a
		/// null check, so it must be set before any of them runs.
		/// </summary>
		protected mV0i AVvq;

		protected XV3n wVvl;

		protected LqyC uVvh;

		/// <summary>
		/// Maps each edge to its label list. Ojoc builds it, b hands the lists out to segments, and
		/// lj51 joins them back. d gives it back to uVvh.
		/// </summary>
		protected internal XqXT YVvR;

		/// <summary>
		/// Ojoc registers lVvG on uVvh under this key, and d removes it, so the node-to-label map
		/// is only published between those two calls.
		/// </summary>
		public static readonly ThhK<YlAN> GV6S = new ThhK<YlAN>(typeof(BV6y), "LabelManager", "EdgeLabelRefDpKey");

		/// <summary>
		/// Node-to-label map. c(Edge, Edge[]) fills it for the target node of each segment, and
		/// b(rAp6) reads it.
		/// </summary>
		protected NqCc lVvG;

		protected DqSw xVvP;

		/// <summary>
		/// Optional per-edge spacing objects. c(Edge, Edge[]) only rebalances segment spacing for
		/// an edge that has an entry here.
		/// </summary>
		protected XqXT yVvj;

		/// <summary>
		/// Per-label flag. Ojoc sets it true only when the label's edge touches no marked node, and
		/// a(Phhn) clears it. The sweeps in a(gVBJ) skip labels whose flag is false. Once d has
		/// nulled it, they skip none.
		/// </summary>
		protected CAMh sVvY;

		/// <summary>
		/// True only while kjok runs. lj5O uses it to pick c over b.
		/// </summary>
		protected bool uVvu = false;

		/// <summary>
		/// Spacing step taken in Ojoc. c divides by (labels + 1) * IVv3, so it must be non-zero
		/// whenever there is spare space to share out.
		/// </summary>
		protected int IVv3 = 0;

		/// <summary>
		/// Lets f call the handler only after Ojoc has created it.
		/// </summary>
		private bool handlerInitialized = false;

		protected NAB6 GVvO;

		/// <summary>
		/// Filled by a(rAp6, ...) and read by c(Edge). Two edges can share one list instance.
		/// </summary>
		private XqXT mergedLabels;

		/// <summary>
		/// Optional sink for label centers. It is written only when a(IDictionary) has supplied a
		/// dictionary.
		/// </summary>
		private IDictionary<object, object> labelCenters;

		/// <summary>
		/// Ojoc passes each edge's new label list to mqf8.b together with this list. e walks it and
		/// treats every element as a label.
		/// </summary>
		protected internal IList<object> pVv1 = new Lqf3();

		/// <summary>
		/// Orders objects by a double key from the map. Example: keys 3 and 7 give -1 when
		/// ascending and 1 when descending. Equal keys, or a NaN key, give 0.
		/// </summary>
		internal class sVbG : IComparer<object>
		{
			
			private NqCc keys;

			private bool descending;

			internal sVbG(NqCc keys, bool descending)
			{
				
				this.keys = keys;
				this.descending = descending;
			}

			
			public virtual int Compare(object first, object second)
			{
				double firstKey = keys.GetDouble(first);
				double secondKey = keys.GetDouble(second);
				if (firstKey < secondKey)
				{
					if (descending)
					{
						return 1;
					}
					return -1;
				}
				if (firstKey > secondKey)
				{
					if (descending)
					{
						return -1;
					}
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Ranks labels by model: KjfB gives 0, sjfe gives 1 and anything else gives 2, so these
		/// groups come first, middle and last. sjfe is tested first, so a model that satisfies both
		/// ranks 1.
		/// </summary>
		internal class iVbY : IComparer<object>
		{
			
			public virtual int Compare(object first, object second)
			{
				YlAN firstLabel = (YlAN) first;
				YlAN secondLabel = (YlAN) second;
				int firstRank = Rank(firstLabel.mj2H);
				int secondRank = Rank(secondLabel.mj2H);
				if (firstRank < secondRank)
				{
					return -1;
				}
				if (firstRank > secondRank)
				{
					return 1;
				}
				return 0;
			}

			
			private int Rank(YlRY model)
			{
				if (model.sjfe())
				{
					return 1;
				}
				if (model.KjfB())
				{
					return 0;
				}
				return 2;
			}
		}

		
		/// <summary>
		/// True when a provider exists and either endpoint of the edge maps to a non-null value. A
		/// null provider counts as no marks.
		/// </summary>
		private static bool TouchesMarkedNode(Edge edge, IDataProvider marked)
		{
			if (marked != null)
			{
				if (marked.Get(edge.Source) == null && marked.Get(edge.Target) == null)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		
		public virtual IDictionary<object, object> b()
		{
			return labelCenters;
		}

		
		public virtual void a(IDictionary<object, object> centers)
		{
			labelCenters = centers;
		}

		
		/// <summary>
		/// Sets up all shared state and must precede every other call. For each edge that has
		/// labels, it copies them into a new list, flags each one, hands the list to mqf8.b with
		/// pVv1, applies Eqfc.a with the iVbY comparer, and stores the list in YVvR. Finally it
		/// passes itself to owner.a.
		/// </summary>
		public virtual void Ojoc(XV3n owner, IDataProvider labelsProvider, int spacing)
		{
			wVvl = owner;
			IVv3 = spacing;
			uVvh = (LqyC) owner.j();
			YVvR = uhOT.ahOd();
			lVvG = uVvh.IjbT();
			xVvP = null;
			sVvY = uhOT.ehOg();
			uVvh.ujeh(GV6S, lVvG);
			mergedLabels = uhOT.ahOd();
			// Create and initialise the handler before setting the flag, so that f never reaches a
			// handler that has not been initialised.
			GVvO = c();
			GVvO.djM5(uVvh);
			handlerInitialized = true;
			// This provider may be null. In that case TouchesMarkedNode is false for every edge,
			// so every label gets a true flag.
			IDataProvider marked = uVvh.ijb7(zVpf.wVpw);
			fqJR edges = uVvh.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				bool touchesMarked = TouchesMarkedNode(edge, marked);
				YlAN[] labels = (YlAN[]) labelsProvider.Get(edge);
				if (labels != null)
				{
					Lqf3 list = new Lqf3(labels.Length);
					for (int index = 0; index < labels.Length; index++)
					{
						sVvY.SetBool(labels[index], !touchesMarked);
						list.Add(labels[index]);
					}
					mqf8.b<object>(pVv1, list);
					Eqfc.a(list, new iVbY());
					YVvR.Set(edge, list);
					// xVvP is taken once, from the first layer of the first labeled edge that has
					// a non-empty layer array. Later edges leave it alone.
					if (xVvP == null)
					{
						PAYe[] layers = uVvh.tj2G(edge);
						if (layers != null && layers.Length != 0)
						{
							PAYe firstLayer = layers[0];
							xVvP = firstLayer.hjez;
						}
					}
				}
				edges.fj57();
			}
			owner.a(this);
		}

		
		/// <summary>
		/// Factory for the label handler. Overriding it swaps in another NAB6.
		/// </summary>
		protected virtual NAB6 c()
		{
			return new PlacementAdjustingHandler();
		}

		
		public virtual void a(XqXT spacings)
		{
			yVvj = spacings;
		}

		
		public virtual void a(mV0i edgeInfo)
		{
			AVvq = edgeInfo;
		}

		
		/// <summary>
		/// Clears the flag of every label on the listed edges, which removes those labels from the
		/// sweeps in a(gVBJ). It does nothing for a null list or after d.
		/// </summary>
		internal virtual void a(Phhn edgeList)
		{
			if (edgeList != null)
			{
				if (sVvY != null)
				{
					fqJR edges = edgeList.thhs();
					while (edges.vj5N())
					{
						Edge edge = edges.SjnK;
						IList<object> labels = (IList<object>) YVvR.Get(edge);
						if (labels != null)
						{
							IIterator labelCursor = mqf8.c<object>(labels);
							while (labelCursor.HasNext())
							{
								sVvY.SetBool(labelCursor.Next(), false);
							}
						}
						edges.fj57();
					}
				}
			}
		}

		
		/// <summary>
		/// Undoes Ojoc: it returns the three maps to uVvh, drops the flags and passes itself to
		/// wVvl.b.
		/// </summary>
		public virtual void d()
		{
			uVvh.Ijbk(GV6S);
			uVvh.Fjbv(YVvR);
			uVvh.Djb6(lVvG);
			sVvY = null;
			wVvl.b(this);
		}

		
		/// <summary>
		/// Sets uVvu while it runs, so any lj5O call made meanwhile goes to c. It reports the label
		/// count to AVvq.Vjew for each edge that wVvl.Sj52 does not exclude and that has at least
		/// one label.
		/// </summary>
		public virtual void kjok()
		{
			uVvu = true;
			Edge[] edges = uVvh.yAmn();
			for (int index = 0; index < edges.Length; index++)
			{
				Edge edge = edges[index];
				if (!wVvl.Sj52(edge))
				{
					Lqf3 labels = (Lqf3) YVvR.Get(edge);
					if (labels != null)
					{
						int count = labels.Count;
						if (count != 0)
						{
							AVvq.Vjew(edge, count);
						}
					}
				}
			}
			uVvu = false;
		}

		
		/// <summary>
		/// False before Ojoc has created YVvR, and for edges with no list.
		/// </summary>
		public virtual bool b(Edge edge)
		{
			if (YVvR != null)
			{
				Lqf3 labels = (Lqf3) YVvR.Get(edge);
				if (labels != null)
				{
					return labels.Count > 0;
				}
				return false;
			}
			return false;
		}

		
		/// <summary>
		/// Stops at the first edge that has labels.
		/// </summary>
		public virtual bool b(Phhn edgeList)
		{
			fqJR edges = edgeList.thhs();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (b(edge))
				{
					return true;
				}
				edges.fj57();
			}
			return false;
		}

		
		/// <summary>
		/// Grows the bounds by 5 on every side, then extends them to include the point. Example:
		/// bounds (10,10,20,20) and point (50,15) grow to (5,5,30,30) and then become (5,5,45,30).
		/// </summary>
		private static vAxE Enclose(vAxE bounds, fhpl point)
		{
			vAxE grown = new vAxE(bounds.X - 5, bounds.Y - 5, bounds.Width + 10, bounds.Height + 10);
			double minX = Math.Min(grown.X, point.X);
			double minY = Math.Min(grown.Y, point.Y);
			double maxX = Math.Max(grown.X + grown.Width, point.X);
			double maxY = Math.Max(grown.Y + grown.Height, point.Y);
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		
		private void RememberLabelCenter(YlAN label, fhpl center)
		{
			if (labelCenters != null)
			{
				labelCenters[label] = center;
			}
		}

		
		/// <summary>
		/// Moves label nodes in four sweeps: horizontal nodes ascending, vertical nodes ascending,
		/// then both again descending by key. Each sweep only moves a node toward its limit and
		/// stops it 5 short of the nearest obstacle it finds. Every move adds the new bounds as an
		/// obstacle, so later nodes avoid earlier ones.
		/// </summary>
		public virtual void a(gVBJ boundsProvider)
		{
			Cqsf verticalNodes = new Cqsf();
			Cqsf horizontalNodes = new Cqsf();
			qqOh obstacles = new qqOh();
			NqCc boundsMap = uVvh.IjbT();
			NqCc sortKeys = uVvh.IjbT();
			Cqsf labeledNodes = new Cqsf();
			for (gqJh nodes = uVvh.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				WVYw boundsCursor = boundsProvider.a(uVvh, node).Cursor();
				// Each bounds entry becomes an obstacle. Only the last handle per node is kept in
				// boundsMap.
				while (boundsCursor.vj5N())
				{
					vAxE bounds = (vAxE) boundsCursor.sj55;
					HhGx handle = obstacles.XqOG(bounds);
					boundsMap.Set(node, handle);
					boundsCursor.fj57();
				}
				if (b(node) != null)
				{
					// The direction of the node's GApt edge decides the group. Horizontal nodes
					// are keyed by nja3 and vertical nodes by rjaO, and these keys set the sweep
					// order.
					if (AVvq.Kj26(node.GApt).d())
					{
						horizontalNodes.Add(node);
						sortKeys.SetDouble(node, uVvh.nja3(node));
					}
					else
					{
						verticalNodes.Add(node);
						sortKeys.SetDouble(node, uVvh.rjaO(node));
					}
					labeledNodes.Add(node);
				}
			}
			// When labeledNodes.kqOp() holds, the temporary maps are released and nothing moves.
			if (labeledNodes.kqOp())
			{
				uVvh.Djb6(sortKeys);
				uVvh.Djb6(boundsMap);
				return;
			}
			// Optional per-edge insets. For every edge that AVvq.f does not flag, the box spanning
			// both endpoints and the source point offset by the inset on the side its direction
			// selects becomes an obstacle. Zero-area boxes are dropped.
			IDataProvider insets = uVvh.ijb7(bV7Y.eV73);
			if (insets != null)
			{
				fqJR edges = uVvh.Cjbp();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					if (!AVvq.f(edge))
					{
						fhpl source = uVvh.ajbS(edge);
						fhpl target = uVvh.wjaN(edge);
						VVeD direction = AVvq.Kj26(edge);
						Wlql inset = (Wlql) insets.Get(edge);
						if (inset != null)
						{
							vAxE area = null;
							if (VVeD.rVe8.b(direction))
							{
								area = BoundsOf(source, target, source.rhp3 - inset.plqu, source.LhpO + inset.Mlq3);
							}
							else if (VVeD.pVeI.b(direction))
							{
								area = BoundsOf(source, target, source.rhp3 - inset.plqu, source.LhpO - inset.ilqY);
							}
							else if (VVeD.QVef.b(direction))
							{
								area = BoundsOf(source, target, source.rhp3 + inset.ilqO, source.LhpO - inset.ilqY);
							}
							else if (VVeD.SVew.b(direction))
							{
								area = BoundsOf(source, target, source.rhp3 + inset.ilqO, source.LhpO + inset.Mlq3);
							}
							if (area != null && area.Width > 0 && area.Height > 0)
							{
								obstacles.Add(area);
							}
						}
					}
					edges.fj57();
				}
			}
			sVbG ascending = new sVbG(sortKeys, false);
			horizontalNodes.iqOg(ascending);
			for (gqJh cursor = horizontalNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				YlAN label = b(node);
				if (sVvY != null && !sVvY.GetBool(label))
				{
					continue;
				}
				int side = (sbyte) label.mj2H.gjfq();
				// When AVvq.f holds for GApt, the label edge is LApa and the other edge is GApt.
				// Otherwise the roles are reversed.
				Edge labelEdge = AVvq.f(node.GApt) ? node.LApa : node.GApt;
				Edge otherEdge = AVvq.f(node.GApt) ? node.GApt : node.LApa;
				Edge limitEdge = null;
				// Only side 1 with ">" (limited by the other edge) or side 2 with "<" (limited by
				// the label edge) takes part in this sweep.
				if (side == 1 && AVvq.BjeZ(labelEdge).Equals(">"))
				{
					limitEdge = otherEdge;
				}
				else if (side == 2 && AVvq.BjeZ(labelEdge).Equals("<"))
				{
					limitEdge = labelEdge;
				}
				if (limitEdge == null)
				{
					continue;
				}
				HhGx handle = (HhGx) boundsMap.Get(node);
				vAxE bounds = (vAxE) obstacles.WqOM(handle);
				double limit = uVvh.nja3(limitEdge.Target) + uVvh.rjam(limitEdge.Target);
				vAxE expanded = Enclose(bounds, uVvh.ajbS(labelEdge));
				vAxE region = new vAxE(limit, expanded.Y, expanded.X + expanded.Width - limit, expanded.Height);
				double position = limit;
				WVYw overlaps = FindIntersecting(region, obstacles).Cursor();
				while (overlaps.vj5N())
				{
					vAxE other = (vAxE) overlaps.sj55;
					position = Math.Max(position, other.X + other.Width);
					overlaps.fj57();
				}
				// X can only decrease. Example: limit 100, obstacles reaching x = 140 and bounds.X
				// = 200 give X = 145. With bounds.X = 120 the node stays put.
				vAxE moved = new vAxE(Math.Min(position + 5, bounds.X), bounds.Y, bounds.Width, bounds.Height);
				boundsMap.Set(node, obstacles.XqOG(moved));
				RememberLabelCenter(label, GetLabelCenter(label, uVvh.Oja1(node), GetRealEdge(node)));
				uVvh.Hje1(node, moved.Location);
			}
			verticalNodes.iqOg(ascending);
			for (gqJh cursor = verticalNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				YlAN label = b(node);
				if (sVvY != null && !sVvY.GetBool(label))
				{
					continue;
				}
				int side = (sbyte) label.mj2H.gjfq();
				Edge labelEdge = AVvq.f(node.GApt) ? node.LApa : node.GApt;
				Edge otherEdge = AVvq.f(node.GApt) ? node.GApt : node.LApa;
				Edge limitEdge = null;
				// Same pairing as the first sweep, using "_" and "^" and the vertical coordinates.
				if (side == 1 && AVvq.BjeZ(labelEdge).Equals("_"))
				{
					limitEdge = otherEdge;
				}
				else if (side == 2 && AVvq.BjeZ(labelEdge).Equals("^"))
				{
					limitEdge = labelEdge;
				}
				if (limitEdge == null)
				{
					continue;
				}
				HhGx handle = (HhGx) boundsMap.Get(node);
				vAxE bounds = (vAxE) obstacles.WqOM(handle);
				double limit = uVvh.rjaO(limitEdge.Target) + uVvh.Cjap(limitEdge.Target);
				vAxE expanded = Enclose(bounds, uVvh.ajbS(labelEdge));
				vAxE region = new vAxE(expanded.X, limit, expanded.Width, expanded.Y + expanded.Height - limit);
				double position = limit;
				WVYw overlaps = FindIntersecting(region, obstacles).Cursor();
				while (overlaps.vj5N())
				{
					vAxE other = (vAxE) overlaps.sj55;
					position = Math.Max(position, other.Y + other.Height);
					overlaps.fj57();
				}
				double newY = Math.Min(position + 5, bounds.Y);
				vAxE moved = new vAxE(bounds.X, newY, bounds.Width, bounds.Height);
				boundsMap.Set(node, obstacles.XqOG(moved));
				RememberLabelCenter(label, GetLabelCenter(label, uVvh.Oja1(node), GetRealEdge(node)));
				uVvh.Hje1(node, moved.Location);
			}
			sVbG descending = new sVbG(sortKeys, true);
			horizontalNodes.iqOg(descending);
			for (gqJh cursor = horizontalNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				YlAN label = b(node);
				if (sVvY != null && !sVvY.GetBool(label))
				{
					continue;
				}
				int side = (sbyte) label.mj2H.gjfq();
				Edge labelEdge = AVvq.f(node.GApt) ? node.LApa : node.GApt;
				Edge otherEdge = AVvq.f(node.GApt) ? node.GApt : node.LApa;
				Edge limitEdge = null;
				// The reverse sweep: the region runs from the expanded box to the limit, and the
				// nearest obstacle's left edge caps the position.
				if (side == 2 && AVvq.BjeZ(labelEdge).Equals(">"))
				{
					limitEdge = labelEdge;
				}
				else if (side == 1 && AVvq.BjeZ(labelEdge).Equals("<"))
				{
					limitEdge = otherEdge;
				}
				if (limitEdge == null)
				{
					continue;
				}
				HhGx handle = (HhGx) boundsMap.Get(node);
				vAxE bounds = (vAxE) obstacles.WqOM(handle);
				double limit = uVvh.nja3(limitEdge.Target);
				vAxE expanded = Enclose(bounds, uVvh.ajbS(labelEdge));
				vAxE region = new vAxE(expanded.X, expanded.Y, limit - expanded.X, expanded.Height);
				double position = limit;
				WVYw overlaps = FindIntersecting(region, obstacles).Cursor();
				while (overlaps.vj5N())
				{
					vAxE other = (vAxE) overlaps.sj55;
					position = Math.Min(position, other.X);
					overlaps.fj57();
				}
				// X can only increase. It becomes the obstacle-free left position minus the width
				// and a gap of 5.
				vAxE moved = new vAxE(Math.Max(position - 5 - bounds.Width, bounds.X), bounds.Y, bounds.Width, bounds.Height);
				boundsMap.Set(node, obstacles.XqOG(moved));
				RememberLabelCenter(label, GetLabelCenter(label, uVvh.Oja1(node), GetRealEdge(node)));
				uVvh.Hje1(node, moved.Location);
			}
			verticalNodes.iqOg(descending);
			for (gqJh cursor = verticalNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				YlAN label = b(node);
				if (sVvY != null && !sVvY.GetBool(label))
				{
					continue;
				}
				int side = (sbyte) label.mj2H.gjfq();
				Edge labelEdge = AVvq.f(node.GApt) ? node.LApa : node.GApt;
				Edge otherEdge = AVvq.f(node.GApt) ? node.GApt : node.LApa;
				Edge limitEdge = null;
				if (side == 1 && AVvq.BjeZ(labelEdge).Equals("^"))
				{
					limitEdge = otherEdge;
				}
				else if (side == 2 && AVvq.BjeZ(labelEdge).Equals("_"))
				{
					limitEdge = labelEdge;
				}
				if (limitEdge == null)
				{
					continue;
				}
				HhGx handle = (HhGx) boundsMap.Get(node);
				vAxE bounds = (vAxE) obstacles.WqOM(handle);
				double limit = uVvh.rjaO(limitEdge.Target);
				vAxE expanded = Enclose(bounds, uVvh.ajbS(labelEdge));
				vAxE region = new vAxE(expanded.X, expanded.Y, expanded.Width, limit - expanded.Y);
				double position = limit;
				WVYw overlaps = FindIntersecting(region, obstacles).Cursor();
				while (overlaps.vj5N())
				{
					vAxE other = (vAxE) overlaps.sj55;
					position = Math.Min(position, other.Y);
					overlaps.fj57();
				}
				// Y can only increase: the label's bottom ends 5 above the nearest obstacle, and
				// the result is never above its current Y.
				double newY = position - 5 - bounds.Height;
				newY = Math.Max(newY, bounds.Y);
				vAxE moved = new vAxE(bounds.X, newY, bounds.Width, bounds.Height);
				boundsMap.Set(node, obstacles.XqOG(moved));
				RememberLabelCenter(label, GetLabelCenter(label, uVvh.Oja1(node), GetRealEdge(node)));
				uVvh.Hje1(node, moved.Location);
			}
			// Every labeled node gets its center written and is passed to AVvq.i, including nodes
			// that the sweeps skipped.
			for (gqJh cursor = labeledNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				YlAN label = b(node);
				fhpl center = GetLabelCenter(label, uVvh.Oja1(node), GetRealEdge(node));
				label.zj8T.NYl1 = center;
				AVvq.i(node);
			}
			uVvh.Djb6(sortKeys);
			uVvh.Djb6(boundsMap);
		}

		
		/// <summary>
		/// Builds a new list with the node's label first, then the lists stored for previousEdge
		/// and nextEdge, which are cleared. The same list instance is stored for both firstEdge and
		/// secondEdge. It does nothing when the node has no label.
		/// </summary>
		internal virtual void a(rAp6 node, Edge firstEdge, Edge secondEdge, Edge previousEdge, Edge nextEdge)
		{
			YlAN label = b(node);
			if (label != null)
			{
				Lqf3 merged = new Lqf3();
				merged.Add(label);
				IList<object> previousLabels = (IList<object>) mergedLabels.Get(previousEdge);
				if (previousLabels != null)
				{
					merged.ro(previousLabels);
					mergedLabels.Set(previousEdge, null);
				}
				IList<object> nextLabels = (IList<object>) mergedLabels.Get(nextEdge);
				if (nextLabels != null)
				{
					merged.ro(nextLabels);
					mergedLabels.Set(nextEdge, null);
				}
				mergedLabels.Set(firstEdge, merged);
				mergedLabels.Set(secondEdge, merged);
			}
		}

		
		internal virtual IList<object> c(Edge edge)
		{
			return (IList<object>) mergedLabels.Get(edge);
		}

		
		/// <summary>
		/// Bounding box of two points and (x,y). Example: (0,0), (10,5) and (4,-3) give
		/// (0,-3,10,8).
		/// </summary>
		private static vAxE BoundsOf(fhpl first, fhpl second, double x, double y)
		{
			double minX = Math.Min(Math.Min(first.rhp3, second.rhp3), x);
			double maxX = Math.Max(Math.Max(first.rhp3, second.rhp3), x);
			double minY = Math.Min(Math.Min(first.LhpO, second.LhpO), y);
			double maxY = Math.Max(Math.Max(first.LhpO, second.LhpO), y);
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		
		/// <summary>
		/// Collects the bounds of every candidate that meets the area by jAx2 or contains, or is
		/// contained by, it. The result is a new collection of bounds.
		/// </summary>
		private qqOh FindIntersecting(vAxE area, qqOh candidates)
		{
			qqOh result = new qqOh();
			WVYw cursor = candidates.Cursor();
			while (cursor.vj5N())
			{
				vAxE bounds = ((pAuO) cursor.sj55).Oje4;
				if (vAxE.jAx2(bounds, area) || bounds.SjbO(area) || area.SjbO(bounds))
				{
					result.Add(bounds);
				}
				cursor.fj57();
			}
			return result;
		}

		
		public virtual void lj5O(Edge edge, Edge[] segments)
		{
			if (uVvu)
			{
				c(edge, segments);
				return;
			}
			b(edge, segments);
		}

		
		/// <summary>
		/// Splits an edge's labels by model: sjfe labels go to the center, KjfB labels to the first
		/// segment and the rest to the last. It does nothing for a null list, when labels.rr()
		/// holds, or with fewer than two segments. The edge's own entry is kept.
		/// </summary>
		public virtual void b(Edge edge, Edge[] segments)
		{
			Lqf3 labels = (Lqf3) YVvR.Get(edge);
			if (labels == null || labels.rr())
			{
				return;
			}
			if (segments.Length >= 2)
			{
				Lqf3 firstLabels = new Lqf3();
				Lqf3 centerLabels = new Lqf3();
				Lqf3 lastLabels = new Lqf3();
				IIterator cursor = labels.ri();
				while (cursor.HasNext())
				{
					YlAN label = (YlAN) cursor.Next();
					YlRY model = label.mj2H;
					if (model.sjfe())
					{
						centerLabels.Add(label);
					}
					else if (model.KjfB())
					{
						firstLabels.Add(label);
					}
					else
					{
						lastLabels.Add(label);
					}
				}
				// With two segments, the second one takes centerLabels after ro has been applied
				// with lastLabels.
				if (segments.Length == 2)
				{
					YVvR.Set(segments[0], firstLabels);
					centerLabels.ro(lastLabels);
					YVvR.Set(segments[1], centerLabels);
				}
				else
				{
					Edge firstSegment = segments[0];
					Edge lastSegment = segments[segments.Length - 1];
					// Picks the middle segment, taking the lower one for even counts. Example: 3
					// segments give 1, 4 give 1 and 5 give 2.
					int middleIndex = (segments.Length + 1) / 2 - 1;
					Edge middleSegment = segments[middleIndex];
					YVvR.Set(firstSegment, firstLabels);
					YVvR.Set(lastSegment, lastLabels);
					YVvR.Set(middleSegment, centerLabels);
				}
			}
		}

		
		private static Tlcn CreateSpacing(double spacing)
		{
			Tlcn result = new Tlcn();
			result.OjNS(0);
			result.IjNQ(0);
			result.vYRL(spacing);
			return result;
		}

		
		/// <summary>
		/// Gives each label its own segment: label i goes to the target node of segments[i], so the
		/// list must be non-null and there must be at least as many segments as labels. When
		/// spacing exists for the edge, spare space is shared out over the segments first.
		/// </summary>
		public virtual void c(Edge edge, Edge[] segments)
		{
			Lqf3 labels = (Lqf3) YVvR.Get(edge);
			hqSe direction = GetDirection(edge);
			if (yVvj != null && yVvj.Get(edge) != null)
			{
				Tlcn current = (Tlcn) yVvj.Get(edge);
				int required = 0;
				for (int index = 0; index < labels.Count; index++)
				{
					YlAN label = (YlAN) labels[index];
					if (GVvO != null)
					{
						GVvO.cjMW(uVvh, label, direction);
					}
					double size;
					if (direction.Vertical)
					{
						size = label.Vj2V;
					}
					else
					{
						size = label.Aj2A;
					}
					required += gqw7.a(Math.Floor(size));
				}
				// Available space is the larger of ljNy + ajN4 and xYRt, rounded up.
				int available = gqw7.a(Math.Ceiling(Math.Max(current.ljNy() + current.ajN4(), current.xYRt())));
				if (available > required)
				{
					// Example: available 100, required 40, 2 labels and IVv3 = 5 give step = 5 *
					// (60 / 15) = 20 and rest = 100 - 60 = 40. The first segment gets 60 and the
					// others get 20.
					int step = IVv3 * ((available - required) / ((labels.Count + 1) * IVv3));
					int rest = available - step * (labels.Count + 1);
					for (int index = 0; index < segments.Length; index++)
					{
						int spacing = index == 0 ? step + rest : step;
						yVvj.Set(segments[index], CreateSpacing(spacing));
					}
				}
			}
			for (int index = 0; index < labels.Count; index++)
			{
				rAp6 labelNode = segments[index].Target;
				wVvl.i(labelNode);
				YlAN label = (YlAN) labels[index];
				lVvG.Set(labelNode, label);
				Bhm5 size = GetReservedSize(label, edge);
				uVvh.Mjem(labelNode, size);
			}
		}

		
		/// <summary>
		/// Maps the four VVeD directions to hqSe. Any other value gives null.
		/// </summary>
		private hqSe GetDirection(Edge edge)
		{
			VVeD direction = AVvq.Kj26(edge);
			if (VVeD.rVe8.b(direction))
			{
				return hqSe.cqSx;
			}
			if (VVeD.pVeI.b(direction))
			{
				return hqSe.Right;
			}
			if (VVeD.QVef.b(direction))
			{
				return hqSe.nqSg;
			}
			if (VVeD.SVew.b(direction))
			{
				return hqSe.Left;
			}
			return null;
		}

		
		/// <summary>
		/// Unless Ljfx holds, the label's ejf0 distance (never below 0) is added across the edge
		/// direction. Example: a 30x10 label with distance 4 on a Left edge reserves 30x14.
		/// </summary>
		private Bhm5 GetReservedSize(YlAN label, Edge edge)
		{
			hqSe direction = GetDirection(edge);
			YlRY model = label.mj2H;
			double width = label.Aj2A;
			double height = label.Vj2V;
			if (!model.Ljfx())
			{
				if (direction == hqSe.nqSg || direction == hqSe.cqSx)
				{
					width += Math.Max(0, model.ejf0());
				}
				else if (direction == hqSe.Left || direction == hqSe.Right)
				{
					height += Math.Max(0, model.ejf0());
				}
			}
			return new Bhm5(width, height);
		}

		
		/// <summary>
		/// Offsets the label from the source point of the edge by its distance on the chosen side.
		/// Side 4 keeps the given location. It returns the center. Example: anchor (100,50),
		/// distance 5, size 20x10, side 2, location (0,40) give x = 105, y = 40 and a center of
		/// (115,45).
		/// </summary>
		private fhpl GetLabelCenter(YlAN label, fhpl location, Edge edge)
		{
			double anchorX = uVvh.ajbS(edge).X;
			double anchorY = uVvh.ajbS(edge).Y;
			YlRY model = label.mj2H;
			int side = GetLabelSide(edge, model);
			double width = label.Aj2A;
			double height = label.Vj2V;
			double x = location.X;
			double y = location.Y;
			double distance = Math.Max(0, model.ejf0());
			switch (side)
			{
			case 3:
			{
				x = anchorX - distance - width;
				break;
			}
			case 1:
			{
				y = anchorY + distance;
				break;
			}
			case 2:
			{
				x = anchorX + distance;
				break;
			}
			case 0:
			{
				y = anchorY - distance - height;
				break;
			}
			}
			return new fhpl(x + width * 0.5, y + height * 0.5);
		}

		
		/// <summary>
		/// Uses CApn. When AVvq.f flags that edge, it uses AVvq.c of it instead.
		/// </summary>
		private Edge GetRealEdge(rAp6 node)
		{
			Edge edge = node.CApn;
			if (AVvq.f(edge))
			{
				edge = AVvq.c(edge);
			}
			return edge;
		}

		
		/// <summary>
		/// Passes every element of pVv1 to the handler's QjMX. It does nothing without a handler.
		/// </summary>
		public virtual void e()
		{
			if (GVvO != null)
			{
				IIterator cursor = mqf8.c<object>(pVv1);
				while (cursor.HasNext())
				{
					YlAN label = (YlAN) cursor.Next();
					GVvO.QjMX(uVvh, label);
				}
			}
		}

		
		public virtual void f()
		{
			if (handlerInitialized)
			{
				if (GVvO != null)
				{
					GVvO.tjMo(uVvh);
				}
			}
		}

		
		/// <summary>
		/// Turns placement and direction into side codes 0 to 3. Placement 32, a null direction or
		/// an unmatched pair gives 4. The sbyte cast makes a raw 128 compare as -128.
		/// </summary>
		private int GetLabelSide(Edge edge, YlRY model)
		{
			sbyte placement = (sbyte) model.LjfR();
			hqSe direction = GetDirection(edge);
			if (placement != 32)
			{
				if ((direction == hqSe.cqSx && placement == 64) || (direction == hqSe.nqSg && placement == -128))
				{
					return 3;
				}
				if ((direction == hqSe.cqSx && placement == -128) || (direction == hqSe.nqSg && placement == 64))
				{
					return 2;
				}
				if ((direction == hqSe.Left && placement == -128) || (direction == hqSe.Right && placement == 64))
				{
					return 0;
				}
				if ((direction == hqSe.Left && placement == 64) || (direction == hqSe.Right && placement == -128))
				{
					return 1;
				}
			}
			return 4;
		}

		
		/// <summary>
		/// The first non-null segment list becomes the result, and ro is applied to it with each
		/// later list. That same instance is stored for the edge, so the edge and that segment
		/// share it. If no segment has labels, the edge's entry becomes null.
		/// </summary>
		public virtual void lj51(Edge[] segments, Edge edge)
		{
			Lqf3 merged = null;
			for (int index = 0; index < segments.Length; index++)
			{
				Lqf3 labels = (Lqf3) YVvR.Get(segments[index]);
				if (labels != null)
				{
					if (merged == null)
					{
						merged = labels;
					}
					else
					{
						merged.ro(labels);
					}
				}
			}
			YVvR.Set(edge, merged);
		}

		
		public virtual void Aj5m(Edge edge, VVY4[] first, VVY4[] second)
		{
		}

		
		public virtual void jj5p(Edge edge, VVY4[] first, VVY4[] second)
		{
		}

		
		internal virtual YlAN b(rAp6 node)
		{
			return (YlAN) lVvG.Get(node);
		}

		
		/// <summary>
		/// After the base adjustment, a model that satisfies AjfM gets Sjfw. Otherwise one that
		/// satisfies sjf7 gets pjfN.
		/// </summary>
		private class PlacementAdjustingHandler : NAB6
		{
			protected override YlRY RjMg(YlRY model)
			{
				YlRY adjusted = base.RjMg(model);
				if (adjusted.AjfM())
				{
					adjusted.pjfl(DqQL.Sjfw);
				}
				else
				{
					if (adjusted.sjf7())
					{
						adjusted.pjfl(DqQL.pjfN);
					}
				}
				return adjusted;
			}
		}
	}
}
