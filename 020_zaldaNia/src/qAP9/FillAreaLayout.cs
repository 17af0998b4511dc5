/*
 * Places a graph inside a set rectangular area. ApplyLayout does nothing unless an area with
 * positive width and height is set. Otherwise it records an abort handler and start time for the
 * time budget, resolves the orientation, and marks fixed nodes. For grouped graphs it passes the
 * fixed flag down to the descendants of fixed group nodes. It then hands the graph to
 * ApplyCoreLayout with a WVAz built on this instance, and shifts the result toward the area's
 * middle when no node is fixed. GetRemainingDuration and GetFillDirections depend on state set at
 * the start of ApplyLayout.
 */
namespace qAP9
{
	public class FillAreaLayout : jAYF
	{
		/// <summary>
		/// Four border objects built from the area, or null when no area is set; the Area getter
		/// rebuilds the rectangle from them.
		/// </summary>
		private zh1E[] areaBorders;
		private khli abortHandler;
		/// <summary>
		/// Set at the start of each ApplyLayout; GetRemainingDuration measures elapsed time from
		/// it.
		/// </summary>
		private long startTime;
		/// <summary>
		/// Computed by ApplyLayout from layoutOrientation and the graph; GetFillDirections branches
		/// on it.
		/// </summary>
		private sbyte resolvedOrientation;
		private double gridSpacing;
		private bool compactComponents = true;
		private bool routeEdges = true;
		private sbyte layoutOrientation = -1;
		private double spacing = 10d;
		[NotNull]
		public static readonly ThhK<object> ComponentIdDpKey = new ThhK<object>(typeof(FillAreaLayout), "FillAreaLayout", "ComponentIdDpKey");
		[NotNull]
		public static readonly ThhK<bool> FixedNodeDpKey = new ThhK<bool>(typeof(FillAreaLayout), "FillAreaLayout", "FixedNodeDpKey");
		/// <summary>
		/// long.MaxValue means no time limit; GetRemainingDuration tests for exactly that value.
		/// </summary>
		private long maximumDuration = 9223372036854775807L;
		private sbyte componentAssignmentStrategy = 3;
		public FillAreaLayout()
		{
		}
		public virtual double GetGridSpacing()
		{
			return gridSpacing;
		}
		public virtual void SetGridSpacing(double value)
		{
			if (value < 0d)
			{
				throw new System.ArgumentException("Negative grid spacing value: " + value);
			}
			gridSpacing = value;
		}
		public virtual klcH GetComponentAssignmentStrategy()
		{
			return (klcH)componentAssignmentStrategy;
		}
		public virtual void SetComponentAssignmentStrategy(klcH strategy)
		{
			// Only the three named strategies and the value zero are accepted; anything else
			// throws before the field changes.
			if (strategy != klcH.eYkg && strategy != klcH.AYks && strategy != klcH.iYkm && strategy !=0)
			{
				throw new System.ArgumentException("Invalid component assignment strategy: " + (sbyte)strategy);
			}
			componentAssignmentStrategy = (sbyte)strategy;
		}
		public virtual long GetMaximumDuration()
		{
			return maximumDuration;
		}
		/// <summary>
		/// Stored without a check; GetRemainingDuration clamps the remaining time at zero.
		/// </summary>
		public virtual void SetMaximumDuration(long duration)
		{
			maximumDuration = duration;
		}
		/// <summary>
		/// Returns zero once the abort handler reports true, and long.MaxValue when no limit is
		/// set. Otherwise it returns the limit minus the time since startTime, clamped at zero:
		/// with a limit of 5000 and 1200 elapsed it gives 3800, and with 6000 elapsed it gives 0.
		/// </summary>
		internal virtual long GetRemainingDuration()
		{
			if (abortHandler != null && abortHandler.nYq9())
			{
				return 0;
			}
			if (maximumDuration == long.MaxValue)
			{
				return long.MaxValue;
			}
			return System.Math.Max(0, maximumDuration - (gqw7.d() - startTime));
		}
		internal virtual bool HasRemainingDuration()
		{
			return GetRemainingDuration() > 0;
		}
		[CanBeNull]
		public virtual vAxE Area
		{
			get
			{
				if (areaBorders == null)
				{
					return null;
				}
				// Elements 0 and 2 give the vertical extent and elements 3 and 1 the horizontal
				// one, matching the order in which the setter stores them.
				double top = areaBorders[0].NY6w();
				double bottom = areaBorders[2].BY6y();
				double left = areaBorders[3].NY6w();
				double right = areaBorders[1].BY6y();
				return new vAxE(left, top, right - left, bottom - top);
			}
			set
			{
				if (value == null)
				{
					areaBorders = null;
					return;
				}
				// All four borders come from the same one-shape list, one per direction; the index
				// order must match what the getter reads.
				Lqf3 shapes = new Lqf3();
				shapes.Add(IAzI.tAzZ.a(value));
				areaBorders = new zh1E[4];
				areaBorders[0] = IAzI.a(shapes, hqSe.cqSx, true);
				areaBorders[1] = IAzI.a(shapes, hqSe.Right, true);
				areaBorders[2] = IAzI.a(shapes, hqSe.nqSg, true);
				areaBorders[3] = IAzI.a(shapes, hqSe.Left, true);
			}
		}
		public virtual double GetSpacing()
		{
			return spacing;
		}
		public virtual void SetSpacing(double value)
		{
			if (value < 0d)
			{
				throw new System.ArgumentException("Spacing value must not be negative");
			}
			spacing = value;
		}
		public virtual bool GetCompactComponents()
		{
			return compactComponents;
		}
		public virtual void SetCompactComponents(bool value)
		{
			compactComponents = value;
		}
		public virtual bool GetRouteEdges()
		{
			return routeEdges;
		}
		public virtual void SetRouteEdges(bool value)
		{
			routeEdges = value;
		}
		public virtual Mlch GetLayoutOrientation()
		{
			return (Mlch)layoutOrientation;
		}
		public virtual void SetLayoutOrientation(Mlch orientation)
		{
			if (orientation != Mlch.Automatic && orientation != Mlch.TopToBottom && orientation != Mlch.BottomToTop && orientation != Mlch.LeftToRight && orientation != Mlch.RightToLeft && orientation != Mlch.None)
			{
				throw new System.ArgumentException("Invalid layout orientation: " + (sbyte)orientation);
			}
			layoutOrientation = (sbyte)orientation;
		}
		public virtual void ApplyLayout([NotNull] LqyC graph)
		{
			vAxE area = Area;
			// Without a usable area the graph is left untouched.
			if (area == null || area.Width <= 0d || area.Height <= 0d)
			{
				return;
			}
			// The abort handler and start time are set before any layout work, so duration checks
			// count from here.
			abortHandler = khli.shl7(graph);
			startTime = gqw7.d();
			// state.a() here and state.b() at the end bracket the whole run.
			SVh8 state = new SVh8(graph);
			state.a();
			resolvedOrientation = dl7s.a(graph, layoutOrientation);
			IDataProvider fixedNodes = graph.ijb7(FixedNodeDpKey);
			// fixedMap is taken from the graph and given back through Djb6 at the end, whether or
			// not it was filled.
			NqCc fixedMap = graph.IjbT();
			bool grouped = klQi.LlQM(graph);
			bool hasFixedNodes = false;
			if (fixedNodes != null)
			{
				klQi hierarchy = null;
				// For grouped graphs the key is pointed at fixedMap so later steps see the
				// expanded flags; the original provider is put back after the core layout.
				if (grouped)
				{
					hierarchy = new klQi(graph);
					graph.ujeh(FixedNodeDpKey, fixedMap);
				}
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					if (fixedNodes.GetBool(node))
					{
						hasFixedNodes = true;
						// Nodes already flagged as descendants of an earlier fixed group are
						// skipped. A fixed group flags its whole descendant set, so fixing a group
						// holding two nodes fixes all three.
						if (grouped && !fixedMap.GetBool(node))
						{
							fixedMap.SetBool(node, true);
							if (hierarchy.vYUD(node))
							{
								gqJh descendants = hierarchy.wYUa(node).iqsw();
								while (descendants.vj5N())
								{
									fixedMap.SetBool(descendants.qjnJ, true);
									descendants.fj57();
								}
							}
						}
					}
					nodes.fj57();
				}
				if (hierarchy != null)
				{
					hierarchy.TjeK();
				}
			}
			ApplyCoreLayout(graph, new WVAz(this));
			// Centering moves every node, so it runs only when no node is fixed.
			if (!hasFixedNodes)
			{
				CenterOnArea(graph);
			}
			if (fixedNodes != null && grouped)
			{
				graph.ujeh(FixedNodeDpKey, fixedNodes);
			}
			graph.Djb6(fixedMap);
			state.b();
		}
		internal virtual sbyte GetResolvedOrientation()
		{
			return resolvedOrientation;
		}
		/// <summary>
		/// Orientations 0 and 2 yield Right and Left, 1 and 3 yield nqSg and cqSx, and any other
		/// value yields all four directions.
		/// </summary>
		internal virtual Lqf3 GetFillDirections()
		{
			Lqf3 directions = new Lqf3();
			sbyte orientation = GetResolvedOrientation();
			if (orientation == 0 || orientation == 2)
			{
				directions.Add(hqSe.Right);
				directions.Add(hqSe.Left);
			}
			else
			{
				if (orientation == 1 || orientation == 3)
				{
					directions.Add(hqSe.nqSg);
					directions.Add(hqSe.cqSx);
				}
				else
				{
					directions.Add(hqSe.Right);
					directions.Add(hqSe.Left);
					directions.Add(hqSe.nqSg);
					directions.Add(hqSe.cqSx);
				}
			}
			return directions;
		}
		private void ApplyCoreLayout(LqyC graph, jAYF coreLayout)
		{
			// Ungrouped graphs go straight to the core layout; grouped ones get the group handling
			// below.
			if (!klQi.LlQM(graph))
			{
				coreLayout.ApplyLayout(graph);
			}
			else
			{
				vAxE area = Area;
				NqCc fixedGroups = uhOT.chOk();
				klQi hierarchy = new klQi(graph);
				IDataProvider fixedNodes = graph.ijb7(FixedNodeDpKey);
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					// A group node is marked fixed when jAx2 holds for the area and its bounds, or
					// when it is not fixed itself but has a fixed descendant.
					if (hierarchy.vYUD(node))
					{
						if (vAxE.jAx2(area, graph.QjaU(node)))
						{
							fixedGroups.SetBool(node, true);
						}
						else if (fixedNodes != null && !fixedNodes.GetBool(node) && HasFixedDescendant(node, hierarchy, fixedNodes))
						{
							fixedGroups.SetBool(node, true);
						}
					}
					nodes.fj57();
				}
				hierarchy.TjeK();
				// The previous provider under Tl4n is saved so it can be restored after the run,
				// or the key removed if there was none.
				IDataProvider previousFixedGroups = graph.ijb7(Ql4L.Tl4n);
				graph.ujeh(Ql4L.Tl4n, Jh3E.nh3o(fixedGroups));
				LAzs groupBounds = dl7s.b(2);
				PVR1 placement = new PVR1(graph, this, groupBounds);
				XqXT groupData = uhOT.ahOd();
				pVA8 groupLayout = new pVA8(coreLayout, placement, groupData);
				// The core layout is wrapped in pVA8, then in Ql4L and HVAJ, all sharing the same
				// placement and groupData.
				new HVAJ(new Ql4L(new dl7s.wlkW(groupLayout, groupData)), placement, groupData, groupLayout).ApplyLayout(graph);
				// dl7s.a is called with the fixed-group map only when routeEdges is true.
				if (routeEdges)
				{
					dl7s.a(graph, fixedGroups, null);
				}
				if (previousFixedGroups != null)
				{
					graph.ujeh(Ql4L.Tl4n, previousFixedGroups);
				}
				else
				{
					graph.Ijbk(Ql4L.Tl4n);
				}
			}
		}
		private static bool HasFixedDescendant(rAp6 group, klQi hierarchy, IDataProvider fixedNodes)
		{
			// A null provider means no node can be fixed.
			if (fixedNodes == null)
			{
				return false;
			}
			// Stops at the first fixed descendant found.
			gqJh descendants = hierarchy.wYUa(group).iqsw();
			while (descendants.vj5N())
			{
				if (fixedNodes.GetBool(descendants.qjnJ))
				{
					return true;
				}
				descendants.fj57();
			}
			return false;
		}
		private void CenterOnArea(LqyC graph)
		{
			vAxE area = Area;
			// The 10-unit margin applies only when both sides exceed 10: a 100 by 50 area at the
			// origin gives an inner area of (10, 10, 80, 30).
			double margin = 0d;
			if (area.Width > 10 && area.Height > 10)
			{
				margin = 10d;
			}
			vAxE innerArea = new vAxE(area.X + margin, area.Y + margin, area.Width - 2 * margin, area.Height - 2 * margin);
			double minDistance = double.MaxValue;
			rAp6 closestNode = null;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				// A distance of zero means some node already touches the inner area, so nothing
				// moves; otherwise the node nearest to it is kept.
				double distance = innerArea.GjNp(graph.QjaU(nodes.qjnJ));
				if (distance == 0d)
				{
					return;
				}
				if (distance < minDistance)
				{
					minDistance = distance;
					closestNode = nodes.qjnJ;
				}
				nodes.fj57();
			}
			// An empty graph leaves closestNode null.
			if (closestNode == null)
			{
				return;
			}
			fhpl center = graph.JjK9(closestNode);
			double centerX = area.X + area.Width * 0.5;
			double centerY = area.Y + area.Height * 0.5;
			// The offset would put the closest node's center on the area's center; it is passed
			// through pVVU.b with gridSpacing, and all nodes are then moved by it.
			double dx = pVVU.b(centerX - center.X, gridSpacing);
			double dy = pVVU.b(centerY - center.Y, gridSpacing);
			if (dx != 0d || dy != 0d)
			{
				VlAI.clVP(graph, graph.Vjbm(), dx, dy);
			}
			// An attached table has its rows moved by dy and its columns by dx, so it follows the
			// nodes.
			TlzK table = TlzK.qlzC(graph);
			if (table != null)
			{
				WVYw cursor = table.eYFs().Cursor();
				while (cursor.vj5N())
				{
					zhHu row = (zhHu)cursor.sj55;
					row.LYFM(row.IYFi() + dy);
					cursor.fj57();
				}
				cursor = table.DYFa().Cursor();
				while (cursor.vj5N())
				{
					alzP column = (alzP)cursor.sj55;
					column.LYFM(column.IYFi() + dx);
					cursor.fj57();
				}
			}
		}
	}
}
