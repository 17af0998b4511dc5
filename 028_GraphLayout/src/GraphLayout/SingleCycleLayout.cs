using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
	/// <summary>
	/// Carries per-item options for a PlacementLayout into the layout graph. Every map or selector
	/// is created lazily on first read, so unread properties stay null and ApplyLayout hands null
	/// for them.
	/// </summary>
	public class NodeLayoutSettings : LayoutBindingBase {
		/// <summary>
		/// Gets or sets the nodes of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public ItemSelector<INode> Nodes {
			// Reading the property creates an empty selector; assigning null resets it, and the
			// next read creates a fresh one.
			get { return nodes ?? (nodes = new ItemSelector<INode>()); }
			set { nodes = value; }
		}
		private ItemSelector<INode> nodes;

		/// <summary>
		/// Gets or sets the group geometry of this NodeLayoutSettings instance.
		/// </summary>
		[Nullable]
		public IGeometry Group {
			get { return group; }
			set { group = value; }
		}
		private IGeometry group;

		/// <summary>
		/// Gets or sets the edge segments of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, IEnumerable<IPoint>> EdgeSegments {
			get { return edgeSegments ?? (edgeSegments = new DataMap<IEdge, IEnumerable<IPoint>>()); }
			set { edgeSegments = value; }
		}
		private DataMap<IEdge, IEnumerable<IPoint>> edgeSegments;

		/// <summary>
		/// Gets or sets the node groups of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public ItemFilter<INode> NodeGroups {
			get { return nodeGroups ?? (nodeGroups = new ItemFilter<INode>()); }
			set { nodeGroups = value; }
		}
		private ItemFilter<INode> nodeGroups;

		/// <summary>
		/// Gets or sets the extra nodes of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public ItemSelector<INode> ExtraNodes {
			get { return extraNodes ?? (extraNodes = new ItemSelector<INode>()); }
			set { extraNodes = value; }
		}
		private ItemSelector<INode> extraNodes;

		/// <summary>
		/// Gets or sets the node tags of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<INode, object> NodeTags {
			get { return nodeTags ?? (nodeTags = new DataMap<INode, object>()); }
			set { nodeTags = value; }
		}
		private DataMap<INode, object> nodeTags;

		/// <summary>
		/// Gets or sets the node styles of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<INode, NodeDataRecord> NodeStyles {
			get { return nodeStyles ?? (nodeStyles = new DataMap<INode, NodeDataRecord>()); }
			set { nodeStyles = value; }
		}
		private DataMap<INode, NodeDataRecord> nodeStyles;

		/// <summary>
		/// Gets or sets the edge styles of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, ElementStyle> EdgeStyles {
			get { return edgeStyles ?? (edgeStyles = new DataMap<IEdge, ElementStyle>()); }
			set { edgeStyles = value; }
		}
		private DataMap<IEdge, ElementStyle> edgeStyles;

		/// <summary>
		/// Gets or sets the edge label styles of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, ElementStyle> EdgeLabelStyles {
			get { return edgeLabelStyles ?? (edgeLabelStyles = new DataMap<IEdge, ElementStyle>()); }
			set { edgeLabelStyles = value; }
		}
		private DataMap<IEdge, ElementStyle> edgeLabelStyles;

		/// <summary>
		/// Gets or sets the port tags of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, ICollection<ConnectionRef>> PortTags {
			get { return portTags ?? (portTags = new DataMap<IEdge, ICollection<ConnectionRef>>()); }
			set { portTags = value; }
		}
		private DataMap<IEdge, ICollection<ConnectionRef>> portTags;

		/// <summary>
		/// Gets or sets the label tags of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, ICollection<ConnectionRef>> LabelTags {
			get { return labelTags ?? (labelTags = new DataMap<IEdge, ICollection<ConnectionRef>>()); }
			set { labelTags = value; }
		}
		private DataMap<IEdge, ICollection<ConnectionRef>> labelTags;

		/// <summary>
		/// Gets or sets the config of this NodeLayoutSettings instance.
		/// </summary>
		[Nullable]
		public GraphBoundsData Config {
			// Marked nullable, yet the getter never returns null: a null set is replaced by a new
			// GraphBoundsData on the next read.
			get { return config ?? (config = new GraphBoundsData()); }
			set { config = value; }
		}
		private GraphBoundsData config;

		/// <summary>
		/// Gets or sets the child grid placement of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public GridPlacement Child {
			// Reading Child creates a GridPlacement, and ApplyLayout then forwards to it. A child
			// that is never read stays null and is skipped.
			get { return child ?? (child = new GridPlacement()); }
			set { child = value; }
		}
		private GridPlacement child;

		/// <summary>
		/// Gets or sets the marks of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, object> Marks {
			get { return marks ?? (marks = new DataMap<IEdge, object>()); }
			set { marks = value; }
		}
		private DataMap<IEdge, object> marks;

		/// <summary>
		/// Gets or sets the notes of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, object> Notes {
			get { return notes ?? (notes = new DataMap<IEdge, object>()); }
			set { notes = value; }
		}
		private DataMap<IEdge, object> notes;

		/// <summary>
		/// Gets or sets the hints of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, object> Hints {
			get { return hints ?? (hints = new DataMap<IEdge, object>()); }
			set { hints = value; }
		}
		private DataMap<IEdge, object> hints;

		/// <summary>
		/// Gets or sets the badges of this NodeLayoutSettings instance.
		/// </summary>
		[NotNull]
		public DataMap<IEdge, object> Badges {
			get { return badges ?? (badges = new DataMap<IEdge, object>()); }
			set { badges = value; }
		}
		private DataMap<IEdge, object> badges;

		/// <summary>
		/// Passes the backing fields rather than the properties, so nothing is created here.
		/// Options that were never touched reach the Apply helpers as null.
		/// </summary>
		internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData layoutData) {
			// The graph's full node list goes in beside the selector, for the helper to resolve
			// the selection against.
			ApplyFilteredSelection<INode>(adapter, PlacementLayout.NodesKey, nodes, adapter.AdaptedGraph.GetNodes());
			// Group has no lazy default, so a group key is written only when a geometry was
			// assigned.
			if(group!=null) {
				ApplySettings<ILayoutSize>(adapter, PlacementLayout.GroupKey, GeometryConverter.ToRectData(group));
			}
			// Each edge's point sequence is converted to a PointDataList only as the mapping is
			// applied.
			ApplyMappedValues<IEdge, IEnumerable<IPoint>, PointDataList>(adapter, PlacementLayout.EdgeSegmentsKey, edgeSegments, GeometryConverter.ToPointList);
			ApplyFilteredSelection<INode>(adapter, PlacementLayout.ExtraNodesKey, extraNodes, adapter.AdaptedGraph.GetNodes());
			ApplyObjectMapping<INode>(adapter, PlacementLayout.NodeGroupsKey, nodeGroups);
			// The cast to TypedKey<object> lets the object-valued map be applied through the
			// generic helper.
			ApplyNodeMapping<INode, object>(adapter, (TypedKey<object>)PlacementLayout.NodeTagsKey, nodeTags);
			ApplyNodeMapping<INode, NodeDataRecord>(adapter, NodeDataRecord.DataKey, nodeStyles);
			ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.EdgeStyleKey, edgeStyles);
			ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.EdgeLabelStyleKey, edgeLabelStyles);
			// PortTags go under the source key and LabelTags under the target key of
			// ConnectionRef.
			ApplyNodeMapping<IEdge, ICollection<ConnectionRef>>(adapter, ConnectionRef.SourceKey, portTags);
			ApplyNodeMapping<IEdge, ICollection<ConnectionRef>>(adapter, ConnectionRef.TargetKey, labelTags);
			ApplySettings<GraphBoundsData>(adapter, GraphBoundsData.DataKey, config);
			// The child is applied after the bounds config and before the edge marks, hints, notes
			// and badges.
			if(child!=null) {
				child.ApplyLayout(adapter, scope, layoutData);
			}
			ApplyNodeMapping<IEdge, object>(adapter, (TypedKey2<object>)EdgeKeyTable.MarkKey, marks);
			ApplyNodeMapping<IEdge, object>(adapter, (TypedKey2<object>)EdgeKeyTable.HintKey, hints);
			// Notes are applied after hints here, though the properties are declared in the other
			// order.
			ApplyNodeMapping<IEdge, object>(adapter, (TypedKey2<object>)EdgeKeyTable.NoteKey, notes);
			ApplyNodeMapping<IEdge, object>(adapter, (TypedKey2<object>)EdgeKeyTable.BadgeKey, badges);
		}
	}

	/// <summary>
	/// Helpers that derive border lines around chosen diagram items and install them on a
	/// PlacementLayout.
	/// </summary>
	public static class LayoutExtensions {
		/// <summary>
		/// Creates a border line on each side of the given items and sets them on the layout.
		/// </summary>
		/// <param name="layout">The layout instance whose settings will be modified.</param>
		/// <param name="items">The nodes, edges and labels that are considered.</param>
		/// <param name="spacing">The distance of the border lines.</param>
		/// <param name="strict">Passed on when the border lines are created.</param>
		public static void AddPortsAround([NotNull] this PlacementLayout layout, [NotNull] IEnumerable<GraphElement> items, double spacing, bool strict = true) {
			// Each node, edge segment and label becomes one obstacle. Items of any other kind are
			// ignored. With no items, the border lines are built from an empty list.
			var obstacles = new List<object>();
			foreach(GraphElement item in items) {
				var node = item as INode;
				if(node != null) {
					ILayoutSize bounds = GeometryExtensions.ToBoxRect(GeometryHelper.ToRectD(node.Layout));
					obstacles.Add(BorderLineFactory.Obstacle.From(bounds));
					// continue stops a node from also being tested as an edge or a label.
					continue;
				}
				var edge = item as IEdge;
				if(edge != null) {
					zaldaNia.Utils.IListEnumerable<IPoint> points = EdgeEndpoints.GetPathPoints(edge);
					// Runs to Count - 1 so each pair of consecutive points forms one segment. A
					// path with three points gives two segments, and a path with fewer than two
					// points adds nothing.
					for(int i = 0; i < points.Count - 1; i++) {
						LayoutPoint start = GeometryExtensions.ToPointModel(PointConversions.ToPointD(points[i]));
						LayoutPoint end = GeometryExtensions.ToPointModel(PointConversions.ToPointD(points[i + 1]));
						SegmentData segment = new SegmentData(start, end);
						obstacles.Add(BorderLineFactory.Obstacle.From(segment));
					}
					continue;
				}
				var label = item as ILabel;
				if(label != null) {
					ILabelRectangle labelLayout = EdgeEndpoints.GetLabelLayout(label);
					// The label's orientation (UpX, UpY) is kept, so a rotated label becomes a
					// rotated obstacle, not its axis-aligned box.
					ILabelBounds labelBounds = new ILabelBounds(labelLayout.AnchorX, labelLayout.AnchorY, labelLayout.Width, labelLayout.Height, labelLayout.UpX, labelLayout.UpY);
					obstacles.Add(BorderLineFactory.Obstacle.From(labelBounds));
				}
			}
			// Top and left are moved by -spacing and right and bottom by +spacing, so each line
			// moves outward from the items. With spacing 10, the top line sits 10 units above
			// them.
			BorderLine top = BorderLineFactory.Create(obstacles, BorderSide.Top, strict);
			top.SetOffset(-spacing);
			// The last SetMargins argument is false for top and left and true for right and
			// bottom, matching the sign of the offset.
			top.SetMargins(spacing, spacing, false);
			BorderLine right = BorderLineFactory.Create(obstacles, BorderSide.Right, strict);
			right.SetOffset(spacing);
			right.SetMargins(spacing, spacing, true);
			BorderLine bottom = BorderLineFactory.Create(obstacles, BorderSide.Bottom, strict);
			bottom.SetOffset(spacing);
			bottom.SetMargins(spacing, spacing, true);
			BorderLine left = BorderLineFactory.Create(obstacles, BorderSide.Left, strict);
			left.SetOffset(-spacing);
			left.SetMargins(spacing, spacing, false);
			// The array order top, right, bottom, left is relied on by OffsetPorts.
			layout.SetBorders(new BorderLine[] { top, right, bottom, left });
		}

		/// <summary>
		/// Moves the border lines of the layout by the given delta.
		/// </summary>
		/// <param name="instance">The layout instance whose border lines will be moved.</param>
		/// <param name="delta">The delta.</param>
		public static void OffsetPorts([NotNull] this PlacementLayout instance, [NotNull] IPoint delta) {
			// Assumes the four borders that AddPortsAround set, in top, right, bottom, left order.
			// Fewer entries throw IndexOutOfRangeException.
			BorderLine[] borders = instance.GetBorders();
			// Horizontal lines (0 and 2) take X as shift and Y as offset, and vertical lines (1
			// and 3) take them swapped. A delta of (5, 3) shifts the top line by 5 and offsets it
			// by 3.
			borders[0].SetShift(delta.X);
			borders[0].SetOffset(delta.Y);
			borders[1].SetShift(delta.Y);
			borders[1].SetOffset(delta.X);
			borders[2].SetShift(delta.X);
			borders[2].SetOffset(delta.Y);
			borders[3].SetShift(delta.Y);
			borders[3].SetOffset(delta.X);
		}
	}
}
