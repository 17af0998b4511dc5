using System; 

namespace qAP9
{
    /// <summary>
    /// A profile of a grid in one half of a grid cell.
    /// This is a profile that models a regular, equidistant grid from top to bottom.
    /// </summary>
    internal class GridProfile : NodeSideProfile
    {
		/// <summary>
		/// The grid distance. </summary>
		private double currentValue = 0;
		/// <summary>
		/// Side length of the node. </summary>
		private double nodeSide;
		/// <summary>
		/// The number of iterations done. </summary>
		private int iterations = 0;

		/// <summary>
		/// The spacing between following grid columns
		/// (i.e., L R L  |  L R L  |  L R L,
		/// where the spacing is denoted by |L or |R). </summary>
		private readonly double columnSpacing;

		/// <summary>
		/// The number of steps of this profile before switching to the next grid column. </summary>
		private int remainingSteps = -1;

        internal GridProfile(eAYX node, int side, double spacing, bool reverse) : base(node, side, reverse)
        {
            columnSpacing = spacing;
        }


		/// <summary>
		/// Returns the grid value for the next step. </summary>
		/// <returns> Returns the next grid value. </returns>
		public override double ajCS()
		{
			if (djrH() > nodeSide && remainingSteps > 0)
			{
				remainingSteps--;
			}
			else
			{
				currentValue = base.ajCS();
				iterations++;
				int steps = gqw7.a(System.Math.Floor(djrH() / nodeSide) - 1);
				int extra = iterations - 1 < djrH() % nodeSide ? 1 : 0;
				remainingSteps = steps + extra;
			}
			return currentValue;
		}

		/// <summary>
		/// Returns the index of the last possible profile position. </summary>
		/// <returns> Returns the index of the last profile position. </returns>
		public override double cjCw()
		{
			if (djrH() < 1)
			{
				return EVzq;
			}
			else
			{
				return EVzq + (nodeSide - 1) * columnSpacing;
			}
		}

		public override double ujCZ()
		{
			if (djrH() < 1)
			{
				return EVzq;
			}
			else
			{
				return EVzq + nodeSide * columnSpacing;
			}
		}

		/// <summary>
		/// Sets the node side. </summary>
		/// <param name="side"> the side length of the node. </param>
		internal virtual void SetNodeSide(double side)
		{
			nodeSide = side;
		}

		/// <summary>
		/// Returns the spacing between the profile lines.
		/// The first line is located at 0.
		/// </summary>
		/// <returns> Returns the spacing between the profile lines. </returns>
		internal virtual double GetSpacing()
		{
			return columnSpacing;
		}

    }

    /* Yet another profile class. Four of these comprise a node profile. */
    internal class NodeSideProfile : oVzV
    {
		/// <summary>
		/// Which node side is this profile associated with.
		/// Possible values are LEFT, RIGHT, TOP, and BOTTOM.
		/// </summary>
		protected internal int side;

		/// <summary>
		/// Direction switch. </summary>
		protected internal bool reverse;

        /// <summary>
        /// The node for which this profile is valid.
        /// </summary>
        protected internal eAYX node;

		/// <summary>
		/// Sets the profile side and direction. </summary>
		/// <param name="node"> the node. </param>
		/// <param name="side"> the profile side. </param>
		/// <param name="reverse"> the direction switch. </param> 
        internal NodeSideProfile(eAYX node, int side, bool reverse)
        {
            this.node = node;
            this.side = side;
            this.reverse = reverse;
        }

		/// <summary>
		/// Returns the x-alloc for a profile point.
		/// </summary>
		/// <returns> Returns the x-alloc for a profile point. </returns>
		public override double Xjrh(double position)
		{
			if (reverse)
			{
				switch (side)
				{
				case 0:
					return (node.Aj2A / 2.0 - position);
				case 1:
					return (node.Aj2A / 2.0);
				case 2:
					return (-node.Aj2A / 2.0 + position);
				case 3:
					return (-node.Aj2A / 2.0);
				}
			}
			else
			{
				switch (side)
				{
				case 0:
					return (-node.Aj2A / 2.0 + position);
				case 1:
					return (node.Aj2A / 2.0);
				case 2:
					return (node.Aj2A / 2.0 - position);
				case 3:
					return (-node.Aj2A / 2.0);
				}
			}
			throw new Exception("Cannot be!");
		}

		/// <summary>
		/// Returns the y-alloc for a profile point.
		/// </summary>
		/// <returns> Returns the y-alloc for a profile point. </returns>
		public override double ejrR(double position)
		{
			if (reverse)
			{
				switch (side)
				{
				case 0:
					return (-node.Vj2V / 2.0);
				case 1:
					return (node.Vj2V / 2.0 - position);
				case 2:
					return (node.Vj2V / 2.0);
				case 3:
					return (-node.Vj2V / 2.0 + position);
				}
			}
			else
			{
				switch (side)
				{
				case 0:
					return (-node.Vj2V / 2.0);
				case 1:
					return (-node.Vj2V / 2.0 + position);
				case 2:
					return (node.Vj2V / 2.0);
				case 3:
					return (node.Vj2V / 2.0 - position);
				}
			}
			throw new Exception("Cannot be!");
		}

