/*
 * Builds an animation that moves a graph from its current geometry to a computed layout. Each
 * public constructor first runs the private constructor, which creates five empty maps and hands
 * them to a LayoutTransitionAnimation. InitializeInternal then fills those maps from an
 * ILayoutDataProvider with node bounds, edge bend points, port location parameters and label
 * parameters. Port parameters are computed against newly built DefaultNode or FoldedEdge owners
 * that carry the layout's geometry rather than the live graph's. Initialize, Update, Finish and
 * PreferredDuration forward to the LayoutTransitionAnimation, and Run plays the animation through
 * an AnimationController.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using zaldaNia.jalsaTro.Util.Geom;
using CopiedLayoutGraph = zaldaNia.jalsaTro.Layout.LayoutGraphAdapter;

namespace zaldaNia.jalsaTro.UI.Animation
{
	/// <summary>
	/// An animation that morphs the graph to a new layout.
	/// </summary>
	public class LayoutMorphAnimation : IAnimation
	{
		/// <summary>
		/// Does all the per-frame work. It holds the same five map instances that
		/// InitializeInternal fills after it is constructed.
		/// </summary>
		private readonly LayoutTransitionAnimation layoutAnimationData;

		/// <summary>
		/// Creates a layout animation that is configured with the layout to morph to
		/// <paramref name="layout"/>
		/// </summary>
		/// <param name="graph">The graph on which to run the animation.</param>
		/// <param name="layout">The layout to morph to.</param>
		/// <param name="preferredDuration">The preferred duration of the animation.</param>
		public LayoutMorphAnimation(IGraph graph, ILayoutDataProvider layout, TimeSpan preferredDuration)
			: this(graph, preferredDuration)
		{
			// Passing true means edges whose source or target port belongs to another edge also
			// get a layout whenever the provider can supply one.
			InitializeInternal(graph, layout, true);
		}

		/// <summary>
		/// Fills the maps in a fixed order: nodes, then edges and their ports, then node labels,
		/// then the labels of only those edges collected in edgesWithLayout. A later write to the
		/// same key overwrites an earlier one, so a port shared by two edges keeps the parameter
		/// from whichever edge is visited last.
		/// </summary>
		void InitializeInternal(IGraph graph, ILayoutDataProvider layout, bool edgeToEdgeConnectionsAllowed)
		{
			//Prepare for the layout of the nodes.
			foreach (INode node in graph.Nodes)
			{
				INodeLayout nodeLayout = layout.GetNodeLayout(node);
				zaldaNia.Canvas.Geometry.Rectangle rectangle = zaldaNia.Canvas.Geometry.Rectangle.Create(nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height);
				nodesMap[node] = rectangle;
			}

			// Only edges listed here get their labels mapped below.
			List<IEdge> edgesWithLayout = new List<IEdge>();
			//Prepare for edge layout.
			foreach (IEdge edge in graph.Edges)
			{
				IEdgeLayout edgeLayout = null;
				// An edge whose end sits on another edge is handled only when
				// edgeToEdgeConnectionsAllowed is true. Otherwise edgeLayout stays null and the
				// edge gets no map entries at all.
				if (edge.SourcePort.Owner is IEdge || edge.TargetPort.Owner is IEdge)
				{
					if (edgeToEdgeConnectionsAllowed)
					{
						// The provider may throw for such an edge. The exception is swallowed, and
						// because Add comes after the call, that edge stays out of
						// edgesWithLayout.
						try
						{
							edgeLayout = layout.GetEdgeLayout(edge);
							edgesWithLayout.Add(edge);
						}
						catch (Exception)
						{
							// edges without a layout are skipped
						}
					}
				}
				else
				{
					// For ordinary edges no exception is caught, so a provider failure here aborts
					// the constructor. The edge is added even if the returned layout is null.
					edgeLayout = layout.GetEdgeLayout(edge);
					edgesWithLayout.Add(edge);
				}

				// A null layout leaves the edge and its ports out of the maps.
				if (edgeLayout != null)
				{
					// Source and target parameters are keyed by port, not by edge.
					portsMap[edge.SourcePort] = CreateSourcePortParameter(edge, edgeLayout, layout);
					portsMap[edge.TargetPort] = CreateTargetPortParameter(edge, edgeLayout, layout);
					edgesMap[edge] = GetEdgePoints(edgeLayout);
				}
			}

			//Prepare for node label layout.
			foreach (INode node in graph.Nodes)
			{
				// Label layouts are matched to node.Labels by position. The array must hold at
				// least as many entries as the node has labels, or the indexing throws, and each
				// UserData must be an ILabelModelParameter, or the cast throws.
				INodeLabelLayout[] labelLayouts = layout.GetNodeLabelLayouts(node);
				int index = 0;
				foreach (zaldaNia.jalsaTro.UI.Model.ILabel label in node.Labels)
				{
					nodeLabelsMap[label] = (ILabelModelParameter)labelLayouts[index].UserData;
					index++;
				}
			}

			//Prepare for edge label layout.
			foreach (IEdge edge in edgesWithLayout)
			{
				// Uses the same positional match as for node labels, so the same length and cast
				// rules apply.
				IEdgeLabelLayout[] labelLayouts = layout.GetEdgeLabelLayouts(edge);
				int index = 0;
				foreach (zaldaNia.jalsaTro.UI.Model.ILabel label in edge.Labels)
				{
					edgeLabelsMap[label] = (ILabelModelParameter)labelLayouts[index].UserData;
					index++;
				}
			}
		}

		/// <summary>
		/// Turns the layout's target point into a parameter of the port's own location model,
		/// treating TargetPoint as an offset from the owner's center in the new layout. For a node
		/// owner the result is built against a new DefaultNode with the new bounds, style and tag.
		/// For an edge owner it is built against a new FoldedEdge. Any other owner keeps its
		/// current parameter.
		/// </summary>
		private static IPortLocationModelParameter CreateTargetPortParameter(IEdge edge, IEdgeLayout edgeLayout,
						ILayoutDataProvider layout)
		{
			Point2D offset = edgeLayout.TargetPoint;
			IPort port = edge.TargetPort;
			IPortOwner ownerOfPort = port.Owner;
			IPortLocationModel model = port.LocationModelParameter.Model;

			if (ownerOfPort is INode)
			{
				INodeLayout nodeLayout = layout.GetNodeLayout(ownerOfPort);
				DefaultNode nodeOnHeap = new DefaultNode();
				((zaldaNia.Canvas.Geometry.Rectangle)nodeOnHeap.Layout).SetBounds(nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height);
				nodeOnHeap.Style = ((INode)ownerOfPort).Style;
				nodeOnHeap.Tag = ownerOfPort.Tag;
				// Worked example: if GetCenter returns the center of the bounds, a node at X=10,
				// Y=20, 40 by 30 gives (30, 35), and an offset of (5, -15) places the port at (35,
				// 20).
				return model.CreateParameter(nodeOnHeap,
								offset.ToPointD() +
								nodeOnHeap.Layout.GetCenter().ToPointD());
			}
			if (ownerOfPort is IEdge)
			{
				// A port that sits on an edge has its own node layout in the provider, keyed by
				// the port itself.
				INodeLayout portLayout = layout.GetNodeLayout(port);
				DefaultNode newSourcePortOwner1 = new DefaultNode();
				DefaultNode newTargetPortOwner1 = new DefaultNode();

				IEdge edgeOwner = (IEdge)ownerOfPort;
				IEdgeLayout edgeLayoutOwner = layout.GetEdgeLayout(edgeOwner);
				object oldSourcePortOwner;
				// Each end of the owning edge is looked up by its owner node. When that end itself
				// sits on an edge, it is looked up by the port instead, matching how port layouts
				// are keyed above.
				if (edgeOwner.SourcePort.Owner is INode)
				{
					oldSourcePortOwner = edgeOwner.SourcePort.Owner;
				}
				else
				{
					oldSourcePortOwner = edgeOwner.SourcePort;
				}
				INodeLayout nodeLayoutOld = layout.GetNodeLayout(oldSourcePortOwner);

				object oldTargetPortOwner;
				if (edgeOwner.TargetPort.Owner is INode)
				{
					oldTargetPortOwner = edgeOwner.TargetPort.Owner;
				}
				else
				{
					oldTargetPortOwner = edgeOwner.TargetPort;
				}
				INodeLayout nodeLayoutOldT = layout.GetNodeLayout(oldTargetPortOwner);

				((zaldaNia.Canvas.Geometry.Rectangle)newSourcePortOwner1.Layout).SetBounds(nodeLayoutOld.X, nodeLayoutOld.Y, nodeLayoutOld.Width, nodeLayoutOld.Height);
				((zaldaNia.Canvas.Geometry.Rectangle)newTargetPortOwner1.Layout).SetBounds(nodeLayoutOldT.X, nodeLayoutOldT.Y, nodeLayoutOldT.Width, nodeLayoutOldT.Height);

				// Both ends of the new edge are center-anchored ports on DefaultNodes sized to the
				// owning edge's end layouts.
				Port newSourcePortOwner =
								new Port(
								NodeScaledPortLocationModel.NodeCenterAnchored, newSourcePortOwner1);

				Port newTargetPortOwner =
								new Port(
								NodeScaledPortLocationModel.NodeCenterAnchored, newTargetPortOwner1);

				FoldedEdge newEdgeOnHeap = new FoldedEdge(newSourcePortOwner,
								newTargetPortOwner);
				newEdgeOnHeap.Style = edgeOwner.Style;
				newEdgeOnHeap.Tag = edgeOwner.Tag;
				int index1;
				// Copies every point of the owning edge's layout as a bend, in order, so the new
				// edge follows the new route. GetPointCount is re-read on each pass.
				for (index1 = 0; index1 < edgeLayoutOwner.GetPointCount(); index1++)
				{
					((Bends)newEdgeOnHeap.Bends).Add(index1, new OwnedLocation
								   (newEdgeOnHeap, edgeLayoutOwner.GetPoint(index1).ToPointD()));
				}
				// The absolute location is the offset plus the center of the port's layout box.
				// For example, X=100, Y=50, 4 by 6 gives a center of (102, 53), and an offset of
				// (-2, 3) gives (100, 56).
				return model.CreateParameter(newEdgeOnHeap,
								offset.ToPointD() +
								new PointD(portLayout.X + portLayout.Width * .5,
								portLayout.Y + portLayout.Height * .5));
			}
			// Owners that are neither nodes nor edges keep the parameter they have now.
			return edge.TargetPort.LocationModelParameter;
		}

		/// <summary>
		/// Mirrors CreateTargetPortParameter step for step, using SourcePoint and the source port
		/// instead.
		/// </summary>
		private static IPortLocationModelParameter CreateSourcePortParameter(IEdge edge, IEdgeLayout edgeLayout,
						ILayoutDataProvider layout)
		{
			Point2D offset = edgeLayout.SourcePoint;
			IPort port = edge.SourcePort;
			IPortOwner ownerOfPort = port.Owner;
			IPortLocationModel model = port.LocationModelParameter.Model;

			if (ownerOfPort is INode)
			{
				INodeLayout nodeLayout = layout.GetNodeLayout(ownerOfPort);
				DefaultNode nodeOnHeap = new DefaultNode();
				((zaldaNia.Canvas.Geometry.Rectangle)nodeOnHeap.Layout).SetBounds(nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height);
				nodeOnHeap.Style = ((INode)ownerOfPort).Style;
				nodeOnHeap.Tag = ownerOfPort.Tag;
				return model.CreateParameter(nodeOnHeap,
								offset.ToPointD() +
								nodeOnHeap.Layout.GetCenter().ToPointD());
			}
			if (ownerOfPort is IEdge)
			{
				INodeLayout portLayout = layout.GetNodeLayout(port);
				DefaultNode newSourcePortOwner1 = new DefaultNode();
				DefaultNode newTargetPortOwner1 = new DefaultNode();

				IEdge edgeOwner = (IEdge)ownerOfPort;
				IEdgeLayout edgeLayoutOwner = layout.GetEdgeLayout(edgeOwner);
				object oldSourcePortOwner;
				if (edgeOwner.SourcePort.Owner is INode)
				{
					oldSourcePortOwner = edgeOwner.SourcePort.Owner;
				}
				else
				{
					oldSourcePortOwner = edgeOwner.SourcePort;
				}
				INodeLayout nodeLayoutOld = layout.GetNodeLayout(oldSourcePortOwner);

				object oldTargetPortOwner;
				if (edgeOwner.TargetPort.Owner is INode)
				{
					oldTargetPortOwner = edgeOwner.TargetPort.Owner;
				}
				else
				{
					oldTargetPortOwner = edgeOwner.TargetPort;
				}
				INodeLayout nodeLayoutOldT = layout.GetNodeLayout(oldTargetPortOwner);

				((zaldaNia.Canvas.Geometry.Rectangle)newSourcePortOwner1.Layout).SetBounds(nodeLayoutOld.X, nodeLayoutOld.Y, nodeLayoutOld.Width, nodeLayoutOld.Height);
				((zaldaNia.Canvas.Geometry.Rectangle)newTargetPortOwner1.Layout).SetBounds(nodeLayoutOldT.X, nodeLayoutOldT.Y, nodeLayoutOldT.Width, nodeLayoutOldT.Height);

				Port newSourcePortOwner =
								new Port(
								NodeScaledPortLocationModel.NodeCenterAnchored, newSourcePortOwner1);

				Port newTargetPortOwner =
								new Port(
								NodeScaledPortLocationModel.NodeCenterAnchored, newTargetPortOwner1);

				FoldedEdge newEdgeOnHeap = new FoldedEdge(newSourcePortOwner,
								newTargetPortOwner);
				newEdgeOnHeap.Style = edgeOwner.Style;
				newEdgeOnHeap.Tag = edgeOwner.Tag;
				int index1;
				for (index1 = 0; index1 < edgeLayoutOwner.GetPointCount(); index1++)
				{
					((Bends)newEdgeOnHeap.Bends).Add(index1, new OwnedLocation
								   (newEdgeOnHeap, edgeLayoutOwner.GetPoint(index1).ToPointD()));
				}
				return model.CreateParameter(newEdgeOnHeap,
								offset.ToPointD() +
								new PointD(portLayout.X + portLayout.Width * .5,
								portLayout.Y + portLayout.Height * .5));
			}
			return edge.SourcePort.LocationModelParameter;
		}

		/// <summary>
		/// These maps hold target bounds per node, bend points per edge, location parameters per
		/// port, and label parameters for edge and node labels. They are created empty in the
		/// private constructor and filled once by InitializeInternal.
		/// </summary>
		private readonly IRemovableMap<INode, IRectangle> nodesMap;
		private readonly IRemovableMap<IEdge, IPoint[]> edgesMap;
		private readonly IRemovableMap<IPort, IPortLocationModelParameter> portsMap;
		private readonly IRemovableMap<zaldaNia.jalsaTro.UI.Model.ILabel, ILabelModelParameter> edgeLabelsMap;
		private readonly IRemovableMap<zaldaNia.jalsaTro.UI.Model.ILabel, ILabelModelParameter> nodeLabelsMap;

		/// <summary>
		/// Creates a layout animation that morphs the graph to the layout held by <paramref name="lg"/>.
		/// </summary>
		/// <param name="graph">The graph on which to run the animation.</param>
		/// <param name="lg">The layout graph that holds the layout to morph to.</param>
		/// <param name="preferredDuration">The preferred duration of the animation.</param>
		public LayoutMorphAnimation(IGraph graph, CopiedLayoutGraph lg, TimeSpan preferredDuration)
			: this(graph, preferredDuration)
		{
			// When OriginalGraph is not a UI.Model.LayoutGraphAdapter, the as-cast yields null and
			// edge-to-edge placement stays false, so edges attached to edges get no entries.
			zaldaNia.jalsaTro.UI.Model.LayoutGraphAdapter adapter = lg.OriginalGraph as zaldaNia.jalsaTro.UI.Model.LayoutGraphAdapter;
			ILayoutDataProvider layout = lg.LayoutForOriginalGraph;
			bool edgeToEdgePlacement = false;
			if (adapter != null)
			{
				edgeToEdgePlacement = adapter.EdgeToEdgeConnectionsIncluded;
			}
			InitializeInternal(graph, layout, edgeToEdgePlacement);
		}

		/// <summary>
		/// Every public constructor runs this first. The maps therefore exist, and
		/// layoutAnimationData already holds them, before InitializeInternal writes to them.
		/// </summary>
		private LayoutMorphAnimation(IGraph graph, TimeSpan preferredDuration)
		{
			nodesMap = new DefaultKeyMap<INode, IRectangle>();
			edgesMap = new DefaultKeyMap<IEdge, IPoint[]>();
			portsMap = new DefaultKeyMap<IPort, IPortLocationModelParameter>();
			nodeLabelsMap = new DefaultKeyMap<zaldaNia.jalsaTro.UI.Model.ILabel, ILabelModelParameter>();
			edgeLabelsMap = new DefaultKeyMap<zaldaNia.jalsaTro.UI.Model.ILabel, ILabelModelParameter>();
			layoutAnimationData =
							new LayoutTransitionAnimation(
							graph,
							nodesMap,
							edgesMap,
							portsMap,
							nodeLabelsMap,
							edgeLabelsMap,
							preferredDuration);
		}

		/// <summary>
		/// Copies each layout point into a new point, in order. A layout with zero points gives an
		/// empty array.
		/// </summary>
		private static IPoint[] GetEdgePoints(IEdgeLayout edgeLayout)
		{
			IPoint[] edgePoints = new IPoint[edgeLayout.GetPointCount()];

			for (int i = 0; i < edgeLayout.GetPointCount(); i++)
			{
				Point2D point = edgeLayout.GetPoint(i);
				edgePoints[i] = zaldaNia.Canvas.Geometry.Point.Create(point.X, point.Y);
			}
			return edgePoints;
		}

		/// <inheritdoc/>
		public virtual void Initialize()
		{
			// Initialize, Update and Finish pass straight through to layoutAnimationData, which
			// was given the maps filled at construction.
			layoutAnimationData.Initialize();
		}

		/// <inheritdoc/>
		public virtual void Update(double time)
		{
			layoutAnimationData.Update(time);
		}

		/// <inheritdoc/>
		public virtual void Finish()
		{
			layoutAnimationData.Finish();
		}

		/// <inheritdoc/>
		/// <remarks>
		/// This implementation forwards the call to
		/// <see cref="LayoutTransitionAnimation.PreferredDuration"/>.
		/// </remarks>
		/// <seealso cref="LayoutAnimationData.AnimationDuration"/>
		public TimeSpan PreferredDuration
		{
			get
			{
				return layoutAnimationData.PreferredDuration;
			}
		}

		/// <summary>
		/// Runs the layout animation on the given <see cref="jalsaTro.UI.GraphControl"/>.
		/// </summary>
		/// <param name="control">The <see cref="jalsaTro.UI.GraphControl"/> on which to run this animation.</param>
		public virtual void Run(zaldaNia.jalsaTro.UI.GraphControl control)
		{
			// Each call creates a new AnimationController bound to the control and hands this
			// animation to it.
			AnimationController animator = new AnimationController(control);
			animator.Animate(this);
		}
	}
}
