using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// The side of its node at which an edge end is to connect; a strong constraint also keeps the
	/// port's current position. Written from its callers: the port candidates and the empty group remover.
	/// </summary>
	public class PortConstraint
	{
		private readonly SideDirection side;
		private readonly bool strong;

		public PortConstraint(SideDirection side, bool strong)
		{
			this.side = side;
			this.strong = strong;
		}

		public static PortConstraint Create(SideDirection side, bool strong)
		{
			return new PortConstraint(side, strong);
		}

		/// <summary>A weak constraint to the side.</summary>
		public static PortConstraint Create(SideDirection side)
		{
			return new PortConstraint(side, false);
		}

		public virtual SideDirection Side { get { return side; } }

		public virtual bool Strong { get { return strong; } }

		public virtual bool AtAnySide { get { return side == SideDirection.Any; } }

		public virtual bool AtNorth { get { return side == SideDirection.North; } }

		public virtual bool AtSouth { get { return side == SideDirection.South; } }

		public virtual bool AtEast { get { return side == SideDirection.East; } }

		public virtual bool AtWest { get { return side == SideDirection.West; } }

		/// <summary>The constraint of the edge's source end under <see cref="PortConstraintKeys.SourcePortConstraintDpKey"/>, or null.</summary>
		public static PortConstraint GetSourcePortConstraint(Graph graph, Edge edge)
		{
			IDataAccessor constraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
			return constraints == null ? null : (PortConstraint)constraints.Get(edge);
		}

		/// <summary>The constraint of the edge's target end under <see cref="PortConstraintKeys.TargetPortConstraintDpKey"/>, or null.</summary>
		public static PortConstraint GetTargetPortConstraint(Graph graph, Edge edge)
		{
			IDataAccessor constraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
			return constraints == null ? null : (PortConstraint)constraints.Get(edge);
		}

		public static bool HasSourcePortConstraint(Graph graph, Edge edge)
		{
			return GetSourcePortConstraint(graph, edge) != null;
		}

		public static bool HasTargetPortConstraint(Graph graph, Edge edge)
		{
			return GetTargetPortConstraint(graph, edge) != null;
		}
	}
}
