using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Makes port constraints that keep an edge end at the side of its node where its port lies now. Written from
	/// its caller, PartitionLayoutStage, which fixes the ports of the edges inside partitions before it routes the
	/// edges between them.
	/// </summary>
	public class PortConstraintFactory
	{
		/// <summary>
		/// A constraint to the side of the node whose border the port (the edge's source or target point, relative to
		/// the node's centre) lies nearest to, each side weighed by half the node's size; a port at the centre may
		/// lie at any side.
		/// </summary>
		public virtual PortConstraint CreatePortConstraint(LayoutGraph graph, Edge edge, bool source, bool strong)
		{
			Node node = source ? edge.Source : edge.Target;
			Point2D port = source ? graph.GetSourcePoint(edge) : graph.GetTargetPoint(edge);
			double dx = port.X / System.Math.Max(graph.GetWidth(node) / 2, double.Epsilon);
			double dy = port.Y / System.Math.Max(graph.GetHeight(node) / 2, double.Epsilon);
			SideDirection side;
			if (dx == 0 && dy == 0)
			{
				side = SideDirection.Any;
			}
			else if (System.Math.Abs(dy) >= System.Math.Abs(dx))
			{
				side = dy < 0 ? SideDirection.North : SideDirection.South;
			}
			else
			{
				side = dx > 0 ? SideDirection.East : SideDirection.West;
			}
			return PortConstraint.Create(side, strong);
		}
	}
}
