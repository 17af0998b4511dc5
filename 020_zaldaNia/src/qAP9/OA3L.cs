/*
 * Lays out a graph by building layers from node items and group-border strips, ordering each layer
 * with an XV51 sequencer, and then placing nodes with an FAYJ placer. Cj2m drives a run:
 * AssignLayersAndSequence collects elements and builds layers, and PlaceNodes turns the layers
 * into placer items and segments, runs the placer and shifts nodes by each segment's offset. Each
 * group node is represented by up to four DA34 border strips, recorded per group in groupBorders,
 * which AddGroupBorders fills and PlaceNodes reads, so groupBorders is reset before a run. With
 * grid data present, extra segments are added around unused rows and columns, and FAuf's rows and
 * columns are resized from those segments afterwards.
 */
namespace qAP9
{
	internal class OA3L : BAuJ
	{

	/// <summary>
	/// Extra spacing handed to the placer; 0.0 means the placer is left at its own setting.
	/// </summary>
	private double minimumDistance;
	/// <summary>
	/// Maps each group node to the aAOj record holding that group's border strips.
	/// </summary>
	private Vqa3 groupBorders;

		internal virtual double a()
		{
			return minimumDistance;
		}


		internal virtual void a(double d)
		{
			minimumDistance = d;
		}


		/// <summary>
		/// Only axis values 0, 1 and 2 are accepted; 2 means both axes, as AssignLayersAndSequence,
		/// CollectElements and PlaceNodes show.
		/// </summary>
		internal override void Pj20(sbyte axis)
		{
			if (axis < 0 || axis > 2)
			{
				throw new System.ArgumentException("Invalid alignment axis: " + axis);
			}
			OA3R = axis;
		}

		protected override void Cj2m(LqyC graph)
		{
			// Drops border records from any earlier run when uAua is set, so stale borders are not
			// realigned or looked up.
			if (uAua)
			{
				groupBorders = new Vqa3();
			}

			AssignLayersAndSequence(graph, EAuI, sA3h);
			if (FAuf != null)
			{
				f();
			}
			// When aAun.nYq9() reports true after sequencing, placement is skipped and node
			// positions are left untouched.
			if (!aAun.nYq9())
			{
				PlaceNodes(OA3V, EAuI);
			}
		}

		/// <summary>
		/// Only items whose yAYH is 0 contribute their node to the lane list.
		/// </summary>
		private Cqsf CollectNodes(iAjG.lAjW layer)
		{
			Cqsf nodes = new Cqsf();
			for (int i = 0; i < layer.zAjX.a(); i++)
			{
				iAjG.vAjI item = (iAjG.vAjI) layer.zAjX.b(i);
				if (item.yAYH == 0)
				{
					nodes.Add(((EA3d) item.an()).i());
				}
			}
			return nodes;
		}

		/// <summary>
		/// Builds one node list per layer for both layer lists of the YAjt, in the same order as
		/// the layers.
		/// </summary>
		private LAPv.OAPZ CreateLaneNodes(iAjG.YAjt layers)
		{
			Cqsf[] firstLanes = new Cqsf[layers.VAjL.a()];
			Cqsf[] secondLanes = new Cqsf[layers.WAjn.a()];
			for (int i = 0; i < layers.VAjL.a(); i++)
			{
				iAjG.lAjW layer = (iAjG.lAjW) layers.VAjL.b(i);
				firstLanes[i] = CollectNodes(layer);
			}
			for (int i = 0; i < layers.WAjn.a(); i++)
			{
				iAjG.lAjW layer = (iAjG.lAjW) layers.WAjn.b(i);
				secondLanes[i] = CollectNodes(layer);
			}
			return new LAPv.OAPZ(firstLanes, secondLanes);
		}

		private LAPv CreateLaneConstraints(iAjG.YAjt layers)
		{
			LAPv lanes = new LAPv();
			lanes.b(tAuL, CreateLaneNodes(layers));
			return lanes;
		}

		private void AssignLayersAndSequence(LqyC graph, bool incremental, bool simultaneous)
		{
			// For both axes without simultaneous sequencing, layering runs in two passes: first
			// nodes plus top/bottom borders on axis 0, then nodes plus left/right borders on axis
			// 1. The left/right borders are only created between the passes, from the top/bottom
			// borders' bounds as they stand after the first sequencer has run.
			if (!simultaneous && OA3R == 2)
			{
				MAO1 elements = CollectElements(graph, (sbyte) 0);
				gA3H = CreateLayers(elements, (sbyte) 0);
				XV51 firstSequencer = CreateSequencer(elements.a(), (sbyte) 0, incremental, gA3H.VAjL, gA3H.WAjn, false, null);
				if (aAun.nYq9())
				{
					// Stops before the second pass, so no left/right borders are created in this
					// case.
					return;
				}
				firstSequencer.f();
				MergeGroupBorders(elements);
				iAjG.YAjt secondLayers = CreateLayers(elements, (sbyte) 1);
				XV51 secondSequencer = CreateSequencer(elements.b(), (sbyte) 1, incremental, secondLayers.VAjL, secondLayers.WAjn, false, null);
				if (aAun.nYq9())
				{
					return;
				}
				secondSequencer.f();
				a(gA3H, secondLayers);
				return;
			}
			// Single pass: all elements gathered for OA3R are sequenced together, with lane data
			// added only when kA3G is set.
			MAO1 allElements = CollectElements(graph, OA3R);
			iAjG.YAjt layers = CreateLayers(allElements, OA3R);
			LAPv lanes = null;
			if (kA3G)
			{
				lanes = CreateLaneConstraints(layers);
			}
			XV51 sequencer = CreateSequencer(allElements.c(), OA3R, incremental, layers.VAjL, layers.WAjn, simultaneous, lanes);
			if (aAun.nYq9())
			{
				return;
			}
			sequencer.f();
			if (lanes != null)
			{
				lanes.f();
			}
			a(layers, layers);
		}

