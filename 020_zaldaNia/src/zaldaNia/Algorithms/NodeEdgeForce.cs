/*
 * Pushes a node away from the edges it is not part of. GetForce walks every other node that has
 * outgoing edges and, for each edge that does not end at this node, adds the push of that edge.
 * Each edge is treated as a segment with an inverse-square push spread evenly along it. The summed
 * 3D vector is written into result, so each call costs time in proportion to the number of edges
 * in the graph.
 */
namespace zaldaNia.Algorithms
{
    using System;

    internal class NodeEdgeForce : IForce
    {
        /// <summary>
        /// When true, edges whose 2D segment misses a square of side 10 × Distance centered on the
        /// node are ignored.
        /// </summary>
        private bool useBoundingBox;

        public virtual bool UseBoundingBox
        {
            get
            {
                return this.useBoundingBox;
            }
            set
            {
                this.useBoundingBox = value;
            }
        }

        public virtual double Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
            }
        }

        private double distance = 50.0;

        public NodeEdgeForce()
        {
        }

        public virtual IVector3D GetForce(INodeInfo node, OrganicLayouter layouter, IMutableVector3D result)
        {
            Node ownNode = node.Node;
            ILayoutContext context = layouter.Context;
            IVector3D position = node.Position;
            double x = position.X;
            double y = position.Y;
            double z = position.Z;
            double boxRadius = this.distance * 5.0;
            double boxX = x - boxRadius;
            double boxY = y - boxRadius;
            double boxSize = 2.0 * boxRadius;
            double forceX = 0.0;
            double forceY = 0.0;
            double forceZ = 0.0;
            for (INodeCursor nodes = context.Graph.GetNodeCursor(); nodes.Ok; nodes.Next())
            {
                Node other = nodes.Node;
                // Skipping the node itself also drops its own outgoing edges. Nodes without
                // out-edges add nothing, because each edge is reached from its source.
                if (other == ownNode || other.FirstOutEdge == null)
                {
                    continue;
                }
                IVector3D otherPosition = context.GetNodeInfo(other).Position;
                double sourceX = otherPosition.X;
                double sourceY = otherPosition.Y;
                double sourceZ = otherPosition.Z;
                double toNodeX = x - sourceX;
                double toNodeY = y - sourceY;
                double toNodeZ = z - sourceZ;
                // Clamped to 0.001 so a node sitting on an edge's source does not divide by zero;
                // this is also the distance to the segment's start used below.
                double toNodeLength = Math.Max(Math.Sqrt((toNodeX * toNodeX) + (toNodeY * toNodeY) + (toNodeZ * toNodeZ)), 0.001);
                double inverseToNodeLength = 1.0 / toNodeLength;
                for (Edge edge = other.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    if (ownNode == edge.Target)
                    {
                        continue;
                    }
                    double preferredLength = context.GetEdgeInfo(edge).PreferredLength;
                    double reach = this.distance + node.Radius;
                    // Strength combines the clearance (Distance plus node radius) with the edge's
                    // preferred length: Distance 50, radius 10 and preferred length 80 give
                    // sqrt(3600 + 6400) = 100.
                    double strength = Math.Sqrt((reach * reach) + (preferredLength * preferredLength));
                    IVector3D targetPosition = context.GetNodeInfo(edge.Target).Position;
                    if (this.useBoundingBox && !RectangleUtil.IntersectsSegment(boxX, boxY, boxX + boxSize, boxY + boxSize, sourceX, sourceY, targetPosition.X, targetPosition.Y))
                    {
                        continue;
                    }
                    double edgeX = targetPosition.X - sourceX;
                    double edgeY = targetPosition.Y - sourceY;
                    double edgeZ = targetPosition.Z - sourceZ;
                    double edgeLength = Math.Sqrt((edgeX * edgeX) + (edgeY * edgeY) + (edgeZ * edgeZ));
                    // Edges of near-zero length are skipped, since their direction is undefined
                    // and the code divides by their length.
                    if (edgeLength < 0.001)
                    {
                        continue;
                    }
                    double inverseEdgeLength = 1.0 / edgeLength;
                    // projection is how far along the edge, from its source, the node lies; the
                    // normal is the perpendicular from the edge's line to the node.
                    double projection = ((toNodeX * edgeX) + (toNodeY * edgeY) + (toNodeZ * edgeZ)) * inverseEdgeLength;
                    double scale = -projection * inverseEdgeLength;
                    double normalX = toNodeX + (scale * edgeX);
                    double normalY = toNodeY + (scale * edgeY);
                    double normalZ = toNodeZ + (scale * edgeZ);
                    double normalLengthSquared = (normalX * normalX) + (normalY * normalY) + (normalZ * normalZ);
                    // The floor keeps the division finite when the node lies on the edge's line.
                    if (normalLengthSquared < 0.001)
                    {
                        normalLengthSquared = 0.001;
                    }
                    // start and end are the segment's ends measured along the edge from the foot
                    // of that perpendicular. So 1/sqrt(end² + h²) is the inverse distance to the
                    // far end, and inverseToNodeLength is the one to the near end.
                    double start = -projection;
                    double end = start + edgeLength;
                    double inverseEndDistance = 1.0 / Math.Sqrt((end * end) + normalLengthSquared);
                    // Integrating an inverse-square push over the segment gives (1/r_end −
                    // 1/r_start) along the unit edge and (end/r_end − start/r_start)/h along the
                    // unit normal. The code scales the unnormalized edge and normal vectors, so it
                    // divides by the edge length and by h² instead.
                    double alongFactor = (inverseEndDistance - inverseToNodeLength) * inverseEdgeLength * strength;
                    double normalFactor = ((end * inverseEndDistance) - (start * inverseToNodeLength)) * strength / normalLengthSquared;
                    forceX += (edgeX * alongFactor) + (normalX * normalFactor);
                    forceY += (edgeY * alongFactor) + (normalY * normalFactor);
                    forceZ += (edgeZ * alongFactor) + (normalZ * normalFactor);
                }
            }
            result.Set(forceX, forceY, forceZ);
            return result;
        }
    }
}