		/// <summary>
		/// Returns a point in the node half represented by this profile. </summary>
		/// <param name="position"> the position (starting form 0 at the middle) along the profile </param>
		/// <returns> Returns the profile point in absolute coordinates. </returns>
		public override fhpl Tjrl(double position)
		{
			return new fhpl(node.X + node.Aj2A / 2.0 + Xjrh(position), node.Y + node.Vj2V / 2.0 + ejrR(position));
		}
    }

	/// <summary>
	/// Utility class storing all information for enforcing a grid on a subgraph. </summary>
	internal class GridEnforcer
	{

		/// <summary>
		/// The grid distancing to which the drawing of the node shall be beautified. </summary>
		private readonly double gridSpacing;

		/// <summary>
		/// A switch controlling if the dimension of the node shall also be aligned to the grid or to the index
		/// of the dimension this switch indicates (for node corners either X or Y index can be given). </summary>
		private readonly sbyte alignmentMode;

		/// <summary>
		/// The index of the node corner that denotes the reference point of this node.
		/// It is aligned to be an integral multiple of the grid. </summary>
		private readonly int cornerIndex;

		/// <summary>
		/// Hashtable containing all the original bounds of the nodes. </summary>
		private readonly NqCc originalBounds;

		/// <summary>
		/// Hashtable containing all the original align bend locations. </summary>
		private readonly NqCc originalBendLocations;

		/// <summary>
		/// Hashtable containing all the calculated correction values by which the nodes have been resized. </summary>
		private readonly NqCc corrections;

		/// <summary>
		/// Constructor for the grid enforcing class. </summary>
		/// <param name="spacing"> the grid distance to which the layout shall be aligned. </param>
		/// <param name="mode"> the switch that triggers whether the node size shall be aligned as well. </param>
		/// <param name="corner"> the index of the node corner that denotes the reference point of this node. </param>
		internal GridEnforcer(double spacing, sbyte mode, int corner)
		{

			gridSpacing = spacing;
			alignmentMode = mode;
			cornerIndex = corner;
			originalBounds = uhOT.chOk();
			originalBendLocations = uhOT.chOk();
			corrections = uhOT.chOk();
		}

		/// <summary>
		/// Returns the grid spacing enforced by this class. </summary>
		/// <returns> Returns the grid spacing. </returns>
		internal virtual double GetGridSpacing()
		{
			return gridSpacing;
		}

		/// <summary>
		/// Ceils the given coordinate to the grid restraint enforced by this class. </summary>
		/// <param name="coordinate"> the coordinate to be ceiled. </param>
		/// <returns> Returns the ceiled coordinate. </returns>
		internal virtual double CeilToGrid(double coordinate)
		{
			if (IsEnforcing())
			{
				if (coordinate != double.MinValue && coordinate != double.MaxValue)
				{
					double spacing = this.GetGridSpacing();
					return System.Math.Ceiling(coordinate / spacing) * spacing;
				}
			}
			return coordinate;
		}

		/// <summary>
		/// Floors the given coordinate to the grid restraint enforced by this class. </summary>
		/// <param name="coordinate"> the coordinate to be floored. </param>
		/// <returns> Returns the floored coordinate. </returns>
		internal virtual double FloorToGrid(double coordinate)
		{
			if (IsEnforcing())
			{
				if (coordinate != double.MinValue && coordinate != double.MaxValue)
				{
					double spacing = this.GetGridSpacing();
					return System.Math.Floor(coordinate / spacing) * spacing;
				}
			}
			return coordinate;
		}

		/// <summary>
		/// Calculates the correction point needed for the given node not to exceed the restraints
		/// related to this class while to stay as close as possible to the given node. </summary>
		/// <param name="node"> the node in focus. </param>
		/// <param name="graph"> the drawing information. </param>
		/// <param name="helper"> the LayoutGraphHelper for reasoning abstraction. </param>
		/// <returns> Returns the point to which the node has to be moved. </returns>
		internal virtual fhpl GetCorrection(rAp6 node, LqyC graph, oVhv helper)
		{
			if (IsEnforcing())
			{
				fhpl corner = helper.UjgD().SYmZ(alignmentMode, cornerIndex);
				eAYX layout = graph.yj2l(node);
				double oldX = layout.X;
				double oldY = layout.Y;
				layout.Hje1(-layout.Aj2A * 0.5 - corner.X, -layout.Vj2V * 0.5 - corner.Y);
				return new fhpl(layout.X - oldX, layout.Y - oldY);
			}
			return fhpl.qhp1;
		}