		private void PlaceNodes(double distance, bool useGrid)
		{
			Vqa3 itemMap = new Vqa3();
			lqaY nodeLayers;
			// Node items come from the axis-1 layers only when OA3R is 1; for 0 and 2 they come
			// from gA3H.
			if (OA3R == 1)
			{
				nodeLayers = eA3A.eAjs;
			}
			else
			{
				nodeLayers = gA3H.eAjs;
			}
			lqaY items = CreateNodeItems(nodeLayers, itemMap);
			if (qAus != null)
			{
				// With both axes, every group has all four borders, so each record's strips are
				// first realigned to one another and grown by their insets before border items are
				// built from them.
				if (OA3R == 2)
				{
					IIterator cursor = groupBorders.c();
					while (cursor.HasNext())
					{
						((aAOj) ((YqwA) cursor.Next()).r0()).a();
					}
				}
				if (OA3R == 0 || OA3R == 2)
				{
					items.a(CreateBorderItems(gA3H.eAjs, itemMap));
				}
				if (OA3R == 1 || OA3R == 2)
				{
					items.a(CreateBorderItems(eA3A.eAjs, itemMap));
				}
			}
			// Rows come from gA3H and columns from eA3A, whatever OA3R is, so both must have been
			// set by the layering step.
			lqaY rowLayers = gA3H.VAjL;
			lqaY columnLayers = eA3A.WAjn;
			lqaY rowSegments = CreateSegments(rowLayers, true, itemMap);
			lqaY columnSegments = CreateSegments(columnLayers, false, itemMap);
			if (useGrid)
			{
				if (WAuw != null)
				{
					AddEmptySegments(rowLayers, rowSegments, true);
					AddEmptySegments(columnLayers, columnSegments, false);
				}
			}
			FAYJ placer = new FAYJ(tAuL, distance, items, rowSegments, columnSegments);
			// A zero minimumDistance is never passed on.
			if (minimumDistance != 0.0)
			{
				placer.a(minimumDistance);
			}
			placer.a();
			// Offsets are applied only after the placer has run, since they come from the
			// segments' hAYz values.
			ApplySegmentOffsets(rowSegments);
			ApplySegmentOffsets(columnSegments);
			if (useGrid && FAuf != null)
			{
				UpdatePartitionGrid(rowSegments, columnSegments);
			}
		}

		private fhpl GetCenter(rAp6 node)
		{
			// The node's position from tAuL plus the offset from d(node), added per coordinate.
			fhpl center = tAuL.JjK9(node);
			fhpl offset = d(node);
			return new fhpl(center.rhp3 + offset.rhp3, center.LhpO + offset.LhpO);
		}

		private lqaY CreateNodeItems(lqaY layers, Vqa3 itemMap)
		{
			lqaY items = new lqaY();
			for (int i = 0; i < layers.a(); i++)
			{
				iAjG.vAjI layerItem = (iAjG.vAjI) layers.b(i);
				// Border items (a() of 1) are skipped here; CreateBorderItems handles them from
				// the same layers.
				if (layerItem.a() == 1)
				{
					continue;
				}
				rAp6 node = ((EA3d) layerItem.an()).i();
				vAxE bounds = GetEnlargedBounds(OA3V, node);
				fhpl center = GetCenter(node);
				FAYJ.GAuq item = new FAYJ.GAuq(node, bounds, center);
				// Node items get FAu3 0, while border items get a nonzero value from SetSide.
				item.FAu3 = 0;
				items.a(item);
				// Node items are keyed by their node, since each node appears once.
				itemMap.a(node, item);
			}
			return items;
		}

