/*
 * Moves node and edge labels of a graph to free spots near where they are, so that they overlap
 * less with nodes, edge segments and other labels. A run collects every node, edge segment, node
 * label and edge label as a Candidate and counts overlaps between pairs through OverlapCounter. It
 * then sorts the movable labels so the most-overlapped come first and calls TryPlace on each in
 * turn. TryPlace turns the label and the neighbours inside its search area into cell grids of
 * gridSize (BitGrid) and searches rings of growing radius for a free offset. A hit is written back
 * through the label's model, and because bounds are always recomputed from the model, each later
 * label sees the earlier moves.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace qAP9
{
	internal class dVQP
	{
		
		/// <summary>
		/// Set at the start of each a(graph, selection) run; Candidate.sjev and OverlapCounter read
		/// it through their placer reference.
		/// </summary>
		private LqyC graph;
		/// <summary>
		/// Rebuilt from scratch by every CollectCandidates call; GetNeighbours scans all of it for
		/// every label placed.
		/// </summary>
		private qqOh candidates;
		/// <summary>
		/// Exists only during a run and only when graph.ijb7(LlQv.KlQe) is non-null; nodes for
		/// which vYUD returns true get no candidates.
		/// </summary>
		private klQi nodeFilter;

		
		/// <summary>
		/// The accessor pairs below read and write the six tuning fields declared near the end of
		/// the class; no setter checks its value.
		/// </summary>
		public virtual bool a()
		{
			return considerModel;
		}
		
		public virtual void  b(bool value)
		{
			considerModel = value;
		}
		
		public virtual double b()
		{
			return searchStep;
		}
		
		public virtual void  a(double value)
		{
			searchStep = value;
		}
		
		public virtual bool c()
		{
			return onlyOverlapping;
		}
		
		public virtual void  c(bool value)
		{
			onlyOverlapping = value;
		}
		
		public virtual bool d()
		{
			return minimizeOverlaps;
		}
		
		public virtual void  d(bool value)
		{
			minimizeOverlaps = value;
		}
		
		public virtual double e()
		{
			return maxDistance;
		}
		
		public virtual void  b(double value)
		{
			maxDistance = value;
		}
		
		public virtual double f()
		{
			return gridSize;
		}
		
		public virtual void  c(double value)
		{
			gridSize = value;
		}
		
		/// <summary>
		/// Passing no selection means every label with a suitable model may be moved.
		/// </summary>
		public virtual void  a(LqyC graph)
		{
			a(graph, null);
		}
		
		public virtual void  a(LqyC graph, IDataProvider selection)
		{
			this.graph = graph;
			// The filter must exist before CollectCandidates, which consults it for every node.
			if (graph.ijb7(LlQv.KlQe) != null)
			{
				nodeFilter = new klQi(graph);
			}
			CollectCandidates(selection);
			// Overlaps are counted here once, for all candidates; they are not recounted after
			// labels move, so the order fixed below stays as it is.
			qqOh movable = SelectCandidates(onlyOverlapping);
			// Most-overlapped labels are placed first, while the most room is left around them.
			movable.iqOg(new OverlapComparer());
			khli handler = khli.shl7(graph);
			// The loop also stops early once handler.nYq9() returns true; labels not yet reached
			// keep their places.
			for (WVYw cursor = movable.Cursor(); cursor.vj5N() && !handler.nYq9(); cursor.fj57())
			{
				TryPlace((Candidate) cursor.sj55);
			}
			// The filter is released and cleared so the next run starts without it.
			if (nodeFilter != null)
			{
				nodeFilter.TjeK();
				nodeFilter = null;
			}
		}
		
		/// <summary>
		/// A node label counts as freely placeable only when its model is an mq4W.
		/// </summary>
		private bool HasFreeModel(gAYd label)
		{
			return label.hjez is mq4W;
		}
		
		/// <summary>
		/// An edge label counts as freely placeable only when its model is a jq4d.
		/// </summary>
		private bool HasFreeModel(PAYe label)
		{
			return label.hjez is jq4d;
		}
		
		/// <summary>
		/// Returns false when graph.QjaU(node).SjbO(bounds) fails; otherwise returns true unless
		/// the model is an mq4W.
		/// </summary>
		private bool IsFixedOnNode(rAp6 node, gAYd label)
		{
			vAxE bounds = GetLabelBounds(label, node);
			uq4l model = (label != null) ? label.hjez : null;
			if (!graph.QjaU(node).SjbO(bounds))
			{
				return false;
			}
			return !(model is mq4W);
		}
		
		/// <summary>
		/// Kinds are 0 for a node, 1 for an edge segment, 2 for a node label and 3 for an edge
		/// label. Only kinds 2 and 3 can be marked movable; nodes and segments serve only as
		/// obstacles.
		/// </summary>
		private void  CollectCandidates(IDataProvider selection)
		{
			candidates = new qqOh();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (nodeFilter != null && nodeFilter.vYUD(node))
				{
					continue;
				}
				// Owner is the node itself, so the box-box rule in OverlapCounter never counts a
				// node against its own labels.
				candidates.Add(new Candidate(this, node, node, 0, false));
				gAYd[] labels = graph.Ej2R(node);
				for (int i = 0; i < labels.Length; i++)
				{
					gAYd label = labels[i];
					nhmK box = label.CjeS;
					// A node label with a zero extent gets no candidate at all, so it neither
					// moves nor blocks other labels.
					if (box.Aj2A > 0d && box.Vj2V > 0d)
					{
						bool movable = (selection == null || selection.GetBool(label)) && HasFreeModel(label) && !IsFixedOnNode(node, label);
						candidates.Add(new Candidate(this, label, node, 2, movable));
					}
				}
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				// Each pair of consecutive path points becomes one kind-1 segment; a path with n
				// points yields n-1 segments.
				qhmN points = graph.hja6(edge).Points();
				fhpl previous = points.CjDf;
				// The first point is consumed before the loop, so the loop only sees segment end
				// points.
				points.fj57();
				while (points.vj5N())
				{
					fhpl current = points.CjDf;
					AA4F segment = new AA4F(previous, current);
					candidates.Add(new Candidate(this, segment, edge, 1, false));
					previous = current;
					points.fj57();
				}
				PAYe[] labels = graph.tj2G(edge);
				for (int i = 0; i < labels.Length; i++)
				{
					PAYe label = labels[i];
					// Unlike node labels, edge labels have no IsFixedOnNode-style test.
					bool movable = (selection == null || selection.GetBool(label)) && HasFreeModel(label);
					candidates.Add(new Candidate(this, label, edge, 3, movable));
				}
			}
		}
		
		/// <summary>
		/// Half the diagonal of the candidate's bounds plus one cell. A 30 by 40 box with gridSize
		/// 15 gives 15 + 50 * 0.5 = 40.
		/// </summary>
		private double GetNeighbourDistance(Candidate candidate)
		{
			Bhm5 size = candidate.sjev();
			double length = Math.Sqrt(size.Width * size.Width + size.Height * size.Height);
			return gridSize + length * 0.5;
		}
		
		/// <summary>
		/// Linear scan over every candidate except the one being placed. Segments are tested as
		/// segments against the area; all other kinds are tested by their bounds.
		/// </summary>
		private qqOh GetNeighbours(nhmK area, Candidate candidate)
		{
			qqOh result = new qqOh();
			double distance = GetNeighbourDistance(candidate);
			for (WVYw cursor = candidates.Cursor(); cursor.vj5N(); cursor.fj57())
			{
				Candidate other = (Candidate) cursor.sj55;
				if (other == candidate)
				{
					continue;
				}
				if (other.Kind == 1)
				{
					AA4F segment = (AA4F) other.Item;
					if (nhmK.dhmD(area, segment, distance))
					{
						result.Add(other);
					}
				}
				else if (nhmK.YhmL(area, other.sjev(), distance))
				{
					result.Add(other);
				}
			}
			return result;
		}
		
		private qqOh SelectCandidates(bool overlappingOnly)
		{
			// For every pair that lAu0.MAu6 reports, OverlapCounter.Ej2q raises Overlaps on both
			// candidates.
			lAu0.MAu6(candidates, new OverlapCounter(this));
			
			qqOh result = new qqOh();
			for (WVYw cursor = candidates.Cursor(); cursor.vj5N(); cursor.fj57())
			{
				Candidate candidate = (Candidate) cursor.sj55;
				// a() is true only for label kinds, so nodes and segments never enter the
				// placement list.
				if (!candidate.a() || !candidate.Movable)
				{
					continue;
				}
				if (!overlappingOnly || candidate.Overlaps > 0)
				{
					result.Add(candidate);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Edge labels measure from the closest point on their edge path, node labels from
		/// graph.JjK9 of their node, and any other kind from its own bounds centre.
		/// </summary>
		private fhpl GetReferencePoint(Candidate candidate)
		{
			vAxE bounds = candidate.sjev();
			fhpl center = new fhpl(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height * 0.5);
			if (candidate.Kind == 3)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) candidate.Owner;
				double[] closest = PathUtil.GetClosestPoint(graph.hja6(edge), center);
				return new fhpl(closest[0], closest[1]);
			}
			if (candidate.Kind == 2)
			{
				rAp6 node = (rAp6) candidate.Owner;
				return graph.JjK9(node);
			}
			return center;
		}
		
		/// <summary>
		/// Returns null when the model pins the label (considerModel plus IsFixedPlacement);
		/// TryPlace then leaves the label alone. Otherwise it returns an oriented rectangle that
		/// reaches maxDistance to each side of the label's centre.
		/// </summary>
		private nhmK GetSearchArea(fhpl center, fhpl reference, CAY2 label)
		{
			if (considerModel && IsFixedPlacement(label))
			{
				return null;
			}
			// With no direction to orient by, the area is a square of side 2 * maxDistance around
			// the centre.
			if (center.Equals(reference))
			{
				return new nhmK(center.X - maxDistance, center.Y + maxDistance, 2d * maxDistance, 2d * maxDistance);
			}
			nhpx direction = new nhpx(reference, center);
			double length = direction.bjxM();
			// The part of maxDistance that the label-to-reference length does not use up. With
			// maxDistance 60 and length 20, extra is 40; with length 80 it is 0.
			double extra = Math.Max(maxDistance - length, 0d);
			direction.tYvc();
			nhpx normal = nhpx.whpo(direction);
			// The anchor sits maxDistance to one side of the centre along the normal, so the
			// height 2 * maxDistance spans both sides of the centre.
			fhpl anchor = nhpx.Add(center, new nhpx((-normal.X) * maxDistance, (-normal.Y) * maxDistance));
			if (extra > 0d)
			{
				anchor = nhpx.Add(anchor, new nhpx((-direction.X) * extra, (-direction.Y) * extra));
			}
			// With maxDistance 60 and length 20, the size is 100 by 120 along direction; with
			// length 80 it is 60 by 120.
			nhmK area = new nhmK(anchor, new Bhm5(maxDistance + extra, 2d * maxDistance), direction);
			// For restricted edge labels the long side shrinks to length + extra; with length 20
			// that is 60 instead of 100.
			if (considerModel && maxDistance > length && IsRestrictedPlacement(label))
			{
				area = new nhmK(anchor, new Bhm5(length + extra, 2d * maxDistance), direction);
			}
			return area;
		}
		
		/// <summary>
		/// True only for edge labels whose mj2H.LjfR() value, read as a signed byte, is 64 or -128.
		/// </summary>
		private bool IsRestrictedPlacement(CAY2 label)
		{
			if (label is PAYe)
			{
				sbyte placement = (sbyte) ((PAYe) label).mj2H.LjfR();
				return placement == 64 || placement == -128;
			}
			return false;
		}
		
		/// <summary>
		/// True only for edge labels whose mj2H.LjfR() value equals 32.
		/// </summary>
		private bool IsFixedPlacement(CAY2 label)
		{
			return label is PAYe && ((PAYe) label).mj2H.LjfR() == (DqQL) 32;
		}
		
		/// <summary>
		/// Returns true only when the label was actually moved. A false result covers a pinned
		/// model, a label that already fits where it is, and a search that found nothing better.
		/// </summary>
		private bool TryPlace(Candidate candidate)
		{
			CAY2 label = (CAY2) candidate.Item;
			vAxE bounds = candidate.sjev();
			fhpl center = new fhpl(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height * 0.5);
			fhpl reference = GetReferencePoint(candidate);
			nhmK area = GetSearchArea(center, reference, label);
			if (area == null)
			{
				return false;
			}
			qqOh neighbours = GetNeighbours(area, candidate);
			BitGrid obstacles = CreateObstacleMatrix(neighbours);
			BitGrid shape = CreateMatrix(GetLabelBox(candidate), gridSize);
			// The area is rescaled into cell units, because BitGrid.TryOffset compares it with
			// cell coordinates.
			area = new nhmK(area.qYv6() / gridSize, area.QYvB() / gridSize, area.Aj2A / gridSize, area.Vj2V / gridSize, area.BYvb(), area.lYvM());
			int centerX = gqw7.a(Math.Floor(center.rhp3 / gridSize));
			int centerY = gqw7.a(Math.Floor(center.LhpO / gridSize));
			// With the defaults, searchStep 5 and gridSize 15, ceil(5 / 15) = 1, so every ring
			// radius is tried; maxDistance 60 gives a radius limit of 4 cells.
			int step = gqw7.a(Math.Max(1d, Math.Ceiling(searchStep / gridSize)));
			int radius = gqw7.a(Math.Floor(maxDistance / gridSize));
			// shape is rebuilt from the label box every time, so its ShiftX and ShiftY start at
			// zero.
			bool found = shape.FindPosition(obstacles, centerX, centerY, step, radius, area, minimizeOverlaps);
			if (found)
			{
				// The accumulated shift in cells, including the initial alignment done in
				// FindPosition, scaled back to world units and applied to the old centre.
				double x = center.X + shape.GetShiftX() * gridSize;
				double y = center.Y + shape.GetShiftY() * gridSize;
				MoveLabel(label, x, y, candidate.Owner);
			}
			return found;
		}
		
		/// <summary>
		/// Moves the box to x, y, asks the label's model for a parameter matching that box (GjEb)
		/// and for the box that parameter yields (HjEM). It then stores both, so the label ends
		/// where its model can put it, not necessarily at x, y.
		/// </summary>
		private void  MoveLabel(CAY2 label, double x, double y, object owner)
		{
			if (label is PAYe)
			{
				PAYe edgeLabel = (PAYe) label;
				DqSw model = edgeLabel.hjez;
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) owner;
				RAY7 edgeLayout = graph.Pj2h(edge);
				eAYX sourceLayout = graph.yj2l(edge.Source);
				eAYX targetLayout = graph.yj2l(edge.Target);
				nhmK box = new nhmK(label.CjeS);
				box.djKu(x, y);
				// Edge label models take the edge layout and both end-node layouts; node label
				// models take only the node layout.
				object parameter = model.GjEb(box, edgeLayout, sourceLayout, targetLayout);
				nhmK placed = model.HjEM(box.lj5o, edgeLayout, sourceLayout, targetLayout, parameter);
				edgeLabel.djeQ = parameter;
				edgeLabel.CjeS.cY6s(placed);
			}
			else if (label is gAYd)
			{
				gAYd nodeLabel = (gAYd) label;
				nhmK box = new nhmK(label.CjeS);
				box.djKu(x, y);
				uq4l model = nodeLabel.hjez;
				eAYX nodeLayout = graph.yj2l(owner);
				object parameter = model.GjEb(box, nodeLayout);
				nhmK placed = model.HjEM(box.lj5o, nodeLayout, parameter);
				nodeLabel.djeQ = parameter;
				nodeLabel.CjeS.cY6s(placed);
			}
		}
		
		/// <summary>
		/// Recomputes the bounds from the model and the label's current parameter on every call, so
		/// moves made by MoveLabel show up at once; any other label type gives null.
		/// </summary>
		internal vAxE GetLabelBounds(CAY2 label, object owner)
		{
			if (label is PAYe)
			{
				PAYe edgeLabel = (PAYe) label;
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) owner;
				return edgeLabel.hjez.HjEM(edgeLabel.CjeS.lj5o, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), edgeLabel.djeQ).Oje4;
			}
			else if (label is gAYd)
			{
				gAYd nodeLabel = (gAYd) label;
				rAp6 node = (rAp6) owner;
				return nodeLabel.hjez.HjEM(nodeLabel.CjeS.lj5o, graph.yj2l(node), nodeLabel.djeQ).Oje4;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Same model computation as GetLabelBounds but returns the oriented box, not its bounds;
		/// non-label candidates give null.
		/// </summary>
		private nhmK GetLabelBox(Candidate candidate)
		{
			if (!candidate.a())
			{
				return null;
			}
			if (candidate.Item is PAYe)
			{
				PAYe edgeLabel = (PAYe) candidate.Item;
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) candidate.Owner;
				Bhm5 size = edgeLabel.CjeS.lj5o;
				return edgeLabel.hjez.HjEM(size, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), edgeLabel.djeQ);
			}
			if (candidate.Item is gAYd)
			{
				gAYd nodeLabel = (gAYd) candidate.Item;
				rAp6 node = (rAp6) candidate.Owner;
				Bhm5 size = nodeLabel.CjeS.lj5o;
				return nodeLabel.hjez.HjEM(size, graph.yj2l(node), nodeLabel.djeQ);
			}
			return null;
		}
		
		/// <summary>
		/// Sizes the grid to the union of all obstacle bounds in cells, then paints each obstacle
		/// by kind. Segments are painted as cell lines, nodes as filled rectangles and labels as
		/// their filled oriented boxes.
		/// </summary>
		private BitGrid CreateObstacleMatrix(qqOh obstacles)
		{
			int minX = int.MaxValue;
			int maxX = int.MinValue;
			int minY = int.MaxValue;
			int maxY = int.MinValue;
			DqDb bounds = new DqDb();
			for (WVYw cursor = obstacles.Cursor(); cursor.vj5N(); cursor.fj57())
			{
				vAxE box = ((Candidate) cursor.sj55).sjev();
				bounds.Mjsp(box.X, box.Y, box.Width, box.Height);
				minX = Math.Min(gqw7.a(Math.Floor(bounds.LqDN / gridSize)), minX);
				minY = Math.Min(gqw7.a(Math.Floor(bounds.xqD7 / gridSize)), minY);
				maxX = Math.Max(gqw7.a(Math.Floor((bounds.LqDN + bounds.oqDk) / gridSize)), maxX);
				maxY = Math.Max(gqw7.a(Math.Floor((bounds.xqD7 + bounds.DqDc) / gridSize)), maxY);
			}
			// The 2-cell margin keeps boundary cells that rounding in AddLine or AddRectangle may
			// reach inside the grid, since BitGrid.a(x, y, true) throws outside it.
			minX -= 2;
			minY -= 2;
			maxX += 2;
			maxY += 2;
			BitGrid grid = new BitGrid(minX, minY, maxX - minX, maxY - minY);
			// The reused bounds object from the first loop plays no part here.
			for (WVYw cursor = obstacles.Cursor(); cursor.vj5N(); cursor.fj57())
			{
				Candidate obstacle = (Candidate) cursor.sj55;
				if (obstacle.Kind == 1)
				{
					AddSegment(grid, (AA4F) obstacle.Item, gridSize);
				}
				else if (obstacle.Kind == 0)
				{
					AddRectangle(grid, obstacle.sjev(), gridSize);
				}
				else
				{
					AddBox(grid, GetLabelBox(obstacle), gridSize);
				}
			}
			return grid;
		}
		
		/// <summary>
		/// Rasterises the box into its own grid and ORs it in; b grows grid when the box reaches
		/// beyond it.
		/// </summary>
		internal static void  AddBox(BitGrid grid, nhmK box, double cellSize)
		{
			grid.b(CreateMatrix(box, cellSize));
		}
		
		/// <summary>
		/// The grid covers the box's bounds plus 2 cells on every side. Bounds from x 0 to 30 with
		/// cell size 15 give columns floor(0) - 2 = -2 up to floor(2) + 2 = 4, width 6.
		/// </summary>
		internal static BitGrid CreateMatrix(nhmK box, double cellSize)
		{
			vAxE bounds = box.Oje4;
			double margin = 2d;
			int minX = gqw7.a(Math.Floor(bounds.BAxN / cellSize) - margin);
			int minY = gqw7.a(Math.Floor(bounds.cAx7 / cellSize) - margin);
			int maxX = gqw7.a(Math.Floor((bounds.BAxN + bounds.EhmX) / cellSize) + margin);
			int maxY = gqw7.a(Math.Floor((bounds.cAx7 + bounds.rhmJ) / cellSize) + margin);
			BitGrid grid = new BitGrid(minX, minY, maxX - minX, maxY - minY);
			fhpl[] corners = nhmK.uhmC(box);
			AddLine(grid, corners[0], corners[1], cellSize);
			AddLine(grid, corners[1], corners[2], cellSize);
			AddLine(grid, corners[2], corners[3], cellSize);
			AddLine(grid, corners[3], corners[0], cellSize);
			// Only the outline is drawn above; filling turns it into a solid shape so overlap
			// counts include the interior.
			grid.FillInterior();
			return grid;
		}
		
		/// <summary>
		/// The +1 makes the right and bottom limits exclusive, so the cells holding both edges are
		/// filled: x 10 to 40 with cell size 15 fills columns 0 to 2.
		/// </summary>
		internal static void  AddRectangle(BitGrid grid, vAxE rectangle, double cellSize)
		{
			DqDb bounds = new DqDb();
			bounds.Mjsp(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			grid.FillRectangle(gqw7.a(Math.Floor(bounds.LqDN / cellSize)), gqw7.a(Math.Floor(bounds.xqD7 / cellSize)), 1 + gqw7.a(Math.Floor((bounds.LqDN + bounds.oqDk) / cellSize)), 1 + gqw7.a(Math.Floor((bounds.xqD7 + bounds.DqDc) / cellSize)));
		}
		
		internal static void  AddSegment(BitGrid grid, AA4F segment, double cellSize)
		{
			AddLine(grid, segment.mjxT, segment.djx6, cellSize);
		}
		
		/// <summary>
		/// Marks every cell the segment passes through, always including both end cells.
		/// Coordinates are world units and cells are cellSize wide.
		/// </summary>
		internal static void  AddLine(BitGrid grid, fhpl start, fhpl end, double cellSize)
		{
			double x1 = start.rhp3;
			double y1 = start.LhpO;
			double x2 = end.rhp3;
			double y2 = end.LhpO;
			double dx = x2 - x1;
			double dy = y2 - y1;
			
			// The loop divides by ten once per decimal digit of the integer it starts from; the
			// Math.Min after it caps the result at 1E-05 in every case.
			double epsilonX = 0.1;
			if (cellSize > 1d)
			{
				for (int digits = 1 + gqw7.a(gqw7.e(cellSize)); digits > 0; digits /= 10)
				{
					epsilonX /= 10d;
				}
			}
			epsilonX = Math.Min(epsilonX, 1E-05);
			
			double epsilonY = 0.1;
			if (cellSize > 1d)
			{
				for (int digits = 1 + gqw7.a(gqw7.e(cellSize)); digits > 0; digits /= 10)
				{
					epsilonY /= 10d;
				}
			}
			epsilonY = Math.Min(epsilonY, 1E-05);
			
			int col1 = gqw7.a(Math.Floor(x1 / cellSize));
			int row1 = gqw7.a(Math.Floor(y1 / cellSize));
			int col2 = gqw7.a(Math.Floor(x2 / cellSize));
			int row2 = gqw7.a(Math.Floor(y2 / cellSize));
			
			// Same column, or a nearly vertical line: fill the whole column span between the end
			// rows.
			if (col2 - col1 == 0 || Math.Abs(dx) < epsilonX)
			{
				grid.FillRectangle(col1, Math.Min(row1, row2), col1 + 1, Math.Max(row1, row2) + 1);
				return ;
			}
			if (row2 - row1 == 0 || Math.Abs(dy) < epsilonY)
			{
				grid.FillRectangle(Math.Min(col1, col2), row1, Math.Max(col1, col2) + 1, row1 + 1);
				return ;
			}
			
			// Shallow lines are walked one column at a time from the left end point, marking the
			// row at y and at nextY, so a row change inside a column leaves no gap. Steep lines do
			// the same by rows.
			if (Math.Abs(dx) > Math.Abs(dy))
			{
				if (col1 <= col2)
				{
					double slope = dy / dx;
					double y = y1;
					double nextY = (Math.Floor(x1 / cellSize) + 1d - col1) * slope + y1;
					double step = cellSize * slope;
					int col = col1;
					while (col < col2)
					{
						int row = gqw7.a(Math.Floor(y / cellSize));
						int nextRow = gqw7.a(Math.Floor(nextY / cellSize));
						grid.a(col, row, true);
						if (row != nextRow)
						{
							grid.a(col, nextRow, true);
						}
						y = nextY;
						nextY += step;
						col++;
					}
					// The last column marks both the row reached by the walk and the end point's
					// own row, so the end cell is set even when stepping drifted.
					int lastRow = gqw7.a(Math.Floor(y / cellSize));
					grid.a(col2, lastRow, true);
					if (lastRow != row2)
					{
						grid.a(col2, row2, true);
					}
				}
				else
				{
					// Same walk with the end points swapped, so the loop still runs left to right.
					double slope = dy / dx;
					double y = y2;
					double nextY = (Math.Floor(x2 / cellSize) + 1d - col2) * slope + y2;
					double step = cellSize * slope;
					int col = col2;
					while (col < col1)
					{
						int row = gqw7.a(Math.Floor(y / cellSize));
						int nextRow = gqw7.a(Math.Floor(nextY / cellSize));
						grid.a(col, row, true);
						if (row != nextRow)
						{
							grid.a(col, nextRow, true);
						}
						y = nextY;
						nextY += step;
						col++;
					}
					int lastRow = gqw7.a(Math.Floor(y / cellSize));
					grid.a(col1, lastRow, true);
					if (lastRow != row1)
					{
						grid.a(col1, row1, true);
					}
				}
			}
			else
			{
				// Steep case: the roles of x and y are exchanged, walking rows bottom-up and
				// marking columns.
				if (row1 <= row2)
				{
					double slope = dx / dy;
					double x = x1;
					double nextX = (Math.Floor(y1 / cellSize) + 1d - row1) * slope + x1;
					double step = cellSize * slope;
					int row = row1;
					while (row < row2)
					{
						int col = gqw7.a(Math.Floor(x / cellSize));
						int nextCol = gqw7.a(Math.Floor(nextX / cellSize));
						grid.a(col, row, true);
						if (col != nextCol)
						{
							grid.a(nextCol, row, true);
						}
						x = nextX;
						nextX += step;
						row++;
					}
					int lastCol = gqw7.a(Math.Floor(x / cellSize));
					grid.a(lastCol, row2, true);
					if (lastCol != col2)
					{
						grid.a(col2, row2, true);
					}
				}
				else
				{
					double slope = dx / dy;
					double x = x2;
					double nextX = (Math.Floor(y2 / cellSize) + 1d - row2) * slope + x2;
					double step = cellSize * slope;
					int row = row2;
					while (row < row1)
					{
						int col = gqw7.a(Math.Floor(x / cellSize));
						int nextCol = gqw7.a(Math.Floor(nextX / cellSize));
						grid.a(col, row, true);
						if (col != nextCol)
						{
							grid.a(nextCol, row, true);
						}
						x = nextX;
						nextX += step;
						row++;
					}
					int lastCol = gqw7.a(Math.Floor(x / cellSize));
					grid.a(lastCol, row1, true);
					if (lastCol != col1)
					{
						grid.a(col1, row1, true);
					}
				}
			}
		}
		
		/// <summary>
		/// Cell size in world units for every grid; searchStep and maxDistance are divided by it in
		/// TryPlace.
		/// </summary>
		private double gridSize = 15.0;
		/// <summary>
		/// Reach of the search area to each side of a label, and, divided by gridSize, the ring
		/// radius limit.
		/// </summary>
		private double maxDistance = 60.0;
		private double searchStep = 5.0;
		
		/// <summary>
		/// When true, a label with no free spot still moves to the tried offset with the fewest
		/// overlapping cells; when false, it moves only to a free one.
		/// </summary>
		private bool minimizeOverlaps = true;
		/// <summary>
		/// When true, only labels with at least one counted overlap are moved.
		/// </summary>
		private bool onlyOverlapping = true;
		/// <summary>
		/// When true, GetSearchArea respects edge-label placement values: 32 pins the label, and 64
		/// or -128 shortens the area.
		/// </summary>
		private bool considerModel = true;
		
		/// <summary>
		/// Orders candidates by Overlaps descending; equal counts compare as 0.
		/// </summary>
		private sealed class OverlapComparer : IComparer<object>
		{
			public OverlapComparer()
			{
			}
			
			public int Compare(object first, object second)
			{
				dVQP.Candidate firstCandidate = (dVQP.Candidate) first;
				dVQP.Candidate secondCandidate = (dVQP.Candidate) second;
				if (firstCandidate.Overlaps > secondCandidate.Overlaps)
				{
					return - 1;
				}
				if (firstCandidate.Overlaps < secondCandidate.Overlaps)
				{
					return 1;
				}
				return 0;
			}
		} //end of inner class OverlapComparer
		
		/// <summary>
		/// One placement participant. Item is the node, segment or label; Owner is the node or edge
		/// it belongs to; Kind is as listed in CollectCandidates.
		/// </summary>
		internal class Candidate : pAuO
		{
			internal object Item;
			internal object Owner;
			/// <summary>
			/// Overlaps is filled only by OverlapCounter, and Movable is fixed at construction.
			/// </summary>
			internal sbyte Kind;
			internal int Overlaps;
			internal bool Movable;
			private readonly dVQP placer;
			
			internal Candidate(dVQP placer, object item, object owner, sbyte kind, bool movable)
			{
				this.placer = placer;
				Item = item;
				Owner = owner;
				Kind = kind;
				Movable = movable;
			}
			
			/// <summary>
			/// True for node and edge labels only.
			/// </summary>
			public virtual bool a()
			{
				return Kind == 2 || Kind == 3;
			}
			
			/// <summary>
			/// Label bounds come live from the model, segment bounds from the segment, and node
			/// bounds from the node's layout rectangle.
			/// </summary>
			public virtual vAxE sjev()
			{
				if (Kind == 1)
				{
					return ((AA4F) Item).Oje4;
				}
				else if (Kind == 3)
				{
					return placer.GetLabelBounds((PAYe) Item, Owner);
				}
				else if (Kind == 2)
				{
					return placer.GetLabelBounds((gAYd) Item, Owner);
				}
				else
				{
					eAYX layout = placer.graph.yj2l(Item);
					return new vAxE(layout.X, layout.Y, layout.Aj2A, layout.Vj2V);
				}
			}
		} //end of inner class Candidate
		
		/// <summary>
		/// Callback that raises Overlaps on both candidates of each pair that is counted as an
		/// overlap.
		/// </summary>
		internal class OverlapCounter : lAu0.wAuB
		{
			private readonly khli handler;
			private readonly dVQP placer;
			
			internal OverlapCounter(dVQP placer)
			{
				this.placer = placer;
				handler = khli.shl7(this.placer.graph);
			}
			
			public virtual void  Ej2q(object first, object second)
			{
				// Called on every pair; its result is not used here.
				handler.nYq9();
				dVQP.Candidate firstCandidate = (dVQP.Candidate) first;
				dVQP.Candidate secondCandidate = (dVQP.Candidate) second;
				// Two segments count only when NA4E returns an intersection.
				if (firstCandidate.Kind == 1 && secondCandidate.Kind == 1)
				{
					AA4F firstSegment = (AA4F) firstCandidate.Item;
					AA4F secondSegment = (AA4F) secondCandidate.Item;
					if (AA4F.NA4E(firstSegment, secondSegment) != null)
					{
						firstCandidate.Overlaps++;
						secondCandidate.Overlaps++;
					}
					return ;
				}
				// A segment and a box count only when vjxN holds for the box's bounds.
				if (firstCandidate.Kind == 1 || secondCandidate.Kind == 1)
				{
					AA4F segment = (AA4F) ((firstCandidate.Kind == 1) ? firstCandidate.Item : secondCandidate.Item);
					vAxE box = (firstCandidate.Kind == 1) ? secondCandidate.sjev() : firstCandidate.sjev();
					if (segment.vjxN(box))
					{
						firstCandidate.Overlaps++;
						secondCandidate.Overlaps++;
					}
					return ;
				}
				// Two box candidates are not tested geometrically here; a reported pair counts
				// unless one is the owner of the other, which exempts a node and its own labels.
				if (firstCandidate.Owner != secondCandidate.Item && secondCandidate.Owner != firstCandidate.Item)
				{
					firstCandidate.Overlaps++;
					secondCandidate.Overlaps++;
				}
			}
		} //end of inner class OverlapCounter
		
		/// <summary>
		/// Set of cells stored row-major from the origin X, Y in cell coordinates: cell (x, y) is
		/// bit (y - Y) * Width + (x - X). ShiftX and ShiftY add up every translation applied since
		/// construction.
		/// </summary>
		internal sealed class BitGrid
		{
			internal int Width;
			internal int Height;
			internal int X;
			internal int Y;
			internal int ShiftX;
			internal int ShiftY;
			/// <summary>
			/// Bit set of size Width * Height; the loops here use i(n) as the next set index at or
			/// after n, negative when none is left.
			/// </summary>
			private tqfT bits;
			/// <summary>
			/// Search state of the current FindPosition call: the lowest overlap count seen and the
			/// offset that gave it.
			/// </summary>
			private int bestOverlaps;
			private int bestDx;
			private int bestDy;
			
			internal BitGrid(int x, int y, int width, int height)
			{
				Width = width;
				Height = height;
				X = x;
				ShiftX = 0;
				Y = y;
				ShiftY = 0;
				bits = new tqfT(width * height);
			}
			
			internal int GetShiftX()
			{
				return ShiftX;
			}
			
			internal int GetShiftY()
			{
				return ShiftY;
			}
			
			internal void  FillRectangle(int x1, int y1, int x2, int y2)
			{
				for (int row = y1; row < y2; row++)
				{
					a(x1, x2, row, true);
				}
			}
			
			/// <summary>
			/// For each row and column, finds the extreme set cells. Within each row it then fills
			/// every run of columns whose own vertical span covers that row. For a convex outline
			/// such as a rotated rectangle, this fills exactly the interior.
			/// </summary>
			internal void  FillInterior()
			{
				int[] rowMin = new int[Height];
				int[] rowMax = new int[Height];
				
				int[] colMin = new int[Width];
				int[] colMax = new int[Width];
				
				for (int i = 0; i < rowMin.Length; i++)
				{
					rowMin[i] = Width;
					rowMax[i] = - 1;
				}
				
				for (int i = 0; i < colMin.Length; i++)
				{
					colMin[i] = Height;
					colMax[i] = - 1;
				}
				
				// Index to column and row: with Width 6, index 14 is column 2, row 2.
				for (int index = bits.i(0); index >= 0; index = bits.i(index + 1))
				{
					int col = index % Width;
					int row = index / Width;
					rowMin[row] = Math.Min(rowMin[row], col);
					colMin[col] = Math.Min(colMin[col], row);
					rowMax[row] = Math.Max(rowMax[row], col);
					colMax[col] = Math.Max(colMax[col], row);
				}
				
				int offset = 0;
				for (int row = 0; row < Height; row++)
				{
					// Rows with no set cell keep rowMin = Width and rowMax = -1, so nothing is
					// filled there.
					for (int col = rowMin[row]; col < rowMax[row]; col++)
					{
						if (colMin[col] > row || colMax[col] < row)
						{
							continue;
						}
						int end = col + 1;
						while (end < colMin.Length && colMin[end] <= row && colMax[end] >= row)
						{
							end++;
						}
						bits.a(offset + col, offset + end);
					}
					offset += Width;
				}
			}
			
			/// <summary>
			/// Works in cell units. Centres this grid on centerX, centerY and then tries rings of
			/// radius 0, step, 2 * step and so on, below maxRadius. Returns true only when the grid
			/// ends up away from where it started.
			/// </summary>
			internal bool FindPosition(dVQP.BitGrid obstacles, int centerX, int centerY, int step, int maxRadius, nhmK area, bool minimize)
			{
				bestOverlaps = int.MaxValue;
				bestDx = 0;
				bestDy = 0;
				
				int midX = X + Width / 2;
				int midY = Y + Height / 2;
				// The alignment is recorded in ShiftX and ShiftY, so TryPlace's final shift
				// includes it.
				b(centerX - midX, centerY - midY);
				
				for (int radius = 0; radius < maxRadius; radius += step)
				{
					if (TryDistance(obstacles, 0, 0, radius, area, minimize))
					{
						// A free spot at radius 0 means the label already fits, so false is
						// returned and nothing moves.
						return radius != 0;
					}
				}
				if (!minimize)
				{
					return false;
				}
				// Ties keep the first offset tried, which has the smallest radius; an offset of 0,
				// 0 means the current spot was best, so no move is reported.
				if (bestDx != 0 || bestDy != 0)
				{
					X += bestDx;
					Y += bestDy;
					ShiftX += bestDx;
					ShiftY += bestDy;
					return true;
				}
				return false;
			}
			
			internal bool TryDistance(dVQP.BitGrid obstacles, int dx, int dy, int radius)
			{
				return TryDistance(obstacles, dx, dy, radius, false);
			}
			
			internal bool TryDistance(dVQP.BitGrid obstacles, int dx, int dy, int radius, bool minimize)
			{
				return TryDistance(obstacles, dx, dy, radius, null, minimize);
			}
			
			/// <summary>
			/// Radius 0 tests only dx, dy. Otherwise it walks one octant of a circle from (radius,
			/// 0) towards the diagonal and tests all eight mirror images of each point; images
			/// repeat when y is 0 or x equals y.
			/// </summary>
			internal bool TryDistance(dVQP.BitGrid obstacles, int dx, int dy, int radius, nhmK area, bool minimize)
			{
				if (radius == 0)
					return TryOffset(obstacles, dx, dy, area, minimize);
				
				int x = radius;
				int y = 0;
				int limit = radius * radius;
				int error = limit;
				
				while (x >= y)
				{
					if (TryOffset(obstacles, dx + x, dy + y, area, minimize))
						return true;
					if (TryOffset(obstacles, dx + x, dy - y, area, minimize))
						return true;
					if (TryOffset(obstacles, dx - x, dy + y, area, minimize))
						return true;
					if (TryOffset(obstacles, dx - x, dy - y, area, minimize))
						return true;
					if (TryOffset(obstacles, dx + y, dy + x, area, minimize))
						return true;
					if (TryOffset(obstacles, dx + y, dy - x, area, minimize))
						return true;
					if (TryOffset(obstacles, dx - y, dy + x, area, minimize))
						return true;
					if (TryOffset(obstacles, dx - y, dy - x, area, minimize))
						return true;
					
					// error always equals x * x + y * y: step inward diagonally while on or
					// outside the circle, otherwise step y up. For radius 2 the points are (2, 0),
					// then (1, 1), then (1, 2) ends the loop.
					if (error >= limit)
					{
						error += 2 - 2 * x + 2 * y;
						x--;
						y++;
					}
					else
					{
						error += 1 + 2 * y;
						y++;
					}
				}
				return false;
			}
			
			/// <summary>
			/// Offsets whose grid centre falls outside area, tested with nhmK.Yhmn and 1.0, are
			/// skipped. Without minimize, the first offset with no shared cell wins. With minimize,
			/// each offset is shifted in, counted and shifted back unless it has zero overlaps.
			/// </summary>
			private bool TryOffset(dVQP.BitGrid obstacles, int dx, int dy, nhmK area, bool minimize)
			{
				fhpl center = new fhpl(dx + X + Width * 0.5, dy + Y + Height * 0.5);
				if (area != null && !nhmK.Yhmn(area, center, 1.0))
				{
					return false;
				}
				if (!minimize)
				{
					return TryMove(obstacles, dx, dy);
				}
				X += dx;
				Y += dy;
				int overlaps = CountOverlaps(obstacles);
				// Strictly fewer overlaps needed, so the earliest offset wins ties.
				if (overlaps < bestOverlaps)
				{
					bestOverlaps = overlaps;
					bestDx = dx;
					bestDy = dy;
				}
				if (overlaps == 0)
				{
					ShiftX += dx;
					ShiftY += dy;
					return true;
				}
				X -= dx;
				Y -= dy;
				return false;
			}
			
			/// <summary>
			/// Keeps the move, and adds it to the shift, only when c finds no common set cell.
			/// </summary>
			private bool TryMove(dVQP.BitGrid obstacles, int dx, int dy)
			{
				X += dx;
				Y += dy;
				if (!c(obstacles))
				{
					ShiftX += dx;
					ShiftY += dy;
					return true;
				}
				X -= dx;
				Y -= dy;
				return false;
			}
			
			/// <summary>
			/// Counts cells set in both grids over the overlap of their extents; disjoint extents
			/// give 0.
			/// </summary>
			private int CountOverlaps(dVQP.BitGrid other)
			{
				int minX = Math.Max(X, other.X);
				int maxX = Math.Min(X + Width, other.X + other.Width);
				int minY = Math.Max(Y, other.Y);
				int maxY = Math.Min(Y + Height, other.Y + other.Height);
				int count = 0;
				for (int x = minX; x < maxX; x++)
				{
					for (int y = minY; y < maxY; y++)
					{
						if (a(x, y) && other.a(x, y))
						{
							count++;
						}
					}
				}
				return count;
			}
			
			/// <summary>
			/// Read with absolute cell coordinates; cells outside the grid read as clear.
			/// </summary>
			public bool a(int x, int y)
			{
				if (x < X || x >= X + Width)
				{
					return false;
				}
				if (y < Y || y >= Y + Height)
				{
					return false;
				}
				int index = (y - Y) * Width + x - X;
				return bits.Vjew(index);
			}
			
			/// <summary>
			/// Write with absolute cell coordinates; any cell outside the grid throws instead of
			/// growing it.
			/// </summary>
			public void  a(int x, int y, bool value)
			{
				if (x < X)
					throw new IndexOutOfRangeException();
				
				if (x >= X + Width)
					throw new IndexOutOfRangeException();
				
				if (y < Y)
					throw new IndexOutOfRangeException();
				
				if (y >= Y + Height)
					throw new IndexOutOfRangeException();
				
				int index = (y - Y) * Width + x - X;
				if (value)
				{
					bits.BjeZ(index);
				}
				else
				{
					bits.f(index);
				}
			}
			
			/// <summary>
			/// Sets or clears fromX up to toX in row y; bounds are checked before any bit changes.
			/// </summary>
			public void  a(int fromX, int toX, int y, bool value)
			{
				if (fromX < X)
					throw new IndexOutOfRangeException();
				if (toX >= X + Width)
					throw new IndexOutOfRangeException();
				if (y < Y)
					throw new IndexOutOfRangeException();
				if (y >= Y + Height)
					throw new IndexOutOfRangeException();
				
				int from = (y - Y) * Width + fromX - X;
				int to = (y - Y) * Width + toX - X;
				if (value)
				{
					bits.a(from, to);
				}
				else
				{
					bits.b(from, to);
				}
			}
			
			/// <summary>
			/// Translates the grid and records the move in the shift.
			/// </summary>
			public void  b(int dx, int dy)
			{
				X += dx;
				Y += dy;
				ShiftX += dx;
				ShiftY += dy;
			}
			
			/// <summary>
			/// ORs other into this grid, first resizing to the union of both extents when other is
			/// not already inside.
			/// </summary>
			public void  b(dVQP.BitGrid other)
			{
				if (other.X < X || other.X >= X + Width || other.Y < Y || other.Y >= Y + Height || other.X + other.Width > X + Width || other.Y + other.Height > Y + Height)
				{
					Resize(Math.Min(other.X, X), Math.Min(other.Y, Y), Math.Max(other.X + other.Width, X + Width), Math.Max(other.Y + other.Height, Y + Height));
				}
				
				for (int index = other.bits.i(0); index >= 0; index = other.bits.i(index + 1))
				{
					int x = index % other.Width + other.X;
					int y = index / other.Width + other.Y;
					bits.BjeZ(x - X + (y - Y) * Width);
				}
			}
			
			/// <summary>
			/// Copies every set cell to the same absolute position in a new bit set with the given
			/// origin and size; the limits are exclusive.
			/// </summary>
			internal void  Resize(int minX, int minY, int maxX, int maxY)
			{
				int newWidth = maxX - minX;
				tqfT newBits = new tqfT(newWidth * (maxY - minY));
				for (int index = bits.i(0); index >= 0; index = bits.i(index + 1))
				{
					int x = index % Width + X;
					int y = index / Width + Y;
					newBits.BjeZ(x - minX + (y - minY) * newWidth);
				}
				bits = newBits;
				X = minX;
				Y = minY;
				Width = newWidth;
				Height = maxY - minY;
			}
			
			/// <summary>
			/// Reports whether any cell is set in both grids. After quick rejects on disjoint
			/// extents, it leapfrogs: whichever grid's next set cell lies earlier in row-major
			/// order jumps to the other's position until both meet or one runs out.
			/// </summary>
			public bool c(dVQP.BitGrid other)
			{
				if (other.X >= X + Width)
				{
					return false;
				}
				if (other.Y >= Y + Height)
				{
					return false;
				}
				if (other.X + other.Width <= X)
				{
					return false;
				}
				if (other.Y + other.Height <= Y)
				{
					return false;
				}
				dVQP.BitGrid first = this;
				dVQP.BitGrid second = other;
				int minX = Math.Max(first.X, second.X);
				int maxX = Math.Min(first.X + first.Width, second.X + second.Width);
				int minY = Math.Max(first.Y, second.Y);
				int maxY = Math.Max(first.Y + first.Height, second.Y + second.Height);
				if (minX >= maxX || minY >= maxY)
					return false;
				
				int firstIndex = first.a(minX, minY, minX, minY, maxX, maxY);
				int secondIndex = second.a(minX, minY, minX, minY, maxX, maxY);
				while (firstIndex >= 0 && secondIndex >= 0)
				{
					int firstX = firstIndex % first.Width + first.X;
					int secondX = secondIndex % second.Width + second.X;
					int firstY = firstIndex / first.Width + first.Y;
					int secondY = secondIndex / second.Width + second.Y;
					
					if (firstY == secondY && firstX == secondX)
					{
						return true;
					}
					if (firstY > secondY || (firstY == secondY && firstX > secondX))
					{
						secondIndex = second.a(firstX, firstY, minX, minY, maxX, maxY);
					}
					else
					{
						firstIndex = first.a(secondX, secondY, minX, minY, maxX, maxY);
					}
				}
				return false;
			}
			
			/// <summary>
			/// Returns the index of the first set cell at or after (x, y) in row-major order that
			/// lies inside the window, or -1. The window limits are absolute and are converted to
			/// this grid's local cells first.
			/// </summary>
			public int a(int x, int y, int minX, int minY, int maxX, int maxY)
			{
				int index = x - X + (y - Y) * Width;
				minX -= X;
				maxX -= X;
				minY -= Y;
				maxY -= Y;
				bool inside = index >= 0 && index % Width >= minX && index % Width < maxX && index / Width >= minY && index / Width < maxY;
				while (true)
				{
					// Right of the window, jump to the start of the next row; left of it, jump
					// ahead to minX in the same row.
					if (!inside)
					{
						if (index % Width >= minX)
						{
							index += Width - index % Width;
						}
						else
						{
							index += minX - index % Width;
						}
					}
					index = bits.i(index);
					if (index < 0)
						return - 1;
					inside = index % Width >= minX && index % Width < maxX && index / Width >= minY && index / Width < maxY;
					if (inside)
						return index;
				}
			}
			
			/// <summary>
			/// Debug dump, row by row: '#' for set and '.' for clear, after the origin.
			/// </summary>
			public override string ToString()
			{
				StringBuilder builder = new StringBuilder(Width * Height + Height + 1);
				int index = 0;
				for (int i = 0; i < Height; i++)
				{
					for (int j = 0; j < Width; j++)
					{
						if (bits.Vjew(index))
						{
							builder.Append('#');
						}
						else
						{
							builder.Append('.');
						}
						index++;
					}
					builder.Append('\n');
				}
				return "x: " + X.ToString() + " y: " + Y.ToString() + "\n" + builder.ToString();
			}
		} //end of inner class BitGrid
		
		/// <summary>
		/// Static utility class for finding the point of a path that lies closest to a given point
		/// </summary>
		internal class PathUtil
		{
			private PathUtil()
			{
			}
			
			/// <summary>
			/// Returns null for a path with no segments. Otherwise it returns six values: closest
			/// x, closest y, distance, segment index, ratio along that segment, and the closest
			/// point's share of the whole path length.
			/// </summary>
			internal static double[] GetClosestPoint(mhpm path, fhpl point)
			{
				double[] result = new double[6];
				
				double totalLength = 0d;
				ohmq cursor = path.ShpT();
				if (!cursor.vj5N())
				{
					return null;
				}

				// Seeding with the first point makes a closest point before the first segment come
				// out as index 0, ratio 0.
				fhpl first = cursor.xYv3.mjxT;
				double bestDistance = fhpl.Distance(point.X, point.Y, first.X, first.Y);
				result[0] = first.X;
				result[1] = first.Y;
				result[2] = bestDistance;
				result[3] = 0d;
				result[4] = 0d;
				result[5] = 0d;
				int segmentIndex = 0;
				double lengthBefore = 0d;
				while (cursor.vj5N())
				{
					AA4F segment = cursor.xYv3;
					fhpl segmentStart = segment.mjxT;
					fhpl segmentEnd = segment.djx6;
					nhpx direction = new nhpx(segmentEnd, segmentStart);
					double segmentLength = direction.bjxM();
					totalLength += segmentLength;
					direction.tYvc();
					fhpl projection = ih1s.Xh1y(segmentStart, direction, point, nhpx.whpo(direction));
					nhpx offset = new nhpx(projection, segmentStart);
					double endParameter = nhpx.jhpW(new nhpx(segmentEnd, segmentStart), direction);
					double parameter = nhpx.jhpW(offset, direction);
					double distance;
					fhpl closest;
					double ratio;
					// The projection is clamped to the segment: before the start gives the start
					// with ratio 0, past the end gives the end with ratio 1. A projection 4 along
					// a 10-long segment gives ratio 0.4.
					if (parameter <= 0d)
					{
						distance = fhpl.Distance(point, segmentStart);
						closest = segmentStart;
						ratio = 0d;
					}
					else if (parameter >= endParameter)
					{
						distance = fhpl.Distance(point, segmentEnd);
						closest = segmentEnd;
						ratio = 1d;
					}
					else
					{
						distance = fhpl.Distance(point, projection);
						closest = projection;
						ratio = parameter / endParameter;
					}
					// Strictly closer is needed, so on ties the earliest segment wins.
					if (distance < bestDistance)
					{
						bestDistance = distance;
						result[0] = closest.X;
						result[1] = closest.Y;
						result[2] = bestDistance;
						result[3] = segmentIndex;
						result[4] = ratio;
						result[5] = segmentLength * ratio + lengthBefore;
					}
					segmentIndex++;
					lengthBefore = totalLength;
					cursor.fj57();
				}
				// Turns the arc length into a fraction. Ratio 0.4 on a 10-long segment after 20 of
				// path, with a total of 40, gives (4 + 20) / 40 = 0.6; a zero-length path gives 0.
				if (totalLength > 0d)
				{
					result[5] = result[5] / totalLength;
				}
				else
				{
					result[5] = 0d;
				}
				return result;
			}
		} //end of inner class PathUtil
	} //end of class dVQP
} //end of namespace qAP9
