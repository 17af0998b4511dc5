/*
 * Computes the minimum horizontal distance between two neighbouring entries of a layer, with
 * either neighbour possibly null. QjrG classifies each node's HierarchicNodeType into a numeric
 * kind, gathering its extent, an offset from a, and edge segment lengths along the way. It then
 * picks a distance from the pair of kinds, the three spacing settings and per-edge or group
 * descriptors. Initialize must run first so that graphInfo and proxyInfo reflect the current
 * graph.
 */
using System;

namespace qAP9
{
	public class wlS1 : wqHl
	{
		/// <summary>
		/// Spacing defaults are 30 between plain nodes, 15 between a node and an edge element and
		/// 10 between edge elements. The setters accept zero but reject negatives.
		/// </summary>
		private double nodeToNodeDistance;

		private double nodeToEdgeDistance;

		private double edgeToEdgeDistance;

		private double minimumFirstSegmentLength;

		/// <summary>
		/// Passed to jqpu.a, which decides whether a pair is measured by GetAdjacentDistance;
		/// toggled through LY3d.
		/// </summary>
		private bool optionEnabled;

		/// <summary>
		/// Both values are replaced on each Initialize; proxyInfo may stay null, and QjrG then
		/// treats no pair as sharing a proxy.
		/// </summary>
		private KqGK graphInfo;

		private jqed proxyInfo;

		public wlS1()
		{
			nodeToNodeDistance = 30.0;
			nodeToEdgeDistance = 15.0;
			edgeToEdgeDistance = 10.0;
			minimumFirstSegmentLength = 15.0;
		}

		/// <summary>
		/// The base gap is edgeToEdgeDistance when both nodes are bends and nodeToEdgeDistance
		/// otherwise. To it is added the larger overlap of one node's extent past half the other's
		/// rjam width, corrected by the jqpu.a offsets. Example: base 15, ilqO 20, rjam(second) 10,
		/// offset 0 gives 15; plqu 5, rjam(first) 4, offset 0 gives 3. The result is 15 + 15 = 30.
		/// </summary>
		private double GetAdjacentDistance(rAp6 first, rAp6 second, LqyC graph, pVhg layoutData)
		{
			bool firstBefore = graph.rjaO(first) < graph.rjaO(second);
			double firstOffset = jqpu.a(first, graph, !firstBefore, layoutData, false);
			double secondOffset = jqpu.a(second, graph, firstBefore, layoutData, true);
			oVhv firstData = layoutData.rjgw(first);
			oVhv secondData = layoutData.rjgw(second);
			Wlql firstExtent = GetExtent(firstData);
			Wlql secondExtent = GetExtent(secondData);
			return ((firstData.Wjg7 == HierarchicNodeType.Bend && secondData.Wjg7 == HierarchicNodeType.Bend) ? edgeToEdgeDistance : nodeToEdgeDistance) + Math.Max(firstExtent.ilqO - graph.rjam(second) / 2.0 - secondOffset, secondExtent.plqu - graph.rjam(first) / 2.0 + firstOffset);
		}