		private lqaY CreateBorderItems(lqaY layers, Vqa3 itemMap)
		{
			lqaY items = new lqaY();
			for (int i = 0; i < layers.a(); i++)
			{
				iAjG.vAjI layerItem = (iAjG.vAjI) layers.b(i);
				// The opposite filter to CreateNodeItems: only border items are kept.
				if (layerItem.a() != 1)
				{
					continue;
				}
				DA34 border = (DA34) layerItem.an();
				vAxE borderBounds = border.SAOV;
				// The center is taken from the strip's own bounds, before any enlargement.
				fhpl center = new fhpl(borderBounds.BAxN + borderBounds.EhmX * 0.5, borderBounds.cAx7 + borderBounds.rhmJ * 0.5);
				rAp6 group = border.c();
				aAOj borders = (aAOj) groupBorders.b(group);
				vAxE bounds = null;
				// Picks the matching strip from the group's record: 2 the right strip, 3 the
				// bottom, 1 the top, anything else the left, as AddGroupBorders assigns them. That
				// strip is then grown outward by half of OA3V.
				switch (border.LAOq)
				{
				case 2:
					bounds = EnlargeBorder(borders.UAO3, OA3V * 0.5);
					break;
				case 3:
					bounds = EnlargeBorder(borders.cAOO, OA3V * 0.5);
					break;
				case 1:
					bounds = EnlargeBorder(borders.CAOu, OA3V * 0.5);
					break;
				default:
					bounds = EnlargeBorder(borders.OAOY, OA3V * 0.5);
					break;
				}
				FAYJ.GAuq item = new FAYJ.GAuq(border.c(), bounds, center);
				SetSide(item, border.LAOq);
				items.a(item);
				// Keyed by the layer item rather than the group, because one group yields several
				// border items.
				itemMap.a(layerItem, item);
			}
			return items;
		}

		private void SetSide(FAYJ.GAuq item, sbyte side)
		{
			// Maps a side to an FAu3 value: 2 to 4, 0 to 2, 1 to 1, 3 to 3; any other side leaves
			// FAu3 unchanged.
			switch (side)
			{
			case 2:
				item.FAu3 = 4;
				break;
			case 0:
				item.FAu3 = 2;
				break;
			case 1:
				item.FAu3 = 1;
				break;
			case 3:
				item.FAu3 = 3;
				break;
			}
		}

		/// <summary>
		/// Grows the strip by amount on every side except the one facing the group's interior.
		/// Example: a top strip (side 1) at (0,0,100,10) with amount 5 is extended left to
		/// (-5,0,105,10), right to (-5,0,110,10) and up to (-5,-5,110,15), but not downward.
		/// </summary>
		private vAxE EnlargeBorder(DA34 border, double amount)
		{
			vAxE bounds = border.SAOV;
			if (border.LAOq != 2)
			{
				bounds = Extend(bounds, (sbyte) 0, amount);
			}
			if (border.LAOq != 1)
			{
				bounds = Extend(bounds, (sbyte) 3, amount);
			}
			if (border.LAOq != 0)
			{
				bounds = Extend(bounds, (sbyte) 2, amount);
			}
			if (border.LAOq != 3)
			{
				bounds = Extend(bounds, (sbyte) 1, amount);
			}
			return bounds;
		}

		private vAxE Extend(vAxE bounds, sbyte side, double amount)
		{
			// Sides 0 and 2 widen the rectangle, with side 0 also moving x back so it grows to the
			// left. Sides 1 and 3 do the same with height and y.
			if (side == 0 || side == 2)
			{
				double dx = side == 0 ? -amount : 0.0;
				return new vAxE(bounds.BAxN + dx, bounds.cAx7, bounds.EhmX + amount, bounds.rhmJ);
			}
			double dy = side == 1 ? -amount : 0.0;
			return new vAxE(bounds.BAxN, bounds.cAx7 + dy, bounds.EhmX, bounds.rhmJ + amount);
		}

		private vAxE GetEnlargedBounds(double amount, rAp6 node)
		{
			vAxE bounds = Wlql.hlqG(tAuL, node);
			// Grows the node bounds by half the amount on each side. Example: (10,20,30,40) with
			// amount 4 becomes (8,18,34,44).
			return new vAxE(bounds.BAxN - amount * 0.5, bounds.cAx7 - amount * 0.5, bounds.EhmX + amount, bounds.rhmJ + amount);
		}

		private lqaY CreateSegments(lqaY layers, bool horizontal, Vqa3 itemMap)
		{
			lqaY segments = new lqaY();
			for (int i = 0; i < layers.a(); i++)
			{
				iAjG.lAjW layer = (iAjG.lAjW) layers.b(i);
				// The segment type is 1 for layers whose SAjr is nonzero (border layers, per zj29)
				// and 0 for node layers.
				LayerSegment segment = new LayerSegment((sbyte)(layer.SAjr != 0 ? 1 : 0), i, horizontal);
				for (int j = 0; j < layer.zAjX.a(); j++)
				{
					iAjG.vAjI layerItem = (iAjG.vAjI) layer.zAjX.b(j);
					FAYJ.GAuq item = RegisterItem(itemMap, segment, layerItem);
					// Each item records its row segment and index when horizontal, and its column
					// segment and index otherwise, so it ends up linked to one of each.
					if (horizontal)
					{
						item.NAuG = i;
						item.jAuj = segment;
					}
					else
					{
						item.DAuP = i;
						item.OAuY = segment;
					}
				}
				segments.a(segment);
			}
			return segments;
		}