		/// <summary>
		/// Returns true if this grid enforcer is really enforcing any restraints. That is,
		/// it returns false in case the grid spacing I&lt;=0. </summary>
		/// <returns> Returns true if the grid enforcer will really change anything. </returns>
		internal virtual bool IsEnforcing()
		{
			return gridSpacing > 0;
		}

		/// <summary>
		/// Is to be called after the layout to resize all nodes. </summary>
		/// <param name="graph"> the IGraph. </param>
		/// <param name="helper"> the LayoutGraphHelper to allow reasoning abstraction. </param>
		internal virtual void ResizeNodes(LqyC graph, pVhg helper)
		{
			if (IsEnforcing())
			{
				double spacing = this.GetGridSpacing();
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					if (IsGridEnforcedFor(node, graph, helper))
					{
						zaldaNia.Algorithms.Edge alignEdge = node.CApn;
						zaldaNia.Algorithms.Edge pointEdge = node.GApt;
						Bhm5 bounds = graph.Hja9(node);
						fhpl bend = graph.Wjab(alignEdge);
						originalBounds.Set(node, bounds);
						originalBendLocations.Set(node, bend);
						double distance = System.Math.Abs(bend.X);
						double remainder = distance % spacing;
						double aligned;
						if (remainder != 0)
						{
							aligned = distance + spacing - remainder;
						}
						else
						{
							aligned = distance;
						}
						double delta = aligned - distance;
						double correction;
						double target;
						if (bend.X > 0)
						{
							correction = delta;
							target = aligned;
						}
						else
						{
							correction = -delta;
							target = -aligned;
						}
						corrections.SetDouble(node, correction);
						double width = bounds.Width + 2.0 * delta;
						graph.Mjem(node, width, bounds.Height);
						fhpl point = graph.Fja2(pointEdge);
						graph.sjai(pointEdge, new fhpl(target, point.Y));
						graph.PjaM(alignEdge, new fhpl(target, bend.Y));
					}
					nodes.fj57();
				}
			}
		}

		/// <summary>
		/// Resizes the nodes back to their normal size. </summary>
		/// <param name="graph"> the IGraph. </param>
		/// <param name="helper"> the LayoutGraphHelper to allow reasoning abstraction. </param>
		internal virtual void RestoreNodes(LqyC graph, pVhg helper)
		{
			if (IsEnforcing())
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					if (IsGridEnforcedFor(node, graph, helper))
					{
						fhpl location = graph.JjK9(node);
						fhpl bend = (fhpl)originalBendLocations.Get(node);
						zaldaNia.Algorithms.Edge alignEdge = node.CApn;
						zaldaNia.Algorithms.Edge pointEdge = node.GApt;
						graph.Mjem(node, (Bhm5)originalBounds.Get(node));
						fhpl point = graph.Fja2(pointEdge);
						graph.sjai(pointEdge, new fhpl(bend.X, point.Y));
						graph.PjaM(alignEdge, bend);
						double correction = corrections.GetDouble(node);
						graph.djKu(node, location.X + correction, location.Y);
					}
					nodes.fj57();
				}
			}
		}

		/// <summary>
		/// Complies whether this grid distancing has to be enforced for the given node and context. </summary>
		/// <param name="node"> the node in focus. </param>
		/// <param name="graph"> the IGraph. </param>
		/// <param name="helper"> the LayoutGraphHelper to allow reasoning abstraction. </param>
		/// <returns> Returns whether the grid distancing has to be enforced for the given node. </returns>
		private static bool IsGridEnforcedFor(rAp6 node, LqyC graph, pVhg helper)
		{
			sbyte type = (sbyte)helper.rjgw(node).Wjg7;
			switch (type)
			{
				case 1:
					return graph.rjam(node) > 1;
				case 4:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the grid enforcer for the given graph. </summary>
		/// <param name="graph"> the context. </param>
		/// <returns> Returns the grid enforcer. </returns>
		internal static GridEnforcer GetEnforcer(LqyC graph)
		{
			return (GridEnforcer)graph.ijb7(Rl8D.MlIY).Get(graph);
		}

		/// <summary>
		/// Retrieves the x-alloc configuration for the node whose grid enforcement shall be checked. </summary>
		/// <param name="node"> the node. </param>
		/// <param name="graph"> the context. </param>
		/// <returns> Returns the x-alloc configuration. </returns>
		internal virtual dlDc GetAlignment(rAp6 node, LqyC graph)
		{
			if (IsEnforcing())
			{
				IDataProvider provider = graph.ijb7(Rl8D.FlIV);
				if (provider != null)
				{
					llfP info = (llfP)provider.Get(node);
					if (info != null)
					{
						return info.AYmS();
					}
				}
			}
			return dlDc.Default;
		}
	}
}
