/*
 * Holds the per-edge and per-layer state that the grouped incremental layerer works on. The edge
 * state classes answer questions about the source and target ends (groups, port constraints, bend
 * candidates) in the edge's current direction. EdgePortState swaps its stored fields on each read
 * while the reversed flag is set. MirroredEdgeState and FlippedEdgeState instead swap and wrap
 * their group values once, in SetEnabled. EdgeReverser turns around edges that run from a higher
 * layer to a lower one and toggles their state, and Cleanup turns back every edge marked reversed.
 * LayerSequence keeps layers in order and renumbers them lazily, and ComponentLayouter assigns
 * layers, adding temporary edges between group representatives when the graph has groups.
 */
using System;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GroupedIncrementalLayerer : MultiStageLayouter
	{
		#region EdgeInfo
		internal partial class EdgePortState : EdgeStateBase
		{
			/// <summary>
			/// The arguments are always stored in the original edge direction; the getters below
			/// pick the matching field according to the reversed flag, so the stored fields never
			/// have to be swapped.
			/// </summary>
			internal EdgePortState(zaldaNia.jalsaTro.Algorithms.Edge edge, HierarchicIncrementalSettings settings, PortConstraint sourceConstraint, zaldaNia.jalsaTro.Util.ICollection sourceBends, PortConstraint targetConstraint, zaldaNia.jalsaTro.Util.ICollection targetBends, object sourceValue, object targetValue)
				: base(settings)
			{
				EdgeHandle = edge;
				TargetBendList = targetBends;
				SourceBendList = sourceBends;
				SourceConstraint = sourceConstraint;
				TargetConstraint = targetConstraint;
				SourceValue = sourceValue;
				TargetValue = targetValue;
			}
			public override object SourceGroup
			{
				get
				{
					// While reversed, the current source end is the original target, so the stored
					// target value is returned. For example, stored values "A" and "B" read as
					// source "B" and target "A".
					return base.reversed ? TargetValue : SourceValue;
				}
			}
			public override object TargetGroup
			{
				get
				{
					return base.reversed ? SourceValue : TargetValue;
				}
			}
			public override zaldaNia.jalsaTro.Algorithms.Edge AssociatedEdge
			{
				get
				{
					return EdgeHandle;
				}
			}
			public override PortConstraint Spc
			{
				get
				{
					return base.reversed ? TargetConstraint : SourceConstraint;
				}
			}
			public override zaldaNia.jalsaTro.Util.ICollection SourceCandidates
			{
				get
				{
					return base.reversed ? TargetBendList : SourceBendList;
				}
			}
			public override PortConstraint Tpc
			{
				get
				{
					return base.reversed ? SourceConstraint : TargetConstraint;
				}
			}
			public override zaldaNia.jalsaTro.Util.ICollection TargetCandidates
			{
				get
				{
					return base.reversed ? SourceBendList : TargetBendList;
				}
			}
			/// <summary>
			/// Decides whether a same-layer edge is routed on the upper side. The source constraint
			/// is checked first: north gives true and south gives false. Only a source constraint
			/// that is null or on neither side lets the target constraint decide, and
			/// FallbackUpperSameLayerEdge is used when neither end settles it.
			/// </summary>
			public override bool UpperSameLayerEdge
			{
				get
				{
					PortConstraint sourcePc = Spc;
					PortConstraint targetPc = Tpc;
					if ((sourcePc != null) && (sourcePc.AtNorth))
					{
						return true;
					}
					if ((sourcePc != null) && (sourcePc.AtSouth))
					{
						return false;
					}
					if ((targetPc != null) && (targetPc.AtNorth))
					{
						return true;
					}
					if ((targetPc != null) && (targetPc.AtSouth))
					{
						return false;
					}
					return FallbackUpperSameLayerEdge;
				}
			}
			/// <summary>
			/// The constraint changes this object in place, and the same instance is returned. The
			/// source argument refers to the current direction, so on a reversed edge a source
			/// constraint is written to the stored target field; later reads through Spc and Tpc
			/// then see it on the correct end.
			/// </summary>
			public override IEdgeData WithPortConstraint(bool source, PortConstraint constraint)
			{
				if (source)
				{
					if (base.reversed)
					{
						TargetConstraint = constraint;
					}
					else
					{
						SourceConstraint = constraint;
					}
				}
				else
				{
					if (base.reversed)
					{
						SourceConstraint = constraint;
					}
					else
					{
						TargetConstraint = constraint;
					}
				}
				return this;
			}
		}
		#endregion

		#region DataEdgeInfo
		/// <summary>
		/// Holds only group values and no port constraints. The groups are not swapped on read:
		/// SetEnabled rewrites the stored values themselves, so SourceGroup and TargetGroup return
		/// the fields directly.
		/// </summary>
		internal class MirroredEdgeState : EdgeStateBase
		{
			public virtual void SetSourceData(object value)
			{
				SourceValue = value;
			}
			public virtual void SetTargetData(object value)
			{
				TargetValue = value;
			}
			internal MirroredEdgeState(HierarchicIncrementalSettings settings, object sourceValue, object targetValue)
				: base(settings)
			{
				SourceValue = sourceValue;
				TargetValue = targetValue;
			}
			public override object SourceGroup
			{
				get
				{
					return SourceValue;
				}
			}
			public override object TargetGroup
			{
				get
				{
					return TargetValue;
				}
			}
			/// <summary>
			/// The argument is the wanted reversed state, as the comparison with reversed shows.
			/// Calling it with the current state changes no values. Reversing swaps the ends and
			/// wraps each value in a pair headed by ReversedEdgeGroupPrefix. Going back swaps them
			/// again and takes Second out of each pair. For example, source "A" and target "B"
			/// become pairs around "B" and "A", and then "A" and "B" again. A null value stays null
			/// in both directions.
			/// </summary>
			public override void SetEnabled(bool enabled)
			{
				if (base.reversed != enabled)
				{
					if (base.reversed)
					{
						// The unwrapping casts to ObjectPair, so a non-null value here must be one
						// that the reversing branch wrapped.
						object oldSource = SourceValue;
						SourceValue = TargetValue != null ? ((zaldaNia.jalsaTro.Algorithms.Util.ObjectPair)TargetValue).Second : null;
						TargetValue = oldSource != null ? ((zaldaNia.jalsaTro.Algorithms.Util.ObjectPair)oldSource).Second : null;
					}
					else
					{
						object oldSource = SourceValue;
						SourceValue = TargetValue != null ? zaldaNia.jalsaTro.Algorithms.Util.ObjectPair.Create(ReversedEdgeGroupPrefix, TargetValue) : null;
						TargetValue = oldSource != null ? zaldaNia.jalsaTro.Algorithms.Util.ObjectPair.Create(ReversedEdgeGroupPrefix, oldSource) : null;
					}
				}
				// The base call runs after the values are rewritten, because the branch above must
				// read the old reversed flag.
				base.SetEnabled(enabled);
			}
			public override IEdgeData WithPortConstraint(bool source, PortConstraint constraint)
			{
				FlippedEdgeState state;
				if (Reversed)
				{
					// On a reversed edge the current source is the original target, so the
					// constraint is passed in original orientation. The groups are already swapped
					// and wrapped, so they are copied as they are and only the reversed flag is
					// set; SetEnabled(true) would wrap them a second time.
					state = new FlippedEdgeState(AssociatedEdge, Layers, SourceGroup, TargetGroup, source ? null : constraint, SourceCandidates, source ? constraint : null, TargetCandidates);
					state.reversed = true;
				}
				else
				{
					// A new FlippedEdgeState is returned instead of changing this object, because
					// this class has no constraint fields. The given constraint goes to the
					// requested end, and the other end gets null.
					state = new FlippedEdgeState(AssociatedEdge, Layers, SourceGroup, TargetGroup, source ? constraint : null, SourceCandidates, source ? null : constraint, TargetCandidates);
				}
				return state;
			}
			internal object SourceValue;
			internal object TargetValue;
		}
		#endregion
		#region DataEdgeInfo2
		/// <summary>
		/// Adds group values to EdgePortState that are kept like those of MirroredEdgeState:
		/// swapped and wrapped in SetEnabled, not on read. Port constraints and bend candidates
		/// still go through the inherited swap on read, so both mechanisms hang on the same
		/// reversed flag.
		/// </summary>
		internal class FlippedEdgeState : EdgePortState
		{
			public override object SourceGroup
			{
				get
				{
					return StoredSource;
				}
			}
			public override object TargetGroup
			{
				get
				{
					return StoredTarget;
				}
			}
			/// <summary>
			/// This works like MirroredEdgeState.SetEnabled, applied to StoredSource and
			/// StoredTarget. Wrapping happens only when the state actually changes, so when
			/// MirroredEdgeState copies values that are already wrapped and only sets reversed, no
			/// second wrap is added.
			/// </summary>
			public override void SetEnabled(bool enabled)
			{
				if (reversed != enabled)
				{
					if (reversed)
					{
						object oldSource = StoredSource;
						StoredSource = StoredTarget != null ? ((zaldaNia.jalsaTro.Algorithms.Util.ObjectPair)StoredTarget).Second : null;
						StoredTarget = oldSource != null ? ((zaldaNia.jalsaTro.Algorithms.Util.ObjectPair)oldSource).Second : null;
					}
					else
					{
						object oldSource = StoredSource;
						StoredSource = StoredTarget != null ? zaldaNia.jalsaTro.Algorithms.Util.ObjectPair.Create(ReversedEdgeGroupPrefix, StoredTarget) : null;
						StoredTarget = oldSource != null ? zaldaNia.jalsaTro.Algorithms.Util.ObjectPair.Create(ReversedEdgeGroupPrefix, oldSource) : null;
					}
				}
				base.SetEnabled(enabled);
			}
			/// <summary>
			/// This maps the current end to the stored original-direction field in the same way as
			/// EdgePortState.WithPortConstraint, and it also returns this instance.
			/// </summary>
			public override IEdgeData WithPortConstraint(bool source, PortConstraint constraint)
			{
				if (source)
				{
					if (reversed)
					{
						base.TargetConstraint = constraint;
					}
					else
					{
						base.SourceConstraint = constraint;
					}
				}
				else
				{
					if (reversed)
					{
						base.SourceConstraint = constraint;
					}
					else
					{
						base.TargetConstraint = constraint;
					}
				}
				return this;
			}
			internal FlippedEdgeState(zaldaNia.jalsaTro.Algorithms.Edge edge, HierarchicIncrementalSettings settings, object sourceValue, object targetValue, PortConstraint sourceConstraint, zaldaNia.jalsaTro.Util.ICollection sourceBends, PortConstraint targetConstraint, zaldaNia.jalsaTro.Util.ICollection targetBends)
				: base(edge, settings, sourceConstraint, sourceBends, targetConstraint, targetBends)
			{
				this.StoredSource = sourceValue;
				this.StoredTarget = targetValue;
			}
			internal object StoredSource;
			internal object StoredTarget;
		}
		#endregion
		#region HookUpStrategy
		
		
		/// <summary>
		/// Makes every edge point from a lower layer index to a higher one for the layering stages,
		/// and undoes this later. Prepare must run after each node has its layer, and Cleanup
		/// should run before the original direction is needed again.
		/// </summary>
		internal sealed class EdgeReverser : IReversalStrategy
		{
			public void Prepare(LayoutGraph graph, IItemDataProvider dp)
			{
				zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = graph.CreateEdgeCursor();
				while (cursor.Ok)
				{
					zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
					// Edges whose ends are on the same layer are left as they are; only a source
					// layer greater than the target layer causes reversal.
					int sourceLayer = dp.GetNodeData(edge.Source).Layer;
					int targetLayer = dp.GetNodeData(edge.Target).Layer;
					if (sourceLayer > targetLayer)
					{
						Reverse(graph, dp, edge);
					}
					cursor.Next();
				}
			}
			/// <summary>
			/// Reverses the given edge in the graph, swaps its end points, reverses the order
			/// of its bends and toggles the reversed state of its edge data.
			/// </summary>
			public void Reverse(LayoutGraph graph, IItemDataProvider dp, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				IEdgeLayout layout = graph.GetLayout(edge);
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D sourcePoint = layout.SourcePoint;
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D targetPoint = layout.TargetPoint;
				// The end points are swapped before the graph edge is reversed, so that the
				// geometry stays attached to the same physical nodes.
				layout.SourcePoint = targetPoint;
				layout.TargetPoint = sourcePoint;
				int first, last;
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D firstPoint, lastPoint;
				if (layout.GetPointCount() > 0)
				{
					// A two-pointer swap reverses the bends in place. With 5 points, 0 is swapped
					// with 4 and 1 with 3, and the middle point 2 is left alone. With a single
					// point the loop body never runs.
					for (first = 0, last = layout.GetPointCount() - 1; first < last; ++first, --last)
					{
						firstPoint = layout.GetPoint(first);
						lastPoint = layout.GetPoint(last);
						layout.SetPoint(first, lastPoint.XValue, lastPoint.YValue);
						layout.SetPoint(last, firstPoint.XValue, firstPoint.YValue);
					}
				}
				graph.ReverseEdge(edge);
				EdgeEndBase edgeData = (EdgeEndBase)dp.GetEdgeData(edge);
				// The state is toggled, not set to true, so calling Reverse twice on an edge
				// restores both its direction and its data.
				edgeData.SetEnabled(!edgeData.Reversed);
			}
			/// <summary>
			/// Edges are chosen by their data's Reversed flag, not by layer, so every edge that
			/// Prepare or any other call to Reverse turned around is put back.
			/// </summary>
			public void Cleanup(LayoutGraph graph, IItemDataProvider dp)
			{
				zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = graph.CreateEdgeCursor();
				while (cursor.Ok)
				{
					zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
					if (dp.GetEdgeData(edge).Reversed)
					{
						Reverse(graph, dp, edge);
					}
					cursor.Next();
				}
			}
		}
		#endregion

		#region MyDataCache
		
		/// <summary>
		/// Serves edge and node data straight from the two maps. Each lookup casts the stored
		/// value, so the maps must hold IEdgeData and INodeInfo objects for the items that are
		/// asked for.
		/// </summary>
		internal sealed class EdgeAndNodeLookup : IItemDataProvider
		{
			public EdgeAndNodeLookup(zaldaNia.jalsaTro.Algorithms.INodeMap nodeMap, zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeMap)
			{
				this.NodeMap = nodeMap;
				this.EdgeMap = edgeMap;
			}
			public IEdgeData GetEdgeData(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				return (IEdgeData)EdgeMap.Get(edge);
			}
			public INodeInfo GetNodeData(zaldaNia.jalsaTro.Algorithms.Node node)
			{
				return (INodeInfo)NodeMap.Get(node);
			}
			internal zaldaNia.jalsaTro.Algorithms.INodeMap NodeMap;
			internal zaldaNia.jalsaTro.Algorithms.IEdgeMap EdgeMap;
		}
		#endregion
		#region LayerSequencer implementations
		
		/// <summary>
		/// An ordered list of LayerRow objects. Each row caches its own position in IndexValue.
		/// Changes that shift later rows only set IsDirty, and the positions are renumbered the
		/// next time some row's Index is read.
		/// </summary>
		internal sealed class LayerSequence : ILayerList
		{
			internal LayerSequence(IItemDataProvider dataProvider)
			{
				Rows = new ObjectList();
				this.DataProvider = dataProvider;
			}
			/// <summary>
			/// Creates a new, empty sequence of layers that uses the same data provider.
			/// </summary>
			public ILayerList CreateInstance()
			{
				return new LayerSequence(DataProvider);
			}
			public ILayer GetRow(int i)
			{
				return (ILayer)Rows.Get(i);
			}
			/// <summary>
			/// Inserts a new layer into this sequence of layers.
			/// </summary>
			/// <returns>a <code>Layer</code> to control the new layer.</returns>
			public ILayer Insert(LayerItemType type, int position)
			{
				// Appending at the end shifts no other row, so the cached indices stay valid and
				// IsDirty is left unchanged. Inserting in the middle shifts later rows: inserting
				// at 1 into rows 0, 1 and 2 leaves the old rows reporting 1 and 2 until
				// RefreshIndices renumbers them to 2 and 3. A position past the end throws.
				if (Rows.Count == position)
				{
					ILayer layer = new LayerRow(this, (sbyte)type, position);
					Rows.Add(layer);
					return layer;
				}
				else if (Rows.Count > position)
				{
					ILayer layer = new LayerRow(this, (sbyte)type, position);
					Rows.Add(position, layer);
					IsDirty = true;
					return layer;
				}
				throw new IndexOutOfRangeException();
			}
			/// <summary>
			/// Removes the layer with the given index from this sequence of layers.
			/// </summary>
			public void Remove(int index)
			{
				// Removing the last row shifts nothing, so only a removal before the end marks the
				// indices dirty.
				if (index < Rows.Count - 1)
				{
					IsDirty = true;
				}
				LayerRow row = (LayerRow)Rows.Remove(index);
				// The removed row is marked with -1, so calling Remove on that row again throws
				// InvalidOperationException.
				row.IndexValue = - 1;
			}
			/// <summary>
			/// Returns the number of layers.
			/// </summary>
			public int Size()
			{
				return Rows.Count;
			}
			internal void RefreshIndices()
			{
				if (IsDirty)
				{
					// Each row's index becomes its list position, so every row is renumbered in a
					// single pass.
					for (int i = 0; i < Rows.Count; ++i)
					{
						LayerRow row = (LayerRow)Rows.Get(i);
						row.IndexValue = i;
					}
					IsDirty = false;
				}
			}
			internal readonly zaldaNia.jalsaTro.Util.IList Rows;
			
			internal readonly IItemDataProvider DataProvider;
			internal bool IsDirty;
			internal sealed class LayerRow : ILayer
			{
#region Implementation of Layer

				/// <summary>
				/// Removes this layer from the layer sequence.
				/// </summary>
				public void Remove()
				{
					// A negative index means the row has already been taken out of its sequence.
					if (IndexValue < 0)
					{
						throw new System.InvalidOperationException();
					}
					Owner.Remove(Index);
				}
				public LayerRow(LayerSequence owner, sbyte typeCode, int index)
				{
					Owner = owner;
					RowValue = null;
					this.NodeCells = new zaldaNia.jalsaTro.Algorithms.NodeList();
					EdgeBag = new zaldaNia.jalsaTro.Algorithms.EdgeList();
					this.IndexValue = index;
					TypeCode = typeCode;
				}
				/// <summary>
				/// The property type is the namespace-level LayerRow, not this nested class of the
				/// same name.
				/// </summary>
				public zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LayerRow Row
				{
					get
					{
						return RowValue;
					}
					set
					{
						this.RowValue = value;
					}
				}
				public void Add(zaldaNia.jalsaTro.Algorithms.Node node)
				{
					// The node's data must implement IEdgeCellHolder. It is linked to this layer
					// and gets its position before the node is appended, so the first node added
					// gets position 0.
					IEdgeCellHolder holder = (IEdgeCellHolder)Owner.DataProvider.GetNodeData(node);
					holder.SetLayerConstraints(this);
					holder.InsertLayer(NodeCells.Count);
					NodeCells.Add(node);
				}
				public int Index
				{
					get
					{
						if (Owner.IsDirty)
						{
							Owner.RefreshIndices();
						}
						return IndexValue;
					}
				}
				public zaldaNia.jalsaTro.Algorithms.NodeList List
				{
					get
					{
						return NodeCells;
					}
				}
				public LayerItemType Type
				{
					get
					{
						return (LayerItemType)TypeCode;
					}
				}
				/// <summary>
				/// The given list must have exactly as many entries as the layer has nodes;
				/// otherwise ArgumentException is thrown. Each visited cell is overwritten with the
				/// node at the same step of the given list, and that node's data gets a new
				/// position numbered from 0 in walk order.
				/// </summary>
				public void SetSameLayerEdges(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList list)
				{
					if (list.Count == NodeCells.Count)
					{
						zaldaNia.jalsaTro.Algorithms.LinkedNode source = list.FirstCell, target = NodeCells.FirstCell;
						int position = 0;
						while (source != null) {
							zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)source.Info;
							target.Info = node;
							IEdgeCellHolder holder = (IEdgeCellHolder)Owner.DataProvider.GetNodeData(node);
							holder.InsertLayer(position);
							position++;
							source = source.Previous();
							target = target.Previous();
						}
					}
					else
					{
						throw new System.ArgumentException();
					}
				}
				/// <summary>
				/// The matching node's cell is removed, and every other visited node is renumbered
				/// with consecutive positions. Nodes after the removed one therefore move up by
				/// one.
				/// </summary>
				public void Remove(zaldaNia.jalsaTro.Algorithms.Node node)
				{
					int position = 0;
					zaldaNia.jalsaTro.Algorithms.LinkedNode cell = NodeCells.FirstCell;
					while (cell != null)
					{
						zaldaNia.jalsaTro.Algorithms.Node current = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
						if (current == node)
						{
							NodeCells.RemoveCell(cell);
						}
						else
						{
							IEdgeCellHolder holder = (IEdgeCellHolder)Owner.DataProvider.GetNodeData(current);
							holder.InsertLayer(position);
							position++;
						}
						cell = cell.Previous();
					}
				}
				public zaldaNia.jalsaTro.Algorithms.DoublyLinkedList SameLayerEdges
				{
					get
					{
						return EdgeBag;
					}
				}
				public void AddSameLayerEdge(zaldaNia.jalsaTro.Algorithms.Edge edge)
				{
					EdgeBag.Add(edge);
				}
				internal zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LayerRow RowValue;
				internal int IndexValue;
				internal zaldaNia.jalsaTro.Algorithms.NodeList NodeCells;
				internal sbyte TypeCode;
				internal zaldaNia.jalsaTro.Algorithms.EdgeList EdgeBag;
				private readonly LayerSequence Owner;
#endregion
			}
		}
		#endregion

		#region LayerCache
		
		/// <summary>
		/// Groups four empty work lists, each created with an initial capacity of 120 entries.
		/// </summary>
		internal sealed class ChangeSet
		{
			public ChangeSet()
			{
				this.NodeBuffer = new ObjectList(120);
				this.EdgeBuffer = new ObjectList(120);
				this.LayerBuffer = new ObjectList(120);
				PathBuffer = new ObjectList(120);
			}
			internal readonly zaldaNia.jalsaTro.Util.IList NodeBuffer;
			internal readonly zaldaNia.jalsaTro.Util.IList EdgeBuffer;
			internal readonly zaldaNia.jalsaTro.Util.IList LayerBuffer;
			internal readonly zaldaNia.jalsaTro.Util.IList PathBuffer;
		}
		#endregion
		private partial class ComponentLayouter : IIncrementalLayerer
		{
			public ComponentLayouter(GroupedIncrementalLayerer owner, IIncrementalLayerer innerLayerer, IIncrementalLayerer fallbackLayerer, zaldaNia.jalsaTro.Algorithms.IDataAccessor edgeDataKey, zaldaNia.jalsaTro.Algorithms.INodeMap nodeLayerMap, bool isGroupAware)
			{
				this.owner = owner;
				this.innerLayerer = innerLayerer;
				this.fallbackLayerer = fallbackLayerer;
				this.edgeDataKey = edgeDataKey;
				this.nodeLayerMap = nodeLayerMap;
				this.isGroupAware = isGroupAware;
			}
			/// <summary>
			/// When a group layering manager is available through ContextDpKey, its group layering
			/// is released first and set up again with InitializeGroupLayering on every path that
			/// leads out of that block. A nested group hierarchy is laid out subtree by subtree. In
			/// every other case the work is handed to owner.ApplyLayout, which gets the manager, or
			/// null if there is no context provider.
			/// </summary>
			public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
			{
				zaldaNia.jalsaTro.Algorithms.IDataAccessor contextProvider = graph.GetDataProvider(GroupedIncrementalLayerer.ContextDpKey);
				if (contextProvider != null)
				{
					GroupLayeringManager manager = (GroupLayeringManager)contextProvider.Get(graph);
					manager.ReleaseGroupLayering();
					if (manager.Active)
					{
						if (!zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.IsFlat(graph))
						{
							zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
							groupState = new LayerNodeTransfer((LabelAddPosition)owner.GetRecursiveGroupAlignment());
							zaldaNia.jalsaTro.Algorithms.IDataAccessor parentProvider = new ParentNodeProvider(hierarchy);
							zaldaNia.jalsaTro.Algorithms.Util.PartitionedGraphRemover remover = new zaldaNia.jalsaTro.Algorithms.Util.PartitionedGraphRemover(graph, parentProvider);
							zaldaNia.jalsaTro.Algorithms.EdgeList auxiliaryEdges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
							if (isGroupAware)
							{
								using (zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph))
								{
									zaldaNia.jalsaTro.Util.IList sourceAncestors = new ObjectList(), targetAncestors = new ObjectList();
									// The loop runs over a copied edge list, so the auxiliary
									// edges created inside it are not visited themselves.
									for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = new zaldaNia.jalsaTro.Algorithms.EdgeList(graph.CreateEdgeCursor()).Edges(); cursor.Ok; cursor.Next())
									{
										zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
										if (!grouping.IsInSameGroup(edge))
										{
											// find a common ancestor and insert a new edge between the representatives
											// of the end nodes within that ancestor
											sourceAncestors.Clear();
											targetAncestors.Clear();
											zaldaNia.jalsaTro.Algorithms.Node source = edge.Source;
											zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
											zaldaNia.jalsaTro.Algorithms.Node sourceParent = grouping.GetParent(source);
											while (sourceParent != grouping.Root)
											{
												// Inserting at index 0 orders each chain from the
												// outermost group down to the direct parent; the
												// root is never included.
												sourceAncestors.Add(0, sourceParent);
												sourceParent = grouping.GetParent(sourceParent);
											}
											zaldaNia.jalsaTro.Algorithms.Node targetParent = grouping.GetParent(target);
											while (targetParent != grouping.Root)
											{
												targetAncestors.Add(0, targetParent);
												targetParent = grouping.GetParent(targetParent);
											}
											// The chains are compared from the outermost group to
											// find the deepest group they share. For example, the
											// chains [G1, G2] and [G1, G3] give shared = 1 and the
											// ancestor G1, while chains with no common first entry
											// fall back to the root.
											int shared = 0;
											while (shared < sourceAncestors.Count && shared < targetAncestors.Count && sourceAncestors.Get(shared) == targetAncestors.Get(shared))
											{
												++shared;
											}
											zaldaNia.jalsaTro.Algorithms.Node ancestor;
											if (shared > 0)
											{
												ancestor = (zaldaNia.jalsaTro.Algorithms.Node)sourceAncestors.Get(shared - 1);
											}
											else
											{
												ancestor = grouping.Root;
											}
											zaldaNia.jalsaTro.Algorithms.Node sourceRepresentative = grouping.GetRepresentativeInGroup(source, ancestor);
											zaldaNia.jalsaTro.Algorithms.Node targetRepresentative = grouping.GetRepresentativeInGroup(target, ancestor);
											// The new edge joins the nodes that
											// GetRepresentativeInGroup returns for both ends
											// within that ancestor. It is collected so it can be
											// removed again after layering.
											auxiliaryEdges.Add(graph.CreateEdge(sourceRepresentative, targetRepresentative));
										}
									}
								}
							}
							// The auxiliary edges are still in the graph during this call, so they
							// act on the layering of the groups; after it they are removed before
							// the hierarchy is disposed.
							LayerGroupSubtree(graph, null, layers, hierarchy, remover, ldp);
							for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = auxiliaryEdges.Edges(); cursor.Ok; cursor.Next())
							{
								graph.RemoveEdge(cursor.Edge);
							}
							hierarchy.Dispose();
							manager.InitializeGroupLayering();
							return;
						}
					}
					manager.InitializeGroupLayering();
					owner.ApplyLayout(graph, edgeDataKey, innerLayerer, layers, ldp, fallbackLayerer, nodeLayerMap, manager);
					return;
				}
				owner.ApplyLayout(graph, edgeDataKey, innerLayerer, layers, ldp, fallbackLayerer, nodeLayerMap, null);
			}
			/// <summary>
			/// This writes the nodes of each layer and every node's in-edges and out-edges to the
			/// logger. On an LayoutGraphAdapter it prints the original nodes and edges instead of the
			/// copies.
			/// </summary>
			private void DumpLayers(LayoutGraph graph, ILayerList layers)
			{
				for (int layerIndex = 0; layerIndex < layers.Size(); ++layerIndex)
				{
					ILayer layer = layers.GetRow(layerIndex);
					zaldaNia.jalsaTro.Algorithms.Util.Logger.Write("Nodes in Layer " + layerIndex + " : ");
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = layer.List.Nodes(); nodeCursor.Ok; nodeCursor.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
						zaldaNia.jalsaTro.Algorithms.Node original = node;
						if (graph is LayoutGraphAdapter)
							original = (zaldaNia.jalsaTro.Algorithms.Node)((LayoutGraphAdapter)graph).GetOriginalNode(node);
						zaldaNia.jalsaTro.Algorithms.Util.Logger.Write(original + " ");
					}
					// Logging an empty string ends the line that the Write calls above built up
					// for this layer.
					zaldaNia.jalsaTro.Algorithms.Util.Logger.Log(string.Empty);
				}
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
					for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						zaldaNia.jalsaTro.Algorithms.Node source = edge.Source, target = edge.Target;
						zaldaNia.jalsaTro.Algorithms.Edge original = edge;
						if (graph is LayoutGraphAdapter)
						{
							original = (zaldaNia.jalsaTro.Algorithms.Edge)((LayoutGraphAdapter)graph).GetOriginalEdge(edge);
							source = (zaldaNia.jalsaTro.Algorithms.Node)((LayoutGraphAdapter)graph).GetOriginalNode(source);
							target = (zaldaNia.jalsaTro.Algorithms.Node)((LayoutGraphAdapter)graph).GetOriginalNode(target);
						}
						// In-edges are printed target first, with "<-" pointing back to the
						// source, and out-edges are printed source first with "->".
						zaldaNia.jalsaTro.Algorithms.Util.Logger.Log("Edge " + target + " <- " + source + ", original:" + original);
					}
					for (zaldaNia.jalsaTro.Algorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						zaldaNia.jalsaTro.Algorithms.Node source = edge.Source, target = edge.Target;
						zaldaNia.jalsaTro.Algorithms.Edge original = edge;
						if (graph is LayoutGraphAdapter)
						{
							original = (zaldaNia.jalsaTro.Algorithms.Edge)((LayoutGraphAdapter)graph).GetOriginalEdge(edge);
							source = (zaldaNia.jalsaTro.Algorithms.Node)((LayoutGraphAdapter)graph).GetOriginalNode(source);
							target = (zaldaNia.jalsaTro.Algorithms.Node)((LayoutGraphAdapter)graph).GetOriginalNode(target);
						}
						zaldaNia.jalsaTro.Algorithms.Util.Logger.Log("Edge " + source + " -> " + target + ", original:" + original);
					}
					zaldaNia.jalsaTro.Algorithms.Util.Logger.Log(string.Empty);
				}
				zaldaNia.jalsaTro.Algorithms.Util.Logger.Log("-----------------------------");
			}
			private zaldaNia.jalsaTro.Algorithms.INodeMap nodeLayerMap;
			private zaldaNia.jalsaTro.Algorithms.IDataAccessor edgeDataKey;
			private IIncrementalLayerer innerLayerer;
			/// <summary>
			/// Set in AssignLayers when a nested group hierarchy is laid out, using the owner's
			/// recursive group alignment.
			/// </summary>
			private ILayerConnector groupState;
			private IIncrementalLayerer fallbackLayerer;
			private zaldaNia.jalsaTro.Util.DataMap cachedSourceBends, cachedTargetBends;
			private bool isGroupAware;
			private readonly GroupedIncrementalLayerer owner;
		}
	}
}
