/*
 * Routes edges with per-edge data (qAKz) taken from the provider under bALm.pALU, falling back to
 * the default data in settings.PjkT. Method a builds a temporary map in which selected edges of
 * route style 2 get copies whose end lengths are raised by 15, and may raise the spacing by 3.
 * fj2L subtracts those amounts again, routes edge groups, runs the base routing and then restores
 * the original provider. b runs fj2L either directly or as the RouterStage of an FlA5 layout, and
 * both read the state that a leaves in edgeData and selectedEdges.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9;
internal class mAw0 : gAOt
{
	/// <summary>
	/// Set in a when any edge's data has a positive minimum first segment length penalty; it
	/// decides whether spacing is raised by 3 in a and lowered by 3 in fj2L.
	/// </summary>
	private bool adjustSpacing;

	private readonly bALm settings;

	/// <summary>
	/// Provider held under bALm.pALU before a replaced it with edgeData; when it stays null,
	/// RestoreData removes the key instead of putting a provider back.
	/// </summary>
	private IDataProvider originalEdgeData;

	private XqXT edgeData;

	private XqXT selectedEdges;

	/// <summary>
	/// Edges already routed as part of an edge group; gj2C returns false for them.
	/// </summary>
	private oqwb routedGroupEdges;

	internal mAw0(LqyC graph, bALm settings)
		: base(graph)
	{
		this.settings = settings;
	}

	protected override double pj2c(Edge edge)
	{
		return GetEdgeData(edge, edgeData).KjNz();
	}

	protected override double fj2x(Edge edge)
	{
		return settings.Ojky();
	}

	protected override double vj2d(rAp6 item)
	{
		return settings.Ojky();
	}

	protected override double cj25(Edge edge)
	{
		return GetEdgeData(edge, edgeData).ljNy();
	}

	protected override double gj2o(Edge edge)
	{
		return GetEdgeData(edge, edgeData).ajN4();
	}

	protected override bool gj2C(Edge edge)
	{
		return !routedGroupEdges.Contains(edge);
	}

	protected override bool gj2r()
	{
		return true;
	}

	/// <summary>
	/// Uses the shared default settings.PjkT when the provider is null or has no entry for the
	/// edge.
	/// </summary>
	private qAKz GetEdgeData(Edge edge, IDataProvider dataProvider)
	{
		if (dataProvider != null)
		{
			qAKz data = (qAKz)dataProvider.Get(edge);
			if (data != null)
			{
				return data;
			}
		}
		return settings.PjkT;
	}

	internal virtual void a(XqXT selection)
	{
		selectedEdges = selection;
		IDataProvider existingData = uAOS.ijb7(bALm.pALU);
		// With no provider, every edge gets PjkT, so a default style other than 2 means no edge
		// could need a copy and nothing is built.
		if (existingData == null && settings.PjkT.Wj7h() != (EdgeRouteStyle)2)
		{
			return;
		}
		adjustSpacing = false;
		edgeData = uhOT.ahOd();
		for (fqJR cursor = uAOS.Cjbp(); cursor.vj5N(); cursor.fj57())
		{
			Edge edge = cursor.SjnK;
			qAKz data = GetEdgeData(edge, existingData);
			// Collected over all edges, selected or not.
			adjustSpacing |= data.xj7x.GetMinimumFirstSegmentLengthPenalty() > 0.0;
			// Unselected edges and edges of other styles keep their data object as it is.
			if (!selection.GetBool(edge) || data.Wj7h() != (EdgeRouteStyle)2)
			{
				edgeData.Set(edge, data);
				continue;
			}
			g(edge);
			// The swap happens only on the first edge that gets a copy, so originalEdgeData keeps
			// the provider from before a.
			if (originalEdgeData == null)
			{
				originalEdgeData = existingData;
				uAOS.ujeh(bALm.pALU, edgeData);
			}
			// Only the copy is adjusted, which leaves the shared object, possibly settings.PjkT,
			// unchanged.
			qAKz copy = data.YjbH();
			edgeData.Set(edge, copy);
			AdjustCopy(data, copy);
		}
		// For example, a spacing of 10 becomes 13 for the routing run.
		if (this.d() && adjustSpacing && settings.Ojky() > 0.0)
		{
			settings.ijkS(settings.Ojky() + 3.0);
		}
		if (!this.d())
		{
			edgeData = null;
		}
	}

	/// <summary>
	/// For each end (source via Fj7E and ljNy, target via Tj72 and ajN4), a kind of 1 sets the
	/// copy's length to 0; otherwise a positive length grows by 15, so 20 becomes 35, and 0 stays
	/// 0.
	/// </summary>
	private void AdjustCopy(qAKz source, qAKz copy)
	{
		if (source.Fj7E() != (hqQR)1)
		{
			if (source.ljNy() > 0.0)
			{
				copy.OjNS(source.ljNy() + 15.0);
			}
		}
		else
		{
			copy.OjNS(0.0);
		}
		if (source.Tj72() != (hqQR)1)
		{
			if (source.ajN4() > 0.0)
			{
				copy.IjNQ(source.ajN4() + 15.0);
			}
		}
		else
		{
			copy.IjNQ(0.0);
		}
	}

	internal virtual void b()
	{
		// The FlA5 layout is used only when the flAd or dlAx provider is missing; its RouterStage
		// calls back into fj2L.
		if (this.d() && (uAOS.ijb7(DlAc.flAd) == null || uAOS.ijb7(DlAc.dlAx) == null))
		{
			FlA5 flA = new FlA5();
			bool flag = settings.njM3() || settings.Ejkv();
			flA.Xj8L(flag);
			flA.Wj87(flag);
			flA.Ij8C(settings.CjMj());
			flA.fj8i(false);
			flA.VjaZ(false);
			flA.cjMx(new RouterStage(this));
			// The temporary DlAg provider is added only when none exists, and it is removed after
			// the layout so that any provider already there is kept.
			bool flag2 = flag && !settings.Ejkv() && uAOS.ijb7(DlAc.DlAg) == null;
			if (flag2)
			{
				IDataProvider selection = selectedEdges;
				uAOS.ujeh(DlAc.DlAg, new SelectionProvider(this, selection));
			}
			flA.ApplyLayout(uAOS);
			if (flag2)
			{
				uAOS.Ijbk(DlAc.DlAg);
			}
		}
		else
		{
			fj2L();
		}
	}

	public override void fj2L()
	{
		if (this.d())
		{
			nj2t();
			routedGroupEdges = new oqwb();
			// For edges that pass h, the 15 added by AdjustCopy is removed in place, so 35 goes
			// back to 20.
			for (fqJR cursor = uAOS.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				if (h(edge))
				{
					qAKz data = GetEdgeData(edge, edgeData);
					if (data.ljNy() > 0.0)
					{
						data.OjNS(data.ljNy() - 15.0);
					}
					if (data.ajN4() > 0.0)
					{
						data.IjNQ(data.ajN4() - 15.0);
					}
				}
			}
			// Undoes the +3 from a under the same condition, so 13 goes back to 10.
			if (adjustSpacing && settings.Ojky() > 0.0)
			{
				settings.ijkS(settings.Ojky() - 3.0);
			}
			if (settings.Ejkv() || settings.njM3())
			{
				f();
				a(uAOS.kjac);
			}
			IDataProvider sourceData = uAOS.ijb7(Ulh1.ylh9);
			IDataProvider targetData = uAOS.ijb7(Ulh1.qlhU);
			if (sourceData != null || targetData != null)
			{
				a(uAOS.kjac, sourceData, targetData);
			}
			// Groups are routed before base.fj2L, so Dj28 fills routedGroupEdges and gj2C then
			// excludes those edges.
			IDataProvider groupData = uAOS.ijb7(bALm.OALF);
			if (groupData != null)
			{
				RouteEdgeGroups(groupData);
			}
		}
		base.fj2L();
		if (this.d())
		{
			RestoreData();
		}
	}

	private void RestoreData()
	{
		if (originalEdgeData == null)
		{
			uAOS.Ijbk(bALm.pALU);
		}
		else
		{
			uAOS.ujeh(bALm.pALU, originalEdgeData);
		}
		edgeData = null;
		originalEdgeData = null;
		selectedEdges = null;
	}

	protected override void Dj28(LqyC graph, qqOh edges, oqwb points)
	{
		routedGroupEdges.ro(edges);
		base.Dj28(graph, edges, points);
	}

	protected override bool co(Edge edge)
	{
		return GetEdgeData(edge, edgeData).Wj7u();
	}

	protected override bool Nj2W(Edge edge)
	{
		return selectedEdges.GetBool(edge);
	}

	/// <summary>
	/// Returns the target end's kind from Tj72 when source is false and the source end's kind from
	/// Fj7E otherwise.
	/// </summary>
	protected override sbyte Kj2X(Edge edge, bool source)
	{
		qAKz data = GetEdgeData(edge, edgeData);
		if (!source)
		{
			return (sbyte)data.Tj72();
		}
		return (sbyte)data.Fj7E();
	}

	protected override bool Uj2J(Edge edge, bool source)
	{
		return GetEdgeData(edge, edgeData).Aj7O();
	}

	protected override double Gj2K(Edge edge)
	{
		return GetEdgeData(edge, edgeData).wj7m();
	}

	/// <summary>
	/// Buckets edges by their dleg group value; for each group that has segments, it gathers points
	/// and routes the group's edges together through Dj28.
	/// </summary>
	private void RouteEdgeGroups(IDataProvider groupData)
	{
		Bqwq edgeGroups = new Bqwq();
		for (fqJR cursor = uAOS.Cjbp(); cursor.vj5N(); cursor.fj57())
		{
			Edge edge = cursor.SjnK;
			dleg group = (dleg)groupData.Get(edge);
			if (group != null)
			{
				if (edgeGroups.ContainsKey(group))
				{
					((Phhn)edgeGroups.get_Item(group)).Add(edge);
				}
				else
				{
					edgeGroups.set_Item(group, new Phhn(edge));
				}
			}
		}
		IIterator keys = mqf8.c<object>(edgeGroups.get_Keys());
		while (keys.HasNext())
		{
			dleg group = (dleg)keys.Next();
			Phhn groupEdges = (Phhn)edgeGroups.get_Item(group);
			mhpm segments = group.hYAg;
			if (segments == null)
			{
				continue;
			}
			// Every ordered pair of segments, including a segment paired with itself, goes to
			// NA4E; the set keeps each non-null result once.
			ISet<object> crossings = new oqwb();
			for (ohmq outer = segments.ShpT(); outer.vj5N(); outer.fj57())
			{
				AA4F first = outer.xYv3;
				for (ohmq inner = segments.ShpT(); inner.vj5N(); inner.fj57())
				{
					AA4F second = inner.xYv3;
					fhpl crossing = AA4F.NA4E(first, second);
					if (crossing != null)
					{
						crossings.Add(crossing);
					}
				}
			}
			oqwb points = new oqwb(crossings);
			for (fqJR groupCursor = groupEdges.thhs(); groupCursor.vj5N(); groupCursor.fj57())
			{
				Edge groupEdge = groupCursor.SjnK;
				for (ohmq segmentCursor = segments.ShpT(); segmentCursor.vj5N(); segmentCursor.fj57())
				{
					AA4F segment = segmentCursor.xYv3;
					qqOh path = uAOS.njav(groupEdge);
					fhpl previous = null;
					for (HhGx cell = path.kqOD; cell != null; cell = cell.ShGg())
					{
						fhpl current = (fhpl)cell.AhGX;
						// Keeps path points that the segment's SjbO accepts, leaving out the
						// segment's own two endpoints.
						if (!current.Equals(segment.djx6) && !current.Equals(segment.mjxT) && segment.SjbO(current))
						{
							points.Add(current);
						}
						if (previous != null)
						{
							AA4F pathSegment = new AA4F(previous, current);
							// Keeps a segment endpoint when the path piece between two consecutive
							// path points accepts it through SjbO and it is neither of those
							// points.
							if (!previous.Equals(segment.mjxT) && !current.Equals(segment.mjxT) && pathSegment.SjbO(segment.mjxT))
							{
								points.Add(segment.mjxT);
							}
							if (!previous.Equals(segment.djx6) && !current.Equals(segment.djx6) && pathSegment.SjbO(segment.djx6))
							{
								points.Add(segment.djx6);
							}
						}
						previous = current;
					}
				}
				routedGroupEdges.Add(groupEdge);
			}
			Dj28(uAOS, groupEdges, points);
		}
	}

	private sealed class SelectionProvider : DataProviderBase
	{
		private readonly IDataProvider selection;

		private readonly mAw0 owner;

		public SelectionProvider(mAw0 owner, IDataProvider selection)
		{
			this.owner = owner;
			this.selection = selection;
		}

		/// <summary>
		/// Maps a PAYe item to its edge through owner.uAOS.AjLW and reports that edge's selection;
		/// any other item, or one with no edge, counts as unselected.
		/// </summary>
		public override bool GetBool(object item)
		{
			if (item is PAYe)
			{
				Edge edge = owner.uAOS.AjLW((PAYe)item);
				if (edge != null)
				{
					return selection.GetBool(edge);
				}
			}
			return false;
		}
	}

	private class RouterStage : nAvr
	{
		private readonly mAw0 owner;

		internal RouterStage(mAw0 owner)
			: base(null)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Ignores its graph argument and runs the owner's fj2L.
		/// </summary>
		public override void ApplyLayout(LqyC graph)
		{
			owner.fj2L();
		}
	}
}