		private void AddEmptySegments(lqaY layers, lqaY segments, bool horizontal)
		{
			// Grid cells per layer come from e(layers); a null result means no segments are added.
			ihHA[] cells = e(layers);
			if (cells == null)
			{
				return;
			}
			ihHA first = cells[0];
			int firstIndex = horizontal ? first.Bj5G.jjg4() : first.gYF4.jjg4();
			int count = horizontal ? FAuf.eYFs().Count : FAuf.DYFa().Count;
			// Adds one empty (type 2) segment per grid index up to and including the first layer's
			// index, with negative indices. Example: firstIndex 1 and count 4 give indices -4 and
			// -3.
			for (int i = 0; i <= firstIndex; i++)
			{
				segments.a(new LayerSegment(2, i - count, horizontal));
			}
			for (int i = 1; i < layers.a(); i++)
			{
				ihHA previous = cells[i - 1];
				ihHA current = cells[i];
				// Grid rows or columns are compared by reference; only a change of cell between
				// neighbouring layers adds segments.
				bool changed = horizontal ? (object) previous.Bj5G != (object) current.Bj5G : (object) previous.gYF4 != (object) current.gYF4;
				if (!changed)
				{
					continue;
				}
				int from = horizontal ? previous.Bj5G.jjg4() : previous.gYF4.jjg4();
				int to = horizontal ? current.Bj5G.jjg4() : current.gYF4.jjg4();
				// One empty segment is added for each grid index skipped between the two cells,
				// all with index i.
				for (int j = from; j < to; j++)
				{
					segments.a(new LayerSegment(2, i, horizontal));
				}
			}
			ihHA last = cells[layers.a() - 1];
			int lastIndex = (horizontal ? last.Bj5G.jjg4() : last.gYF4.jjg4()) + 1;
			int total = horizontal ? FAuf.eYFs().Count : FAuf.DYFa().Count;
			// Segments for trailing grid indices after the last layer's cell get indices past
			// layers.a(), and one more is added at layers.a() itself.
			for (int i = lastIndex; i < total; i++)
			{
				segments.a(new LayerSegment(2, layers.a() + i, horizontal));
			}
			segments.a(new LayerSegment(2, layers.a(), horizontal));
			// The sort puts empty segments before other segments that share the same VAuA.
			segments.a((System.Collections.Generic.IComparer<object>) new SegmentComparer());
		}

		private lqaY GetEmptySegments(lqaY segments)
		{
			lqaY emptySegments = new lqaY();
			for (int i = 0; i < segments.a(); i++)
			{
				LayerSegment segment = (LayerSegment) segments.b(i);
				// Keeps only segments whose LAuV is 2, in their current order.
				if (segment.LAuV != 2)
				{
					continue;
				}
				emptySegments.a(segment);
			}
			return emptySegments;
		}

		private void UpdatePartitionGrid(lqaY rowSegments, lqaY columnSegments)
		{
			qqOh rows = FAuf.eYFs();
			qqOh columns = FAuf.DYFa();
			lqaY emptyRowSegments = GetEmptySegments(rowSegments);
			// Row k is bounded by empty segments k and k+1. Example: IYFi 100, aYTj 50, before
			// offset 10 and after offset 30 give start 110, end 180, size 70.
			if (!emptyRowSegments.d())
			{
				WVYw rowCursor = rows.Cursor();
				while (rowCursor.vj5N())
				{
					zhHu row = (zhHu) rowCursor.sj55;
					LayerSegment before = (LayerSegment) emptyRowSegments.b(row.jjg4());
					LayerSegment after = (LayerSegment) emptyRowSegments.b(row.jjg4() + 1);
					double start = row.IYFi() + before.hAYz;
					double end = row.IYFi() + row.aYTj() + after.hAYz;
					row.LYFM(start);
					row.SYTY(end - start);
					rowCursor.fj57();
				}
			}
			lqaY emptyColumnSegments = GetEmptySegments(columnSegments);
			// Columns are handled the same way, using wYFT and aYF0 instead of the row sizes.
			if (emptyColumnSegments.d())
			{
				return;
			}
			WVYw columnCursor = columns.Cursor();
			while (columnCursor.vj5N())
			{
				alzP column = (alzP) columnCursor.sj55;
				LayerSegment before = (LayerSegment) emptyColumnSegments.b(column.jjg4());
				LayerSegment after = (LayerSegment) emptyColumnSegments.b(column.jjg4() + 1);
				double start = column.IYFi() + before.hAYz;
				double end = column.IYFi() + column.wYFT() + after.hAYz;
				column.LYFM(start);
				column.aYF0(end - start);
				columnCursor.fj57();
			}
		}

		private void ApplySegmentOffsets(lqaY segments)
		{
			for (int i = 0; i < segments.a(); i++)
			{
				LayerSegment segment = (LayerSegment) segments.b(i);
				ApplySegmentOffset(segment);
			}
		}