		/// <summary>
		/// The rules below are checked in order, and the first one that returns wins. A kind pair
		/// not caught by its group rule falls through to the later generic rules.
		/// </summary>
		public virtual double QjrG(LqyC c, UVhs d, pVhg e, rAp6 f, rAp6 g)
		{
			// A missing neighbour yields only the other node's own extent on the facing side, and
			// 0 when both are missing.
			if (f == null && g == null)
			{
				return 0.0;
			}
			if (f == null)
			{
				return GetExtent(e.rjgw(g)).plqu;
			}
			if (g == null)
			{
				return GetExtent(e.rjgw(f)).ilqO;
			}
			if (jqpu.a(c, e, f, g, optionEnabled, graphInfo))
			{
				return GetAdjacentDistance(f, g, c, e);
			}
			oVhv firstData = e.rjgw(f);
			oVhv secondData = e.rjgw(g);
			// Two side proxies with the same ujgg and an equal non-null side group may touch.
			if (AreSameGroupProxies(f, firstData, g, secondData, e))
			{
				return 0.0;
			}
			double firstExtent = 0.0;
			double secondExtent = 0.0;
			double firstOffset = 0.0;
			double secondOffset = 0.0;
			sbyte firstKind;
			sbyte secondKind;
			double segmentLength = 0.0;
			zaldaNia.Algorithms.Edge firstEdge = null;
			zaldaNia.Algorithms.Edge secondEdge = null;
			// Kind codes: 0 for plain nodes (which also take their ilqO extent), 1 for edge
			// elements, 2 for labels and 3 for group layer dummies. For this first node, 4 means
			// GroupBegin and 5 means GroupEnd (measured by its group node's extent); 6 and 7 are
			// the group begin and end proxies.
			switch (firstData.Wjg7)
			{
			case HierarchicNodeType.GroupBegin:
				{
					firstKind = 4;
					break;
				}
			case HierarchicNodeType.GroupEnd:
				{
					firstExtent = GetExtent(e.rjgw(firstData.kjge())).ilqO;
					firstKind = 5;
					break;
				}
			case HierarchicNodeType.GroupBeginProxy:
				{
					firstKind = 6;
					firstOffset = a(f, firstData, e);
					break;
				}
			case HierarchicNodeType.GroupEndProxy:
				{
					firstKind = 7;
					firstOffset = a(f, firstData, e);
					break;
				}
			case HierarchicNodeType.SourceSideProxy:
				{
					firstEdge = firstData.Yjgo();
					// Only when the proxy sits next to its own ujgg node does the edge's ula6 data
					// supply a segment length; the XOR with njtM chooses between ljNy and ajN4.
					if (firstData.ujgg() == g)
					{
						ula6 firstSourceLengths = e.Ajgf(firstEdge).SjtE();
						if (firstSourceLengths != null)
						{
							if ((f.YAp5() == 0) ^ e.Ajgf(firstEdge).njtM())
							{
								segmentLength = firstSourceLengths.ljNy();
							}
							else
							{
								segmentLength = firstSourceLengths.ajN4();
							}
						}
					}
					firstKind = 1;
					firstOffset = a(f, firstData, e);
					break;
				}
			case HierarchicNodeType.TargetSideProxy:
				{
					firstEdge = firstData.Yjgo();
					ula6 firstTargetLengths = e.Ajgf(firstEdge).SjtE();
					if (firstTargetLengths != null && firstData.ujgg() == g)
					{
						if ((firstEdge.Source == g) ^ e.Ajgf(firstEdge).njtM())
						{
							segmentLength = firstTargetLengths.ljNy();
						}
						else
						{
							segmentLength = firstTargetLengths.ajN4();
						}
					}
					firstKind = 1;
					firstOffset = a(f, firstData, e);
					break;
				}
			case HierarchicNodeType.Bend:
			case HierarchicNodeType.SourcePortProxy:
			case HierarchicNodeType.TargetPortProxy:
			case HierarchicNodeType.SameLayerProxy:
				{
					firstEdge = firstData.Yjgo();
					firstKind = 1;
					firstOffset = a(f, firstData, e);
					break;
				}
			case HierarchicNodeType.SourceBackLoopProxy:
			case HierarchicNodeType.TargetBackLoopProxy:
			case HierarchicNodeType.BendProxy:
				{
					firstKind = 1;
					firstOffset = a(f, firstData, e);
					break;
				}
			case HierarchicNodeType.Label:
				{
					firstKind = 2;
					break;
				}
			case HierarchicNodeType.GroupLayerDummy:
				{
					firstKind = 3;
					break;
				}
			default:
				{
					firstExtent = GetExtent(firstData).ilqO;
					firstKind = 0;
					break;
				}
			}
			// Mirror of the first switch with GroupBegin and GroupEnd swapped, so kind 4 means
			// GroupEnd here and kind 5 means GroupBegin, measured by its plqu extent.
			switch (secondData.Wjg7)
			{
			case HierarchicNodeType.GroupEnd:
				{
					secondKind = 4;
					break;
				}
			case HierarchicNodeType.GroupBegin:
				{
					secondExtent = GetExtent(e.rjgw(secondData.kjge())).plqu;
					secondKind = 5;
					break;
				}
			case HierarchicNodeType.GroupBeginProxy:
				{
					secondKind = 6;
					secondOffset = a(g, secondData, e);
					break;
				}
			case HierarchicNodeType.GroupEndProxy:
				{
					secondKind = 7;
					secondOffset = a(g, secondData, e);
					break;
				}
			case HierarchicNodeType.SourceSideProxy:
				{
					secondEdge = secondData.Yjgo();
					// When both nodes set a segment length, this second assignment replaces the
					// first.
					if (secondData.ujgg() == f)
					{
						ula6 secondSourceLengths = e.Ajgf(secondEdge).SjtE();
						if (secondSourceLengths != null)
						{
							if ((g.YAp5() == 0) ^ e.Ajgf(secondEdge).njtM())
							{
								segmentLength = secondSourceLengths.ljNy();
							}
							else
							{
								segmentLength = secondSourceLengths.ajN4();
							}
						}
					}
					secondKind = 1;
					secondOffset = a(g, secondData, e);
					break;
				}
			case HierarchicNodeType.TargetSideProxy:
				{
					secondEdge = secondData.Yjgo();
					ula6 secondTargetLengths = e.Ajgf(secondEdge).SjtE();
					if (secondTargetLengths != null && secondData.ujgg() == f)
					{
						if ((secondEdge.Source == f) ^ e.Ajgf(secondEdge).njtM())
						{
							segmentLength = secondTargetLengths.ljNy();
						}
						else
						{
							segmentLength = secondTargetLengths.ajN4();
						}
					}
					secondKind = 1;
					secondOffset = a(g, secondData, e);
					break;
				}
			case HierarchicNodeType.Bend:
			case HierarchicNodeType.SourcePortProxy:
			case HierarchicNodeType.TargetPortProxy:
			case HierarchicNodeType.SameLayerProxy:
				{
					secondEdge = secondData.Yjgo();
					secondKind = 1;
					secondOffset = a(g, secondData, e);
					break;
				}
			case HierarchicNodeType.SourceBackLoopProxy:
			case HierarchicNodeType.TargetBackLoopProxy:
			case HierarchicNodeType.BendProxy:
				{
					secondKind = 1;
					secondOffset = a(g, secondData, e);
					break;
				}
			case HierarchicNodeType.Label:
				{
					secondKind = 2;
					break;
				}
			case HierarchicNodeType.GroupLayerDummy:
				{
					secondKind = 3;
					break;
				}
			default:
				{
					secondExtent = GetExtent(secondData).plqu;
					secondKind = 0;
					break;
				}
			}
			rAp6 firstProxy = ((proxyInfo != null) ? proxyInfo.a(f, firstData) : null);
			rAp6 secondProxy = ((proxyInfo != null) ? proxyInfo.a(g, secondData) : null);
			bool sameProxy = firstProxy != null && firstProxy == secondProxy;
			// Example: with no insets and no border the distance is max(0, 30) − 0.5·(40 − 20) =
			// 20 for rjam widths 40 and 20. Results at or below zero become 0.
			if (firstKind == 4 && secondKind == 4)
			{
				IDataProvider insetsProvider = c.ijb7(LlQv.YlQb);
				IDataProvider borderProvider = c.ijb7(LlQv.TlQ2);
				Bhm5 groupInsets = null;
				if (insetsProvider != null)
				{
					groupInsets = (Bhm5)insetsProvider.Get(firstData.kjge());
				}
				Insets groupBorder = null;
				if (borderProvider != null)
				{
					groupBorder = gqw7.a(borderProvider.Get(firstData.kjge()));
				}
				double groupDistance = Math.Max((groupInsets != null) ? groupInsets.EhmX : 0.0, (groupBorder != null) ? (groupBorder.Left + groupBorder.Right) : nodeToNodeDistance) - 0.5 * (c.rjam(f) - c.rjam(g));
				if (!(groupDistance > 0.0))
				{
					return 0.0;
				}
				return groupDistance;
			}
			// Without a border provider this rule returns nothing, and the pair continues to the
			// later checks.
			if (firstKind == 4 || secondKind == 4)
			{
				IDataProvider borderProvider = c.ijb7(LlQv.TlQ2);
				if (borderProvider != null)
				{
					if (firstKind == 4)
					{
						Insets firstBorder = gqw7.a(borderProvider.Get(firstData.kjge()));
						return Math.Max(0.0, secondExtent + ((firstBorder == null) ? 0.0 : firstBorder.Left) - c.rjam(f));
					}
					if (secondKind == 4)
					{
						Insets secondBorder = gqw7.a(borderProvider.Get(secondData.kjge()));
						return Math.Max(0.0, firstExtent + ((secondBorder == null) ? 0.0 : secondBorder.Right) - c.rjam(g));
					}
				}
			}
			// The group's bYHC spacing raises the base distance; a pair of kind 5 with kind 3, 5,
			// 6 or 7 does not return here.
			if (firstKind == 5 || secondKind == 5)
			{
				oVhv groupData = ((firstKind == 5) ? e.rjgw(firstData.kjge()) : e.rjgw(secondData.kjge()));
				llfP groupDescriptor = groupData.UjgD();
				double groupSpacing = ((groupDescriptor != null) ? groupDescriptor.bYHC() : 0.0);
				if (secondKind == 1 || firstKind == 1)
				{
					return firstExtent + secondExtent + Math.Max(Math.Max(nodeToEdgeDistance, groupSpacing) + secondOffset + firstOffset, segmentLength);
				}
				if (secondKind == 2 || firstKind == 2)
				{
					return firstExtent + secondExtent + Math.Max(nodeToNodeDistance, groupSpacing);
				}
				if (secondKind == 0 || firstKind == 0)
				{
					// Inside a shared proxy the larger yYmD descriptor value replaces the spacing
					// settings.
					double nodeSpacing = (sameProxy ? GetMaxDescriptorValue(groupData, (firstKind == 5) ? secondData : firstData, e) : Math.Max(nodeToNodeDistance, groupSpacing));
					return firstExtent + secondExtent + nodeSpacing;
				}
			}
			// Kinds 6 and 7 have no extent of their own, so only a plain node's extent (or, for 7,
			// a kind 5 extent) adds to the gap.
			if (firstKind == 6 || secondKind == 6)
			{
				if (firstKind == 0 || secondKind == 0)
				{
					return nodeToEdgeDistance + firstExtent + secondExtent + secondOffset + firstOffset;
				}
				return edgeToEdgeDistance + secondOffset + firstOffset;
			}
			if (firstKind == 7 || secondKind == 7)
			{
				if (firstKind == 0 || secondKind == 0 || firstKind == 5 || secondKind == 5)
				{
					return nodeToEdgeDistance + firstExtent + secondExtent + secondOffset + firstOffset;
				}
				return edgeToEdgeDistance + secondOffset + firstOffset;
			}
			if (firstKind == secondKind)
			{
				if (firstKind == 1)
				{
					// Edge elements keep at least edgeToEdgeDistance, raised by either edge's bYHC
					// and by any segment length.
					double edgeDistance = edgeToEdgeDistance;
					if (firstEdge != null)
					{
						EqhX firstEdgeData = e.Ajgf(firstEdge);
						if (firstEdgeData != null)
						{
							ula6 firstEdgeLengths = firstEdgeData.SjtE();
							if (firstEdgeLengths != null)
							{
								edgeDistance = Math.Max(edgeDistance, firstEdgeLengths.bYHC());
							}
						}
					}
					if (secondEdge != null)
					{
						EqhX secondEdgeData = e.Ajgf(secondEdge);
						if (secondEdgeData != null)
						{
							ula6 secondEdgeLengths = secondEdgeData.SjtE();
							if (secondEdgeLengths != null)
							{
								edgeDistance = Math.Max(edgeDistance, secondEdgeLengths.bYHC());
							}
						}
					}
					return Math.Max(segmentLength, edgeDistance) + secondOffset + firstOffset;
				}
				// Two labels or two group layer dummies may overlap.
				if (firstKind == 2 || firstKind == 3)
				{
					return 0.0;
				}
				// Also reached by two kind 5 nodes, which here get nodeToNodeDistance unless they
				// share a proxy.
				double sameKindDistance = (sameProxy ? GetMaxDescriptorValue(firstData, secondData, e) : nodeToNodeDistance);
				return firstExtent + secondExtent + sameKindDistance;
			}
			// A label next to anything of another kind adds no spacing.
			if (firstKind == 2 || secondKind == 2)
			{
				return 0.0;
			}
			// Mixed kinds fall back to node-to-edge spacing, or to 0 when a group layer dummy is
			// involved, still raised by the edges' bYHC and the segment length.
			double edgeSpacing = ((firstKind == 3 || secondKind == 3) ? 0.0 : nodeToEdgeDistance);
			if (firstEdge != null)
			{
				EqhX firstData2 = e.Ajgf(firstEdge);
				if (firstData2 != null)
				{
					ula6 firstLengths = firstData2.SjtE();
					if (firstLengths != null)
					{
						edgeSpacing = Math.Max(edgeSpacing, firstLengths.bYHC());
					}
				}
			}
			if (secondEdge != null)
			{
				EqhX secondData2 = e.Ajgf(secondEdge);
				if (secondData2 != null)
				{
					ula6 secondLengths = secondData2.SjtE();
					if (secondLengths != null)
					{
						edgeSpacing = Math.Max(edgeSpacing, secondLengths.bYHC());
					}
				}
			}
			return firstExtent + secondExtent + Math.Max(segmentLength, edgeSpacing) + secondOffset + firstOffset;
		}

