using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GroupedIncrementalLayerer : MultiStageLayouter
	{
        internal partial class EdgeCellListProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
        {

            /// <summary>
            /// Creates the cell list on first use, then appends the edge and returns its new cell,
            /// which is the handle a caller later passes to RemoveCell. Calling again with the same
            /// edge adds a second, separate cell.
            /// </summary>
            override public LinkedNode GetEdgeCell(Edge edge)
            {
                if (cells == null)
                {
                    cells = new DoublyLinkedList();
                }
                return cells.AddLast(edge);
            }

            /// <summary>
            /// Expects a cell returned by GetEdgeCell on this proxy, because the list only exists
            /// after that call. The list is kept when it becomes empty, so CellCount then reports
            /// zero through Count rather than through its null check.
            /// </summary>
            override public void RemoveCell(LinkedNode cell)
            {
                cells.RemoveCell(cell);
            }

            /// <summary>
            /// Zero when no cell was ever requested, since the list is only created by GetEdgeCell.
            /// </summary>
            override public int CellCount()
            {
                if (cells == null)
                {
                    return 0;
                }
                return cells.Count;
            }

            /// <summary>
            /// Returns the bound function for one side, creating the four-slot array and then that
            /// side's function only on first request. Sides 0 and 2 span the layout width and sides
            /// 1 and 3 span its height. The third constructor argument is 0 for sides 0 and 3, the
            /// height for side 2 and the width for side 1. For a layout 40 wide and 20 high, side 2
            /// gets (0.0, 40, 20) and side 1 gets (0.0, 20, 40). A side outside 0 to 3 matches no
            /// case, and the final indexing throws IndexOutOfRangeException.
            /// </summary>
            override public PiecewiseLinearFunction GetSideBounds(int side, NodeLayout nl)
            {
                if (segments != null)
                {
                    // Only an empty slot is filled. A function already built is returned as it is,
                    // even if nl has since changed size, so the sizes are read once per side.
                    if (segments[side] == null)
                    {
                        switch (side)
                        {
                            case 1:
                                segments[side] = new PiecewiseLinearFunction(0.0, nl.Height, nl.Width);
                                break;
                            case 0:
                                segments[side] = new PiecewiseLinearFunction(0.0, nl.Width, 0.0);
                                break;
                            case 3:
                                segments[side] = new PiecewiseLinearFunction(0.0, nl.Height, 0.0);
                                break;
                            case 2:
                                segments[side] = new PiecewiseLinearFunction(0.0, nl.Width, nl.Height);
                                break;
                        }
                    }
                }
                else
                {
                    // Same construction as the branch above, run when the array itself does not
                    // exist yet.
                    segments = new PiecewiseLinearFunction[4];
                    switch(side) {
                      case 1:
                        segments[side] = new PiecewiseLinearFunction(0.0, nl.Height, nl.Width);
                        break;
                      case 0:
                        segments[side] = new PiecewiseLinearFunction(0.0, nl.Width, 0.0);
                        break;
                      case 3:
                        segments[side] = new PiecewiseLinearFunction(0.0, nl.Height, 0.0);
                        break;
                      case 2:
                        segments[side] = new PiecewiseLinearFunction(0.0, nl.Width, nl.Height);
                        break;
                    }
                }
                return segments[side];
            }

            /// <summary>
            /// Lookup without creation: null while the array or that side's slot has not been built
            /// by GetSideBounds.
            /// </summary>
            override public PiecewiseLinearFunction FindSideBounds(int side)
            {
                if (segments == null)
                {
                    return null;
                }
                return segments[side];
            }
        }

        /// <summary>
        /// Side proxy bound to one node and one edge. Both are stored as given and returned through
        /// AssociatedNode and AssociatedEdge.
        /// </summary>
        internal class SideNodeProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
        {
            internal Node node;
            internal Edge edge;
            /// <summary>
            /// Passes null and the lane key to ProxyBase. The node and edge are kept only in this
            /// class's own fields.
            /// </summary>
            internal SideNodeProxy(Node node, Edge edge, LaneKey laneKey) : base(null, laneKey)
            {
                this.node = node;
                this.edge = edge;
            }

            override public NodeKind Type
            {
                get
                {
                    return NodeKind.SideProxy;
                }
            }

            override public Node AssociatedNode
            {
                get
                {
                    return this.node;
                }
            }

            override public Edge AssociatedEdge
            {
                get
                {
                    return this.edge;
                }
            }
        }

        /// <summary>
        /// Proxy whose NodeKind is chosen by the caller. Its edge cells live in a list that exists
        /// only while it holds at least one cell.
        /// </summary>
        internal class TypedEdgeCellProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
        {
            /// <summary>
            /// Raw kind value, read by Type through a cast.
            /// </summary>
            internal sbyte kind;
            override public NodeKind Type
            {
                get
                {
                    // The stored sbyte is cast straight to NodeKind, so the caller must pass a
                    // value that names a NodeKind member. No range check happens here.
                    return (NodeKind) kind;
                }
            }

            override public Node AssociatedNode
            {
                get
                {
                    // Returns ProxyNode from the base class rather than a node stored in this
                    // class.
                    return ProxyNode;
                }
            }

            override public LinkedNode FirstSameLayerEdgeCell
            {
                get
                {
                    // Null both before the first GetEdgeCell and after RemoveCell has emptied the
                    // list.
                    if (cells == null)
                    {
                        return null;
                    }
                    return cells.FirstCell;
                }
            }

            private DoublyLinkedList cells;
            /// <summary>
            /// Builds a new list if none exists, including after RemoveCell dropped the last one,
            /// then appends the edge and returns its cell.
            /// </summary>
            override public LinkedNode GetEdgeCell(Edge edge)
            {
                if (cells == null)
                {
                    cells = new DoublyLinkedList();
                }
                return cells.AddLast(edge);
            }

            /// <summary>
            /// Needs a live cell from GetEdgeCell. Once the last cell is gone the list is set to
            /// null. FirstSameLayerEdgeCell and CellCount then give their empty answers, and the
            /// next GetEdgeCell starts a fresh list.
            /// </summary>
            override public void RemoveCell(LinkedNode cell)
            {
                cells.RemoveCell(cell);
                if (cells.Empty)
                {
                    cells = null;
                }
            }

            override public int CellCount()
            {
                if (cells == null)
                {
                    return 0;
                }
                return cells.Count;
            }

            /// <summary>
            /// The kind is stored first, then the group node is added, then the layer constraints
            /// are set from layer, in that order.
            /// </summary>
            internal TypedEdgeCellProxy(LaneKey laneKey, Node groupNode, ILayer layer, sbyte kind) : base(null, laneKey)
            {
                this.kind = kind;
                this.AddNode(groupNode);
                this.SetLayerConstraints(layer);
            }
        }

        /// <summary>
        /// Same shape as SideNodeProxy, but reports NodeKind.SameLayerSideProxy.
        /// </summary>
        internal class SameLayerSideEdgeProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
        {
            internal Node node;
            internal Edge edge;
            internal SameLayerSideEdgeProxy(Node node, Edge edge, LaneKey laneKey) : base(null, laneKey)
            {
                this.node = node;
                this.edge = edge;
            }

            override public NodeKind Type
            {
                get
                {
                    return NodeKind.SameLayerSideProxy;
                }
            }

            override public Node AssociatedNode
            {
                get
                {
                    return this.node;
                }
            }

            override public Edge AssociatedEdge
            {
                get
                {
                    return this.edge;
                }
            }
        }

        /// <summary>
        /// Holds at most one edge cell, kept in a list of its own rather than a list shared with
        /// other edges.
        /// </summary>
        internal class SourceBackloopEdgeProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
        {
            override public NodeKind Type
            {
                get
                {
                    return NodeKind.SourceBackloopProxy;
                }
            }

            override public LinkedNode FirstSameLayerEdgeCell
            {
                get
                {
                    return cell;
                }
            }

            internal LinkedNode cell;
            /// <summary>
            /// The first call wraps the edge in a new one-element DoublyLinkedList and keeps its
            /// cell. Any later call throws NotSupportedException, so only one edge can ever be
            /// attached.
            /// </summary>
            override public LinkedNode GetEdgeCell(Edge edge)
            {
                if (cell == null)
                {
                    cell = new DoublyLinkedList().AddLast(edge);
                    return cell;
                }
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Counts the single stored cell: 0 before GetEdgeCell, 1 after it.
            /// </summary>
            override public int CellCount()
            {
                if (cell == null)
                {
                    return 0;
                }
                return 1;
            }

            private Node node;
            override public Node AssociatedNode
            {
                get
                {
                    return this.node;
                }
            }

            private Edge edge;
            override public Edge AssociatedEdge
            {
                get
                {
                    return this.edge;
                }
            }

            /// <summary>
            /// Stores edge and node for AssociatedEdge and AssociatedNode.
            /// </summary>
            internal SourceBackloopEdgeProxy(Edge edge, Edge secondEdge, Node node, LaneKey laneKey) : base(null, laneKey)
            {
                this.edge = edge;
                this.node = node;
            }
        }

        /// <summary>
        /// Counterpart of SourceBackloopEdgeProxy that reports NodeKind.TargetBackloopProxy, with
        /// the same one-cell limit.
        /// </summary>
        internal class TargetBackloopEdgeProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
        {
            override public NodeKind Type
            {
                get
                {
                    return NodeKind.TargetBackloopProxy;
                }
            }

            override public LinkedNode FirstSameLayerEdgeCell
            {
                get
                {
                    return cell;
                }
            }

            internal LinkedNode cell;
            /// <summary>
            /// The first call creates the single cell. A second call throws NotSupportedException,
            /// as in the source variant.
            /// </summary>
            override public LinkedNode GetEdgeCell(Edge edge)
            {
                if (cell == null)
                {
                    cell = new DoublyLinkedList().AddLast(edge);
                    return cell;
                }
                throw new System.NotSupportedException();
            }

            override public int CellCount()
            {
                if (cell == null)
                {
                    return 0;
                }
                return 1;
            }

            private Node node;
            override public Node AssociatedNode
            {
                get
                {
                    return this.node;
                }
            }

            private Edge edge;
            override public Edge AssociatedEdge
            {
                get
                {
                    return this.edge;
                }
            }

            internal TargetBackloopEdgeProxy(Edge edge, Edge secondEdge, Node node, LaneKey laneKey) : base(null, laneKey)
            {
                this.edge = edge;
                this.node = node;
            }
        }

        /// <summary>
        /// Keeps a list of cells with no size limit. The list is created in the constructor, so
        /// unlike the lazily built proxies no member needs a null check.
        /// </summary>
        internal class SameLayerCenterProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
        {
            override public NodeKind Type
            {
                get
                {
                    return NodeKind.SameLayerCenterNode;
                }
            }

            override public LinkedNode FirstSameLayerEdgeCell
            {
                get
                {
                    // The list exists from construction, so this read never finds a null list.
                    return this.cells.FirstCell;
                }
            }

            private DoublyLinkedList cells;
            /// <summary>
            /// Appends each edge as it comes, with no limit and no duplicate check.
            /// </summary>
            override public LinkedNode GetEdgeCell(Edge edge)
            {
                return cells.AddLast(edge);
            }

            override public int CellCount()
            {
                return cells.Count;
            }

            private Edge edge;
            override public Edge AssociatedEdge
            {
                get
                {
                    return this.edge;
                }
            }

            /// <summary>
            /// The cell list is created before the edge is stored, so GetEdgeCell and CellCount
            /// work right after construction.
            /// </summary>
            internal SameLayerCenterProxy(Edge edge, LaneKey laneKey) : base(null, laneKey)
            {
                this.cells = new DoublyLinkedList();
                this.edge = edge;
            }
        }

        /// <summary>
        /// Stands for a bend of one edge and reports only that edge and NodeKind.Bend.
        /// </summary>
        internal class BendProxy : GroupedIncrementalLayerer.ProxyBase
        {
            /// <summary>
            /// Returns null here. Because it is virtual, a subclass can return a real list.
            /// </summary>
            public virtual DoublyLinkedList GetCellList()
            {
                return null;
            }

            private Edge bendEdge;
            override public Edge AssociatedEdge
            {
                get
                {
                    return bendEdge;
                }
            }

            override public NodeKind Type
            {
                get
                {
                    return NodeKind.Bend;
                }
            }

            internal BendProxy(Node node, Edge bendEdge, LaneKey laneKey) : base(null, laneKey)
            {
                this.bendEdge = bendEdge;
            }
        }

        /// <summary>
        /// Carries the group id passed in and reports NodeKind.SourceGroupNode.
        /// </summary>
        internal class SourceGroupProxy : GroupedIncrementalLayerer.ProxyBase
        {
            private object groupId;
            override public object GroupId
            {
                get
                {
                    return this.groupId;
                }
            }

            override public NodeKind Type
            {
                get
                {
                    return NodeKind.SourceGroupNode;
                }
            }

            internal SourceGroupProxy(Node node, object groupId, LaneKey laneKey) : base(null, laneKey)
            {
                this.groupId = groupId;
            }
        }

        /// <summary>
        /// Carries the group id passed in and reports NodeKind.TargetGroupNode.
        /// </summary>
        internal class TargetGroupProxy : GroupedIncrementalLayerer.ProxyBase
        {
            private object groupId;
            override public object GroupId
            {
                get
                {
                    return this.groupId;
                }
            }

            override public NodeKind Type
            {
                get
                {
                    return NodeKind.TargetGroupNode;
                }
            }

            internal TargetGroupProxy(Node node, object groupId, LaneKey laneKey) : base(null, laneKey)
            {
                this.groupId = groupId;
            }
        }

        /// <summary>
        /// Stands in for a label's node info. It implements IEdgeCellHolder directly instead of
        /// deriving from ProxyBase, forwards most reads to the wrapped label, and keeps its own
        /// side-bound cache.
        /// </summary>
        internal sealed class LabelProxy : GroupedIncrementalLayerer.IEdgeCellHolder
        {
            /// <summary>
            /// A label proxy reports no alignment hint, and Owner below reports no owning settings.
            /// </summary>
            public GroupedIncrementalLayerer.HintEntry Alignment
            {
                get
                {
                    return GroupedIncrementalLayerer.HintEntry.None;
                }
            }

            /// <summary>
            /// The lane key comes from the wrapped label rather than being stored here.
            /// </summary>
            public LaneKey Context
            {
                get
                {
                    return this.label.Context;
                }
            }

            public HierarchicLayoutSettings Owner
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// The wrapped info is fixed at construction. The cell and layer calls below cast it to
            /// IEdgeCellHolder, so it must be an instance of that type or those calls throw
            /// InvalidCastException.
            /// </summary>
            internal readonly INodeInfo label;
            /// <summary>
            /// Per-side bounds built on demand by GetSideBounds. They are kept apart from any
            /// bounds the label holds.
            /// </summary>
            internal PiecewiseLinearFunction[] sideBounds;
            internal LabelProxy(Node node, INodeInfo label)
            {
                this.label = label;
            }

            public INodeInfo GetLabel()
            {
                return this.label;
            }

            /// <summary>
            /// Cells are stored on the label, not on the proxy. CellCount below also reads them
            /// from the label.
            /// </summary>
            public LinkedNode GetEdgeCell(Edge edge)
            {
                return ((GroupedIncrementalLayerer.IEdgeCellHolder) label).GetEdgeCell(edge);
            }

            public void RemoveCell(LinkedNode cell)
            {
                ((GroupedIncrementalLayerer.IEdgeCellHolder) label).RemoveCell(cell);
            }

            /// <summary>
            /// Same on-demand four-side construction as EdgeCellListProxy.GetSideBounds, with the
            /// same side-to-size mapping. The result goes into this proxy's own array, and the
            /// label's bounds are never consulted.
            /// </summary>
            public PiecewiseLinearFunction GetSideBounds(int side, NodeLayout nl)
            {
                if (sideBounds != null)
                {
                    if (sideBounds[side] == null)
                    {
                        switch (side)
                        {
                            case 1:
                                sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Height, nl.Width);
                                break;
                            case 0:
                                sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Width, 0.0);
                                break;
                            case 3:
                                sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Height, 0.0);
                                break;
                            case 2:
                                sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Width, nl.Height);
                                break;
                        }
                    }
                }
                else
                {
                    sideBounds = new PiecewiseLinearFunction[4];
                    switch (side)
                    {
                        case 1:
                            sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Height, nl.Width);
                            break;
                        case 0:
                            sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Width, 0.0);
                            break;
                        case 3:
                            sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Height, 0.0);
                            break;
                        case 2:
                            sideBounds[side] = new PiecewiseLinearFunction(0.0, nl.Width, nl.Height);
                            break;
                    }
                }
                return sideBounds[side];
            }

            /// <summary>
            /// Returns null until GetSideBounds has filled the requested side.
            /// </summary>
            public PiecewiseLinearFunction FindSideBounds(int side)
            {
                if (sideBounds == null)
                {
                    return null;
                }
                return sideBounds[side];
            }

            public Edge AssociatedEdge
            {
                get
                {
                    return label.AssociatedEdge;
                }
            }

            public Node AssociatedNode
            {
                get
                {
                    return label.AssociatedNode;
                }
            }

            public LinkedNode FirstSameLayerEdgeCell
            {
                get
                {
                    return label.FirstSameLayerEdgeCell;
                }
            }

            public object GroupId
            {
                get
                {
                    return label.GroupId;
                }
            }

            public Node GroupNode
            {
                get
                {
                    return label.GroupNode;
                }
            }

            /// <summary>
            /// Throws NotSupportedException. The group comes from the label and cannot be set
            /// through the proxy.
            /// </summary>
            public void AddNode(Node node)
            {
                throw new System.NotSupportedException("group cannot be set");
            }

            public ILayerList GroupLayers
            {
                get
                {
                    return label.GroupLayers;
                }
            }

            public int Layer
            {
                get
                {
                    return label.Layer;
                }
            }

            public Node ParentGroupNode
            {
                get
                {
                    return label.ParentGroupNode;
                }
            }

            public int Position
            {
                get
                {
                    return label.Position;
                }
            }

            /// <summary>
            /// Always Label, whatever Type the wrapped info reports.
            /// </summary>
            public NodeKind Type
            {
                get
                {
                    return NodeKind.Label;
                }
            }

            /// <summary>
            /// Calls CellCount on the label as INodeInfo, without the IEdgeCellHolder cast that the
            /// other cell methods use.
            /// </summary>
            public int CellCount()
            {
                return this.label.CellCount();
            }

            /// <summary>
            /// Layer constraints and inserted layers are applied to the wrapped label, not kept on
            /// the proxy.
            /// </summary>
            public void SetLayerConstraints(ILayer layer)
            {
                ((GroupedIncrementalLayerer.IEdgeCellHolder) this.label).SetLayerConstraints(layer);
            }

            public void InsertLayer(int index)
            {
                ((GroupedIncrementalLayerer.IEdgeCellHolder) this.label).InsertLayer(index);
            }

            /// <summary>
            /// Throws NotSupportedException. The lane key comes from the label through Context and
            /// cannot be set here.
            /// </summary>
            public void AddNodeConstraint(LaneKey laneKey)
            {
                throw new System.NotSupportedException("swimlane cannot be set");
            }
        }

        /// <summary>
        /// Base view over an edge and its IEdgeData. Layers, Reversed and the fallback flag come
        /// from that data. Port constraints, candidate collections and groups read null here until
        /// a subclass exposes one end.
        /// </summary>
        internal class EdgeEndWrapper : GroupedIncrementalLayerer.EdgeEndBase
        {
            /// <summary>
            /// Settings come from the wrapped data, so every view over the same data sees the same
            /// settings.
            /// </summary>
            public virtual HierarchicIncrementalSettings Layers
            {
                get
                {
                    return endInfo.Layers;
                }
            }

            public virtual Node AssociatedNode
            {
                get
                {
                    return null;
                }
            }

            public virtual object Group
            {
                get
                {
                    return null;
                }
            }

            public virtual PortConstraint Spc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection SourceCandidates
            {
                get
                {
                    return null;
                }
            }

            public virtual object SourceGroup
            {
                get
                {
                    return null;
                }
            }

            public virtual PortConstraint Tpc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection TargetCandidates
            {
                get
                {
                    return null;
                }
            }

            public virtual object TargetGroup
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// Always Normal, whatever kind the wrapped data reports.
            /// </summary>
            public virtual EdgeKind Type
            {
                get
                {
                    return EdgeKind.Normal;
                }
            }

            /// <summary>
            /// Passed through here. TargetEndWrapper and SourceSideWrapper invert it because they
            /// show an end in the opposite slots.
            /// </summary>
            public virtual bool Reversed
            {
                get
                {
                    return endInfo.Reversed;
                }
            }

            /// <summary>
            /// With no constraint to consult in this base class, the fallback flag decides.
            /// </summary>
            public virtual bool UpperSameLayerEdge
            {
                get
                {
                    return FallbackUpperSameLayerEdge;
                }
            }

            /// <summary>
            /// Throws NotSupportedException, so enabling cannot be changed through a wrapper.
            /// </summary>
            public virtual void SetEnabled(bool enabled)
            {
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Builds a new EdgePortState that carries the given constraint on one end. Its
            /// candidate collections come from this view's own virtual members, so only the end a
            /// subclass exposes supplies candidates.
            /// </summary>
            public virtual IEdgeData WithPortConstraint(bool atSource, PortConstraint constraint)
            {
                GroupedIncrementalLayerer.EdgePortState state;
                // When the view is reversed, the slots are swapped. Example: a TargetEndWrapper
                // over unreversed data reports Reversed true. WithPortConstraint(true, c) then
                // gives a null source constraint with the null TargetCandidates, and target
                // constraint c with endInfo.TargetCandidates. The constraint therefore lands back
                // on the real target end.
                if (Reversed)
                {
                    state = new GroupedIncrementalLayerer.EdgePortState
                    (
                        AssociatedEdge,
                        Layers,
                        atSource ? null : constraint,
                        TargetCandidates,
                        atSource ? constraint : null,
                        SourceCandidates
                    );
                    // Calls SetEnabled(true) on the new state. In EdgeStateBase this stores true
                    // as the reversed flag, so the state keeps this view's orientation.
                    state.SetEnabled(true);
                }
                else
                {
                    state = new GroupedIncrementalLayerer.EdgePortState
                    (
                        AssociatedEdge,
                        Layers,
                        atSource ? constraint : null,
                        SourceCandidates,
                        atSource ? null : constraint,
                        TargetCandidates
                    );
                }
                // Copies the fallback flag onto the new state as it stands when the state is
                // built.
                state.FallbackUpperSameLayerEdge = FallbackUpperSameLayerEdge;
                return state;
            }

            /// <summary>
            /// Both are fixed for the wrapper's lifetime. The fallback setter below writes through
            /// to endInfo, so a change is seen by every wrapper over the same data.
            /// </summary>
            internal readonly Edge edge;
            internal readonly IEdgeData endInfo;
            internal EdgeEndWrapper(Edge edge, IEdgeData endInfo)
            {
                this.edge = edge;
                this.endInfo = endInfo;
            }

            public virtual Edge AssociatedEdge
            {
                get
                {
                    return this.edge;
                }
            }

            public virtual bool FallbackUpperSameLayerEdge
            {
                get
                {
                    return this.endInfo.FallbackUpperSameLayerEdge;
                }
                set
                {
                    this.endInfo.FallbackUpperSameLayerEdge = value;
                }
            }
        }

        /// <summary>
        /// Shows the source end of the wrapped data in the source slots. The target slots stay null
        /// and Reversed passes through unchanged.
        /// </summary>
        internal class SourceEndWrapper : GroupedIncrementalLayerer.EdgeEndWrapper
        {
            public override PortConstraint Spc
            {
                get
                {
                    return endInfo.Spc;
                }
            }

            public override zaldaNia.jalsaTro.Util.ICollection SourceCandidates
            {
                get
                {
                    return endInfo.SourceCandidates;
                }
            }

            public override object Group
            {
                get
                {
                    return endInfo.Group;
                }
            }

            public override object SourceGroup
            {
                get
                {
                    return endInfo.SourceGroup;
                }
            }

            public override bool UpperSameLayerEdge
            {
                get
                {
                    // A source constraint at north gives true and one at south gives false. A null
                    // constraint, or one at neither side, falls back to
                    // FallbackUpperSameLayerEdge. North is tested first, so a constraint reporting
                    // both sides gives true.
                    PortConstraint constraint = endInfo.Spc;
                    if (constraint != null)
                    {
                        if (constraint.AtNorth)
                        {
                            return true;
                        }
                        if (constraint.AtSouth)
                        {
                            return false;
                        }
                    }
                    return FallbackUpperSameLayerEdge;
                }
            }

            internal SourceEndWrapper(Edge edge, IEdgeData endInfo) : base(edge, endInfo)
            {
            }
        }

        /// <summary>
        /// Shows the target end in the source slots, and Reversed is flipped to match, so a view
        /// from the target behaves like a view from the source.
        /// </summary>
        internal class TargetEndWrapper : GroupedIncrementalLayerer.EdgeEndWrapper
        {
            public override PortConstraint Spc
            {
                get
                {
                    return endInfo.Tpc;
                }
            }

            public override zaldaNia.jalsaTro.Util.ICollection SourceCandidates
            {
                get
                {
                    return endInfo.TargetCandidates;
                }
            }

            /// <summary>
            /// Group is passed through unchanged in every wrapper, whichever end is shown.
            /// </summary>
            public override object Group
            {
                get
                {
                    return endInfo.Group;
                }
            }

            public override object SourceGroup
            {
                get
                {
                    return endInfo.TargetGroup;
                }
            }

            /// <summary>
            /// Decided by the target constraint Tpc, in the same north, south, fallback order as in
            /// SourceEndWrapper.
            /// </summary>
            public override bool UpperSameLayerEdge
            {
                get
                {
                    PortConstraint constraint = endInfo.Tpc;
                    if (constraint != null)
                    {
                        if (constraint.AtNorth)
                        {
                            return true;
                        }
                        if (constraint.AtSouth)
                        {
                            return false;
                        }
                    }
                    return FallbackUpperSameLayerEdge;
                }
            }

            public override bool Reversed
            {
                get
                {
                    return !endInfo.Reversed;
                }
            }

            internal TargetEndWrapper(Edge edge, IEdgeData endInfo) : base(edge, endInfo)
            {
            }
        }

        /// <summary>
        /// Inert edge data of kind BorderEdge. It has no edge, node, ports, candidates or groups,
        /// is never reversed, and its upper same-layer answer is always false.
        /// </summary>
        internal class BorderEdgeWrapper : GroupedIncrementalLayerer.EdgeEndBase
        {
            public virtual EdgeKind Type
            {
                get
                {
                    return EdgeKind.BorderEdge;
                }
            }

            public virtual Node AssociatedNode
            {
                get
                {
                    return null;
                }
            }

            public virtual Edge AssociatedEdge
            {
                get
                {
                    return null;
                }
            }

            public virtual PortConstraint Spc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection SourceCandidates
            {
                get
                {
                    return null;
                }
            }

            public virtual PortConstraint Tpc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection TargetCandidates
            {
                get
                {
                    return null;
                }
            }

            public virtual object SourceGroup
            {
                get
                {
                    return null;
                }
            }

            public virtual object TargetGroup
            {
                get
                {
                    return null;
                }
            }

            public virtual object Group
            {
                get
                {
                    return null;
                }
            }

            public virtual bool Reversed
            {
                get
                {
                    return false;
                }
            }

            public virtual bool UpperSameLayerEdge
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Does nothing, so calls succeed with no effect, unlike EdgeEndWrapper, which throws.
            /// </summary>
            public virtual void SetEnabled(bool enabled)
            {
            }

            public virtual HierarchicIncrementalSettings Layers
            {
                get
                {
                    return null;
                }
            }

            public virtual bool FallbackUpperSameLayerEdge
            {
                get
                {
                    return false;
                }
                // The setter discards the value, so the getter stays false.
                set
                {
                }
            }

            /// <summary>
            /// Returns this same instance and drops the constraint, instead of building a new
            /// EdgePortState.
            /// </summary>
            public virtual IEdgeData WithPortConstraint(bool atSource, PortConstraint constraint)
            {
                return this;
            }
        }

        /// <summary>
        /// Shows the target end in the target slots. The source slots stay null and Reversed passes
        /// through unchanged; this is the counterpart of SourceEndWrapper.
        /// </summary>
        internal class TargetSideWrapper : GroupedIncrementalLayerer.EdgeEndWrapper
        {
            public override PortConstraint Tpc
            {
                get
                {
                    return endInfo.Tpc;
                }
            }

            public override zaldaNia.jalsaTro.Util.ICollection TargetCandidates
            {
                get
                {
                    return endInfo.TargetCandidates;
                }
            }

            public override object Group
            {
                get
                {
                    return endInfo.Group;
                }
            }

            public override object TargetGroup
            {
                get
                {
                    return endInfo.TargetGroup;
                }
            }

            /// <summary>
            /// Same north, south, fallback rule as the other wrappers, applied to Tpc.
            /// </summary>
            public override bool UpperSameLayerEdge
            {
                get
                {
                    PortConstraint constraint = endInfo.Tpc;
                    if (constraint != null)
                    {
                        if (constraint.AtNorth)
                        {
                            return true;
                        }
                        if (constraint.AtSouth)
                        {
                            return false;
                        }
                    }
                    return FallbackUpperSameLayerEdge;
                }
            }

            internal TargetSideWrapper(Edge edge, IEdgeData endInfo) : base(edge, endInfo)
            {
            }
        }

        /// <summary>
        /// Shows the source end in the target slots, and Reversed is flipped to match.
        /// </summary>
        internal class SourceSideWrapper : GroupedIncrementalLayerer.EdgeEndWrapper
        {
            public override PortConstraint Tpc
            {
                get
                {
                    return endInfo.Spc;
                }
            }

            public override zaldaNia.jalsaTro.Util.ICollection TargetCandidates
            {
                get
                {
                    return endInfo.SourceCandidates;
                }
            }

            public override object Group
            {
                get
                {
                    return endInfo.Group;
                }
            }

            public override object TargetGroup
            {
                get
                {
                    return endInfo.SourceGroup;
                }
            }

            public override bool Reversed
            {
                get
                {
                    return !endInfo.Reversed;
                }
            }

            /// <summary>
            /// Decided by the source constraint Spc, matching the source end this view shows in the
            /// target slots.
            /// </summary>
            public override bool UpperSameLayerEdge
            {
                get
                {
                    PortConstraint constraint = endInfo.Spc;
                    if (constraint != null)
                    {
                        if (constraint.AtNorth)
                        {
                            return true;
                        }
                        if (constraint.AtSouth)
                        {
                            return false;
                        }
                    }
                    return FallbackUpperSameLayerEdge;
                }
            }

            internal SourceSideWrapper(Edge edge, IEdgeData endInfo) : base(edge, endInfo)
            {
            }
        }

        /// <summary>
        /// Edge data of kind GroupNodeInterconnector that links a source group and a target group.
        /// It carries an edge and settings but no port constraints or candidates, and it is never
        /// reversed.
        /// </summary>
        internal class GroupNodeConnectorWrapper : GroupedIncrementalLayerer.EdgeEndBase
        {
            public virtual HierarchicIncrementalSettings Layers
            {
                get
                {
                    return this.layers;
                }
            }

            public virtual Edge AssociatedEdge
            {
                get
                {
                    return this.edge;
                }
            }

            public virtual Node AssociatedNode
            {
                get
                {
                    return null;
                }
            }

            public virtual object Group
            {
                get
                {
                    return null;
                }
            }

            public virtual PortConstraint Spc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection SourceCandidates
            {
                get
                {
                    return null;
                }
            }

            public virtual object SourceGroup
            {
                get
                {
                    return this.sourceGroup;
                }
            }

            public virtual PortConstraint Tpc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection TargetCandidates
            {
                get
                {
                    return null;
                }
            }

            public virtual object TargetGroup
            {
                get
                {
                    return this.targetGroup;
                }
            }

            public virtual EdgeKind Type
            {
                get
                {
                    return EdgeKind.GroupNodeInterconnector;
                }
            }

            public virtual bool Reversed
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Throws NotSupportedException, as does WithPortConstraint below. Callers must neither
            /// enable it nor attach port constraints to it.
            /// </summary>
            public virtual void SetEnabled(bool enabled)
            {
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Always false, because the fallback flag below is fixed at false and its setter
            /// discards values.
            /// </summary>
            public virtual bool UpperSameLayerEdge
            {
                get
                {
                    return FallbackUpperSameLayerEdge;
                }
            }

            public virtual IEdgeData WithPortConstraint(bool atSource, PortConstraint constraint)
            {
                throw new System.NotSupportedException("group node connector may not have portconstraints");
            }

            private object sourceGroup;
            private object targetGroup;
            private Edge edge;
            private HierarchicIncrementalSettings layers;
            public virtual bool FallbackUpperSameLayerEdge
            {
                get
                {
                    return false;
                }
                set
                {
                }
            }

            /// <summary>
            /// Stores the four values as given, with no null checks.
            /// </summary>
            internal GroupNodeConnectorWrapper(object sourceGroup, object targetGroup, Edge edge, HierarchicIncrementalSettings layers)
            {
                this.layers = layers;
                this.sourceGroup = sourceGroup;
                this.targetGroup = targetGroup;
                this.edge = edge;
            }
        }

        /// <summary>
        /// Holds an array of edges together with an offset and an extent, all fixed at
        /// construction.
        /// </summary>
        internal class EdgeBundle : GroupedIncrementalLayerer.EdgeBundleBase
        {
            internal readonly Edge[] edges;
            internal readonly double offset;
            internal readonly double extent;
            /// <summary>
            /// The parameter order is extent then offset, the reverse of the field order. Both are
            /// double, so swapped arguments at a call site would still compile.
            /// </summary>
            internal EdgeBundle(double extent, double offset, Edge[] edges, LaneKey laneKey) : base(11, null, laneKey, null)
            {
                this.edges = edges;
                this.offset = offset;
                this.extent = extent;
            }
        }

        /// <summary>
        /// Edge data that holds its own reversed flag, fallback flag and settings. Every port,
        /// candidate, group and associated member returns null here. EdgePortState derives from it.
        /// </summary>
        internal class EdgeStateBase : GroupedIncrementalLayerer.EdgeEndBase
        {
            /// <summary>
            /// Both flags start false. They can change later through the FallbackUpperSameLayerEdge
            /// setter and SetEnabled.
            /// </summary>
            internal bool fallbackUpperSameLayer = false;
            internal bool reversed = false;
            public virtual bool FallbackUpperSameLayerEdge
            {
                get
                {
                    return this.fallbackUpperSameLayer;
                }
                set
                {
                    fallbackUpperSameLayer = value;
                }
            }

            internal readonly HierarchicIncrementalSettings layers;
            public virtual HierarchicIncrementalSettings Layers
            {
                get
                {
                    return this.layers;
                }
            }

            /// <summary>
            /// Null here, so WithPortConstraint passes a null edge unless a subclass overrides
            /// AssociatedEdge.
            /// </summary>
            public virtual Edge AssociatedEdge
            {
                get
                {
                    return null;
                }
            }

            public virtual Node AssociatedNode
            {
                get
                {
                    return null;
                }
            }

            public virtual object Group
            {
                get
                {
                    return null;
                }
            }

            public virtual object SourceGroup
            {
                get
                {
                    return null;
                }
            }

            public virtual object TargetGroup
            {
                get
                {
                    return null;
                }
            }

            public virtual EdgeKind Type
            {
                get
                {
                    return EdgeKind.Normal;
                }
            }

            public virtual bool Reversed
            {
                get
                {
                    return this.reversed;
                }
            }

            /// <summary>
            /// The enabled argument is stored as the reversed flag. Reversed returns whatever was
            /// last passed here.
            /// </summary>
            public virtual void SetEnabled(bool enabled)
            {
                this.reversed = enabled;
            }

            public virtual PortConstraint Spc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection SourceCandidates
            {
                get
                {
                    return null;
                }
            }

            public virtual PortConstraint Tpc
            {
                get
                {
                    return null;
                }
            }

            public virtual zaldaNia.jalsaTro.Util.ICollection TargetCandidates
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// No constraint is held here, so the answer is just the fallback flag.
            /// </summary>
            public virtual bool UpperSameLayerEdge
            {
                get
                {
                    return FallbackUpperSameLayerEdge;
                }
            }

            /// <summary>
            /// Builds a new EdgePortState with the same slot swap as
            /// EdgeEndWrapper.WithPortConstraint. Unlike that method, this one does not copy
            /// FallbackUpperSameLayerEdge onto the new state.
            /// </summary>
            public virtual IEdgeData WithPortConstraint(bool atSource, PortConstraint constraint)
            {
                GroupedIncrementalLayerer.EdgePortState state;
                if (Reversed)
                {
                    state = new GroupedIncrementalLayerer.EdgePortState
                    (
                        AssociatedEdge,
                        Layers,
                        atSource ? null : constraint,
                        TargetCandidates,
                        atSource ? constraint : null,
                        SourceCandidates
                    );
                    // SetEnabled(true) sets the reversed flag of the new state, so Reversed
                    // stays true after the swap.
                    state.SetEnabled(true);
                }
                else
                {
                    state = new GroupedIncrementalLayerer.EdgePortState
                    (
                        AssociatedEdge,
                        Layers,
                        atSource ? constraint : null,
                        SourceCandidates,
                        atSource ? null : constraint,
                        TargetCandidates
                    );
                }
                return state;
            }

            /// <summary>
            /// Only the settings are set here. Both flags keep their false defaults.
            /// </summary>
            internal EdgeStateBase(HierarchicIncrementalSettings layers)
            {
                this.layers = layers;
            }
        }

        internal partial class EdgePortState : GroupedIncrementalLayerer.EdgeStateBase
        {
            internal PortConstraint SourceConstraint;
            internal PortConstraint TargetConstraint;
            internal zaldaNia.jalsaTro.Util.ICollection SourceBendList;
            internal zaldaNia.jalsaTro.Util.ICollection TargetBendList;
            internal object SourceValue;
            internal object TargetValue;
            internal Edge EdgeHandle;
            /// <summary>
            /// Chains to the eight-argument overload, passing null for its two trailing arguments.
            /// As in the WithPortConstraint callers, each end's constraint comes before its
            /// collection, and the source pair comes before the target pair.
            /// </summary>
            internal EdgePortState(Edge edge, HierarchicIncrementalSettings layers, PortConstraint sourceConstraint, zaldaNia.jalsaTro.Util.ICollection sourceBends, PortConstraint targetConstraint, zaldaNia.jalsaTro.Util.ICollection targetBends) : this(edge, layers, sourceConstraint, sourceBends, targetConstraint, targetBends, null, null)
            {
            }
        }
	}
}
