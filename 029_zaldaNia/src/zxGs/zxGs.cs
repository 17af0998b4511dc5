/*
 * Builds graph nodes from tree-shaped data and ties each child node to its parent with an edge. It
 * also supplies port location models that place a port at a stored point, at a point read at query
 * time, or at a ratio along one segment of an edge. Markup extensions turn segment-ratio and
 * composite label parameters into GraphML values and back. Child sources are registered on a
 * parent source as paired create and update actions. For each parent node, those actions run in
 * registration order, and the child callbacks first run the builder's own node callback and then
 * create, reconnect or update the parent edge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;
using System.Xaml;
using zaldaNia.Controls;
using System.ComponentModel;
using zaldaNia.Graph.Styles;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.PortLocationModels;
using zxGs;

namespace zxGs
{
	/// <summary>
	/// Pairs a nodes source with its item sequence, so that creating and updating nodes can both be
	/// started from the builder alone.
	/// </summary>
	internal class NodesSourceBinding<TDataItem> : W31c
	{
		/// <summary>
		/// Not readonly, unlike nodesSource, so the item sequence can be swapped between a create
		/// pass and a later update pass.
		/// </summary>
		internal System.Collections.Generic.IEnumerable<TDataItem> items;

		internal readonly TreeNodesSource<TDataItem> nodesSource;

		public NodesSourceBinding(TreeNodesSource<TDataItem> nodesSource, System.Collections.Generic.IEnumerable<TDataItem> items)
		{
			this.nodesSource = nodesSource;
			this.items = items;
		}

		public void C0NE(J37Y<F31w> builder)
		{
			// Passes null as the update callback because a creation pass only needs the creation
			// callback taken from builder.a().
			nodesSource.CreateNodes <F31w>(builder, this.items, builder.a().b31G<TDataItem>(nodesSource), null);
		}

		public void c0Nc(J37Y<F31w> builder)
		{
			// An update pass may both create nodes for new items and update nodes for existing
			// ones, so it passes two callbacks taken from builder.a().
			nodesSource.UpdateNodes <F31w>(builder, this.items, builder.a().s31j<TDataItem>(nodesSource), builder.a().m318<TDataItem>(nodesSource));
		}
	}
	
	public class TreeNodesSource<TDataItem> : j3JF<TDataItem>
	{
		/// <summary>
		/// ParentIdProvider is not set here and stays null until it is assigned.
		/// </summary>
		public TreeNodesSource([Fxfb] a3vl<TDataItem> nodeCreator, [Fxfb] o32C<TDataItem> parentEdgeCreator, [CanBeNull] V3vy<TDataItem> idProvider = null)
		{
			NodeCreator = nodeCreator;
			IdProvider = idProvider;
			ParentEdgeCreator = parentEdgeCreator;
		}

		private a3vl<TDataItem> nodeCreator;

		[Fxfb]
		public a3vl<TDataItem> NodeCreator
		{
			get
			{
				return nodeCreator;
			}
			set
			{
				this.nodeCreator = value;
			}
		}

		private V3vy<TDataItem> idProvider;

		[CanBeNull]
		public V3vy<TDataItem> IdProvider
		{
			get
			{
				return idProvider;
			}
			set
			{
				this.idProvider = value;
			}
		}

		/// <summary>
		/// These explicit members expose the node creator and the id provider through j3JF without
		/// any further logic.
		/// </summary>
		a3vl<TDataItem> j3JF<TDataItem>.a()
		{
			return NodeCreator;
		}

		V3vy<TDataItem> j3JF<TDataItem>.b()
		{
			return IdProvider;
		}

		/// <summary>
		/// Read by GetParentId through J3vK.j3v8, together with each data item.
		/// </summary>
		private N3vZ<TDataItem, object> parentIdProvider;

		[CanBeNull]
		public N3vZ<TDataItem, object> ParentIdProvider
		{
			get
			{
				return parentIdProvider;
			}

			set
			{
				this.parentIdProvider = value;
			}
		}

		private o32C<TDataItem> parentEdgeCreator;

		[Fxfb]
		public o32C<TDataItem> ParentEdgeCreator
		{
			get
			{
				return parentEdgeCreator;
			}

			set
			{
				this.parentEdgeCreator = value;
			}
		}

		/// <summary>
		/// The new source gets fresh creators, but their l3vt and m3HW are set from delegates
		/// wrapping GetNodeDefaults and GetEdgeDefaults. Those methods read the values from this
		/// source's own NodeCreator and ParentEdgeCreator. The child source is registered before it
		/// is returned, so the caller can configure it further.
		/// </summary>
		[Fxfb]
		public TreeNodesSource<TChild> CreateChildNodesSource<TChild>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider, [CanBeNull] V3vy<TChild> idProvider = null)
		{
			a3vl<TChild> childNodeCreator = new a3vl<TChild>();
			childNodeCreator.l3vt = new v3Iy(GetNodeDefaults<TChild>);
			o32C<TChild> childEdgeCreator = new o32C<TChild>()
			{
				m3HW = new R3I9(GetEdgeDefaults<TChild>)
			};
			var childSource = new TreeNodesSource<TChild>(childNodeCreator, childEdgeCreator, idProvider);
			AddChildNodesSource <TChild>(childDataProvider, childSource);
			return childSource;
		}

		/// <summary>
		/// Each call appends one action to both the creation list and the update list. Children run
		/// in registration order, and a source registered twice runs twice for each parent.
		/// </summary>
		public void AddChildNodesSource<TChild>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider, [Fxfb] TreeNodesSource<TChild> nodesSource)
		{
			var binding = new ChildSourceBinding<TChild>
			{
				childDataProvider = childDataProvider,
				childSource = nodesSource
			};
			childCreationActions.Add(binding.Create);
			childUpdateActions.Add(binding.Update);
		}

		/// <summary>
		/// If childDataProvider returns null for a parent item, the parent gets no child nodes and
		/// no edges. The setup calls on the builder and on both creators run before CreateNodes, so
		/// they are in place when the first child node is made.
		/// </summary>
		private static void CreateChildNodes<TChild>(N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider, TreeNodesSource<TChild> nodesSource, J37Y<F31w> builder, zaldaNia.Graph.INode parentNode, TDataItem parentItem)
		{
			var context = new ChildCreationContext<TChild>
			{
				parentNode = parentNode,
				builder = builder
			};
			IEnumerable <TChild> childItems = childDataProvider(parentItem);
			if (childItems == null)
			{
				return;
			}
			context.graph = context.builder.e();
			context.edgeCreator = nodesSource.ParentEdgeCreator;
			context.builder.b37u <TChild>(context.edgeCreator);
			context.edgeCreator.V32q <F31w>(context.builder);
			nodesSource.NodeCreator.Q3vr <F31w>(context.builder);
			// The builder's creation callback is stored in the context so that OnNodeCreated can
			// run it before adding the parent edge.
			context.nodeCreated = context.builder.a().b31G <TChild>(nodesSource);
			nodesSource.CreateNodes <F31w>(context.builder, childItems, context.OnNodeCreated, null);
		}

		/// <summary>
		/// Mirrors CreateChildNodes, but it stores both callbacks, so items that already have nodes
		/// go through OnNodeUpdated instead of OnNodeCreated.
		/// </summary>
		private static void UpdateChildNodes<TChild>(N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider, TreeNodesSource<TChild> nodesSource, J37Y<F31w> builder, zaldaNia.Graph.INode parentNode, TDataItem parentItem)
		{
			var context = new ChildUpdateContext<TChild>
			{
				parentNode = parentNode,
				builder = builder
			};
			IEnumerable <TChild> childItems = childDataProvider(parentItem);
			if (childItems == null)
			{
				return;
			}
			context.graph = context.builder.e();
			context.edgeCreator = nodesSource.ParentEdgeCreator;
			context.builder.b37u <TChild>(context.edgeCreator);
			context.edgeCreator.V32q <F31w>(context.builder);
			nodesSource.NodeCreator.Q3vr <F31w>(context.builder);
			context.nodeCreated = context.builder.a().s31j <TChild>(nodesSource);
			context.nodeUpdated = context.builder.a().m318 <TChild>(nodesSource);
			nodesSource.UpdateNodes <F31w>(context.builder, childItems, context.OnNodeCreated, context.OnNodeUpdated);
		}

		/// <summary>
		/// dataItem is passed on as object and each binding casts it to the parent item type. An
		/// item of another type throws InvalidCastException.
		/// </summary>
		internal void CreateChildren(J37Y<F31w> builder, zaldaNia.Graph.INode node, object dataItem)
		{
			childCreationActions.ForEach(delegate (System.Action<J37Y<F31w>, zaldaNia.Graph.INode, object> action)
							{
									action(builder, node, dataItem);
							});
		}

		internal void UpdateChildren(J37Y<F31w> builder, zaldaNia.Graph.INode node, object dataItem)
		{
			childUpdateActions.ForEach(delegate (System.Action<J37Y<F31w>, zaldaNia.Graph.INode, object> action)
							{
									action(builder, node, dataItem);
							});
		}

		/// <summary>
		/// Virtual, so subclasses can derive the parent id another way. By default it hands
		/// ParentIdProvider and the item to J3vK.j3v8.
		/// </summary>
		[CanBeNull]
		protected virtual object GetParentId([Fxfb] TDataItem dataItem)
		{
			return J3vK.j3v8<TDataItem, object>(ParentIdProvider, dataItem);
		}

		object j3JF<TDataItem>.a([Fxfb] TDataItem dataItem)
		{
			return GetParentId(dataItem);
		}

		/// <summary>
		/// Kept in step with childUpdateActions: AddChildNodesSource is the only place either list
		/// grows, so index i of both lists belongs to the same child binding.
		/// </summary>
		readonly List<System.Action<J37Y<F31w>, zaldaNia.Graph.INode, object>> childCreationActions = new List<System.Action<J37Y<F31w>, zaldaNia.Graph.INode, object>>();

		readonly List<System.Action<J37Y<F31w>, zaldaNia.Graph.INode, object>> childUpdateActions = new List<System.Action<J37Y<F31w>, zaldaNia.Graph.INode, object>>();

		/// <summary>
		/// Forwards to O3Jh&lt;TDataItem&gt;.Q3Jt with this source. The update callback defaults to
		/// null for a pure creation pass.
		/// </summary>
		internal void CreateNodes<TContext>(J37Y<TContext> builder, IEnumerable<TDataItem> dataItems, Action<object, INode, object> nodeCreated, Action<object, INode, object> nodeUpdated = null)
		{
			O3Jh<TDataItem>.Q3Jt<TContext>(this, builder, dataItems, nodeCreated, nodeUpdated);
		}

		internal void UpdateNodes<TContext>(J37Y<TContext> builder, IEnumerable<TDataItem> dataItems, Action<object, INode, object> nodeCreated, Action<object, INode, object> nodeUpdated)
		{
			O3Jh<TDataItem>.W31W<TContext>(this, builder, dataItems, nodeCreated, nodeUpdated);
		}

		/// <summary>
		/// The type argument is not used in the body. It only lets the method bind to a delegate
		/// for each child type.
		/// </summary>
		private n3E7 GetNodeDefaults<TChild>()
		{
			return NodeCreator.l3vt;
		}

		private r3EJ GetEdgeDefaults<TChild>()
		{
			return ParentEdgeCreator.m3HW;
		}

		/// <summary>
		/// Captures the child type and its provider, so that actions in the non-generic lists can
		/// reach the generic CreateChildNodes and UpdateChildNodes.
		/// </summary>
		sealed class ChildSourceBinding<TChild>
		{
			public N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider;

			public TreeNodesSource<TChild> childSource;

			internal void Create(J37Y<F31w> builder, zaldaNia.Graph.INode node, object dataItem)
			{
				CreateChildNodes <TChild>(childDataProvider, childSource, builder, node, (TDataItem)dataItem);
			}

			internal void Update(J37Y<F31w> builder, zaldaNia.Graph.INode node, object dataItem)
			{
				UpdateChildNodes <TChild>(childDataProvider, childSource, builder, node, (TDataItem)dataItem);
			}
		}

		sealed class ChildCreationContext<TChild>
		{
			public zaldaNia.Graph.INode parentNode;

			public J37Y<F31w> builder;

			public System.Action<object, zaldaNia.Graph.INode, object> nodeCreated;

			public o32C<TChild> edgeCreator;

			public ox6I graph;

			/// <summary>
			/// The builder's node callback runs first and the edge is created afterwards, from
			/// parentNode to the new node. The edge is then reported through builder.k() with a
			/// null source.
			/// </summary>
			internal void OnNodeCreated(object source, zaldaNia.Graph.INode node, object dataItem)
			{
				nodeCreated(source, node, dataItem);
				txO9 edge = edgeCreator.lSog(graph, parentNode, node, (TChild)dataItem);
				builder.k().Invoke(null, edge, dataItem);
			}
		}

		sealed class ChildUpdateContext<TChild>
		{
			public zaldaNia.Graph.INode parentNode;

			public J37Y<F31w> builder;

			public System.Action<object, zaldaNia.Graph.INode, object> nodeCreated;

			public o32C<TChild> edgeCreator;

			public ox6I graph;

			public System.Action<object, zaldaNia.Graph.INode, object> nodeUpdated;

			/// <summary>
			/// Same as the creation context, except that a new edge is reported through builder.n()
			/// instead of builder.k().
			/// </summary>
			internal void OnNodeCreated(object source, zaldaNia.Graph.INode node, object dataItem)
			{
				nodeCreated(source, node, dataItem);
				txO9 edge = edgeCreator.lSog(graph, parentNode, node, (TChild)dataItem);
				builder.n().Invoke(null, edge, dataItem);
			}

			/// <summary>
			/// Only the first incoming edge of the node is examined. If it starts elsewhere, for
			/// example because the item moved from parent A to parent B, its source end is moved to
			/// a new port on B while the target port is kept. If the node has no incoming edge, a
			/// new one is created as in OnNodeCreated.
			/// </summary>
			internal void OnNodeUpdated(object source, zaldaNia.Graph.INode node, object dataItem)
			{
				nodeUpdated(source, node, dataItem);
				txO9 edge = graph.D0lF((Lx9w) node, Hxv2.Incoming).FirstOrDefault();
				if (edge != null)
				{
					// Compares by reference through the object cast.
					if ((object)edge.SourcePort.Owner != parentNode)
					{
						graph.x0ln(edge, graph.r0of(parentNode, null, null, null), edge.TargetPort);
					}

					// After any reconnection the edge creator updates the existing edge for the
					// item, and the edge is reported through builder.l().
					edgeCreator.s0UX(graph, edge, (TChild)dataItem);
					builder.l().Invoke(null, edge, dataItem);
					return;
				}
				edge = edgeCreator.lSog(graph, parentNode, node, (TChild)dataItem);
				builder.n().Invoke(null, edge, dataItem);
			}
		}
	}
	
	/// <summary>
	/// Places ports at absolute coordinates. A fixed parameter stores a point, while a dynamic
	/// parameter reads its jxy3 point again on every query.
	/// </summary>
	internal sealed class AbsolutePortLocationModel : CxFo, VxaX
	{

		public AbsolutePortLocationModel()
		{
		}

		[Fxfb]
		public static readonly AbsolutePortLocationModel Instance = new AbsolutePortLocationModel();

		public object Lookup(System.Type type)
		{
			return null;
		}

		public zaldaNia.Geometry.PointD GetLocation(YxZ2 port, fxZm parameter)
		{
			// A dynamic point goes through cxou.Ux5E on each call, so the result reflects the
			// point's state at query time. A parameter of any other type yields the origin.
			if (parameter is DynamicParameter)
			{
				return cxou.Ux5E(((DynamicParameter)parameter).Point);
			}
			else if (parameter is FixedParameter)
			{
				return ((FixedParameter)parameter).Location;
			}

			return zaldaNia.Geometry.PointD.Origin;
		}

		/// <summary>
		/// The owner is ignored. The only check is cxou.Ox5w, whose exception message names a NaN
		/// coordinate, and a fixed parameter is returned.
		/// </summary>
		public fxZm CreateParameter(Lx9w owner, zaldaNia.Geometry.PointD location)
		{
			if (cxou.Ox5w(location))
			{
				throw new System.ArgumentException("The location must not contain a NaN value.", "location");
			}

			return CreateFixedParameter(location);
		}

		public fxZm CreateFixedParameter(zaldaNia.Geometry.PointD location)
		{
			return new FixedParameter(this, location);
		}

		[Fxfb]
		public fxZm CreateDynamicParameter([Fxfb] jxy3 point)
		{
			return new DynamicParameter(this, point);
		}

		/// <summary>
		/// The same hx8r.ix82 value is returned for every port and parameter.
		/// </summary>
		public VxaX GetContext(YxZ2 port, fxZm parameter)
		{
			return hx8r.ix82;
		}

		/// <summary>
		/// S0L2 accepts every owner, and Clone returns the same instance instead of a copy.
		/// </summary>
		private sealed class DynamicParameter : fxZm, System.ICloneable
		{
			private readonly CxFo model;

			internal readonly jxy3 Point;

			public DynamicParameter(CxFo model, jxy3 point)
			{
				this.model = model;
				Point = point;
			}

			public CxFo G0Lv()
			{
				return model;
			}

			public bool S0L2(Lx9w owner)
			{
				return true;
			}

			public object Clone()
			{
				return this;
			}
		}

		/// <summary>
		/// Holds a point fixed when the parameter is created. S0L2 accepts every owner, and Clone
		/// returns this same instance.
		/// </summary>
		private sealed class FixedParameter : fxZm, System.ICloneable
		{
			private readonly CxFo model;

			internal readonly zaldaNia.Geometry.PointD Location;

			public FixedParameter(CxFo model, zaldaNia.Geometry.PointD location)
			{
				this.model = model;
				Location = location;
			}

			public CxFo G0Lv()
			{
				return model;
			}

			public bool S0L2(Lx9w owner)
			{
				return true;
			}

			public object Clone()
			{
				return this;
			}
		}
	}

	/// <summary>
	/// The private constructor leaves Instance as the only instance. Each parameter it creates is a
	/// new F3Cd that holds the location.
	/// </summary>
	internal sealed class MutablePortLocationModel : CxFo, VxaX
	{
		private MutablePortLocationModel()
		{
		}

		public object Lookup(System.Type type)
		{
			return null;
		}

		public zaldaNia.Geometry.PointD GetLocation(YxZ2 port, fxZm parameter)
		{
			// Casts without checking, so a parameter from another model throws
			// InvalidCastException.
			return ((F3Cd)parameter).B3Cy;
		}

		public fxZm CreateParameter(Lx9w owner, zaldaNia.Geometry.PointD location)
		{
			// Unlike the other models, this one has no NaN check on the location.
			F3Cd parameter = new F3Cd();
			parameter.N3CL(location);
			return parameter;
		}

		public VxaX GetContext(YxZ2 port, fxZm parameter)
		{
			return hx8r.ix82;
		}

		internal static readonly CxFo Instance = new MutablePortLocationModel();
	}
	
	/// <summary>
	/// Turns a segment ratio parameter into its markup extension for writing. The model is written
	/// as null when it is the shared Instance, and ProvideValue falls back to Instance on reading,
	/// so the round trip returns the same model.
	/// </summary>
	internal sealed class SegmentRatioParameterConverter : YxLp
	{

		public bool B0yf(exai context, object value)
		{
			return value is zaldaNia.Graph.PortLocationModels.SegmentRatioPortLocationModel.SegmentRatioParameter;
		}

		public System.Windows.Markup.MarkupExtension d0yd(exai context, object value)
		{
			zaldaNia.Graph.PortLocationModels.SegmentRatioPortLocationModel.SegmentRatioParameter parameter = (zaldaNia.Graph.PortLocationModels.SegmentRatioPortLocationModel.SegmentRatioParameter)value;
			zaldaNia.Markup.Common.SegmentRatioParameterExtension extension = new zaldaNia.Markup.Common.SegmentRatioParameterExtension();
			CxFo cxFo;
			if (parameter.G0Lv() != zaldaNia.Graph.PortLocationModels.SegmentRatioPortLocationModel.Instance)
				cxFo = parameter.G0Lv();
			else
				cxFo = null;
			extension.Model = cxFo;
			extension.Ratio = parameter.Ratio;
			extension.Index = parameter.Index;
			return extension;
		}
	}
}

namespace zaldaNia.Graph.PortLocationModels
{
	[zaldaNia.GraphML.SingletonSerialization]
	[zaldaNia.GraphML.GraphML(Name = "SegmentRatioPortLocationModel")]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public sealed class SegmentRatioPortLocationModel : CxFo, VxaX
	{
		/// <summary>
		/// Index selects a segment. Values of zero or more count from the source, and negative
		/// values count from the target, where -1 is the last segment. Ratio runs from the
		/// segment's start point toward its end point.
		/// </summary>
		[zaldaNia.GraphML.MarkupExtensionConverter(typeof(zxGs.SegmentRatioParameterConverter))]
		internal sealed class SegmentRatioParameter : fxZm, System.ICloneable
		{

			public SegmentRatioParameter(CxFo model, double ratio, int index)
			{
				this.model = model;
				this.Ratio = ratio;
				this.Index = index;
			}

			public CxFo G0Lv()
			{
				return this.model;
			}

			public bool S0L2(Lx9w owner)
			{
				// Only ports owned by a txO9 accept this parameter.
				return owner is txO9;
			}

			public object Clone()
			{
				return this;
			}

			private readonly CxFo model;

			internal readonly double Ratio;

			internal readonly int Index;
		}

		/// <summary>
		/// Holds the ports whose location is being computed on the current thread. A nested request
		/// for the same port returns the origin instead of recursing without end. Each thread has
		/// its own set, and it is reset to null once it is empty.
		/// </summary>
		[ThreadStatic]
		private static J3Mk<YxZ2> portsInProgress;

		public zaldaNia.Geometry.PointD GetLocation(YxZ2 port, fxZm locationParameter)
		{
			SegmentRatioPortLocationModel.SegmentRatioParameter parameter = (SegmentRatioPortLocationModel.SegmentRatioParameter)locationParameter;
			txO9 edge = port.Owner as txO9;
			if (edge != null)
			{
				zaldaNia.Utils.IListEnumerable<WxLX> bends = edge.Bends;
				if (portsInProgress == null)
				{
					portsInProgress = new J3Mk<YxZ2>() { port };
				}
				else
				{
					// A port already in the set is being computed further up the call stack.
					if (portsInProgress.Contains(port))
					{
						return zaldaNia.Geometry.PointD.Origin;
					}
					portsInProgress.Add(port);
				}
				try
				{
					// Index is clamped to a valid segment. With 2 bends there are 3 segments: -1
					// gives max(0, 2) = 2, -7 gives max(0, -4) = 0, and 5 gives min(2, 5) = 2.
					int index = parameter.Index;
					int segmentCount = bends.Count + 1;
					if (index < 0)
						index = Math.Max(0, segmentCount + index);
					else
						index = Math.Min(segmentCount - 1, index);
					// The first segment starts at the source port and the last one ends at the
					// target port. Inner segments start and end at bend locations.
					zaldaNia.Geometry.PointD start = index == 0 ? Xx6i.yxvw(edge.SourcePort) : cxou.Ux5E(bends[index - 1].Location);
					zaldaNia.Geometry.PointD end = index == bends.Count ? Xx6i.yxvw(edge.TargetPort) : cxou.Ux5E(bends[index].Location);
					// Linear interpolation from start to end. Ratio 0.25 on a segment from (0,0)
					// to (100,0) gives (25,0). Ratio is not clamped, so values outside 0 to 1 fall
					// beyond the segment ends.
					return start + parameter.Ratio * (end - start);
				}
				finally
				{
					// Runs even if a location lookup throws, so the port never stays marked as in
					// progress.
					if (portsInProgress != null)
					{
						portsInProgress.Remove(port);
						if (portsInProgress.Count == 0)
						{
							portsInProgress = null;
						}
					}
				}
			}
			// Ports that are not owned by an edge are placed at the origin.
			return zaldaNia.Geometry.PointD.Origin;
		}

		/// <summary>
		/// Builds the edge polyline as source, then bends, then target. It picks the segment with
		/// the smallest zxyf value against the location, and the strict comparison keeps the
		/// earlier segment on ties. It projects the location with IxyK and turns the projected
		/// distance from the segment start into a ratio.
		/// </summary>
		public fxZm CreateParameter(Lx9w owner, zaldaNia.Geometry.PointD location)
		{
			if (cxou.Ox5w(location))
			{
				throw new System.ArgumentException("The location must not contain a NaN value.", "location");
			}
			if (owner is txO9)
			{
				txO9 edge = (txO9)owner;
				zaldaNia.Utils.IListEnumerable<WxLX> bends = edge.Bends;
				zaldaNia.Geometry.PointD[] array = new zaldaNia.Geometry.PointD[bends.Count + 2];
				array[0] = Xx6i.yxvw(edge.SourcePort);
				array[array.Length - 1] = Xx6i.yxvw(edge.TargetPort);
				for (int i = 0; i < bends.Count; i++)
				{
					array[1 + i] = cxou.Ux5E(bends[i].Location);
				}
				double minDistance = double.MaxValue;
				int index = 0;
				for (int j = 0; j < array.Length - 1; j++)
				{
					double distance;
					if ((distance = location.zxyf(array[j], array[j + 1])) < minDistance)
					{
						minDistance = distance;
						index = j;
					}
				}
				zaldaNia.Geometry.PointD projection = location.IxyK(array[index], array[index + 1]);
				double segmentLength = (array[index + 1] - array[index]).VectorLength;
				if (segmentLength > 0.0)
				{
					double ratio = (projection - array[index]).VectorLength / segmentLength;
					// Segments past the middle are stored counted from the target. With 3 bends,
					// bends.Count / 2 is 1: index 3 becomes 3 - 4 = -1, index 2 becomes -2, and
					// index 1 stays 1. The ratio is still measured from the segment start.
					if (index > bends.Count / 2)
					{
						index -= bends.Count + 1;
					}
					// A straight edge has just one segment, so index 0 and -1 select the same
					// segment. A point past the midpoint is stored as -1, counted from the target.
					if (index == 0 && ratio > 0.5 && bends.Count == 0)
					{
						index = -1;
					}
					return CreateFromSource(ratio, index);
				}
				else
				{
					// A zero-length segment has no direction, so its midpoint ratio 0.5 is used.
					// The index gets the same rewrite toward the target.
					if (index > bends.Count / 2)
					{
						index -= bends.Count + 1;
					}
					return CreateFromSource(0.5, index);
				}
			}
			// If the owner is not an edge, the parameter points at the start of the first segment.
			return CreateFromSource(0.0, 0);
		}

		[Fxfb]
		public fxZm CreateFromSource(double ratio, int index)
		{
			return new SegmentRatioParameter(this, ratio, index);
		}

		/// <summary>
		/// Turns a target-based index into the stored negative form: 0 becomes -1 (the last
		/// segment) and 1 becomes -2. The ratio is not mirrored.
		/// </summary>
		[Fxfb]
		public fxZm CreateFromTarget(double ratio, int index)
		{
			return new SegmentRatioParameter(this, ratio, -1 - index);
		}

		public object Lookup(System.Type type)
		{
			return null;
		}

		public VxaX GetContext(YxZ2 port, fxZm parameter)
		{
			return hx8r.ix82;
		}

		[Fxfb]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[zaldaNia.GraphML.GraphML(Name = "Instance")]
		public static readonly SegmentRatioPortLocationModel Instance = new SegmentRatioPortLocationModel();
	}
}

namespace zaldaNia.Markup.Common
{
	/// <summary>
	/// Markup form of a segment ratio parameter. ProvideValue uses Model only if it is a
	/// SegmentRatioPortLocationModel. Otherwise, including when it is null, the shared Instance is
	/// used.
	/// </summary>
	[zaldaNia.GraphML.GraphML(Name = "SegmentRatioParameter")]
	[System.Windows.Markup.MarkupExtensionReturnType(typeof(zxGs.fxZm))]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class SegmentRatioParameterExtension : System.Windows.Markup.MarkupExtension
	{
		private int index;

		private double ratio;

		private zxGs.CxFo model;

		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[System.ComponentModel.DefaultValue(null)]
		[zaldaNia.GraphML.GraphML(Name = "Model")]
		public zxGs.CxFo Model
		{
			get
			{
				return this.model;
			}
			set
			{
				this.model = value;
			}
		}

		public SegmentRatioParameterExtension()
		{
		}

		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[zaldaNia.GraphML.GraphML(Name = "Index")]
		[System.ComponentModel.DefaultValue(0)]
		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		[zaldaNia.GraphML.GraphML(Name = "Ratio")]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public double Ratio
		{
			get
			{
				return this.ratio;
			}
			set
			{
				this.ratio = value;
			}
		}

		public override object ProvideValue(System.IServiceProvider serviceProvider)
		{
			zaldaNia.Graph.PortLocationModels.SegmentRatioPortLocationModel segmentModel = this.model as zaldaNia.Graph.PortLocationModels.SegmentRatioPortLocationModel;
			if (segmentModel == null)
			{
				segmentModel = zaldaNia.Graph.PortLocationModels.SegmentRatioPortLocationModel.Instance;
			}
			return segmentModel.CreateFromSource(this.Ratio, this.Index);
		}
	}
}

namespace zxGs
{
	/// <summary>
	/// Base for label parameters tied to one model type. Clone is a member-wise shallow copy, so
	/// the clone shares the same model. Subclasses decide which labels they accept and how Apply
	/// acts on a target.
	/// </summary>
	internal abstract class LabelModelParameterBase<TModel> : Tx8L, System.ICloneable where TModel : Rxs3
	{
		private readonly TModel model;

		protected LabelModelParameterBase(TModel model)
		{
			this.model = model;
		}

		public Rxs3 G0Lv()
		{
			return this.model;
		}

		public abstract bool S0L2(sxyv label);

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public abstract void Apply(TModel model, sxyv label, Q3OG target);
	}

	/// <summary>
	/// Wraps an inner parameter together with the model that owns it. Label checks go to the inner
	/// parameter, and Clone returns this same instance. As its own converter it claims every value
	/// and writes both parts into a CompositeLabelModelParameterExtension.
	/// </summary>
	internal class CompositeLabelModelParameter : Tx8L, System.ICloneable, YxLp
	{
		private readonly Rxs3 model;

		private readonly Tx8L parameter;

		public CompositeLabelModelParameter(Rxs3 model, Tx8L parameter)
		{
			this.model = model;
			this.parameter = parameter;
		}

		public Rxs3 G0Lv()
		{
			return this.model;
		}

		public bool S0L2(sxyv label)
		{
			return this.parameter.S0L2(label);
		}

		public Tx8L GetInnerParameter()
		{
			return this.parameter;
		}

		public object Clone()
		{
			return this;
		}

		bool YxLp.B0yf(exai context, object value)
		{
			return true;
		}

		System.Windows.Markup.MarkupExtension YxLp.d0yd(exai context, object value)
		{
			return new zaldaNia.Markup.Common.CompositeLabelModelParameterExtension(this.parameter, this.model);
		}
	}

	/// <summary>
	/// Combines the ExsG handlers found on several models and forwards each call to all of them in
	/// model order.
	/// </summary>
	internal class CompositeModelHandler : ExsG
	{
		private readonly System.Collections.Generic.IEnumerable<ExsG> handlers;

		public CompositeModelHandler(System.Collections.Generic.IEnumerable<Rxs3> models)
		{
			// Models that give no handler through PxaH.TxaJ are dropped. ToArray fixes the list
			// when the handler is built, so later changes to the models sequence are not seen.
			this.handlers = models.Select(delegate (Rxs3 model)
			{
				return PxaH.TxaJ<ExsG>(model);
			}).Where(delegate (ExsG handler)
			{
				return handler != null;
			}).ToArray<ExsG>();
		}

		public void F04K(i3Aa context, ex9E target, sxyv item)
		{
			foreach (ExsG handler in this.handlers)
			{
				handler.F04K(context, target, item);
			}
		}

		public void J0yU(i3Aa context, QxOc group, qxot geometry, sxyv item)
		{
			foreach (ExsG handler in this.handlers)
			{
				handler.J0yU(context, group, geometry, item);
			}
		}
	}
}

namespace zaldaNia.Markup.Common
{
	/// <summary>
	/// Markup form of a composite label parameter. It rebuilds the wrapper from the inner Parameter
	/// and the Model that were written out.
	/// </summary>
	[zaldaNia.GraphML.GraphML(Name = "CompositeLabelModelParameter")]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	[System.Windows.Markup.MarkupExtensionReturnType(typeof(zxGs.Tx8L))]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public sealed class CompositeLabelModelParameterExtension : System.Windows.Markup.MarkupExtension
	{
		private zxGs.Tx8L parameter;

		private zxGs.Rxs3 model;

		public CompositeLabelModelParameterExtension()
		{
		}

		public CompositeLabelModelParameterExtension(zxGs.Tx8L parameter, zxGs.Rxs3 model)
		{
			this.parameter = parameter;
			this.model = model;
		}

		[zaldaNia.GraphML.GraphML(Name = "Parameter")]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public zxGs.Tx8L Parameter
		{
			get
			{
				return this.parameter;
			}
			set
			{
				this.parameter = value;
			}
		}

		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[zaldaNia.GraphML.GraphML(Name = "Model")]
		public zxGs.Rxs3 Model
		{
			get
			{
				return this.model;
			}
			set
			{
				this.model = value;
			}
		}

		/// <summary>
		/// Without a model no wrapper is built and null is returned. A null Parameter is still
		/// wrapped if a model is set.
		/// </summary>
		public override object ProvideValue(System.IServiceProvider serviceProvider)
		{
			if (this.model != null)
			{
				return new zxGs.CompositeLabelModelParameter(this.model, this.parameter);
			}
			return null;
		}
	}
}