		private double GetMaxDescriptorValue(oVhv firstData, oVhv secondData, pVhg layoutData)
		{
			return Math.Max(GetDescriptorValue(firstData, layoutData), GetDescriptorValue(secondData, layoutData));
		}

		/// <summary>
		/// For group nodes and group proxies the descriptor is read from the group node given by
		/// kjge. A missing descriptor counts as 0.
		/// </summary>
		private double GetDescriptorValue(oVhv nodeData, pVhg layoutData)
		{
			llfP descriptor;
			if (nodeData.Wjg7 == HierarchicNodeType.GroupBeginProxy || nodeData.Wjg7 == HierarchicNodeType.GroupEndProxy || nodeData.Wjg7 == HierarchicNodeType.GroupBegin || nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
			{
				descriptor = layoutData.rjgw(nodeData.kjge()).UjgD();
			}
			else
			{
				descriptor = nodeData.UjgD();
			}
			if (descriptor == null)
			{
				return 0.0;
			}
			return descriptor.yYmD();
		}

		private static bool AreSameGroupProxies(rAp6 first, oVhv firstData, rAp6 second, oVhv secondData, pVhg layoutData)
		{
			if ((firstData.Wjg7 != HierarchicNodeType.SourceSideProxy && firstData.Wjg7 != HierarchicNodeType.TargetSideProxy) || (secondData.Wjg7 != HierarchicNodeType.SourceSideProxy && secondData.Wjg7 != HierarchicNodeType.TargetSideProxy))
			{
				return false;
			}
			if (firstData.ujgg() != secondData.ujgg())
			{
				return false;
			}
			object group = GetSideGroup(first, firstData, layoutData);
			if (group != null)
			{
				return group.Equals(GetSideGroup(second, secondData, layoutData));
			}
			return false;
		}

		/// <summary>
		/// Chooses the edge data's Fjt2 or vjte according to which degree is zero; a proxy with
		/// both degrees nonzero throws.
		/// </summary>
		private static object GetSideGroup(rAp6 node, oVhv nodeData, pVhg layoutData)
		{
			if (node.XApW() == 0)
			{
				return layoutData.Ajgf(rlDQ.MlDz(nodeData.Yjgo(), layoutData)).Fjt2();
			}
			if (node.YAp5() == 0)
			{
				return layoutData.Ajgf(rlDQ.MlDz(nodeData.Yjgo(), layoutData)).vjte();
			}
			throw new InvalidOperationException("Side proxy with indegree and outdegree > 0");
		}

		internal static double a(rAp6 A_0, oVhv A_1, pVhg A_2)
		{
			return Rl8D.a(A_0, A_1, A_2);
		}

		/// <summary>
		/// The cast requires every node data passed in to be an xq33, otherwise an
		/// InvalidCastException is thrown.
		/// </summary>
		private static Wlql GetExtent(oVhv nodeData)
		{
			return ((xq33)nodeData).p();
		}

		public virtual bool SY3c()
		{
			return optionEnabled;
		}

		public virtual void LY3d(bool c)
		{
			optionEnabled = c;
		}

		public virtual double zY3g()
		{
			return nodeToNodeDistance;
		}

		public virtual void KY35(double c)
		{
			if (!(c < 0.0))
			{
				nodeToNodeDistance = c;
				return;
			}
			throw new ArgumentException("Minimum distance should be non-negative: " + c.ToString());
		}

		public virtual double GY3W()
		{
			return nodeToEdgeDistance;
		}

		public virtual void mY3X(double c)
		{
			if (!(c < 0.0))
			{
				nodeToEdgeDistance = c;
				return;
			}
			throw new ArgumentException("Minimum distance should be non-negative: " + c.ToString());
		}

		public virtual double QY3K()
		{
			return edgeToEdgeDistance;
		}

		public virtual void eY3C(double c)
		{
			if (!(c < 0.0))
			{
				edgeToEdgeDistance = c;
				return;
			}
			throw new ArgumentException("Minimum distance should be non-negative: " + c.ToString());
		}

		public virtual void TjeK(LqyC c, TVhJ d, pVhg e)
		{
		}

		/// <summary>
		/// Refreshes the per-graph data used by QjrG; TjeK does nothing.
		/// </summary>
		public virtual void Initialize(LqyC c, TVhJ d, pVhg e)
		{
			graphInfo = KqGK.a(c);
			proxyInfo = jqed.a(c);
		}

		public virtual double ljNy()
		{
			return minimumFirstSegmentLength;
		}

		/// <summary>
		/// Same non-negative rule as the spacing setters; zero is accepted.
		/// </summary>
		public virtual void OjNS(double c)
		{
			if (!(c < 0.0))
			{
				minimumFirstSegmentLength = c;
				return;
			}
			throw new ArgumentException("Minimum first segment length must be non-negative: " + c.ToString());
		}
	}
}
