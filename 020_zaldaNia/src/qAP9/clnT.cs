/*
 * Works out the minimum horizontal gap between two neighbouring entries of a layer, where either
 * neighbour may be null, by combining four helper calculators. Initialize passes the configured
 * distances and the compaction flag to the helpers. It also reads an optional border-line minimum
 * and the group and distance lookups from the graph, so it must run before QjrG. QjrG first checks
 * for cases that return early. Otherwise it picks a close or base distance, raises it with the
 * border, extra and provider distances, and then adds port-constraint space from
 * GetAdditionalDistance. TjeK forwards to every helper.
 */
using System;
using System.Linq;
using zaldaNia.Algorithms;
namespace qAP9
{
    public class clnT : wqHl
    {
        /// <summary>
        /// Stays 0 unless Initialize finds the border-line data provider; ignored for neighbours in
        /// the same group.
        /// </summary>
        private double minBorderLineDistance;
        private bool compactionEnabled;
        private KqGK distanceProvider;
        private jqed groupLookup;
        private wlS1 baseCalculator;
        private Aq9O closeCalculator;
        private VqHh borderCalculator;
        private fVzZ extraCalculator;
        private bool separatePartitions;
        /// <summary>
        /// Distance defaults; setters reject negatives, and baseCalculator receives the current
        /// values only inside Initialize.
        /// </summary>
        private double nodeDistance = 30;
        private double nodeEdgeDistance = 15;
        private double edgeDistance = 20;
        private bool closeDistanceEnabled = true;
        public clnT()
        {
            baseCalculator = new wlS1();
            closeCalculator = new Aq9O();
            borderCalculator = new VqHh();
            extraCalculator = new fVzZ();
        }
        public virtual void Initialize(LqyC c, TVhJ d, pVhg e)
        {
            // The distances are copied at this point, so later calls to eY3C, KY35 or mY3X reach
            // baseCalculator only on the next Initialize.
            baseCalculator.eY3C(QY3K());
            baseCalculator.KY35(zY3g());
            baseCalculator.mY3X(GY3W());
            baseCalculator.LY3d(SY3c());
            baseCalculator.Initialize(c, d, e);
            // Close spacing is capped by the larger of edge and node-edge distance; with defaults
            // 20 and 15 it gets 20.
            closeCalculator.a(Math.Max(QY3K(), GY3W()));
            closeCalculator.Initialize(c, d, e);
            borderCalculator.Initialize(c, d, e);
            borderCalculator.a(SY3c());
            extraCalculator.Initialize(c, d, e);
            IDataProvider borderLineData = c.ijb7("y.layout.hierarchic.incremental.HierarchicLayouter.minBorderLineDist");
            // Without this provider the previous value stays, which is 0 on a new instance.
            if (borderLineData != null)
            {
                minBorderLineDistance = borderLineData.GetDouble(c);
            }
            distanceProvider = KqGK.a(c);
            groupLookup = jqed.a(c);
        }
        public virtual void TjeK(LqyC c, TVhJ d, pVhg e)
        {
            baseCalculator.TjeK(c, d, e);
            closeCalculator.TjeK(c, d, e);
            borderCalculator.TjeK(c, d, e);
            extraCalculator.TjeK(c, d, e);
        }
        public virtual bool lY3N()
        {
            return closeDistanceEnabled;
        }
        public virtual void yY37(bool c)
        {
            closeDistanceEnabled = c;
        }
        public virtual bool SY3c()
        {
            return compactionEnabled;
        }
        /// <summary>
        /// Unlike the distance setters, compaction is pushed to the helpers at once; the null
        /// checks allow calls before the constructor has created them.
        /// </summary>
        public virtual void LY3d(bool c)
        {
            compactionEnabled = c;
            if (baseCalculator != null)
            {
                baseCalculator.LY3d(c);
            }
            if (borderCalculator != null)
            {
                borderCalculator.a(c);
            }
        }
        /// <summary>
        /// Extra space added on top of the computed gap for port constraints on the two neighbours.
        /// Types 8/9 count twice, types 3/2 count once, and type 15 adds twice the largest scaled
        /// port value among its edges to the other neighbour.
        /// </summary>
        private double GetAdditionalDistance(LqyC graph, pVhg layoutData, rAp6 left, rAp6 right)
        {
            double distance = (double)0;
            bool leftCounted = false;
            if (left != null)
            {
                oVhv leftData = layoutData.rjgw(left);
                sbyte leftType = (sbyte)leftData.Wjg7;
                bool leftBothSides = leftType == 8 || leftType == 9;
                if (leftBothSides || leftType == 3 || leftType == 2)
                {
                    rAp6 opposite = leftData.ujgg();
                    Edge edge = leftData.Yjgo();
                    EqhX edgeData = layoutData.Ajgf(edge);
                    ula6 portInfo = edgeData.SjtE();
                    // Only counted when left lies before its opposite node by ajKU, so a pair is
                    // charged from the side facing the other neighbour.
                    if (portInfo != null && graph.ajKU(left) < graph.ajKU(opposite))
                    {
                        UlwE constraint = portInfo.zj7c;
                        // Types 8/9 test aYpB, type 3 tests PYpk and type 2 tests HYpM; each must
                        // equal 1.
                        bool applies = (leftBothSides && constraint.aYpB() == (alDJ)1) || (leftType == 3 && constraint.PYpk() == (alDJ)1) || (leftType == 2 && constraint.HYpM() == (alDJ)1);
                        if (applies)
                        {
                            double scaled = GetScaledDistance(edgeData);
                            // E.g. Rl8D.a returning 10 gives 10/√2 ≈ 7.07, or ≈ 14.14 for types
                            // 8/9.
                            distance += leftBothSides ? ((double)2 * scaled) : scaled;
                        }
                    }
                }
                else if (leftType == 15 && right != null)
                {
                    double maxDistance = (double)0;
                    for (HhGx cell = leftData.ljgM(); cell != null; cell = cell.ShGg())
                    {
                        Edge edge = (Edge)cell.AhGX;
                        // An edge is relevant when it ends at right or is right's own Yjgo edge.
                        if ((object)right == edge.Target || (object)right == edge.Source || IsOwnEdge(right, edge, layoutData))
                        {
                            ula6 portInfo = layoutData.Ajgf(edge).SjtE();
                            if (portInfo != null && (portInfo.zj7c.PYpk() == (alDJ)1 || portInfo.zj7c.PYpk() == (alDJ)2))
                            {
                                double scaled = Math.Max((double)0, portInfo.kYOe() / Sqrt2);
                                maxDistance = Math.Max(maxDistance, scaled);
                                // Set only when a qualifying edge was found, so the mirrored
                                // type-15 branch below does not charge the same pair again.
                                leftCounted = true;
                            }
                        }
                    }
                    distance += (double)2 * maxDistance;
                }
            }
            if (right != null)
            {
                oVhv rightData = layoutData.rjgw(right);
                sbyte rightType = (sbyte)rightData.Wjg7;
                bool rightBothSides = rightType == 8 || rightType == 9;
                if (rightBothSides || rightType == 3 || rightType == 2)
                {
                    rAp6 opposite = rightData.ujgg();
                    Edge edge = rightData.Yjgo();
                    EqhX edgeData = layoutData.Ajgf(edge);
                    ula6 portInfo = edgeData.SjtE();
                    // Mirror of the left case: right must lie after its opposite node by ajKU.
                    if (portInfo != null && graph.ajKU(right) > graph.ajKU(opposite))
                    {
                        UlwE constraint = portInfo.zj7c;
                        bool applies = (rightBothSides && constraint.aYpB() == (alDJ)1) || (rightType == 3 && constraint.PYpk() == (alDJ)1) || (rightType == 2 && constraint.HYpM() == (alDJ)1);
                        if (applies)
                        {
                            double scaled = GetScaledDistance(edgeData);
                            distance += rightBothSides ? ((double)2 * scaled) : scaled;
                        }
                    }
                }
                else if (rightType == 15 && left != null && !leftCounted)
                {
                    double maxDistance = (double)0;
                    for (HhGx cell = rightData.ljgM(); cell != null; cell = cell.ShGg())
                    {
                        Edge edge = (Edge)cell.AhGX;
                        if ((object)left == edge.Target || (object)left == edge.Source || IsOwnEdge(left, edge, layoutData))
                        {
                            ula6 portInfo = layoutData.Ajgf(edge).SjtE();
                            if (portInfo != null && (portInfo.zj7c.PYpk() == (alDJ)1 || portInfo.zj7c.PYpk() == (alDJ)2))
                            {
                                double scaled = Math.Max((double)0, portInfo.kYOe() / Sqrt2);
                                maxDistance = Math.Max(maxDistance, scaled);
                            }
                        }
                    }
                    distance += (double)2 * maxDistance;
                }
            }
            return distance;
        }
        /// <summary>
        /// True only for node types 8, 9, 10, 15 and 17 whose Yjgo edge is this edge; every other
        /// type returns false.
        /// </summary>
        private static bool IsOwnEdge(rAp6 node, Edge edge, pVhg layoutData)
        {
            oVhv nodeData = layoutData.rjgw(node);
            switch ((sbyte)nodeData.Wjg7)
            {
                case 8:
                case 9:
                case 10:
                case 15:
                case 17:
                    return nodeData.Yjgo() == edge;
                default:
                    return false;
            }
        }
        private static double GetScaledDistance(EqhX edgeData)
        {
            // Negative Rl8D.a results clamp to 0, so the added distance is never negative.
            return Math.Max((double)0, Rl8D.a(edgeData) / Sqrt2);
        }
        /// <summary>
        /// Fetches the provider from the graph on each call instead of using the field set in
        /// Initialize.
        /// </summary>
        private static double GetProviderDistance(LqyC graph, pVhg layoutData, rAp6 left, rAp6 right)
        {
            KqGK provider = KqGK.a(graph);
            return (provider == null) ? ((double)0) : provider.a(graph, layoutData, left, right);
        }
        public virtual double QjrG(
            [NotNull]LqyC graph,
            [NotNull]UVhs layer,
            [NotNull]pVhg ldp,
            [CanBeNull]rAp6 left,
            [CanBeNull]rAp6 right
            )
        {
            oVhv leftData = (left == null) ? null : ldp.rjgw(left);
            oVhv rightData = (right == null) ? null : ldp.rjgw(right);
            // When exactly one neighbour exists and it is type 15 or 16, the gap is the edge
            // distance plus its node extra, and every helper is skipped. With both null, the
            // method falls through.
            if (left == null || right == null)
            {
                if (left != null && (leftData.Wjg7 == (HierarchicNodeType)15 || leftData.Wjg7 == (HierarchicNodeType)16))
                {
                    return QY3K() + GetNodeExtra(left, leftData, ldp);
                }
                if (right != null && (rightData.Wjg7 == (HierarchicNodeType)15 || rightData.Wjg7 == (HierarchicNodeType)16))
                {
                    return QY3K() + GetNodeExtra(right, rightData, ldp);
                }
            }
            // A type-1 node with rjam below 1 next to a type-2 node needs no gap when both hang
            // off one shared type-6/7 node.
            if (IsNextToSmallNode(ldp, left, right, graph) && (ShareSingleSource(ldp, left, right) || ShareSingleTarget(ldp, left, right)))
            {
                return (double)0;
            }
            // With separatePartitions on, neighbours whose partitions differ by wYUV get gap 0.
            if (separatePartitions && left != null && right != null)
            {
                NlyK leftPartition = leftData.qjgI();
                NlyK rightPartition = rightData.qjgI();
                if (leftPartition != null && rightPartition != null && leftPartition.wYUV() != rightPartition.wYUV())
                {
                    return (double)0;
                }
            }
            bool compact = jqpu.a(graph, ldp, left, right, compactionEnabled, distanceProvider);
            // The close distance is skipped, counting as 0, in compact mode or when it is
            // disabled.
            double closeDistance = (compact || !closeDistanceEnabled) ? ((double)0) : closeCalculator.QjrG(graph, layer, ldp, left, right);
            double val;
            // The close distance wins only when it is strictly between 0 and the edge distance.
            // E.g. with QY3K 20, close 12 gives 12, while 0 or 25 falls back to the base distance.
            if (closeDistance > (double)0 && closeDistance < QY3K())
            {
                val = closeDistance;
            }
            else
            {
                val = baseCalculator.QjrG(graph, layer, ldp, left, right);
            }
            double borderDistance = borderCalculator.QjrG(graph, layer, ldp, left, right);
            bool sameGroup = InSameGroup(left, right);
            double borderLine = sameGroup ? ((double)0) : minBorderLineDistance;
            // In compact mode, the border plus border-line only sets a floor: val 20, borderLine
            // 5, border 10 gives max(20, 15) = 20.
            if (compact)
            {
                val = Math.Max(val, borderLine + borderDistance);
            }
            else if (borderDistance > (double)0)
            {
                // Otherwise a positive border is stacked on the larger of val and borderLine: val
                // 20, borderLine 5, border 10 gives 30.
                val = Math.Max(val, Math.Max(borderLine, val) + borderDistance);
            }
            double extraDistance = extraCalculator.QjrG(graph, layer, ldp, left, right);
            // The extra and provider distances can only raise val, never lower it.
            if (extraDistance > (double)0)
            {
                val = Math.Max(val, extraDistance);
            }
            if (!sameGroup)
            {
                double providerDistance = GetProviderDistance(graph, ldp, left, right);
                if (providerDistance > (double)0)
                {
                    val = Math.Max(val, providerDistance);
                }
            }
            // Added rather than combined with max, so port-constraint space always widens the
            // final gap.
            val += GetAdditionalDistance(graph, ldp, left, right);
            return val;
        }
        /// <summary>
        /// True when one neighbour is type 2 and the other passes IsSmallNode; false when either is
        /// null.
        /// </summary>
        private static bool IsNextToSmallNode(pVhg layoutData, rAp6 left, rAp6 right, LqyC graph)
        {
            if (left == null || right == null)
            {
                return false;
            }
            sbyte leftType = (sbyte)layoutData.rjgw(left).Wjg7;
            sbyte rightType = (sbyte)layoutData.rjgw(right).Wjg7;
            if (leftType != 2)
            {
                if (rightType == 2 && IsSmallNode(left, leftType, graph))
                {
                    return true;
                }
            }
            else if (IsSmallNode(right, rightType, graph))
            {
                return true;
            }
            return false;
        }
        private static bool IsSmallNode(rAp6 node, sbyte type, LqyC graph)
        {
            return type == 1 && graph.rjam(node) < (double)1;
        }
        private static bool ShareSingleSource(pVhg layoutData, rAp6 left, rAp6 right)
        {
            // Both must have YAp5 of 1 and share the same cAp2().qjnJ node. That node must have
            // XApW 2 and YAp5 1 and be of type 6 or 7.
            if (left.YAp5() == 1 && right.YAp5() == 1)
            {
                rAp6 source = left.cAp2().qjnJ;
                if (source == right.cAp2().qjnJ && source.XApW() == 2 && source.YAp5() == 1)
                {
                    return HasMarkerType(source, layoutData);
                }
            }
            return false;
        }
        private static bool ShareSingleTarget(pVhg layoutData, rAp6 left, rAp6 right)
        {
            // Mirror of ShareSingleSource using XApW, LApb and the opposite counts on the shared
            // node.
            if (left.XApW() == 1 && right.XApW() == 1)
            {
                rAp6 target = left.LApb().qjnJ;
                if (target == right.LApb().qjnJ && target.YAp5() == 2 && target.XApW() == 1)
                {
                    return HasMarkerType(target, layoutData);
                }
            }
            return false;
        }
        private static bool HasMarkerType(rAp6 node, pVhg layoutData)
        {
            sbyte type = (sbyte)layoutData.rjgw(node).Wjg7;
            return type == 7 || type == 6;
        }
        /// <summary>
        /// Nodes without a group are never counted as the same group, so the border-line minimum
        /// applies to them.
        /// </summary>
        private bool InSameGroup(rAp6 first, rAp6 second)
        {
            if (groupLookup == null)
            {
                return false;
            }
            rAp6 group = groupLookup.b(first);
            if (group == null)
            {
                return false;
            }
            return group == groupLookup.b(second);
        }
        public virtual double zY3g()
        {
            return nodeDistance;
        }
        public virtual void KY35(double c)
        {
            if (c < (double)0)
            {
                throw new ArgumentException("Minimum distance should be non-negative: " + c.ToString());
            }
            nodeDistance = c;
        }
        public virtual double GY3W()
        {
            return nodeEdgeDistance;
        }
        public virtual void mY3X(double c)
        {
            if (c < (double)0)
            {
                throw new ArgumentException("Minimum distance should be non-negative: " + c.ToString());
            }
            nodeEdgeDistance = c;
        }
        public virtual double QY3K()
        {
            return edgeDistance;
        }
        public virtual void eY3C(double c)
        {
            if (c < (double)0)
            {
                throw new ArgumentException("Minimum distance should be non-negative: " + c.ToString());
            }
            edgeDistance = c;
        }
        public virtual bool EY3t()
        {
            return separatePartitions;
        }
        public virtual void PY3L(bool c)
        {
            separatePartitions = c;
        }
        private static double GetNodeExtra(rAp6 node, oVhv nodeData, pVhg layoutData)
        {
            return Rl8D.a(node, nodeData, layoutData);
        }
        /// <summary>
        /// Divisor used to scale port and edge distances, e.g. 10 becomes about 7.07.
        /// </summary>
        private static readonly double Sqrt2 = Math.Sqrt(2);
    }
}
