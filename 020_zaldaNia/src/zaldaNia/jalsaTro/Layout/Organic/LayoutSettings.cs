// PLAIN STAND-IN for the force-directed engine that SmartOrganicLayouter and OutputRestriction configure through
// its layout settings (forces as elements and listeners, a cooling scheduler, cages that bound the drawing). No file
// of the program holds that engine, and written for real it would outgrow all its callers; these types take the
// configuration they are given, and the settings' run computes no forces: it only keeps the movable nodes inside
// the cage shapes it was given (a rectangle, an ellipse, or a caller's own cage). SmartOrganicLayouter uses these
// settings only for output restrictions, fixed group bounds and node-edge distances; its other runs go through
// OrganicLayouter.
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>The settings of one run of the force-directed engine (plain stand-in, see the note above).</summary>
	public class ILayoutSettings : MultiStageLayouter
	{
		private readonly ObjectList elements = new ObjectList();
		private readonly ObjectList listeners = new ObjectList();
		private readonly ObjectList cages = new ObjectList();
		private readonly LayoutScheduler scheduler = new LayoutScheduler();
		private CageShape cage;
		private double padWidth;
		private double padHeight;
		private bool deterministic;
		private bool randomizing;

		public ILayoutSettings(bool randomizing)
		{
			this.randomizing = randomizing;
		}

		public virtual ICollection GetElements()
		{
			return elements;
		}

		public virtual void AddElement(LayoutElement element)
		{
			elements.Add(element);
		}

		public virtual void AddListener(object listener)
		{
			listeners.Add(listener);
		}

		public virtual void SetCage(CageShape cage)
		{
			this.cage = cage;
		}

		public virtual void AddCageBounds(CageShape bounds)
		{
			cages.Add(bounds);
		}

		public virtual void RemoveCageBounds(CageShape bounds)
		{
			cages.Remove(bounds);
		}

		public virtual void AddCageShape(CageShape shape)
		{
			cages.Add(shape);
		}

		public virtual void RemoveCageShape(CageShape shape)
		{
			cages.Remove(shape);
		}

		public virtual void SetPadWidth(double padWidth)
		{
			this.padWidth = padWidth;
		}

		public virtual void SetPadHeight(double padHeight)
		{
			this.padHeight = padHeight;
		}

		public virtual void SetDeterministic(bool deterministic)
		{
			this.deterministic = deterministic;
		}

		public virtual void SetRandomizing(bool randomizing)
		{
			this.randomizing = randomizing;
		}

		public virtual LayoutScheduler GetScheduler()
		{
			return scheduler;
		}

		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return true;
		}

		public override void LayoutCore(LayoutGraph graph)
		{
			LayoutContext context = new LayoutContext();
			LayoutState state = new LayoutState(graph);
			if (cage != null)
			{
				cage.Apply(context, state);
			}
			for (ICursor cursor = cages.Cursor(); cursor.Ok; cursor.Next())
			{
				((CageShape)cursor.Current).Apply(context, state);
			}
		}
	}

	/// <summary>The context of one run of the engine (plain stand-in).</summary>
	public class LayoutContext
	{
	}

	/// <summary>The nodes of one run of the engine with their states (plain stand-in).</summary>
	public class LayoutState
	{
		private readonly LayoutGraph graph;
		private readonly System.Collections.Generic.Dictionary<Node, NodeState> states = new System.Collections.Generic.Dictionary<Node, NodeState>();

		public LayoutState(LayoutGraph graph)
		{
			this.graph = graph;
		}

		public virtual LayoutGraph GetGraph()
		{
			return graph;
		}

		public virtual NodeState GetNodeState(Node node)
		{
			NodeState state;
			if (!states.TryGetValue(node, out state))
			{
				state = new NodeState();
				states[node] = state;
			}
			return state;
		}
	}

	/// <summary>A node's state in a run: its inertia (1: it does not move, 0: it moves freely). Plain stand-in.</summary>
	public class NodeState
	{
		private double inertia;

		public virtual double Inertia
		{
			get { return inertia; }
		}

		public virtual void SetInertia(double inertia)
		{
			this.inertia = inertia;
		}
	}

	/// <summary>A shape that bounds the drawing: applied to a run's state, it moves the movable nodes into it.</summary>
	public interface CageShape
	{
		void Apply(LayoutContext context, LayoutState state);
	}

	/// <summary>A rectangular cage: movable node centers are moved to the nearest point of the rectangle.</summary>
	public class RectangularShape : CageShape
	{
		private readonly RectangleBase bounds;

		public RectangularShape(RectangleBase bounds)
		{
			this.bounds = bounds;
		}

		public virtual void Apply(LayoutContext context, LayoutState state)
		{
			LayoutGraph graph = state.GetGraph();
			for (INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				if (state.GetNodeState(node).Inertia < 1d)
				{
					double x = Math.Max(bounds.X, Math.Min(graph.GetCenterX(node), bounds.X + bounds.Width));
					double y = Math.Max(bounds.Y, Math.Min(graph.GetCenterY(node), bounds.Y + bounds.Height));
					graph.SetCenter(node, x, y);
				}
			}
		}
	}

	/// <summary>An elliptical cage: a movable node center outside it is moved onto it, towards its center.</summary>
	public class EllipseShape : CageShape
	{
		private readonly double centerX;
		private readonly double centerY;
		private readonly double radiusX;
		private readonly double radiusY;

		public EllipseShape(double centerX, double centerY, double radiusX, double radiusY)
		{
			this.centerX = centerX;
			this.centerY = centerY;
			this.radiusX = radiusX;
			this.radiusY = radiusY;
		}

		public virtual void Apply(LayoutContext context, LayoutState state)
		{
			LayoutGraph graph = state.GetGraph();
			for (INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				double dx = graph.GetCenterX(node) - centerX;
				double dy = graph.GetCenterY(node) - centerY;
				double reach = Math.Sqrt(dx * dx / (radiusX * radiusX) + dy * dy / (radiusY * radiusY));
				if (state.GetNodeState(node).Inertia < 1d && reach > 1d)
				{
					graph.SetCenter(node, centerX + dx / reach, centerY + dy / reach);
				}
			}
		}
	}

	/// <summary>An element (a force or a restriction) of the engine's settings (plain stand-in).</summary>
	public abstract class LayoutElement
	{
	}

	/// <summary>The output restriction element: which cage or aspect ratio the drawing keeps (plain stand-in: kept).</summary>
	public class OutputRestrictionItem : LayoutElement
	{
		private double[] cage;
		private double aspectRatio;

		public virtual void SetNone()
		{
			cage = null;
			aspectRatio = 0d;
		}

		public virtual void SetRectangularCage(double x, double y, double width, double height)
		{
			cage = new[] { x, y, width, height };
		}

		public virtual void SetCircularCage(double centerX, double centerY, double radius)
		{
			cage = new[] { centerX - radius, centerY - radius, 2 * radius, 2 * radius };
		}

		public virtual void SetEllipticalCage(double x, double y, double width, double height)
		{
			cage = new[] { x, y, width, height };
		}

		public virtual void SetAspectRatio(double ratio)
		{
			aspectRatio = ratio;
		}
	}

	/// <summary>The force that keeps nodes away from edges (plain stand-in: its settings are kept).</summary>
	public class EdgeRepulsionElement : LayoutElement
	{
		public const int DefaultMode = 0;

		private readonly NodeEdgeDistance distance;
		private int mode;
		private double weight;
		private readonly double minimum;
		private readonly double maximum;

		public EdgeRepulsionElement(NodeEdgeDistance distance, int mode, double minimum, double maximum)
		{
			this.distance = distance;
			this.mode = mode;
			this.minimum = minimum;
			this.maximum = maximum;
		}

		public virtual void SetMode(int mode)
		{
			this.mode = mode;
		}

		public virtual void SetWeight(double weight)
		{
			this.weight = weight;
		}
	}

	/// <summary>The distance kept between nodes and edges (plain stand-in: its settings are kept).</summary>
	public class NodeEdgeDistance
	{
		private bool enabled;
		private double minimalDistance;

		public virtual void SetEnabled(bool enabled)
		{
			this.enabled = enabled;
		}

		public virtual void SetMinimalDistance(double minimalDistance)
		{
			this.minimalDistance = minimalDistance;
		}
	}

	/// <summary>The listener that sets the forces each round (plain stand-in: its settings are kept).</summary>
	public class DefaultLayoutListener
	{
		private double compactness = 0.5;
		private double randomNoiseAmount = 1d;
		private double edgeRepulsionWeight = 1d;

		public virtual void SetCompactness(double compactness)
		{
			this.compactness = compactness;
		}

		public virtual double GetRandomNoiseAmount()
		{
			return randomNoiseAmount;
		}

		public virtual void SetRandomNoiseAmount(double randomNoiseAmount)
		{
			this.randomNoiseAmount = randomNoiseAmount;
		}

		public virtual double GetEdgeRepulsionWeight()
		{
			return edgeRepulsionWeight;
		}
	}

	/// <summary>The listener for grouped graphs (plain stand-in).</summary>
	public class GroupedLayoutListener : DefaultLayoutListener
	{
	}

	/// <summary>The listener that keeps the bounds of the groups marked under <see cref="FixedBoundsDpKey"/> (plain stand-in).</summary>
	public class FixedGroupBoundsListener
	{
		public static readonly object FixedBoundsDpKey = "y.layout.organic.FixedGroupBoundsListener.FIXED_BOUNDS_DPKEY";
	}

	/// <summary>The cooling schedule of a run (plain stand-in: its settings are kept).</summary>
	public class LayoutScheduler
	{
		private long maximumDuration;
		private double initialFactor;
		private double decreaseFactor;

		public virtual void SetMaximumDuration(long maximumDuration)
		{
			this.maximumDuration = maximumDuration;
		}

		public virtual void SetInitialFactor(double initialFactor)
		{
			this.initialFactor = initialFactor;
		}

		public virtual void SetDecreaseFactor(double decreaseFactor)
		{
			this.decreaseFactor = decreaseFactor;
		}
	}
}