		private void ApplySegmentOffset(LayerSegment segment)
		{
			double offset = segment.hAYz;
			for (int i = 0; i < segment.FAuH.a(); i++)
			{
				rAp6 node = ((FAYJ.GAuq) segment.FAuH.b(i)).NAul;
				// When QAYQ is set, the segment's offset moves its nodes along y; otherwise it
				// moves them along x.
				double x = tAuL.ajKU(node) + (segment.QAYQ ? 0.0 : offset);
				double y = tAuL.EjKF(node) + (segment.QAYQ ? offset : 0.0);
				tAuL.djKu(node, x, y);
			}
		}

		private FAYJ.GAuq RegisterItem(Vqa3 itemMap, LayerSegment segment, iAjG.vAjI layerItem)
		{
			FAYJ.GAuq item = null;
			// Lookups mirror how items were stored: border items by layer item, other items by
			// their node.
			if (layerItem.a() == 1)
			{
				item = (FAYJ.GAuq) itemMap.b(layerItem);
			}
			else
			{
				EA3d eA3d = (EA3d) layerItem.an();
				item = (FAYJ.GAuq) itemMap.b(eA3d.i());
			}
			// The item is added to the segment's member list, which ApplySegmentOffset later
			// moves.
			segment.FAuH.a(item);
			return item;
		}

		private void MergeGroupBorders(MAO1 elements)
		{
			// IAO9 holds border pairs appended top then bottom for each group by AddGroupBorders.
			// The axis-1 call below only appends to BAOp, so this loop's pairs stay in place.
			for (int i = 0; i < elements.IAO9.a(); i += 2)
			{
				DA34 top = (DA34) elements.IAO9.b(i);
				DA34 bottom = (DA34) elements.IAO9.b(i + 1);
				// Throws if a pair does not belong to one group, since their union would then be
				// meaningless.
				if (top.c() != bottom.c())
				{
					throw new System.InvalidOperationException("The borders of the group nodes are not in the right order.");
				}
				double minX = System.Math.Min(top.SAOV.BAxN, bottom.SAOV.BAxN);
				double minY = System.Math.Min(top.SAOV.cAx7, bottom.SAOV.cAx7);
				double maxX = System.Math.Max(top.SAOV.BAxN + top.SAOV.EhmX, bottom.SAOV.BAxN + bottom.SAOV.EhmX);
				double maxY = System.Math.Max(top.SAOV.cAx7 + top.SAOV.rhmJ, bottom.SAOV.cAx7 + bottom.SAOV.rhmJ);
				// Union of the two strips. Example: top (0,0,200,20) and bottom (0,90,200,10) give
				// (0,0,200,100).
				vAxE bounds = new vAxE(minX, minY, maxX - minX, maxY - minY);
				AddGroupBorders(elements, top.c(), bounds, (sbyte) 1);
			}
		}

		private Insets GetGroupInsets(rAp6 group)
		{
			IDataProvider insetsProvider = tAuL.ijb7(LlQv.TlQ2);
			if (insetsProvider != null)
			{
				Insets xhml = (Insets) insetsProvider.Get(group);
				if (xhml != null)
				{
					return xhml;
				}
			}
			// Groups with no provider or no stored value get zero insets, so their strips have
			// zero thickness.
			return new Insets(0.0, 0.0, 0.0, 0.0);
		}

		private void AddGroupBorders(MAO1 elements, rAp6 group, vAxE bounds, sbyte axis)
		{
			Insets xhml = GetGroupInsets(group);
			double x = bounds.BAxN;
			double y = bounds.cAx7;
			double right = bounds.BAxN + bounds.EhmX;
			double bottom = bounds.cAx7 + bounds.rhmJ;
			double width = bounds.EhmX;
			double height = bounds.rhmJ;
			Wlql wlql = Wlql.xlqR(tAuL, group);
			// An existing record is reused, so a later axis-1 call adds left/right strips to the
			// same record that holds top/bottom.
			if (!groupBorders.c(group))
			{
				groupBorders.a(group, new aAOj());
			}
			aAOj borders = (aAOj) groupBorders.b(group);
			if (axis == 0 || axis == 2)
			{
				// Top and bottom strips span the full width and are as tall as the group's top and
				// bottom insets. Example: bounds (0,0,200,100) with Top 20 and Bottom 10 give
				// (0,0,200,20) and (0,90,200,10).
				vAxE topBounds = new vAxE(x, y, width, xhml.Top);
				vAxE bottomBounds = new vAxE(x, bottom - xhml.Bottom, width, xhml.Bottom);
				// Each strip copies wlql's four values except one zeroed component: third for top,
				// first for bottom, fourth for left, second for right.
				DA34 topBorder = new DA34(group, 1, topBounds, new Insets(wlql.ilqY, wlql.plqu, 0.0, wlql.ilqO));
				DA34 bottomBorder = new DA34(group, 3, bottomBounds, new Insets(0.0, wlql.plqu, wlql.Mlq3, wlql.ilqO));
				elements.IAO9.a(topBorder);
				elements.IAO9.a(bottomBorder);
				borders.CAOu = topBorder;
				borders.cAOO = bottomBorder;
			}
			if (axis == 1 || axis == 2)
			{
				vAxE leftBounds = new vAxE(x, y, xhml.Left, height);
				vAxE rightBounds = new vAxE(right - xhml.Right, y, xhml.Right, height);
				DA34 leftBorder = new DA34(group, 0, leftBounds, new Insets(wlql.ilqY, wlql.plqu, wlql.Mlq3, 0.0));
				DA34 rightBorder = new DA34(group, 2, rightBounds, new Insets(wlql.ilqY, 0.0, wlql.Mlq3, wlql.ilqO));
				elements.BAOp.a(leftBorder);
				elements.BAOp.a(rightBorder);
				borders.OAOY = leftBorder;
				borders.UAO3 = rightBorder;
			}
		}

