/*
 * Computes a minimum separation between two neighbouring nodes, either of which may be null, from
 * per-node data and shapes read through layoutData and graph. Initialize stores a KqGK built from
 * the graph. QjrG later passes it to jqpu.a, together with the flag set through a(bool), to choose
 * between two paths. One is ComputeShapeDistance, which builds left and right shapes and widens
 * them with insets and jqpu.a offsets before measuring the distance between them. The other
 * measures the shapes from ejg2 directly. That second path and the single-node case combine their
 * candidates with Math.Max starting from zero.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class VqHh : wqHl
    {
        /// <summary>
        /// Read by a() and written by a(bool); its only other use is as an argument to jqpu.a in
        /// QjrG.
        /// </summary>
        private bool optionEnabled;

        /// <summary>
        /// Null until Initialize runs, and QjrG passes it to jqpu.a, so Initialize has to come
        /// before any QjrG call.
        /// </summary>
        private KqGK graphInfo;

        public VqHh() {
        }

        public virtual bool a() {
            return optionEnabled;
        }

        public virtual void a(bool value) {
            optionEnabled = value;
        }

        public virtual double QjrG(LqyC graph, UVhs context, pVhg layoutData, rAp6 leftNode, rAp6 rightNode) {
            // With a node missing there is no pair to measure, so only the present node's own
            // UjgD().bYHC() and shape extent count; with both nodes null the result is 0.
            if (leftNode == null || rightNode == null)
            {
                double distance = 0d;
                if (rightNode != null)
                {
                    oVhv rightNodeData = layoutData.rjgw(rightNode);
                    graph.yj2l(rightNode);
                    zh1E rightNodeShape = rightNodeData.ejg2(3);
                    if (rightNodeData.UjgD() != null)
                    {
                        distance = Math.Max(distance, rightNodeData.UjgD().bYHC());
                    }
                    if (rightNodeShape != null)
                    {
                        distance = Math.Max(distance, -rightNodeShape.NY6w());
                    }
                }
                if (leftNode != null)
                {
                    oVhv leftNodeData = layoutData.rjgw(leftNode);
                    eAYX leftNodeBounds = graph.yj2l(leftNode);
                    zh1E leftNodeShape = leftNodeData.ejg2(1);
                    if (leftNodeData.UjgD() != null)
                    {
                        distance = Math.Max(distance, leftNodeData.UjgD().bYHC());
                    }
                    if (leftNodeShape != null)
                    {
                        // For example, a left shape with BY6y 40 on bounds whose Aj2A is 30
                        // contributes 10.
                        distance = Math.Max(distance, leftNodeShape.BY6y() - leftNodeBounds.Aj2A);
                    }
                }
                return distance;
            }

            oVhv rightData = layoutData.rjgw(rightNode);
            eAYX rightBounds = graph.yj2l(rightNode);
            oVhv leftData = layoutData.rjgw(leftNode);
            eAYX leftBounds = graph.yj2l(leftNode);
            // As everywhere in this class, index 3 is read for the right node and index 1 for the
            // left node.
            zh1E rightShape = rightData.ejg2(3);
            zh1E leftShape = leftData.ejg2(1);
            // When jqpu.a accepts the pair, the shape-based result replaces everything below,
            // including the zero floor, so the value returned may be negative or double.MinValue.
            if (jqpu.a(graph, layoutData, leftNode, rightNode, optionEnabled, graphInfo))
            {
                return ComputeShapeDistance(leftNode, rightNode, graph, layoutData);
            }

            double result = 0d;
            if (rightShape != null)
            {
                double rightY = rightBounds.Y;
                double rightX = rightBounds.X;
                result = Math.Max(result, -rightShape.NY6w());
                if (leftShape != null)
                {
                    // These calls receive the right bounds' Y and X, and the negated calls at the
                    // end apply the opposite values in reverse order; keep both sets paired if
                    // steps are added or removed.
                    rightShape.oY6I(rightY);
                    rightShape.pY68(rightX);
                    double leftX = leftBounds.X;
                    double leftY = leftBounds.Y;
                    result = Math.Max(result, leftShape.BY6y() - leftBounds.Aj2A);
                    leftShape.oY6I(leftY);
                    leftShape.pY68(leftX);
                    // When UYvP returns double.MaxValue, no gap candidate is added.
                    double shapeDistance = leftShape.UYvP(rightShape);
                    if (shapeDistance != double.MaxValue)
                    {
                        // Worked example: left X 0 with Aj2A 30 and right X 50 give a gap of 20,
                        // and a shape distance of 5 then yields a candidate of 15.
                        double gap = rightBounds.X - (leftBounds.X + leftBounds.Aj2A);
                        result = Math.Max(result, gap - shapeDistance);
                    }
                    leftShape.pY68(-leftX);
                    leftShape.oY6I(-leftY);
                    rightShape.pY68(-rightX);
                    rightShape.oY6I(-rightY);
                }
            }
            else if (leftShape != null)
            {
                // Without a right shape only the left shape's extent beyond Aj2A counts, the same
                // term the single-node branch uses.
                result = Math.Max(result, leftShape.BY6y() - leftBounds.Aj2A);
            }
            return result;
        }

        /// <summary>
        /// Builds a right shape from index 3, or a plain one spanning the right bounds' Y range at
        /// its X. Builds a left shape from index 1, or a plain one at the left X plus Aj2A. Extends
        /// both with inset bands, and with jqpu.a offsets over any part of the shared vertical
        /// range outside each node's bounds. Then subtracts their UYvP distance from the gap
        /// between the bounds.
        /// </summary>
        private double ComputeShapeDistance(rAp6 leftNode, rAp6 rightNode, LqyC graph, pVhg layoutData) {
            eAYX leftBounds = graph.yj2l(leftNode);
            eAYX rightBounds = graph.yj2l(rightNode);
            oVhv rightData = layoutData.rjgw(rightNode);
            zh1E rightBaseShape = rightData.ejg2(3);
            zh1E rightShape;
            if (rightBaseShape != null)
            {
                // Unlike in QjrG, the shapes here are the results of YjbH, and no negated calls
                // follow.
                rightShape = rightBaseShape.YjbH(false, false);
                rightShape.oY6I(rightBounds.Y);
                rightShape.pY68(rightBounds.X);
            }
            else
            {
                rightShape = new zh1E(rightBounds.Y, rightBounds.Y + rightBounds.Vj2V, rightBounds.X);
            }

            oVhv leftData = layoutData.rjgw(leftNode);
            zh1E leftBaseShape = leftData.ejg2(1);
            zh1E leftShape;
            if (leftBaseShape != null)
            {
                leftShape = leftBaseShape.YjbH(false, false);
                leftShape.oY6I(leftBounds.Y);
                leftShape.pY68(leftBounds.X);
            }
            else
            {
                leftShape = new zh1E(leftBounds.Y, leftBounds.Y + leftBounds.Vj2V, leftBounds.X + leftBounds.Aj2A);
            }

            Wlql rightInsets = GetInsets(rightData);
            // The right band sits at X minus the plqu inset and the left band at X plus Aj2A plus
            // the ilqO inset; each spans Y minus ilqY to Y plus Vj2V plus Mlq3.
            double rightEdge = rightBounds.X - rightInsets.plqu;
            rightShape.zY6L(rightBounds.Y - rightInsets.ilqY, rightBounds.Y + rightBounds.Vj2V + rightInsets.Mlq3, rightEdge);
            Wlql leftInsets = GetInsets(leftData);
            double leftEdge = leftBounds.X + leftBounds.Aj2A + leftInsets.ilqO;
            leftShape.QY6n(leftBounds.Y - leftInsets.ilqY, leftBounds.Y + leftBounds.Vj2V + leftInsets.Mlq3, leftEdge);

            // minY and maxY cover both shapes after the inset bands, so each node is extended over
            // any part of that range lying outside its own bounds.
            double minY = Math.Min(leftShape.fYlu(), rightShape.fYlu());
            double maxY = Math.Max(leftShape.BYlO(), rightShape.BYlO());

            // Extensions sit at the centre X plus the jqpu.a offset; for X 100 and Aj2A 20 the
            // centre is 110, and an offset of -4 places the band at 106.
            double rightCenterX = rightBounds.X + rightBounds.Aj2A / 2d;
            if (rightBounds.Y > minY)
            {
                double topX = jqpu.a(rightNode, graph, true, layoutData, true) + rightCenterX;
                rightShape.zY6L(minY, rightBounds.Y, topX);
            }
            if (maxY > rightBounds.Y + rightBounds.Vj2V)
            {
                double bottomX = jqpu.a(rightNode, graph, false, layoutData, true) + rightCenterX;
                rightShape.zY6L(rightBounds.Y + rightBounds.Vj2V, maxY, bottomX);
            }

            double leftCenterX = leftBounds.X + leftBounds.Aj2A / 2d;
            if (maxY > leftBounds.Y + leftBounds.Vj2V)
            {
                double bottomX = jqpu.a(leftNode, graph, false, layoutData, false) + leftCenterX;
                leftShape.QY6n(leftBounds.Y + leftBounds.Vj2V, maxY, bottomX);
            }
            if (minY < leftBounds.Y)
            {
                double topX = jqpu.a(leftNode, graph, true, layoutData, false) + leftCenterX;
                leftShape.QY6n(minY, leftBounds.Y, topX);
            }

            double shapeDistance = leftShape.UYvP(rightShape);
            // double.MinValue is returned whenever UYvP reports double.MaxValue.
            if (shapeDistance == double.MaxValue)
            {
                return double.MinValue;
            }
            return rightBounds.X - (leftBounds.X + leftBounds.Aj2A) - shapeDistance;
        }

        /// <summary>
        /// The cast goes through object, so an oVhv that is not an xq33 throws
        /// InvalidCastException.
        /// </summary>
        private static Wlql GetInsets(oVhv nodeData) {
            return ((xq33)(object)nodeData).p();
        }

        /// <summary>
        /// Does nothing, and unlike Initialize it leaves graphInfo in place.
        /// </summary>
        public virtual void TjeK(LqyC graph, TVhJ layers, pVhg layoutData) {
        }

        public virtual void Initialize(LqyC graph, TVhJ layers, pVhg layoutData) {
            graphInfo = KqGK.a((Graph)graph);
        }
    }
}
