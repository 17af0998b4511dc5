/*
 * Lays out labels around one graph node and grows a DAEp bounds object by their extents. The
 * edge-label entry point a(DAEp, GABk, IList, IList) handles one of two cases. Either it takes the
 * single edge named by the node's SlF4 info, or it gathers labels per side (source or target).
 * Each path collects qualifying labels with a reference point each and hands them to
 * ArrangeLabels, which sorts, places, stacks and centres them, then converts them to node-relative
 * coordinates. The overloads a(DAEp) and b(DAEp) add node-label and margin extents. All methods
 * share the node, graph and two providers given to the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class IAEV
	{
		private readonly rAp6 node;
		private readonly LqyC graph;
		/// <summary>
		/// Looked up by node; an SlF4 entry selects the single-edge path and supplies that edge.
		/// </summary>
		private readonly IDataProvider nodeInfos;
		/// <summary>
		/// Read only for target-side labels, where an MlFz entry whose a() is true can veto a
		/// label.
		/// </summary>
		private readonly XqXT edgeInfos;

		internal IAEV(rAp6 node, LqyC graph, IDataProvider nodeInfos, XqXT edgeInfos)
		{
			this.node = node;
			this.graph = graph;
			this.nodeInfos = nodeInfos;
			this.edgeInfos = edgeInfos;
		}

		/// <summary>
		/// Returns at once when the graph has no edge-label provider, and does nothing when
		/// node.EApx() is zero. Source labels are placed before target labels, each only when its
		/// count (YAp5 or XApW) is positive, and both calls extend the same bounds.
		/// </summary>
		internal virtual void a(DAEp bounds, GABk layoutData, IList<object> outEdges, IList<object> inEdges)
		{
			IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
			if (edgeLabels == null)
			{
				return;
			}
			if (node.EApx() != 0)
			{
				if (!HasSingleEdge())
				{
					if (node.YAp5() > 0)
					{
						PlaceSideLabels(bounds, edgeLabels, outEdges, inEdges, layoutData, true);
					}
					if (node.XApW() > 0)
					{
						PlaceSideLabels(bounds, edgeLabels, outEdges, inEdges, layoutData, false);
					}
					return;
				}
				PlaceSingleEdgeLabels(bounds, edgeLabels, layoutData);
			}
		}

		private bool HasSingleEdge()
		{
			return nodeInfos.Get(node) is VlF2.SlF4;
		}

		private void PlaceSingleEdgeLabels(DAEp bounds, IDataProvider edgeLabels, GABk layoutData)
		{
			// The edge comes from the SlF4 entry, so HasSingleEdge must have returned true before
			// this runs.
			Edge edge = ((VlF2.SlF4)nodeInfos.Get(node)).a();
			IDictionary<object, object> positions = new Bqwq();
			IList<object> labels = new Lqf3();
			YlAN[] labelArray = (YlAN[])edgeLabels.Get(edge);
			if (labelArray != null)
			{
				for (int index = 0; index < labelArray.Length; index++)
				{
					YlAN label = labelArray[index];
					nhmK box = label.zj8T;
					// cjMW runs for every label, including ones the checks below skip.
					layoutData.e().cjMW(graph, label, hqSe.nqSg);
					if (!label.mj2H.sjfe())
					{
						continue;
					}
					// A label is kept only when sjfe() holds and both Vj2V and Aj2A of its box are
					// positive; all kept labels share the reference point graph.JjK9(node).
					if (box.Vj2V > 0f)
					{
						if (box.Aj2A > 0f)
						{
							labels.Add(label);
							positions[label] = graph.JjK9(node);
						}
					}
				}
			}
			if (!mqf8.b<object>((ICollection<object>)labels))
			{
				// Alignment 2 makes ArrangeLabels centre the stacked labels on graph.EjKF(node).
				ArrangeLabels(bounds, labels, positions, 2, layoutData);
			}
		}

		private void PlaceSideLabels(DAEp bounds, IDataProvider edgeLabels, IList<object> outEdges, IList<object> inEdges, GABk layoutData, bool atSource)
		{
			IDictionary<object, object> positions = new Bqwq();
			IList<object> labels = new Lqf3();
			IList<object> edgeInfoList;
			if (atSource)
			{
				edgeInfoList = outEdges;
			}
			else
			{
				edgeInfoList = inEdges;
			}
			double edgeCount;
			if (atSource)
			{
				edgeCount = node.YAp5();
			}
			else
			{
				edgeCount = node.XApW();
			}
			// The info-list path needs layoutData.f(node), a non-null list and more than one edge
			// on this side. Otherwise labels are anchored at edge end points reached through the
			// node's own edge cursor.
			if (layoutData.f(node) && edgeInfoList != null && edgeCount > 1d)
			{
				NqCc nodeData = layoutData.c();
				IIterator cursor = mqf8.c<object>(edgeInfoList);
				while (cursor.HasNext())
				{
					DAEp.UAEg info = (DAEp.UAEg)cursor.Next();
					Edge edge = info.a();
					rAp6 end;
					if (atSource)
					{
						end = edge.Source;
					}
					else
					{
						end = edge.Target;
					}
					// When the far end has an SlF4 entry in layoutData.c(), the labels of the edge
					// it names are used instead, while the reference point still comes from info.
					if (nodeData.Get(end) is VlF2.SlF4)
					{
						edge = ((VlF2.SlF4)nodeData.Get(end)).a();
					}
					YlAN[] labelArray = (YlAN[])edgeLabels.Get(edge);
					if (labelArray != null)
					{
						for (int index = 0; index < labelArray.Length; index++)
						{
							YlAN label = labelArray[index];
							nhmK box = label.zj8T;
							layoutData.e().cjMW(graph, label, hqSe.nqSg);
							YlRY parameter = label.mj2H;
							if (!IsPlaceable(box, parameter, edge, atSource))
							{
								continue;
							}
							labels.Add(label);
							fhpl endPoint = GetEndPoint(edge, atSource);
							fhpl infoPoint = info.d();
							EdgeLayoutDescriptor edgeData = layoutData.b(edge);
							double distance;
							if (atSource)
							{
								distance = edgeData.ajN4();
							}
							else
							{
								distance = edgeData.ljNy();
							}
							eAYX nodeBox = graph.yj2l(node);
							// x is pushed past the node box by the edge's distance, on the side
							// away from the end point, unless infoPoint is already farther out.
							// Example: node X 100, width 40, distance 10, infoPoint.X 95. If
							// endPoint.X is 120, x is min(90, 95) = 90; if endPoint.X is 80, x is
							// max(150, 95) = 150.
							if (endPoint.X > infoPoint.X)
							{
								positions[label] = new fhpl(System.Math.Min(nodeBox.X - distance, infoPoint.X), infoPoint.Y);
							}
							else if (endPoint.X < infoPoint.X)
							{
								positions[label] = new fhpl(System.Math.Max(nodeBox.X + nodeBox.Aj2A + distance, infoPoint.X), infoPoint.Y);
							}
							else
							{
								positions[label] = infoPoint;
							}
						}
					}
				}
			}
			else
			{
				fqJR edgeCursor = GetEdgeCursor(atSource);
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					YlAN[] labelArray = (YlAN[])edgeLabels.Get(edge);
					if (labelArray != null)
					{
						for (int index = 0; index < labelArray.Length; index++)
						{
							YlAN label = labelArray[index];
							nhmK box = label.zj8T;
							layoutData.e().cjMW(graph, label, hqSe.nqSg);
							YlRY parameter = label.mj2H;
							if (!IsPlaceable(box, parameter, edge, atSource))
							{
								continue;
							}
							labels.Add(label);
							positions[label] = GetEndPoint(edge, atSource);
						}
					}
					edgeCursor.fj57();
				}
			}
			if (!mqf8.b<object>((ICollection<object>)labels))
			{
				int alignment;
				if (atSource)
				{
					// Source labels use alignment 3 and target labels alignment 1; neither gets a
					// centring offset, which only alignment 2 receives.
					alignment = 3;
				}
				else
				{
					alignment = 1;
				}
				ArrangeLabels(bounds, labels, positions, alignment, layoutData);
			}
		}

		private bool IsPlaceable(nhmK box, YlRY parameter, Edge edge, bool atSource)
		{
			// The negated comparisons also reject NaN sizes, which a plain <= 0 test would let
			// through.
			if (!(box.Aj2A > 0d) || !(box.Vj2V > 0d))
			{
				return false;
			}
			// Source-side labels need only Sjfb(); the MlFz check applies to target-side labels
			// alone.
			if (atSource)
			{
				return parameter.Sjfb();
			}
			object info = edgeInfos.Get(edge);
			bool allowed = true;
			if (info is VlF2.MlFz)
			{
				allowed = !((VlF2.MlFz)info).a();
			}
			// KjfB() accepts a label even when the MlFz entry forbids it; otherwise both the entry
			// and sjfe() must allow it.
			if (parameter.KjfB())
			{
				return true;
			}
			if (!allowed)
			{
				return false;
			}
			return parameter.sjfe();
		}

		private fqJR GetEdgeCursor(bool atSource)
		{
			// The target side uses BApE here and ajbS in GetEndPoint, the source side mApB and
			// wjaN, so a side's cursor and end point stay paired.
			if (!atSource)
			{
				return node.BApE(null);
			}
			return node.mApB(null);
		}

		private fhpl GetEndPoint(Edge edge, bool atSource)
		{
			if (!atSource)
			{
				return graph.ajbS(edge);
			}
			return graph.wjaN(edge);
		}

		private void ArrangeLabels(DAEp bounds, IList<object> labels, IDictionary<object, object> positions, int alignment, GABk layoutData)
		{
			eAYX nodeBox = graph.yj2l(node);
			hqSe side = hqSe.nqSg;
			Eqfc.a(labels, (IComparer<object>)new LabelComparer());
			// Alignments 1 and 2 take the first mode, anchored at bounds.d() with minY fixed
			// there. Any other value, such as 3, takes the second mode, anchored at bounds.b()
			// with maxY fixed there.
			bool stackDown = true;
			if (alignment != 1)
			{
				stackDown = alignment == 2;
			}
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			zh1E boundary;
			if (!stackDown)
			{
				boundary = new zh1E(double.MinValue, double.MaxValue, bounds.b());
				maxY = bounds.b();
			}
			else
			{
				boundary = new zh1E(double.MinValue, double.MaxValue, bounds.d());
				minY = bounds.d();
			}
			double spacing = layoutData.f();
			YlRY previous = null;
			IIterator cursor = mqf8.c<object>(labels);
			while (cursor.HasNext())
			{
				YlAN label = (YlAN)cursor.Next();
				double x = ((fhpl)positions[label]).X;
				YlRY parameter = label.mj2H;
				// When gjfq() differs from the previous label's, the boundary is reset to span the
				// full x range at its NY6w() or BY6y() value before the next label is stacked.
				if (previous != null && previous.gjfq() != parameter.gjfq())
				{
					if (!stackDown)
					{
						boundary.TY6a(double.MinValue, double.MaxValue, boundary.NY6w());
					}
					else
					{
						boundary.TY6a(double.MinValue, double.MaxValue, boundary.BY6y());
					}
				}
				// A negative ejf0() gap counts as zero.
				double gap = System.Math.Max(0d, parameter.ejf0());
				int placement = GetPlacement(label, side);
				double width = label.Aj2A;
				// Placement 3 ends the label gap before x, 2 starts it gap after x, and any other
				// value centres it on x. Example: x 50, width 20, gap 5 gives 25, 55 or 40.
				if (placement != 3)
				{
					if (placement == 2)
					{
						label.Hje1(x + gap, label.Y);
					}
					else
					{
						label.Hje1(x - width * 0.5, label.Y);
					}
				}
				else
				{
					label.Hje1(x - width - gap, label.Y);
				}
				nhmK box = label.zj8T;
				zh1E labelLine;
				double shift;
				// The vertical shift comes from UYvP between the label's box line and the running
				// boundary, adjusted by spacing. The box is then merged into the boundary so the
				// next label is measured against it.
				if (!stackDown)
				{
					labelLine = hA6d.c(box);
					shift = labelLine.UYvP(boundary) - spacing;
				}
				else
				{
					labelLine = hA6d.f(box);
					shift = 0d - boundary.UYvP(labelLine) + spacing;
				}
				label.Hje1(label.X, label.Y + shift);
				if (!stackDown)
				{
					boundary.dYvH(hA6d.f(box));
					minY = boundary.NY6w();
				}
				else
				{
					boundary.KY6z(hA6d.c(box));
					maxY = boundary.BY6y();
				}
				previous = parameter;
			}
			double offset;
			// Example: EjKF 100, minY 40, maxY 80 gives an offset of 100 - 60 = 40.
			if (alignment == 2)
			{
				offset = graph.EjKF(node) - (maxY + minY) * 0.5;
			}
			else
			{
				offset = 0d;
			}
			IIterator finalCursor = mqf8.c<object>(labels);
			while (finalCursor.HasNext())
			{
				YlAN label = (YlAN)finalCursor.Next();
				label.Hje1(label.X, label.Y + offset);
				nhmK box = label.zj8T;
				// Bounds take the box after the offset but before the move to node-relative
				// coordinates, so they stay absolute while each label ends up relative to the node
				// box's X and Y.
				bounds.b(box);
				label.Hje1(label.X - nodeBox.X, label.Y - nodeBox.Y);
			}
		}

		/// <summary>
		/// ArrangeLabels always passes nqSg, so only the cqSx/nqSg and vertical rules can match.
		/// Ljfx() wins over everything, and the rules returning 3 are tested before those returning
		/// 2. For Jjf8 at nqSg, Gjf5 therefore gives 3 even when Ujfc also holds. Any result other
		/// than 2 or 3, including the default 4, is centred.
		/// </summary>
		private int GetPlacement(YlAN label, hqSe side)
		{
			YlRY parameter = label.mj2H;
			if (parameter.Ljfx())
			{
				return 4;
			}
			bool horizontal = side == hqSe.Left || side == hqSe.Right;
			bool vertical = side == hqSe.cqSx || side == hqSe.nqSg;
			if (parameter.Jjf8() && side == hqSe.cqSx && parameter.Ujfc())
			{
				return 3;
			}
			if (parameter.Jjf8() && side == hqSe.nqSg && parameter.Gjf5())
			{
				return 3;
			}
			if (parameter.Ejff() && vertical && parameter.Ujfc())
			{
				return 3;
			}
			if (parameter.yjfZ() && vertical && parameter.Ujfc())
			{
				return 3;
			}
			if (parameter.Jjf8() && side == hqSe.cqSx && parameter.Gjf5())
			{
				return 2;
			}
			if (parameter.Jjf8() && side == hqSe.nqSg && parameter.Ujfc())
			{
				return 2;
			}
			if (parameter.Ejff() && vertical && parameter.Gjf5())
			{
				return 2;
			}
			if (parameter.yjfZ() && vertical && parameter.Gjf5())
			{
				return 2;
			}
			if (parameter.Jjf8() && side == hqSe.Left && parameter.Gjf5())
			{
				return 0;
			}
			if (parameter.Jjf8() && side == hqSe.Right && parameter.Ujfc())
			{
				return 0;
			}
			if (parameter.Ejff() && horizontal && parameter.Ujfc())
			{
				return 0;
			}
			if (parameter.yjfZ() && horizontal && parameter.Gjf5())
			{
				return 0;
			}
			if (parameter.Jjf8() && side == hqSe.Left && parameter.Ujfc())
			{
				return 1;
			}
			if (parameter.Jjf8() && side == hqSe.Right && parameter.Gjf5())
			{
				return 1;
			}
			if (parameter.Ejff() && horizontal && parameter.Gjf5())
			{
				return 1;
			}
			if (parameter.yjfZ() && horizontal && parameter.Ujfc())
			{
				return 1;
			}
			return 4;
		}

		internal virtual void a(DAEp bounds)
		{
			// Each node label's Oje4 rectangle is offset from the node box centre. Example: box X
			// 10 and width 20 give centerX 20, so a BAxN of -5 starts at x 15.
			eAYX nodeBox = graph.yj2l(node);
			IDataProvider nodeLabels = graph.ijb7(DlAc.dlAx);
			if (nodeLabels == null)
			{
				return;
			}
			YlAN[] labelArray = (YlAN[])nodeLabels.Get(node);
			if (labelArray == null)
			{
				return;
			}
			double centerX = nodeBox.X + nodeBox.Aj2A * 0.5;
			double centerY = nodeBox.Y + nodeBox.Vj2V * 0.5;
			for (int index = 0; index < labelArray.Length; index++)
			{
				vAxE rect = labelArray[index].zj8T.Oje4;
				bounds.a(rect.BAxN + centerX, rect.cAx7 + centerY, rect.EhmX, rect.rhmJ);
			}
		}

		internal virtual void b(DAEp bounds)
		{
			// plqu and ilqY move the low x and y edges of the QjaU rectangle out, while ilqO and
			// Mlq3 extend the far sides. Example: X 10, width 30, plqu 2, ilqO 3 give x 8 and
			// width 35. Without margins, bounds are unchanged.
			Wlql margins = Wlql.xlqR(graph, node);
			if (margins != null)
			{
				vAxE rect = graph.QjaU(node);
				bounds.a(rect.X - margins.plqu, rect.Y - margins.ilqY, rect.Width + margins.plqu + margins.ilqO, rect.Height + margins.ilqY + margins.Mlq3);
			}
		}

		private sealed class LabelComparer : IComparer<object>
		{
			public int Compare(object x, object y)
			{
				YlAN first = (YlAN)x;
				YlAN second = (YlAN)y;
				YlRY firstParameter = first.mj2H;
				YlRY secondParameter = second.mj2H;
				// Labels with equal gjfq() rank Ljfx as -1, Ujfc as 0 and others as 1. Labels with
				// different gjfq() rank Sjfb as 1, sjfe as 0 and others as -1, and aA0I.a compares
				// the two ranks.
				if (firstParameter.gjfq() == secondParameter.gjfq())
				{
					int firstRank = (!firstParameter.Ljfx()) ? ((!firstParameter.Ujfc()) ? 1 : 0) : (-1);
					int secondRank = (!secondParameter.Ljfx()) ? ((!secondParameter.Ujfc()) ? 1 : 0) : (-1);
					return aA0I.a(firstRank, secondRank);
				}
				int firstSide = firstParameter.Sjfb() ? 1 : (firstParameter.sjfe() ? 0 : (-1));
				int secondSide = secondParameter.Sjfb() ? 1 : (secondParameter.sjfe() ? 0 : (-1));
				return aA0I.a(firstSide, secondSide);
			}
		}
	}
}