		private bool IsGroupNode(rAp6 node)
		{
			// A node counts as a group only when uAua is set and qAus.vYUD accepts it; the answer
			// then comes from qAus.gYU8.
			if (uAua)
			{
				if (qAus.vYUD(node))
				{
					return qAus.gYU8(node);
				}
			}
			return false;
		}

		protected override void Rj2U(XV51 sequencer, sbyte axis, iAjG.vAjI item, oVK7 constraint)
		{
			lqaY source = new lqaY();
			source.a(constraint);
			lqaY distantItems = new lqaY();
			lqaY relatedItems = new lqaY();
			lqaY neighbors = item.LAjf;
			// For a border item, other strips of its own group are ignored. Borders and nodes in a
			// direct parent/child relation with the group, via qAus.MYUt, are related; everything
			// else is distant.
			if (item.a() == 1)
			{
				rAp6 group = ((DA34) item.an()).c();
				for (int i = 0; i < neighbors.a(); i++)
				{
					iAjG.vAjI neighbor = (iAjG.vAjI) neighbors.b(i);
					if (neighbor.a() == 1)
					{
						DA34 border = (DA34) neighbor.an();
						rAp6 otherGroup = border.c();
						if (otherGroup == group)
						{
							continue;
						}
						if (qAus.MYUt(otherGroup) == group || qAus.MYUt(group) == otherGroup)
						{
							relatedItems.a(border);
						}
						else
						{
							distantItems.a(border);
						}
					}
					else
					{
						FA3X fA = (FA3X) neighbor.an();
						rAp6 node = fA.i();
						if (qAus.MYUt(node) == group)
						{
							relatedItems.a(fA);
						}
						else
						{
							distantItems.a(fA);
						}
					}
				}
			}
			else
			{
				// For a node item, a border is related only if it belongs to the node's own parent
				// group; neighbouring nodes are always distant.
				rAp6 node = ((EA3d) item.an()).i();
				for (int i = 0; i < neighbors.a(); i++)
				{
					iAjG.vAjI neighbor = (iAjG.vAjI) neighbors.b(i);
					if (neighbor.a() == 1)
					{
						DA34 border = (DA34) neighbor.an();
						if (qAus.MYUt(node) == border.c())
						{
							relatedItems.a(border);
						}
						else
						{
							distantItems.a(border);
						}
					}
					else
					{
						FA3X fA = (FA3X) neighbor.an();
						distantItems.a(fA);
					}
				}
			}
			// Distant neighbours are passed with spacing OA3V, and related ones with the much
			// smaller 0.01, so a group's members can sit close to its borders.
			if (!distantItems.d())
			{
				sequencer.a(source, distantItems, axis, OA3V);
			}
			if (!relatedItems.d())
			{
				sequencer.a(source, relatedItems, axis, 0.01);
			}
		}

		protected override ihHA zj29(iAjG.lAjW layer)
		{
			for (int i = 0; i < layer.zAjX.a(); i++)
			{
				iAjG.vAjI item = (iAjG.vAjI) layer.zAjX.b(i);
				rAp6 node = null;
				// Border layers (SAjr 1) are looked up by the border's group, node layers by the
				// node. The first item with a WAuw cell decides the layer's cell; null means none
				// has one.
				if (layer.SAjr == 1)
				{
					DA34 dA = (DA34) item.an();
					node = dA.c();
				}
				else
				{
					EA3d eA3d = (EA3d) item.an();
					node = eA3d.i();
				}
				ihHA cell = (ihHA) WAuw.Get(node);
				if (cell != null)
				{
					return cell;
				}
			}
			return null;
		}

		protected override bool Ij2p(iAjG.lAjW layer)
		{
			return layer.SAjr == 0;
		}

		protected override void Qj2F(LqyC graph)
		{
			base.Qj2F(graph);
			// Record map reset after the base preparation, so each run builds its borders afresh.
			groupBorders = new Vqa3();
		}

