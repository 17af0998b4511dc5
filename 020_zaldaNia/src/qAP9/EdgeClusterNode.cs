/*
 * Represents an edge as a cluster node and derives a routing angle for it from three values: its
 * own circle value, its target's interval center, and the center of the first descendant with a
 * nonzero extent.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// A cluster node that represents an edge.
	/// </summary>
	internal class EdgeClusterNode : ClusterNode
	{
		private readonly Edge edge;
		private double routingAngle;

		internal EdgeClusterNode(int circleIndex, int order, Edge edge) : base(order, circleIndex)
		{
			this.edge = edge;
		}

		internal virtual Edge getEdge()
		{
			return edge;
		}

		internal virtual double getRoutingAngle()
		{
			return routingAngle;
		}

		public virtual void computeRoutingAngle(pAQC[] circles)
		{
			double origin_angle, angle;
			double origin_destination_angle, angle_destination;

			origin_angle = circles[circleIndex].b();
			origin_destination_angle = target.getCenter();
			angle_destination = circles[target.circleIndex].b();

			// Descends through the first child at each step, preferring linked children over plain
			// children, until it reaches a node with nonzero extent. Every node passed on the way
			// must have one of the two lists.
			ClusterNode node = this;
			do
			{
				if (node.linkedChildren != null)
				{
					node = (ClusterNode)node.linkedChildren.HqOL;
				}
				else
				{
					node = (ClusterNode)node.children.HqOL;
				}
			}
			while (node.extent == 0);
			angle = node.getCenter();
			double connection_angle = circles[node.circleIndex].b();
			bool sign = qVn3.ul7c.c(origin_destination_angle, angle);
			double opposite_angle_measure = qVn3.ul7c.a(origin_destination_angle, angle, sign);
			// Places this node's circle value between the target's circle value and the found
			// node's; for example, values 2, 1 and 5 give (2-1)/(5-1) = 0.25, which scales the
			// measure added to the target's center.
			double factor = (origin_angle - angle_destination) / (connection_angle - angle_destination);
			routingAngle = qVn3.ul7c.a(origin_destination_angle + factor * opposite_angle_measure);
		}
	}
}
