/*
 * Writes the source or target point of each edge at a node into that edge's layout, relative to
 * the node centre. If none of the four group or port data providers is registered and the fork
 * style is not 1, in-edges are spread along side 1 and out-edges along side 2. Otherwise edges are
 * sorted into four side lists by their port constraints. Fork style 1 then moves side-1 and side-2
 * edges sideways by comparing list entries with graph.ajKU(node). Each list is placed in turn, and
 * grouped edges finally take their leader's point.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9;

public class vlFP : mlF1
{
	/// <summary>
	/// Only 0 or 1, enforced by Djw6. With 1, ports are spread along a side; with 0, every port
	/// gets fhpl.qhp1.
	/// </summary>
	private sbyte mode;

	private double ratio;

	private sbyte forkStyle;

	private IList<object> inEdgeData;

	private IList<object> outEdgeData;

	public vlFP()
		: this((SlFF)0, 0.5)
	{
	}

	public vlFP(SlFF b, double c = 0.5)
	{
		Djw6 = b;
		hjy9(c);
	}

	public virtual void njip([NotNull] LqyC graph, [NotNull] rAp6 node)
	{
		IDataProvider sourceGroupMap = graph.ijb7(Ulh1.ylh9);
		IDataProvider sourcePortMap = graph.ijb7(Ulh1.Wlhm);
		IDataProvider targetGroupMap = graph.ijb7(Ulh1.qlhU);
		IDataProvider targetPortMap = graph.ijb7(Ulh1.Rlhp);
		// In-edges are indexed in list order against the count node.YAp5(), and out-edges against
		// node.XApW(). Fork style 1 always takes the full path below, because it needs the side
		// lists.
		if (sourceGroupMap == null && sourcePortMap == null && targetGroupMap == null && targetPortMap == null && Sjzu() != (UlF0)1)
		{
			eAYX nodeLayout = graph.yj2l(node);
			int index = 0;
			for (Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg)
			{
				RAY7 edgeLayout = graph.Pj2h(inEdge);
				PlacePort(nodeLayout, edgeLayout, 1, index++, node.YAp5(), false);
			}
			index = 0;
			for (Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd)
			{
				RAY7 edgeLayout = graph.Pj2h(outEdge);
				PlacePort(nodeLayout, edgeLayout, 2, index++, node.XApW(), true);
			}
			return;
		}
		XqXT groupedEdges = uhOT.ahOd();
		CAMh sourceGroups = uhOT.ehOg();
		CAMh targetGroups = uhOT.ehOg();
		Phhn sourceGroupLeaders = new Phhn();
		Phhn targetGroupLeaders = new Phhn();
		Phhn northEdges = new Phhn();
		Phhn southEdges = new Phhn();
		Phhn eastEdges = new Phhn();
		Phhn westEdges = new Phhn();
		// The first edge seen with a group id becomes the leader and is classified like any other
		// edge. Later edges with that id join the group's list and are flagged in groupedEdges, so
		// they get no port of their own. The leader is not added to the list.
		for (Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg)
		{
			object groupId = targetGroupMap?.Get(inEdge);
			if (groupId != null)
			{
				Phhn group = (Phhn)targetGroups.Get(groupId);
				if (group == null)
				{
					targetGroups.Set(groupId, new Phhn());
					targetGroupLeaders.Add(inEdge);
				}
				else
				{
					group.Add(inEdge);
					groupedEdges.SetBool(inEdge, true);
				}
			}
			if (!groupedEdges.GetBool(inEdge))
			{
				// northEdges is passed for both direction slots. An in-edge without a side 4 or 8
				// constraint therefore lands in northEdges, and PlaceSide later re-reads its real
				// side.
				Classify(inEdge, node, targetPortMap, northEdges, northEdges, eastEdges, westEdges);
			}
		}
		for (Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd)
		{
			object groupId = sourceGroupMap?.Get(outEdge);
			if (groupId != null)
			{
				Phhn group = (Phhn)sourceGroups.Get(groupId);
				if (group == null)
				{
					sourceGroups.Set(groupId, new Phhn());
					sourceGroupLeaders.Add(outEdge);
				}
				else
				{
					group.Add(outEdge);
					groupedEdges.SetBool(outEdge, true);
				}
			}
			if (!groupedEdges.GetBool(outEdge))
			{
				// Likewise, an out-edge lands in southEdges unless its constraint is side 4 or 8.
				Classify(outEdge, node, sourcePortMap, southEdges, southEdges, eastEdges, westEdges);
			}
		}
		eastEdges.LqOx();
		if (Sjzu() == (UlF0)1)
		{
			if (northEdges.Count > 1)
			{
				IDictionary<object, object> infos = new Bqwq();
				IIterator infoCursor = mqf8.c(gjzO());
				while (infoCursor.HasNext())
				{
					DAEp.UAEg info = (DAEp.UAEg)infoCursor.Next();
					infos[info.a()] = info;
				}
				Phhn laterEdges = new Phhn();
				fqJR edgeCursor = northEdges.thhs();
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					DAEp.UAEg info = (DAEp.UAEg)infos[edge];
					// Entries are keyed by edge through info.a(). A b() below graph.ajKU(node)
					// moves the edge to westEdges, and a b() above it collects the edge in
					// laterEdges. An equal value keeps the edge on side 1.
					if (info.b() < graph.ajKU(node))
					{
						northEdges.Remove(edge);
						westEdges.bqOR(edge);
					}
					else if (info.b() > graph.ajKU(node))
					{
						northEdges.Remove(edge);
						laterEdges.Add(edge);
					}
					edgeCursor.fj57();
				}
				// These edges join eastEdges after eastEdges.LqOx() has already run.
				if (!laterEdges.kqOp())
				{
					eastEdges.WqOY(laterEdges);
				}
			}
			if (southEdges.Count > 1)
			{
				IDictionary<object, object> infos = new Bqwq();
				IIterator infoCursor = mqf8.c(bjzm());
				while (infoCursor.HasNext())
				{
					DAEp.UAEg info = (DAEp.UAEg)infoCursor.Next();
					infos[info.a()] = info;
				}
				Phhn laterEdges = new Phhn();
				fqJR edgeCursor = southEdges.thhs();
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					DAEp.UAEg info = (DAEp.UAEg)infos[edge];
					// Same split as for side 1, using the bjzm() entries.
					if (info.b() < graph.ajKU(node))
					{
						southEdges.Remove(edge);
						westEdges.Add(edge);
					}
					else if (info.b() > graph.ajKU(node))
					{
						southEdges.Remove(edge);
						laterEdges.bqOR(edge);
					}
					edgeCursor.fj57();
				}
				if (!laterEdges.kqOp())
				{
					eastEdges.WqOY(laterEdges);
				}
			}
		}
		// Sides are placed before groups because ApplyGroups copies each leader's finished point
		// to its members.
		PlaceSide(graph, node, northEdges, 1);
		PlaceSide(graph, node, southEdges, 2);
		PlaceSide(graph, node, eastEdges, 4);
		PlaceSide(graph, node, westEdges, 8);
		ApplyGroups(graph, sourceGroupLeaders, sourceGroups, sourceGroupMap, node);
		ApplyGroups(graph, targetGroupLeaders, targetGroups, targetGroupMap, node);
	}

	/// <summary>
	/// If VjIt() is true, or BjIn() is not 1, 2, 4 or 8, the edge joins no list, so no port point
	/// is written for it here.
	/// </summary>
	private void Classify(Edge edge, rAp6 node, IDataProvider portMap, Phhn northEdges, Phhn southEdges, Phhn eastEdges, Phhn westEdges)
	{
		Jlly jlly = (Jlly)portMap?.Get(edge);
		if (jlly == null || jlly.vjIS())
		{
			if (edge.Source == node)
			{
				southEdges.Add(edge);
			}
			else
			{
				northEdges.Add(edge);
			}
			return;
		}
		if (!jlly.VjIt())
		{
			switch ((sbyte)jlly.BjIn())
			{
			case 1:
				northEdges.Add(edge);
				break;
			case 2:
				southEdges.Add(edge);
				break;
			case 4:
				eastEdges.Add(edge);
				break;
			case 8:
				westEdges.Add(edge);
				break;
			}
		}
	}

	private void PlaceSide(LqyC graph, rAp6 node, Phhn edges, sbyte side)
	{
		if (edges.kqOp())
		{
			return;
		}
		eAYX nodeLayout = graph.yj2l(node);
		int index = 0;
		fqJR edgeCursor = edges.thhs();
		while (edgeCursor.vj5N())
		{
			Edge edge = edgeCursor.SjnK;
			RAY7 edgeLayout = graph.Pj2h(edge);
			bool isSource = edge.Source == node;
			sbyte actualSide = side;
			// In lists 1 and 2 the constraint's side overrides the list's side: zllz is read for
			// the source end and QlhH for the target end. The index and count still come from the
			// list.
			if (side == 1 || side == 2)
			{
				Jlly jlly = isSource ? Jlly.zllz(graph, edge) : Jlly.QlhH(graph, edge);
				if (jlly != null)
				{
					actualSide = (sbyte)jlly.BjIn();
				}
			}
			PlacePort(nodeLayout, edgeLayout, actualSide, index++, edges.Count, isSource);
			edgeCursor.fj57();
		}
	}

	private void ApplyGroups(LqyC graph, Phhn leaders, CAMh groups, IDataProvider groupMap, rAp6 node)
	{
		if (leaders.kqOp())
		{
			return;
		}
		fqJR leaderCursor = leaders.thhs();
		while (leaderCursor.vj5N())
		{
			Edge leader = leaderCursor.SjnK;
			// The leader's group list is found again through groupMap. Members leaving the node
			// get the leader's Fja2 value through sjai, and members entering it get the leader's
			// Wjab value through PjaM.
			for (fqJR memberCursor = ((Phhn)groups.Get(groupMap.Get(leader))).thhs(); memberCursor.vj5N(); memberCursor.fj57())
			{
				Edge member = memberCursor.SjnK;
				if (member.Source == node)
				{
					graph.sjai(member, graph.Fja2(leader));
				}
				else
				{
					graph.PjaM(member, graph.Wjab(leader));
				}
			}
			leaderCursor.fj57();
		}
	}

	/// <summary>
	/// Side 1 sits at y = -height/2, side 2 at +height/2, side 4 at x = +width/2 and side 8 at x =
	/// -width/2. Other codes use +height/2 for a source and -height/2 for a target. Example: width
	/// 100, count 3, ratio 0.5 gives offset 16.67 and spacing 33.33, so x = -33.33, 0, 33.33.
	/// </summary>
	private void PlacePort(eAYX nodeLayout, RAY7 edgeLayout, sbyte side, int index, int count, bool isSource)
	{
		double width = nodeLayout.Aj2A;
		double height = nodeLayout.Vj2V;
		fhpl point = fhpl.qhp1;
		if (mode == 1)
		{
			double offset;
			double spacing;
			switch (side)
			{
			case 1:
				offset = UjyY(width, count);
				spacing = ejyu(width, count, offset);
				point = new fhpl(offset + index * spacing - width * 0.5, -height * 0.5);
				break;
			case 2:
				offset = UjyY(width, count);
				spacing = ejyu(width, count, offset);
				point = new fhpl(offset + index * spacing - width * 0.5, height * 0.5);
				break;
			case 4:
				offset = UjyY(height, count);
				spacing = ejyu(height, count, offset);
				point = new fhpl(width * 0.5, offset + index * spacing - height * 0.5);
				break;
			case 8:
				offset = UjyY(height, count);
				spacing = ejyu(height, count, offset);
				point = new fhpl(-width * 0.5, offset + index * spacing - height * 0.5);
				break;
			default:
				offset = UjyY(width, count);
				spacing = ejyu(width, count, offset);
				point = new fhpl(offset + index * spacing - width * 0.5, isSource ? height * 0.5 : -height * 0.5);
				break;
			}
		}
		else if (mode != 0)
		{
			return;
		}
		if (isSource)
		{
			edgeLayout.SourcePoint = point;
		}
		else
		{
			edgeLayout.TargetPoint = point;
		}
	}

	/// <summary>
	/// Spacing works out to b / (c - 1 + 2·ratio), so this margin equals ratio times the spacing.
	/// Ratio 0 puts the outer ports on the corners. A single port is centred.
	/// </summary>
	protected virtual double UjyY(double b, int c)
	{
		if (c <= 1)
		{
			return b * 0.5;
		}
		double num = ljyp();
		return num * (b / ((double)(c - 1) + 2.0 * num));
	}

	/// <summary>
	/// Shares what is left after both margins evenly among the c - 1 gaps.
	/// </summary>
	protected virtual double ejyu(double b, int c, double d)
	{
		if (c <= 1)
		{
			return 0.0;
		}
		return (b - 2.0 * d) / (double)(c - 1);
	}

	public virtual SlFF Djw6
	{
		get
		{
			return (SlFF)mode;
		}
		set
		{
			// The uint cast also rejects negative values, so only 0 and 1 pass.
			if ((uint)value > 1u)
			{
				throw new ArgumentException("Unknown mode: " + (sbyte)value);
			}
			mode = (sbyte)value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual double ljyp()
	{
		return ratio;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void hjy9(double b)
	{
		// Zero is allowed and places the end ports at the node's corners.
		if (b < 0.0)
		{
			throw new ArgumentException("Negative ratio: " + b);
		}
		ratio = b;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual UlF0 Sjzu()
	{
		return (UlF0)forkStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void Njz3(UlF0 b)
	{
		if ((uint)b > 1u)
		{
			throw new ArgumentException("Unknown fork style: " + (sbyte)b);
		}
		forkStyle = (sbyte)b;
	}

	/// <summary>
	/// Read only when the fork style is 1 and side 1 holds more than one edge.
	/// </summary>
	internal virtual IList<object> gjzO()
	{
		return inEdgeData;
	}

	internal virtual void Xjz1(IList<object> b)
	{
		inEdgeData = b;
	}

	/// <summary>
	/// Read only when the fork style is 1 and side 2 holds more than one edge.
	/// </summary>
	internal virtual IList<object> bjzm()
	{
		return outEdgeData;
	}

	internal virtual void ujzp(IList<object> b)
	{
		outEdgeData = b;
	}
}