		private lqaY CreateBorderLayerItems(lqaY borders)
		{
			lqaY items = new lqaY();
			for (int i = 0; i < borders.a(); i++)
			{
				DA34 border = (DA34) borders.b(i);
				vAxE bounds = border.SAOV;
				// The center comes from the raw strip, while the layer bounds are grown by the
				// strip's own insets. Example: (0,0,200,20) with all insets 5 becomes
				// (-5,-5,210,30), centered at (100,10).
				double x = bounds.BAxN + bounds.EhmX * 0.5;
				double y = bounds.cAx7 + bounds.rhmJ * 0.5;
				Insets xhml = border.UAOh;
				vAxE enlargedBounds = new vAxE(bounds.BAxN - xhml.Left, bounds.cAx7 - xhml.Top, bounds.EhmX + xhml.Left + xhml.Right, bounds.rhmJ + xhml.Top + xhml.Bottom);
				fhpl center = new fhpl(x, y);
				// Type 1 marks border items; the orientation is the strip's kAOl.
				items.a(new BorderItem(this, border, enlargedBounds, center, 1, border.a(), -1));
			}
			return items;
		}

		private XV51 CreateSequencer(lqaY items, sbyte axis, bool incremental, lqaY firstLayers, lqaY secondLayers, bool simultaneous, LAPv lanes)
		{
			XV51 sequencer;
			// Grid items are added only for incremental runs with WAuw set, and must be in the
			// item list before the sequencer is built from it.
			if (incremental && WAuw != null)
			{
				lqaY gridItems = a(FAuf.eYFs().Count, FAuf.DYFa().Count, axis);
				items.a(gridItems);
			}
			sequencer = new XV51(items, aAun);
			sequencer.a(false);
			if (incremental && WAuw != null)
			{
				a(sequencer, secondLayers, firstLayers, axis, simultaneous);
			}
			a(sequencer, secondLayers, firstLayers, lanes);
			c(sequencer, secondLayers, firstLayers);
			// Simultaneous sequencing applies the axis-dependent step for both axis 1 and axis 0
			// instead of for the given axis alone.
			if (simultaneous)
			{
				a(sequencer, secondLayers, firstLayers, (sbyte) 1);
				a(sequencer, secondLayers, firstLayers, (sbyte) 0);
				a(sequencer, secondLayers, firstLayers);
			}
			else
			{
				a(sequencer, secondLayers, firstLayers, axis);
			}
			return sequencer;
		}

		private MAO1 CollectElements(LqyC graph, sbyte axis)
		{
			MAO1 elements = new MAO1();
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 current = cursor.qjnJ;
				// Group nodes become border strips built from their graph bounds; all other nodes
				// become items in BAOm.
				if (IsGroupNode(current))
				{
					AddGroupBorders(elements, current, graph.QjaU(current), axis);
				}
				else
				{
					// Non-group nodes get -1 as parent index unless uAua is set and qAus.MYUt
					// gives them a parent, whose mApJ() is then used.
					int parentIndex = -1;
					if (uAua)
					{
						if (qAus.MYUt(current) != null)
						{
							parentIndex = qAus.MYUt(current).mApJ();
						}
					}
					elements.BAOm.a(a(graph, current, parentIndex));
				}
				cursor.fj57();
			}
			return elements;
		}

		private iAjG.YAjt CreateLayers(MAO1 elements, sbyte axis)
		{
			lqaY items = d(elements.BAOm);
			WAOF.a(items, axis);
			// Left/right strips (BAOp) take part only on axis 1 or 2, top/bottom strips (IAO9)
			// only on axis 0 or 2.
			if (axis == 1 || axis == 2)
			{
				items.a(CreateBorderLayerItems(elements.BAOp));
			}
			if (axis == 0 || axis == 2)
			{
				items.a(CreateBorderLayerItems(elements.IAO9));
			}
			return a(axis, items);
		}

		public OA3L()
		{
			groupBorders = new Vqa3();
		}

		/// <summary>
		/// Border record of one group: OAOY left (side 0), CAOu top (1), UAO3 right (2), cAOO
		/// bottom (3), as AddGroupBorders assigns them. a() needs all four set.
		/// </summary>
		internal class aAOj
		{
			internal DA34 OAOY;

			internal DA34 CAOu;

			internal DA34 UAO3;

			internal DA34 cAOO;

			internal virtual void a()
			{
				// Stretches the left and right strips from the top strip's top to the bottom
				// strip's bottom, then the top and bottom strips from the left strip's left to the
				// right strip's right. Each strip is then grown by its insets, so every call grows
				// them again.
				double top = CAOu.SAOV.cAx7;
				double bottom = cAOO.SAOV.cAx7 + cAOO.SAOV.Height;
				OAOY.SAOV = new vAxE(OAOY.SAOV.BAxN, top, OAOY.SAOV.Width, bottom - top);
				UAO3.SAOV = new vAxE(UAO3.SAOV.BAxN, top, UAO3.SAOV.Width, bottom - top);
				double left = OAOY.SAOV.BAxN;
				double right = UAO3.SAOV.BAxN + UAO3.SAOV.Width;
				CAOu.SAOV = new vAxE(left, CAOu.SAOV.cAx7, right - left, CAOu.SAOV.Height);
				cAOO.SAOV = new vAxE(left, cAOO.SAOV.cAx7, right - left, cAOO.SAOV.Height);
				a(OAOY);
				a(UAO3);
				a(CAOu);
				a(cAOO);
			}

