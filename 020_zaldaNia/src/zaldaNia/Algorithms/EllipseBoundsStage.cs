/*
 * Shrinks the layout toward the center of an ellipse until each movable node's box fits inside the
 * ellipse. Execute hides the nodes whose inertia is exactly 1, so fixed nodes neither limit the
 * scale nor get moved. It then runs ScaleIntoEllipse on the nodes left and unhides everything
 * afterwards. ScaleIntoEllipse asks CalculateScaleFactor about each of a node's four corners and
 * keeps the smallest factor. It then moves every visible node's position toward the center by that
 * factor.
 */
namespace zaldaNia.Algorithms
{
    using System;

    internal class EllipseBoundsStage : ILayoutStage
    {
        private double centerX;
        private double centerY;
        private double radiusX;
        private double radiusY;

        public EllipseBoundsStage(double centerX, double centerY, double radiusX, double radiusY)
        {
            this.centerX = centerX;
            this.centerY = centerY;
            this.radiusX = radiusX;
            this.radiusY = radiusY;
        }

        public virtual void Execute(OrganicLayouter layouter, LayoutContext context)
        {
            LayoutGraph graph = context.Graph;
            GraphHider hider = new GraphHider(graph);
            NodeList fixedNodes = new NodeList();
            for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
            {
                Node node = nodes.Node;
                if (context.GetData(node).Inertia == 1.0)
                {
                    fixedNodes.Add(node);
                }
            }
            // Hiding must come before the scaling and UnhideAll after it, because ScaleIntoEllipse
            // walks whatever nodes the graph cursor still yields.
            hider.Hide(fixedNodes);
            this.ScaleIntoEllipse(layouter, context);
            hider.UnhideAll();
        }

        private void ScaleIntoEllipse(OrganicLayouter layouter, LayoutContext context)
        {
            // The factor starts at 1 and can only decrease, so the stage never enlarges the
            // layout; if every corner already fits, no node is moved.
            double factor = 1.0;
            LayoutGraph graph = context.Graph;
            for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
            {
                INodeInfo info = context.GetNodeInfo(nodes.Node);
                double halfWidth = info.Width * 0.5;
                double x = info.X;
                double halfHeight = info.Height * 0.5;
                double y = info.Y;
                // The four calls test the corners at X and Y plus or minus half the width and half
                // the height, because the ellipse can cut off any one of them.
                factor = Math.Min(factor, CalculateScaleFactor(this.centerX, this.centerY, this.radiusX, this.radiusY, x, y, halfWidth, halfHeight));
                factor = Math.Min(factor, CalculateScaleFactor(this.centerX, this.centerY, this.radiusX, this.radiusY, x, y, -halfWidth, halfHeight));
                factor = Math.Min(factor, CalculateScaleFactor(this.centerX, this.centerY, this.radiusX, this.radiusY, x, y, halfWidth, -halfHeight));
                factor = Math.Min(factor, CalculateScaleFactor(this.centerX, this.centerY, this.radiusX, this.radiusY, x, y, -halfWidth, -halfHeight));
                // 0 is the lowest value CalculateScaleFactor returns, so the scan stops early once
                // it is reached.
                if (factor == 0.0)
                {
                    break;
                }
            }
            // Each position moves along its line to the center: with center (0,0) and factor 0.8,
            // a node at (100, 50) ends up at (80, 40).
            if (factor < 1.0)
            {
                for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
                {
                    LayoutContext.NodeData data = context.GetData(nodes.Node);
                    double x = data.X;
                    double y = data.Y;
                    double scaledX = this.centerX + (x - this.centerX) * factor;
                    double scaledY = this.centerY + (y - this.centerY) * factor;
                    data.X = scaledX;
                    data.Y = scaledY;
                }
            }
        }

        /// <summary>
        /// Works in coordinates where the ellipse becomes the unit circle. It returns 1 when the
        /// corner lies inside: center (0,0), radii 100 and 50, and a 20×20 node at (0,0) give
        /// corner (10,10), and 0.01 + 0.04 = 0.05 ≤ 1.
        /// </summary>
        internal static double CalculateScaleFactor(double centerX, double centerY, double radiusX, double radiusY, double x, double y, double offsetX, double offsetY)
        {
            double cornerX = x + offsetX;
            double cornerY = y + offsetY;
            double relativeCornerX = (cornerX - centerX) / radiusX;
            double relativeCornerY = (cornerY - centerY) / radiusY;
            if (relativeCornerX * relativeCornerX + relativeCornerY * relativeCornerY <= 1.0)
            {
                return 1.0;
            }
            double relativeX = (x - centerX) / radiusX;
            double relativeY = (y - centerY) / radiusY;
            // distance is the length of the node's own position in these coordinates and is the
            // denominator of the factor returned at the end.
            double distance = Math.Sqrt(relativeX * relativeX + relativeY * relativeY);
            double directionX = relativeCornerX - relativeX;
            double directionY = relativeCornerY - relativeY;
            // Traced through the code, base equals the node's normalized position and end equals
            // the normalized corner. cross is the 2D cross product of direction and end, and the
            // discriminant follows the usual line–circle intersection test with radius 1.
            double baseX = relativeCornerX - directionX;
            double baseY = relativeCornerY - directionY;
            double endX = directionX + baseX;
            double endY = directionY + baseY;
            double radius = 1.0;
            double baseLengthSquared = baseX * baseX + baseY * baseY;
            double cross = directionX * endY - endX * directionY;
            double discriminant = radius * radius * baseLengthSquared - cross * cross;
            // When there is no real intersection the result is 0, the lowest factor, which also
            // ends the caller's loop.
            if (discriminant < 0.0)
            {
                return 0.0;
            }
            double root = Math.Sqrt(discriminant);
            double intersectionX = (cross * baseY + baseX * root) / baseLengthSquared;
            double intersectionY = (-cross * baseX + baseY * root) / baseLengthSquared;
            double deltaX = intersectionX - relativeCornerX;
            double deltaY = -1.0 + radius + intersectionY - relativeCornerY;
            double overshoot = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            // overshoot is the distance from the corner to the computed intersection point. The
            // factor is the share of the node's distance left after taking it away, or 0 when the
            // overshoot reaches the whole distance.
            if (overshoot < distance)
            {
                return (distance - overshoot) / distance;
            }
            return 0.0;
        }
    }
}