			internal virtual void a(DA34 border)
			{
				Insets xhml = border.UAOh;
				vAxE bounds = border.SAOV;
				// Grows the strip by its insets on all four sides.
				border.SAOV = new vAxE(bounds.BAxN - xhml.Left, bounds.cAx7 - xhml.Top, bounds.EhmX + xhml.Left + xhml.Right, bounds.rhmJ + xhml.Top + xhml.Bottom);
			}
		}

		internal class DA34 : mA3b
		{
			internal DA34(object group, sbyte side, vAxE bounds, Insets insets) : base(group)
			{
				SAOV = bounds;
				LAOq = side;
				UAOh = insets;
				// kAOl is 1 for left/right strips and 0 for top/bottom strips; it becomes the
				// border item's orientation.
				if (side == 0 || side == 2)
				{
					kAOl = 1;
				}
				else
				{
					kAOl = 0;
				}
			}

			/// <summary>
			/// The margins reported for a strip are its stored insets.
			/// </summary>
			public override double aj2M()
			{
				return UAOh.Bottom;
			}

			public override double Xj2N()
			{
				return UAOh.Top;
			}

			public override double Uj2i()
			{
				return UAOh.Left;
			}

			public override double Dj2b()
			{
				return UAOh.Right;
			}

			public override bool ap()
			{
				return false;
			}

			internal vAxE SAOV;

			internal readonly sbyte LAOq;
			private readonly sbyte kAOl;
			internal readonly Insets UAOh;

			public virtual sbyte a()
			{
				return kAOl;
			}

			public virtual sbyte b()
			{
				return LAOq;
			}

			public virtual rAp6 c()
			{
				// The group node given to the base constructor.
				return (rAp6) iz();
			}

			public override vAxE Hj2B()
			{
				return SAOV;
			}

			public override void ej2E(vAxE bounds)
			{
				SAOV = bounds;
			}
		}

		private sealed class BorderItem : iAjG.vAjI
		{
			public BorderItem(OA3L owner, DA34 border, vAxE bounds, fhpl center, sbyte type, sbyte orientation, int index) : base(bounds, center, type, orientation, index)
			{
				this.owner = owner;
				this.border = border;
			}

			public override object an()
			{
				return border;
			}

			/// <summary>
			/// The group's grid cell indices from owner.WAuw, or {-1, -1} when there is no grid or
			/// no cell for the group.
			/// </summary>
			public override int[] ao()
			{
				rAp6 group = ((DA34) an()).c();
				if (owner.WAuw != null)
				{
					ihHA cell = (ihHA) owner.WAuw.Get(group);
					if (cell != null)
					{
						return new int[] {cell.Bj5G.jjg4(), cell.gYF4.jjg4()};
					}
				}
				return new int[] {-1, -1};
			}

			private readonly DA34 border;
			private readonly OA3L owner;
		}

		/// <summary>
		/// Holds the elements of one collection: BAOm node items, BAOp left/right strips and IAO9
		/// top/bottom strips. a(), b() and c() return the combinations used for axis 0, axis 1 and
		/// both axes.
		/// </summary>
		internal class MAO1
		{
			internal lqaY BAOm;
			internal lqaY BAOp;
			internal lqaY IAO9;

			internal virtual lqaY a()
			{
				lqaY items = new lqaY();
				items.a(BAOm);
				items.a(IAO9);
				return items;
			}

			internal virtual lqaY b()
			{
				lqaY items = new lqaY();
				items.a(BAOm);
				items.a(BAOp);
				return items;
			}

			public virtual lqaY c()
			{
				lqaY items = new lqaY();
				items.a(BAOm);
				items.a(IAO9);
				items.a(BAOp);
				return items;
			}

			public MAO1()
			{
				BAOm = new lqaY();
				BAOp = new lqaY();
				IAO9 = new lqaY();
			}
		}

		private class LayerSegment : FAYJ.iAY4
		{
			/// <summary>
			/// Reorders the arguments into the base constructor's order of horizontal flag, index
			/// and type.
			/// </summary>
			internal LayerSegment(sbyte type, int index, bool horizontal) : base(horizontal, index, type)
			{
			}
		}

		private sealed class SegmentComparer : System.Collections.Generic.IComparer<object>
		{
			public int Compare(object first, object second)
			{
				LayerSegment firstSegment = (LayerSegment) first;
				LayerSegment secondSegment = (LayerSegment) second;
				// Segments are ordered by VAuA through aA0I.a; on a tie, one whose LAuV is 2 sorts
				// first.
				if (firstSegment.VAuA == secondSegment.VAuA)
				{
					bool firstEmpty = firstSegment.LAuV == 2;
					bool secondEmpty = secondSegment.LAuV == 2;
					if (firstEmpty && !secondEmpty)
					{
						return -1;
					}
					if (secondEmpty && !firstEmpty)
					{
						return 1;
					}
				}
				return aA0I.a(firstSegment.VAuA, secondSegment.VAuA);
			}
		}

	}

}
