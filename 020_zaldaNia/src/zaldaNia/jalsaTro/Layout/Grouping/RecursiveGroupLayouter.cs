/*
 * Lays out a grouped graph bottom-up, giving each group that has its own layouter a separate pass
 * over just its contents before the enclosing level is arranged. DoLayout hides everything except
 * one group's contents (GroupTraversal), moves edges that cross the group border onto the group
 * node with port candidates (RedirectGroupEdges), runs that group's layouter, fits the group
 * around the result, records the group's top-left and reattaches the edges (RestoreGroupEdges).
 * Later passes can move finished groups without moving their contents, so MoveContents shifts each
 * group's contents at the end by how far the group moved since its origin was recorded. Many
 * fields are per-run state that DoLayout creates, that the helpers share through layoutGraph, and
 * that DoLayout disposes or restores before it returns.
 */
using System;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Layout.Grouping
{
/// <summary>
/// Inner groups are laid out before the groups that hold them, and a group's contents are arranged
/// with that group's layouter. A group with no entry under GroupNodeLayouterDpKey is flattened into
/// the pass of its nearest enclosing group that has one.
/// </summary>
public class RecursiveGroupLayouter : GroupingLayouterBase
{
	/// <summary>
	/// Uses no core layouter, so a grouped graph's passes only fit groups around their contents
	/// unless CoreLayouter is set later.
	/// </summary>
	public RecursiveGroupLayouter()
		: this ( null, new DefaultGroupBoundsCalculator () )
	{
	}
	/// <summary>
	/// Pairs the given core layouter with a DefaultGroupBoundsCalculator.
	/// </summary>
	public RecursiveGroupLayouter ( ICoreLayouter core ) : this ( core, new DefaultGroupBoundsCalculator () )
	{
	}
	
	/// <summary>
	/// Base cost given to generated port candidates when an edge has none of its own and
	/// AutoAssignPortCandidates is on.
	/// </summary>
	private const double DefaultCost = 1d;
	
	/// <summary>
	/// Extra cost added to a generated candidate that lies within Tolerance of a point where an
	/// earlier pass already routed an edge out of the node.
	/// </summary>
	private const double CostPenalty = 10d;
	
	/// <summary>
	/// Slack that ContainsPoint allows around a node's box before an inter-edge end point counts as
	/// lying outside it.
	/// </summary>
	private const double Epsilon = 0.1;
	
	/// <summary>
	/// Distance along a side within which a generated candidate counts as close to a recorded exit
	/// point, in IsClose.
	/// </summary>
	private const double Tolerance = 2d;
	

	
	/// <summary>
	/// A null calculator is allowed: each group is then only reinserted after its pass, keeping its
	/// old size and position.
	/// </summary>
	public RecursiveGroupLayouter ( ICoreLayouter core, IGroupBoundsCalculator gbc )
	{
		CoreLayouter = core;
		groupBoundsCalculator = gbc;
	}
	
	/// <summary>
	/// When true, DoLayout records every node's center before any pass and puts the centers back
	/// before each pass, so every layouter starts from the input coordinates rather than those left
	/// by earlier passes.
	/// </summary>
	public virtual bool ConsiderSketch
	{
		get
		{
			return considerSketch;
		}
		
		set
		{
			this.considerSketch = value;
		}
		
	}
	
	/// <summary>
	/// When true, an edge with no port candidates at an inner endpoint still gets generated side
	/// candidates (GetCandidates) instead of none.
	/// </summary>
	public virtual bool AutoAssignPortCandidates
	{
		get
		{
			return autoAssignPortCandidates;
		}
		
		set
		{
			autoAssignPortCandidates = value;
		}
		
	}
	
	/// <summary>
	/// Graph of the current DoLayout run; every helper reads and writes through it, so none of them
	/// may be called before DoLayout sets it.
	/// </summary>
	private LayoutGraph layoutGraph;
	
	/// <summary>
	/// Top-left corner of each group right after its own pass and fitting. GetGroupOffset compares
	/// the current corner with it to learn how far later passes moved the group, and MoveContents
	/// clears each entry once it has used it.
	/// </summary>
	private INodeMap groupOrigins;
	
	/// <summary>
	/// Marks edges whose bends MoveContents has already shifted, so an edge reached from both of
	/// its ends is moved only once.
	/// </summary>
	private IEdgeMap movedEdges;
	
	/// <summary>
	/// Per node, the exit points recorded from routed paths, relative to the node center and sorted
	/// by side; the candidate builders use them to add a penalty to candidates near existing edge
	/// exits.
	/// </summary>
	private INodeMap sideConnections;
	
	private bool autoAssignPortCandidates = false;
	
	/// <summary>
	/// Input provider that maps group nodes to their layouters; it stays null when the graph has
	/// none, and then every layoutable group gets its own pass with CoreLayouter.
	/// </summary>
	private IDataHolderReader groupLayouters;
	
	private bool considerSketch = false;
	
	/// <summary>
	/// May be null; see the three-argument constructor.
	/// </summary>
	private IGroupBoundsCalculator groupBoundsCalculator;
	
	/// <summary>
	/// The three grouping providers found on the input graph. They are taken off the graph for the
	/// run and put back by RestoreGroupingKeys.
	/// </summary>
	private IDataHolderReader oldNodeIds;
	
	private IDataHolderReader oldParentNodeIds;
	
	private IDataHolderReader oldGroupFlags;
	
	/// <summary>
	/// Node centers captured before any pass; filled only when ConsiderSketch is on.
	/// </summary>
	private INodeMap originalCenters;
	
	/// <summary>
	/// Redirected edges mapped to the endpoint they had before being moved onto a group;
	/// RestoreGroupEdges uses these to reattach them.
	/// </summary>
	private IMap originalSources;
	
	private IMap originalTargets;
	
	/// <summary>
	/// Source and target points of edges with strong port constraints, captured before any pass and
	/// reapplied by RestoreStrongPorts after all passes.
	/// </summary>
	private IMap fixedSourcePoints;
	
	private IMap fixedTargetPoints;
	
	/// <summary>
	/// Port constraint and candidate-list providers found on the input graph, saved by InitPortData
	/// so RestorePortData can bring them back.
	/// </summary>
	private IDataHolderReader sourcePortConstraints;
	
	private IDataHolderReader targetPortConstraints;
	
	private IDataHolderReader sourcePcLists;
	
	private IDataHolderReader targetPcLists;
	
	/// <summary>
	/// Copies of each edge's adjusted candidate lists. They stay unchanged while RedirectGroupEdges
	/// overwrites the published maps below with resolved lists, so later passes still see the input
	/// candidates.
	/// </summary>
	private IEdgeMap sourceCandidates;
	
	private IEdgeMap targetCandidates;
	
	/// <summary>
	/// The maps published under the PortCandidate list keys for the duration of the run.
	/// </summary>
	private IEdgeMap sourceCandidateMap;
	
	private IEdgeMap targetCandidateMap;
	
	/// <summary>
	/// Each node's degree as it was before any edge was redirected; it sets how many slots the
	/// candidate builders spread along a side.
	/// </summary>
	private INodeMap nodeDegrees;
	
	/// <summary>
	/// Per node, the most recent side candidate lists built for it; CreateCandidates combines them.
	/// </summary>
	private INodeMap portConnections;
	
	/// <summary>
	/// Node candidate lists for groups that take redirected edges; published under
	/// PortCandidateList.NodeDpKey only when the graph had no provider there.
	/// </summary>
	private INodeMap nodePortCandidates;
	
	/// <summary>
	/// Key of the data provider that maps group nodes to their ICoreLayouter. DoLayout removes it
	/// while it runs and adds it back at the end.
	/// </summary>
	public static readonly object GroupNodeLayouterDpKey = "y.layout.grouping.RecursiveGroupLayouter.GROUP_NODE_LAYOUTER_DPKEY";
	
	/// <summary>
	/// When false, a group node without children is handled like an ordinary node rather than
	/// getting a pass of its own.
	/// </summary>
	private bool considerEmptyGroups = true;
	
	public virtual bool ConsiderEmptyGroups
	{
		get
		{
			return considerEmptyGroups;
		}
		
		set
		{
			this.considerEmptyGroups = value;
		}
		
	}
	
	/// <summary>
	/// Accepts any non-null graph; an ungrouped graph is simply passed to the core layouter.
	/// </summary>
	public override bool CanLayout ( LayoutGraph graph )
	{
		return !(graph == null);
	}
	
	/// <summary>
	/// True for every node when no group layouter provider is given; otherwise only for nodes that
	/// the provider maps to a non-null value.
	/// </summary>
	internal bool HasNodeLayouter ( Node node )
	{
		return groupLayouters == null || groupLayouters.Get(node) != null;
	}
	
	/// <summary>
	/// A layouter that leaves positions as they are. Mapping a group to it gives that group its own
	/// pass, so its contents keep their coordinates and the group is fitted around them.
	/// </summary>
	public static readonly ICoreLayouter NullLayouterField0 = new RecursiveGroupLayouter.NullLayouter ();
	private class NullLayouter : ICoreLayouter
	{
		public virtual bool CanTransform ( LayoutGraph graph )
		{
			return true;
		}
		
		public virtual void Transform ( LayoutGraph graph )
		{
		}
		
		public NullLayouter ()
		{
		}
	}

	/// <summary>
	/// Resets centers for everything laid out in this group's pass: its children, and the contents
	/// of child groups that are flattened into it because they have no layouter of their own. Nodes
	/// with no stored center are left where they are.
	/// </summary>
	private void RestoreOriginalCenters(Node group, GroupHierarchy hierarchy)
	{
		NodeList nodes = new NodeList(hierarchy.GetChildren(group));
		while (!nodes.Empty)
		{
			Node node = nodes.PopNode();
			// A child group with its own layouter is already finished, so only its node is reset
			// and its contents are not entered.
			if (IsLayoutableGroup(node, hierarchy) && !HasNodeLayouter(node))
			{
				nodes.AddAll(hierarchy.GetChildren(node));
			}
			YPoint center = (YPoint) originalCenters.Get(node);
			if (center != null)
			{
				layoutGraph.SetCenter(node, center);
			}
		}
	}
	
	/// <summary>
	/// Any group node counts when ConsiderEmptyGroups is on; with it off, a group needs at least
	/// one child.
	/// </summary>
	internal bool IsLayoutableGroup(Node node, GroupHierarchy hierarchy)
	{
		if (hierarchy.IsGroupNode(node))
		{
			return ConsiderEmptyGroups || hierarchy.HasChildren(node);
		}
		return false;
	}
	
	/// <summary>
	/// Maps each node below parent to the group whose pass lays it out: a child group with its own
	/// layouter becomes the owner of its subtree, while other groups pass the current owner down.
	/// DoLayout starts this with a fresh object standing for the top level.
	/// </summary>
	private void MarkLayoutOwners(Node parent, object owner, INodeMap owners, GroupHierarchy hierarchy)
	{
		NodeList children = hierarchy.GetChildren(parent);
		INodeCursor en = children.Nodes();
		while (en.Ok)
		{
			Node v = en.Node;
			owners.Set(v, owner);
			if (IsLayoutableGroup(v, hierarchy))
			{
				if (HasNodeLayouter(v))
				{
					MarkLayoutOwners(v, v, owners, hierarchy);
				}
				else
				{
					MarkLayoutOwners(v, owner, owners, hierarchy);
				}
			}
			en.Next();
		}
	}
	
	/// <summary>
	/// Returns CoreLayouter for the top level (null node) or when no provider was given. Otherwise
	/// it returns the provider's entry, which DoLayout only asks for after HasNodeLayouter has
	/// passed.
	/// </summary>
	private ICoreLayouter GetLayouter ( Node node )
	{
		if ( groupLayouters == null )
		{
			return CoreLayouter;
		}
		if ( node == null )
		{
			return CoreLayouter;
		}
		ICoreLayouter value = (ICoreLayouter) groupLayouters.Get ( node );
		return value;
	}
	/// <summary>
	/// Builds the candidate maps that edges use during the run. Lists are published under the
	/// PortCandidate list keys, copies are kept for GetCandidates, and the port constraint
	/// providers are removed while the candidate maps are in place.
	/// </summary>
	private void PreparePortCandidates()
	{
		sourceCandidates = layoutGraph.CreateEdgeMap();
		targetCandidates = layoutGraph.CreateEdgeMap();
		sourceCandidateMap = layoutGraph.CreateEdgeMap();
		targetCandidateMap = layoutGraph.CreateEdgeMap();
		IEdgeCursor eit = layoutGraph.GetEdgeCursor();
		while ( eit.Ok )
		{
			Edge edge = eit.Edge;
			ICollection collection = EdgePortHelper.GetPortCandidates ( layoutGraph, edge, true );
			collection = EdgePortHelper.AdjustPortCandidates ( layoutGraph, edge, collection, true );
			ICollection collection2 = EdgePortHelper.GetPortCandidates ( layoutGraph, edge, false );
			collection2 = EdgePortHelper.AdjustPortCandidates ( layoutGraph, edge, collection2, false );
			// A self-loop gets a list with capacity one for any end that has no candidates, so
			// that MatchPortCandidates always receives two lists.
			if ( edge.SelfLoop )
			{
				if ( collection == null || collection.Empty )
				{
					collection = new PointList ( 1 );
				}
				if ( collection2 == null || collection2.Empty )
				{
					collection2 = new PointList ( 1 );
				}
				EdgePortHelper.MatchPortCandidates ( layoutGraph, edge, collection, collection2 );
			}
			// A null list is stored as is; GetCandidates then treats the edge end as having no
			// candidates.
			sourceCandidateMap.Set ( edge, collection );
			targetCandidateMap.Set ( edge, collection2 );
			if ( collection != null )
			{
				sourceCandidates.Set ( edge, new YList ( collection ) );
			}
			if ( collection2 != null )
			{
				targetCandidates.Set ( edge, new YList ( collection2 ) );
			}
			eit.Next ();
		}
		// These replace any candidate lists that were on the graph; RestorePortData puts the saved
		// ones back.
		layoutGraph.AddDataProvider ( PortCandidate.SourcePcListDpKey, sourceCandidateMap );
		layoutGraph.AddDataProvider ( PortCandidate.TargetPcListDpKey, targetCandidateMap );
		if ( this.sourcePortConstraints != null )
		{
			layoutGraph.RemoveDataProvider ( PortConstraintKeys.SourcePortConstraintDpKey );
		}
		if ( targetPortConstraints != null )
		{
			layoutGraph.RemoveDataProvider ( PortConstraintKeys.TargetPortConstraintDpKey );
		}
	}
	/// <summary>
	/// Undoes PreparePortCandidates: original providers go back, or the keys are removed if there
	/// were none, and all four per-run edge maps are disposed.
	/// </summary>
	private void RestorePortData()
	{
		if ( sourcePcLists != null )
		{
			layoutGraph.AddDataProvider ( PortCandidate.SourcePcListDpKey, sourcePcLists );
		}
		else
		{
			layoutGraph.RemoveDataProvider ( PortCandidate.SourcePcListDpKey );
		}
		layoutGraph.DisposeEdgeMap ( sourceCandidateMap );
		if ( targetPcLists != null )
		{
			layoutGraph.AddDataProvider ( PortCandidate.TargetPcListDpKey, targetPcLists );
		}
		else
		{
			layoutGraph.RemoveDataProvider ( PortCandidate.TargetPcListDpKey );
		}
		layoutGraph.DisposeEdgeMap ( targetCandidateMap );
		if ( this.sourcePortConstraints != null )
		{
			layoutGraph.AddDataProvider ( PortConstraintKeys.SourcePortConstraintDpKey, sourcePortConstraints );
		}
		if ( targetPortConstraints != null )
		{
			layoutGraph.AddDataProvider ( PortConstraintKeys.TargetPortConstraintDpKey, targetPortConstraints );
		}
		layoutGraph.DisposeEdgeMap ( sourceCandidates );
		layoutGraph.DisposeEdgeMap ( targetCandidates );
	}
	/// <summary>
	/// One pass runs per layoutable group with its own layouter, then one for the top level.
	/// Afterwards nested contents are moved along with their groups, the input data providers are
	/// restored, and inter-edges whose ends no longer sit on their nodes get their paths reset.
	/// </summary>
	public override void DoLayout ( LayoutGraph graph )
	{
		layoutGraph = graph;
		// Without grouping there is nothing to nest, so the core layouter (if any) runs once on
		// the whole graph.
		if ( !GroupHierarchy.IsGrouped ( graph ) )
		{
			ICoreLayouter core;
			if ( (core = CoreLayouter) != null )
			{
				core.Transform ( graph );
			}
			return;
		}
		// The provider is taken off the graph so that core layouters don't see it, and it is added
		// back at the end.
		groupLayouters = graph.GetDataProvider ( GroupNodeLayouterDpKey );
		if ( groupLayouters != null )
		{
			graph.RemoveDataProvider ( GroupNodeLayouterDpKey );
		}
		sideConnections = graph.CreateNodeMap ();
		INodeCursor eis3 = graph.GetNodeCursor ();
		while ( eis3.Ok )
		{
			sideConnections.Set ( eis3.Node, new SideConnectionSets () );
			eis3.Next ();
		}
		GroupHierarchy hierarchy = new GroupHierarchy ( graph );
		// InitPortData must run before StoreStrongPorts and PreparePortCandidates, because both
		// read the constraint providers it saves.
		InitPortData ();
		groupOrigins = graph.CreateNodeMap ();
		// Layout owners are marked before any pass, so CollectInterEdges at the end compares
		// owners from the input hierarchy.
		INodeMap layoutOwners = graph.CreateNodeMap ();
		object o = new object ();
		MarkLayoutOwners ( hierarchy.Root, o, layoutOwners, hierarchy );
		GroupTraversal traversal = new GroupTraversal ( this, graph, hierarchy );
		originalCenters = graph.CreateNodeMap ();
		if ( considerSketch )
		{
			StoreOriginalCenters ();
		}
		// The input grouping keys are removed so that each core layouter sees only the reduced
		// hierarchy that SetGroupingKeys builds for its pass.
		BackupGroupingKeys ();
		StoreStrongPorts ();
		PreparePortCandidates ();
		nodeDegrees = graph.CreateNodeMap ();
		portConnections = graph.CreateNodeMap ();
		INodeCursor eis = graph.GetNodeCursor ();
		while ( eis.Ok )
		{
			Node node = eis.Node;
			// Degrees are read before any redirection changes them.
			nodeDegrees.SetInt ( node, node.Degree );
			portConnections.Set ( node, new PortConnectionSet () );
			eis.Next ();
		}
		nodePortCandidates = graph.CreateNodeMap ();
		// An existing node candidate provider is kept, and then the lists built in
		// RedirectGroupEdges are never published.
		IDataHolderReader existingCandidates = graph.GetDataProvider ( PortCandidateList.NodeDpKey );
		if ( existingCandidates == null )
		{
			graph.AddDataProvider ( PortCandidateList.NodeDpKey, nodePortCandidates );
		}
		movedEdges = graph.CreateEdgeMap ();
		NodeList descendants = hierarchy.GetDescendants ( hierarchy.Root );
		// Walks the descendants backwards. The bounds step reads the children's final geometry and
		// the origin step records where each finished group sits, so each nested group must be
		// done before its parent.
		for ( ListCell cell = descendants.LastCell; cell != null; cell = cell.Pred () )
		{
			Node group = (Node) cell.Info;
			// Groups without their own layouter are skipped here, since their contents are
			// arranged in an enclosing group's pass.
			if ( !IsLayoutableGroup ( group, hierarchy ) || !HasNodeLayouter ( group ) )
			{
				continue;
			}
			ICoreLayouter layouter = GetLayouter ( group );
			// Only this group's contents stay visible; the group node itself is hidden until
			// Reinsert below.
			traversal.VisitGroup ( group );
			if ( layouter != null )
			{
				// Edges leaving the group's contents are moved onto the group node for the pass,
				// and RestoreGroupEdges later undoes this.
				RedirectGroupEdges ( hierarchy );
				if ( considerSketch )
				{
					RestoreOriginalCenters ( group, hierarchy );
				}
				// The grouping keys describe only the groups flattened into this pass, and they
				// must be removed right after Transform so the next pass starts without them.
				SetGroupingKeys ( hierarchy );
				layouter.Transform ( graph );
				RemoveGroupingKeys ();
			}
			// The group is fitted around its children after they are laid out. For example, bounds
			// with X 40, Y 10, Width 200 and Height 120 give a 200 by 120 group whose top-left is
			// (40, 10).
			if ( groupBoundsCalculator != null )
			{
				Rectangle2D bounds = groupBoundsCalculator.CalculateBounds ( graph, group, hierarchy.GetChildren ( group ) );
				graph.Reinsert ( group );
				graph.SetSize ( group, bounds.Width, bounds.Height );
				graph.SetTopLeft ( group, bounds.X, bounds.Y );
			}
			else
			{
				graph.Reinsert ( group );
			}
			// The top-left recorded here serves as the baseline for how far later passes move the
			// group; see GetGroupOffset and MoveContents.
			if ( layouter != null )
			{
				INodeLayout groupLayout = graph.GetNodeLayout ( group );
				groupOrigins.Set ( group, new Point2D.Double ( groupLayout.X, groupLayout.Y ) );
				RestoreGroupEdges ( hierarchy );
			}
		}
		// The top level always uses CoreLayouter; if it is null, no top-level pass runs and
		// MoveContents is skipped.
		ICoreLayouter rootLayouter = GetLayouter ( null );
		traversal.VisitGroup ( hierarchy.Root );
		if ( rootLayouter != null )
		{
			RedirectGroupEdges ( hierarchy );
			if ( considerSketch )
			{
				RestoreOriginalCenters ( hierarchy.Root, hierarchy );
			}
			SetGroupingKeys ( hierarchy );
			rootLayouter.Transform ( graph );
			RemoveGroupingKeys ();
			RestoreGroupEdges ( hierarchy );
		}
		// Brings back every node and edge that the traversal hid.
		traversal.Finish ();
		if ( rootLayouter != null )
		{
			// With no shift at the top level, each group's contents move by the group's own
			// displacement since its origin was recorded. For example, origin (100, 50) and a
			// final corner of (300, 80) move its contents by (200, 30).
			MoveContents ( hierarchy, hierarchy.Root, 0.0, 0.0 );
		}
		// movedEdges is set to null after disposal because only MoveContents reads it.
		graph.DisposeEdgeMap ( movedEdges );
		movedEdges = null;
		// Port data is restored before strong ports, so that the fixed points are reapplied on top
		// of whatever the passes left.
		RestorePortData ();
		RestoreStrongPorts ();
		RestoreGroupingKeys ();
		// Edges between nodes laid out in different passes were routed by none of the passes as a
		// whole, so they are checked separately.
		EdgeList interEdges = CollectInterEdges ( layoutOwners );
		RouteInterEdges ( graph, interEdges );
		// The node candidate provider is removed only if this run added it.
		if ( existingCandidates == null )
		{
			graph.RemoveDataProvider ( PortCandidateList.NodeDpKey );
		}
		if ( groupLayouters != null )
		{
			graph.AddDataProvider ( GroupNodeLayouterDpKey, groupLayouters );
		}
		graph.DisposeNodeMap ( originalCenters );
		graph.DisposeNodeMap ( nodeDegrees );
		graph.DisposeNodeMap ( portConnections );
		graph.DisposeNodeMap ( nodePortCandidates );
		graph.DisposeNodeMap ( layoutOwners );
		graph.DisposeNodeMap ( sideConnections );
		graph.DisposeNodeMap ( groupOrigins );
		groupOrigins = null;
		hierarchy.Dispose ();
	}
	
	
	
	
	/// <summary>
	/// Exit points of routed edges for one node, as offsets from the node center, kept in one list
	/// per side. RegisterExitPoint appends to them and the candidate builders read them.
	/// </summary>
	internal class SideConnectionSets
	{
		internal YList northSet;
		
		internal YList southSet;
		
		internal YList westSet;
		
		internal YList eastSet;
		
		internal SideConnectionSets ()
		{
			northSet = new YList ();
			southSet = new YList ();
			westSet = new YList ();
			eastSet = new YList ();
		}
	}
	
	/// <summary>
	/// An edge is an inter-edge when MarkLayoutOwners gave its two ends different owners.
	/// </summary>
	private EdgeList CollectInterEdges ( IDataHolderReader owners )
	{
		EdgeList interEdges = new EdgeList ();
		IEdgeCursor enumerator = layoutGraph.GetEdgeCursor ();
		while ( enumerator.Ok )
		{
			Edge info = enumerator.Edge;
			if ( owners.Get ( info.Source ) != owners.Get ( info.Target ) )
			{
				interEdges.Add ( info );
			}
			enumerator.Next ();
		}
		return interEdges;
	}
	
	
	/// <summary>
	/// Resets the path of an inter-edge when either end point lies outside its node's box widened
	/// by Epsilon; edges whose two ends both stay on their nodes keep their paths. Subclasses may
	/// replace this.
	/// </summary>
	protected virtual void RouteInterEdges ( LayoutGraph graph, EdgeList interEdges )
	{
		IEdgeCursor edges = interEdges.Edges ();
		while ( edges.Ok )
		{
			Edge edge = edges.Edge;
			INodeLayout sourceLayout = graph.GetNodeLayout ( edge.Source );
			INodeLayout targetLayout = graph.GetNodeLayout ( edge.Target );
			if ( !ContainsPoint ( sourceLayout, graph.GetAbsoluteSourcePoint ( edge ) ) || !ContainsPoint ( targetLayout, graph.GetAbsoluteTargetPoint ( edge ) ) )
			{
				GraphEdgeHelper.ResetPath ( graph, edge );
			}
			edges.Next ();
		}
	}
	
	/// <summary>
	/// Strict test against the box widened by Epsilon on every side. For a node with X 10 and Width
	/// 20, x must lie strictly between 9.9 and 30.1.
	/// </summary>
	private static bool ContainsPoint ( INodeLayout nodeLayout, YPoint point )
	{
		return nodeLayout.X - Epsilon < point.x
			&& nodeLayout.X + nodeLayout.Width + Epsilon > point.x
			&& nodeLayout.Y - Epsilon < point.y
			&& nodeLayout.Y + nodeLayout.Height + Epsilon > point.y;
	}
	
	/// <summary>
	/// Recursively shifts the contents of parent's children by (dx, dy), together with the bends of
	/// edges that stay within that level. For a child group with a recorded origin, the shift
	/// passed down is the group's own displacement, which already includes the enclosing shift;
	/// otherwise (dx, dy) is passed on unchanged.
	/// </summary>
	private void MoveContents ( GroupHierarchy hierarchy, Node parent, double dx, double dy )
	{
		for ( ListCell cell = hierarchy.GetChildren ( parent ).FirstCell; cell != null; cell = cell.Succ () )
		{
			Node node = (Node) cell.Info;
			INodeLayout nodeLayout = layoutGraph.GetNodeLayout ( node );
			nodeLayout.SetCenter ( nodeLayout.X + dx, nodeLayout.Y + dy );
			IEdgeCursor enumerator = node.GetEdgeCursor ();
			while ( enumerator.Ok )
			{
				Edge edge = enumerator.Edge;
				// An edge is shifted if its other end shares this node's parent or is represented
				// under that parent, which means it moved along with this level.
				if ( !movedEdges.GetBool ( edge ) )
				{
					Node opposite = edge.Opposite ( node );
					if ( hierarchy.GetParent ( opposite ) == parent || hierarchy.GetRepresentative ( opposite, hierarchy.GetParent ( node ) ) != null )
					{
						MoveBends ( edge, dx, dy );
						movedEdges.SetBool ( edge, true );
					}
				}
				enumerator.Next ();
			}
			// Only layoutable groups have edges crossing their border and contents to move.
			if ( !IsLayoutableGroup ( node, hierarchy ) )
			{
				continue;
			}
			IEdgeCursor enumerator2 = hierarchy.GetEdgesGoingOut ( node ).Edges ();
			while ( enumerator2.Ok )
			{
				Edge edge2 = enumerator2.Edge;
				if ( !movedEdges.GetBool ( edge2 ) )
				{
					Node source = edge2.Source;
					Node target = edge2.Target;
					// Border-crossing edges of the group are shifted only if neither end has a
					// representative under the other end's parent.
					if ( hierarchy.GetRepresentative ( source, hierarchy.GetParent ( target ) ) == null
						&& hierarchy.GetRepresentative ( target, hierarchy.GetParent ( source ) ) == null )
					{
						MoveBends ( edge2, dx, dy );
						movedEdges.SetBool ( edge2, true );
					}
				}
				enumerator2.Next ();
			}
			IEdgeCursor enumerator3 = hierarchy.GetEdgesGoingIn ( node ).Edges ();
			while ( enumerator3.Ok )
			{
				Edge edge3 = enumerator3.Edge;
				if ( !movedEdges.GetBool ( edge3 ) )
				{
					Node source = edge3.Source;
					Node target = edge3.Target;
					if ( hierarchy.GetRepresentative ( source, hierarchy.GetParent ( target ) ) == null
						&& hierarchy.GetRepresentative ( target, hierarchy.GetParent ( source ) ) == null )
					{
						MoveBends ( edge3, dx, dy );
						movedEdges.SetBool ( edge3, true );
					}
				}
				enumerator3.Next ();
			}
			Point2D.Double origin = (Point2D.Double) groupOrigins.Get ( node );
			if ( origin != null )
			{
				MoveContents ( hierarchy, node, nodeLayout.X - origin.x, nodeLayout.Y - origin.y );
			}
			else
			{
				MoveContents ( hierarchy, node, dx, dy );
			}
			// Clears the origin so that GetGroupOffset returns zero for this group afterwards.
			groupOrigins.Set ( node, null );
		}
	}
	/// <summary>
	/// Adds the same offset to every control point of the edge; the ports are left as they are.
	/// </summary>
	private void MoveBends ( Edge edge, double dx ,  double dy )
	{
		IEdgeLayout edgeLayout = this.layoutGraph.GetEdgeLayout ( edge );
		for ( int i = 0; i < edgeLayout.PointCount (); i++ )
		{
			YPoint point = edgeLayout.GetPoint ( i );
			edgeLayout.SetPoint ( i, point.x + dx, point.y + dy );
		}
	}
	
	public virtual IGroupBoundsCalculator GroupBoundsCalculator
	{
		get
		{
			return groupBoundsCalculator;
		}
		
		set
		{
			groupBoundsCalculator = value;
		}
		
	}
	/// <summary>
	/// Captures every node center before any pass; DoLayout calls it only when ConsiderSketch is
	/// on.
	/// </summary>
	private void StoreOriginalCenters()
	{
		INodeCursor eis = layoutGraph.GetNodeCursor ();
		while ( eis.Ok )
		{
			Node node = eis.Node;
			originalCenters.Set ( node, layoutGraph.GetCenter ( node ) );
			eis.Next ();
		}
	}
	/// <summary>
	/// Saves and then removes the three grouping providers; RestoreGroupingKeys puts the saved
	/// values back.
	/// </summary>
	private void BackupGroupingKeys()
	{
		oldGroupFlags = layoutGraph.GetDataProvider ( GroupingKeys.GroupDpKey );
		oldNodeIds = layoutGraph.GetDataProvider ( GroupingKeys.NodeIdDpKey );
		oldParentNodeIds = layoutGraph.GetDataProvider ( GroupingKeys.ParentNodeIdDpKey );
		layoutGraph.RemoveDataProvider ( GroupingKeys.GroupDpKey );
		layoutGraph.RemoveDataProvider ( GroupingKeys.NodeIdDpKey );
		layoutGraph.RemoveDataProvider ( GroupingKeys.ParentNodeIdDpKey );
	}
	/// <summary>
	/// Checks only the group key, since SetGroupingKeys adds all three keys or none.
	/// </summary>
	private void RemoveGroupingKeys()
	{
		if ( layoutGraph.GetDataProvider ( GroupingKeys.GroupDpKey ) != null )
		{
			layoutGraph.RemoveDataProvider ( GroupingKeys.GroupDpKey );
			layoutGraph.RemoveDataProvider ( GroupingKeys.NodeIdDpKey );
			layoutGraph.RemoveDataProvider ( GroupingKeys.ParentNodeIdDpKey );
		}
	}
	/// <summary>
	/// Publishes a grouping that has only the layoutable groups with no layouter of their own. Only
	/// these can be visible together with their contents during a pass. Children get their parent's
	/// input node id, and node ids are read through from the saved provider.
	/// </summary>
	private void SetGroupingKeys ( GroupHierarchy hierarchy )
	{
		INodeMap groupFlags = Maps.CreateHashedNodeMap ();
		INodeMap parentIds = Maps.CreateHashedNodeMap ();
		bool flag = false;
		INodeCursor eis = layoutGraph.GetNodeCursor ();
		while ( eis.Ok )
		{
			Node node = eis.Node;
			// Groups with their own layouter appear as plain nodes in this grouping, since their
			// contents are hidden.
			if ( !this.IsLayoutableGroup ( node, hierarchy ) || this.HasNodeLayouter ( node ) )
			{
				eis.Next ();
				continue;
			}
			flag = true;
			groupFlags.SetBool ( node, true );
			INodeCursor nodes = hierarchy.GetChildren ( node ).Nodes ();
			while ( nodes.Ok )
			{
				Node node2 = nodes.Node;
				parentIds.Set ( node2, this.oldNodeIds.Get ( node ) );
				nodes.Next ();
			}
			eis.Next ();
		}
		// Without any flattened group no keys are added, so the pass sees an ungrouped graph.
		if ( !flag )
		{
			return;
		}
		this.layoutGraph.AddDataProvider ( GroupingKeys.GroupDpKey, groupFlags );
		this.layoutGraph.AddDataProvider ( GroupingKeys.ParentNodeIdDpKey, parentIds );
		this.layoutGraph.AddDataProvider ( GroupingKeys.NodeIdDpKey, new NodeIdProvider ( this ) );
	}
	
	/// <summary>
	/// Forwards node id lookups to the node id provider saved from the input graph.
	/// </summary>
	private sealed class NodeIdProvider : DataProvider
	{
		private readonly RecursiveGroupLayouter owner;
		public NodeIdProvider ( RecursiveGroupLayouter owner )
		{
			this.owner = owner;
		}
		
		public override object Get ( object dataHolder )
		{
			return this.owner.oldNodeIds.Get ( dataHolder );
		}
	}
	
	/// <summary>
	/// Puts back exactly what BackupGroupingKeys found.
	/// </summary>
	private void RestoreGroupingKeys()
	{
		this.layoutGraph.AddDataProvider ( GroupingKeys.GroupDpKey, this.oldGroupFlags );
		this.layoutGraph.AddDataProvider ( GroupingKeys.NodeIdDpKey, this.oldNodeIds );
		this.layoutGraph.AddDataProvider ( GroupingKeys.ParentNodeIdDpKey, this.oldParentNodeIds );
	}
	/// <summary>
	/// Records current source and target points only for edge ends whose port constraint is strong;
	/// ends with no constraint are skipped.
	/// </summary>
	private void StoreStrongPorts()
	{
		IEdgeCursor edges = this.layoutGraph.GetEdgeCursor ();
		while ( edges.Ok )
		{
			Edge edge = edges.Edge;
			if ( this.sourcePortConstraints != null && this.IsStrongConstraint ( edge, this.sourcePortConstraints ) )
			{
				this.fixedSourcePoints.Put ( edge, this.layoutGraph.GetSourcePoint ( edge ) );
			}
			if ( this.targetPortConstraints != null && this.IsStrongConstraint ( edge, this.targetPortConstraints ) )
			{
				this.fixedTargetPoints.Put ( edge, this.layoutGraph.GetTargetPoint ( edge ) );
			}
			edges.Next ();
		}
	}
	private void RestoreStrongPorts()
	{
		IEdgeCursor edges = this.layoutGraph.GetEdgeCursor ();
		while ( edges.Ok )
		{
			Edge edge = edges.Edge;
			YPoint point = (YPoint) this.fixedSourcePoints.Get ( edge );
			// A stored point is written back only when the current point differs from it.
			if ( point != null && this.layoutGraph.GetSourcePoint ( edge ).CompareTo ( point ) != 0 )
			{
				this.layoutGraph.SetSourcePoint ( edge, point );
			}
			point = (YPoint) this.fixedTargetPoints.Get ( edge );
			if ( point != null && this.layoutGraph.GetTargetPoint ( edge ).CompareTo ( point ) != 0 )
			{
				this.layoutGraph.SetTargetPoint ( edge, point );
			}
			edges.Next ();
		}
	}
	/// <summary>
	/// Creates the endpoint and fixed-point maps and saves the port providers of the input graph;
	/// it must run before any method that reads these fields.
	/// </summary>
	private void InitPortData()
	{
		this.originalSources = new HashFeatureMap ();
		this.originalTargets = new HashFeatureMap ();
		this.fixedSourcePoints = new HashFeatureMap ();
		this.fixedTargetPoints = new HashFeatureMap ();
		this.sourcePortConstraints = this.layoutGraph.GetDataProvider ( PortConstraintKeys.SourcePortConstraintDpKey );
		this.targetPortConstraints = this.layoutGraph.GetDataProvider ( PortConstraintKeys.TargetPortConstraintDpKey );
		this.sourcePcLists = this.layoutGraph.GetDataProvider ( PortCandidate.SourcePcListDpKey );
		this.targetPcLists = this.layoutGraph.GetDataProvider ( PortCandidate.TargetPcListDpKey );
	}
	
	/// <summary>
	/// Turns one input candidate of an inner endpoint into candidates relative to the group center,
	/// where location is the inner node's center relative to that center. A fixed candidate becomes
	/// a single candidate shifted by location; a free one becomes generated slots on each side its
	/// direction allows.
	/// </summary>
	private YList ResolveCandidate ( PortCandidate candidate, YPoint location, Edge edge, bool atSource )
	{
		YList candidates = new YList ();
		if ( candidate.Fixed )
		{
			candidates.Add ( PortCandidate.CreateCandidate ( candidate.XOffset + location.x, candidate.YOffset + location.y, candidate.Direction, candidate.Cost ) );
		}
		else
		{
			Node node = atSource ? edge.Source : edge.Target;
			SideConnectionSets sets = (SideConnectionSets) this.sideConnections.Get ( node );
			if ( candidate.IsInDirection ( PortSides.North ) )
			{
				candidates.AddAll ( this.CreateNorthCandidates ( edge, atSource, location, candidate.Cost, sets.northSet ) );
			}
			if ( candidate.IsInDirection ( PortSides.South ) )
			{
				candidates.AddAll ( this.CreateSouthCandidates ( edge, atSource, location, candidate.Cost, sets.southSet ) );
			}
			if ( candidate.IsInDirection ( PortSides.West ) )
			{
				candidates.AddAll ( this.CreateWestCandidates ( edge, atSource, location, candidate.Cost, sets.westSet ) );
			}
			if ( candidate.IsInDirection ( PortSides.East ) )
			{
				candidates.AddAll ( this.CreateEastCandidates ( edge, atSource, location, candidate.Cost, sets.eastSet ) );
			}
		}
		return candidates;
	}
	/// <summary>
	/// Builds the candidates for the end of edge at node, in the group's frame. It resolves each
	/// stored input candidate, or, when there are none, either returns null or generates side
	/// candidates with DefaultCost if AutoAssignPortCandidates is on. It also returns null when
	/// node is neither end of the edge.
	/// </summary>
	private YList GetCandidates ( Node node, Edge edge, YPoint location )
	{
		if ( edge.Target == node )
		{
			YList candidates = (YList) this.targetCandidates.Get ( edge );
			if ( candidates != null && !candidates.Empty )
			{
				YList result = new YList ();
				ICursor enumerator = candidates.Cursor ();
				while ( enumerator.Ok )
				{
					PortCandidate port = (PortCandidate) enumerator.Current;
					result.Splice ( this.ResolveCandidate ( port, location, edge, false ) );
					enumerator.Next ();
				}
				return result;
			}
			if ( !this.autoAssignPortCandidates )
			{
				return null;
			}
			return this.CreateCandidates ( edge, false, location, DefaultCost );
		}
		if ( edge.Source == node )
		{
			YList candidates2 = (YList) this.sourceCandidates.Get ( edge );
			if ( candidates2 != null && !candidates2.Empty )
			{
				YList result2 = new YList ();
				ICursor enumerator2 = candidates2.Cursor ();
				while ( enumerator2.Ok )
				{
					PortCandidate port2 = (PortCandidate) enumerator2.Current;
					result2.Splice ( this.ResolveCandidate ( port2, location, edge, true ) );
					enumerator2.Next ();
				}
				return result2;
			}
			if ( !this.autoAssignPortCandidates )
			{
				return null;
			}
			return this.CreateCandidates ( edge, true, location, DefaultCost );
		}
		return null;
	}
	
	/// <summary>
	/// Component-wise difference; used to express exit points relative to a node center.
	/// </summary>
	private static YPoint Subtract ( YPoint point, YPoint origin )
	{
		return new YPoint ( point.X - origin.X, point.Y - origin.Y );
	}
	
	/// <summary>
	/// Finds where path (which starts at the node) first leaves bounds and adds that point,
	/// relative to the box center, to the list for the side it exits through. Segments lying fully
	/// inside the box are skipped first, with the last segment always kept.
	/// </summary>
	private void RegisterExitPoint ( YRectangle bounds, YPointPath path, SideConnectionSets sets )
	{
		int index = 0;
		LineSegment segment = path.GetLineSegment ( index );
		while ( index < path.Length () - 1 && bounds.Contains ( segment.FirstEndPoint ) && bounds.Contains ( segment.SecondEndPoint ) )
		{
			segment = path.GetLineSegment ( ++index );
		}
		// Returns without recording anything when the path yields no segment.
		if ( segment == null )
		{
			return;
		}
		YPoint point = segment.FirstEndPoint;
		YPoint location = bounds.Location;
		YPoint center = new YPoint ( location.X + bounds.Width * 0.5, location.Y + bounds.Height * 0.5 );
		// The segment starts inside the box, so the crossing point is taken, checking the sides in
		// the order top, bottom, left, right.
		if ( bounds.Contains ( point ) )
		{
			LineSegment top = new LineSegment ( location, new YPoint ( location.x + bounds.Width, location.y ) );
			YPoint intersection = LineSegment.GetIntersection ( segment, top );
			if ( intersection != null )
			{
				sets.northSet.Add ( Subtract ( intersection, center ) );
				return;
			}
			LineSegment bottom = new LineSegment ( new YPoint ( location.x, location.y + bounds.Height ), new YPoint ( location.x + bounds.Width, location.y + bounds.Height ) );
			intersection = LineSegment.GetIntersection ( segment, bottom );
			if ( intersection != null )
			{
				sets.southSet.Add ( Subtract ( intersection, center ) );
				return;
			}
			LineSegment left = new LineSegment ( new YPoint ( location.x, location.y ), new YPoint ( location.x, location.y + bounds.Height ) );
			intersection = LineSegment.GetIntersection ( segment, left );
			if ( intersection != null )
			{
				sets.westSet.Add ( Subtract ( intersection, center ) );
				return;
			}
			LineSegment right = new LineSegment ( new YPoint ( location.x + bounds.Width, location.y ), new YPoint ( location.x + bounds.Width, location.y + bounds.Height ) );
			intersection = LineSegment.GetIntersection ( segment, right );
			if ( intersection != null )
			{
				sets.eastSet.Add ( Subtract ( intersection, center ) );
				return;
			}
		}
		// The segment starts outside the box, so its start point is assigned by the side it lies
		// beyond, with above and below checked before left and right. A start point that lies
		// inside but crosses no side may end up in no list.
		if ( point.Y <= location.Y )
		{
			sets.northSet.Add ( Subtract ( point, center ) );
		}
		else if ( point.Y >= location.Y + bounds.Height )
		{
			sets.southSet.Add ( Subtract ( point, center ) );
		}
		else if ( point.X <= location.X )
		{
			sets.westSet.Add ( Subtract ( point, center ) );
		}
		else if ( point.X >= location.X + bounds.Width )
		{
			sets.eastSet.Add ( Subtract ( point, center ) );
		}
	}
	
	/// <summary>
	/// Target ends use the reversed path, so that RegisterExitPoint always walks outward from the
	/// node it records for.
	/// </summary>
	private void RegisterEdgePath ( Edge edge, bool atSource, YPointPath path )
	{
		Node node = atSource ? edge.Source : edge.Target;
		SideConnectionSets sets = (SideConnectionSets) sideConnections.Get ( node );
		YRectangle bounds = layoutGraph.GetBounds ( node );
		if ( !atSource )
		{
			path = path.CreateReverse ();
		}
		RegisterExitPoint ( bounds, path, sets );
	}
	
	/// <summary>
	/// True when value lies strictly within Tolerance of reference. For example, 10 is close to
	/// 11.5 but not to 12.
	/// </summary>
	private bool IsClose ( double value, double reference )
	{
		return value + Tolerance > reference && value - Tolerance < reference;
	}
	
	/// <summary>
	/// Places an odd number of evenly spaced candidates on the north side of the edge's inner end
	/// node, offset by location into the group's frame, and stores them as that node's north list.
	/// The middle slot costs baseCost, the others one more, and a slot near a recorded exit gets
	/// CostPenalty added.
	/// </summary>
	private YList CreateNorthCandidates ( Edge edge, bool atSource, YPoint location, double baseCost, YList exitPoints )
	{
		Node node = atSource ? edge.Source : edge.Target;
		PortConnectionSet connections = (PortConnectionSet) portConnections.Get ( node );
		YList candidates = new YList ();
		int degree = nodeDegrees.GetInt ( node );
		// Even degrees are raised by one so that a middle slot always exists; degree 0 gives one
		// slot.
		int count = degree % 2 == 0 ? degree + 1 : degree;
		YDimension size = layoutGraph.GetSize ( node );
		ICursor cursor = exitPoints.Cursor ();
		// When there are no exit points, or none are left, the exit is double.MaxValue, which no
		// slot is close to.
		double exit = cursor.Ok ? ( (YPoint) cursor.Current ).X : double.MaxValue;
		double halfHeight = size.Height / 2d;
		double halfWidth = size.Width / 2d;
		// Worked example: width 60 and degree 4 give count 5 and spacing 10, so the offsets are
		// -20, -10, 0, 10 and 20, with index 2 as the middle slot.
		double spacing = size.Width / ( count + 1 );
		int middle = ( count - 1 ) / 2;
		for ( int i = 0; i < count; i++ )
		{
			double offset = -halfWidth + spacing * ( i + 1 );
			// The exit cursor moves forward only while the current exit lies more than Tolerance
			// to the left of the slot. Continuing the example with one exit at x 9: the slot at 10
			// is close and costs 1 + 1 + 10 = 12, and the slot at 20 moves past the exit.
			while ( offset > exit + Tolerance )
			{
				cursor.Next ();
				exit = cursor.Ok ? ( (YPoint) cursor.Current ).X : double.MaxValue;
			}
			double cost = baseCost;
			if ( i != middle )
			{
				cost++;
			}
			if ( IsClose ( offset, exit ) )
			{
				cost += CostPenalty;
			}
			candidates.Add ( PortCandidate.CreateCandidate ( offset + location.x, -halfHeight + location.y, PortSides.North, cost ) );
		}
		// Overwrites any north list stored earlier for this node; CreateCandidates combines the
		// latest lists.
		if ( connections != null )
		{
			connections.northPorts = candidates;
		}
		return candidates;
	}
	
	/// <summary>
	/// Same as CreateNorthCandidates, but on the south side at +halfHeight.
	/// </summary>
	private YList CreateSouthCandidates ( Edge edge, bool atSource, YPoint location, double baseCost, YList exitPoints )
	{
		Node node = atSource ? edge.Source : edge.Target;
		PortConnectionSet connections = (PortConnectionSet) portConnections.Get ( node );
		YList candidates = new YList ();
		int degree = nodeDegrees.GetInt ( node );
		int count = degree % 2 == 0 ? degree + 1 : degree;
		YDimension size = layoutGraph.GetSize ( node );
		ICursor cursor = exitPoints.Cursor ();
		double exit = cursor.Ok ? ( (YPoint) cursor.Current ).X : double.MaxValue;
		double halfHeight = size.Height / 2d;
		double halfWidth = size.Width / 2d;
		double spacing = size.Width / ( count + 1 );
		int middle = ( count - 1 ) / 2;
		for ( int i = 0; i < count; i++ )
		{
			double offset = -halfWidth + spacing * ( i + 1 );
			while ( offset > exit + Tolerance )
			{
				cursor.Next ();
				exit = cursor.Ok ? ( (YPoint) cursor.Current ).X : double.MaxValue;
			}
			double cost = baseCost;
			if ( i != middle )
			{
				cost++;
			}
			if ( IsClose ( offset, exit ) )
			{
				cost += CostPenalty;
			}
			candidates.Add ( PortCandidate.CreateCandidate ( offset + location.x, halfHeight + location.y, PortSides.South, cost ) );
		}
		if ( connections != null )
		{
			connections.southPorts = candidates;
		}
		return candidates;
	}
	
	/// <summary>
	/// Same scheme on the west side: slots are spread along the height, and exit points are
	/// compared by their Y values.
	/// </summary>
	private YList CreateWestCandidates ( Edge edge, bool atSource, YPoint location, double baseCost, YList exitPoints )
	{
		Node node = atSource ? edge.Source : edge.Target;
		PortConnectionSet connections = (PortConnectionSet) portConnections.Get ( node );
		YList candidates = new YList ();
		int degree = nodeDegrees.GetInt ( node );
		int count = degree % 2 == 0 ? degree + 1 : degree;
		YDimension size = layoutGraph.GetSize ( node );
		ICursor cursor = exitPoints.Cursor ();
		double exit = cursor.Ok ? ( (YPoint) cursor.Current ).Y : double.MaxValue;
		double halfHeight = size.Height / 2d;
		double halfWidth = size.Width / 2d;
		double spacing = size.Height / ( count + 1 );
		int middle = ( count - 1 ) / 2;
		for ( int i = 0; i < count; i++ )
		{
			double offset = -halfHeight + spacing * ( i + 1 );
			while ( offset > exit + Tolerance )
			{
				cursor.Next ();
				exit = cursor.Ok ? ( (YPoint) cursor.Current ).Y : double.MaxValue;
			}
			double cost = baseCost;
			if ( i != middle )
			{
				cost++;
			}
			if ( IsClose ( offset, exit ) )
			{
				cost += CostPenalty;
			}
			candidates.Add ( PortCandidate.CreateCandidate ( -halfWidth + location.x, offset + location.y, PortSides.West, cost ) );
		}
		if ( connections != null )
		{
			connections.westPorts = candidates;
		}
		return candidates;
	}
	
	/// <summary>
	/// Same scheme as the west side, placed at +halfWidth.
	/// </summary>
	private YList CreateEastCandidates ( Edge edge, bool atSource, YPoint location, double baseCost, YList exitPoints )
	{
		Node node = atSource ? edge.Source : edge.Target;
		PortConnectionSet connections = (PortConnectionSet) portConnections.Get ( node );
		YList candidates = new YList ();
		int degree = nodeDegrees.GetInt ( node );
		int count = degree % 2 == 0 ? degree + 1 : degree;
		YDimension size = layoutGraph.GetSize ( node );
		ICursor cursor = exitPoints.Cursor ();
		double exit = cursor.Ok ? ( (YPoint) cursor.Current ).Y : double.MaxValue;
		double halfHeight = size.Height / 2d;
		double halfWidth = size.Width / 2d;
		double spacing = size.Height / ( count + 1 );
		int middle = ( count - 1 ) / 2;
		for ( int i = 0; i < count; i++ )
		{
			double offset = -halfHeight + spacing * ( i + 1 );
			while ( offset > exit + Tolerance )
			{
				cursor.Next ();
				exit = cursor.Ok ? ( (YPoint) cursor.Current ).Y : double.MaxValue;
			}
			double cost = baseCost;
			if ( i != middle )
			{
				cost++;
			}
			if ( IsClose ( offset, exit ) )
			{
				cost += CostPenalty;
			}
			candidates.Add ( PortCandidate.CreateCandidate ( halfWidth + location.x, offset + location.y, PortSides.East, cost ) );
		}
		if ( connections != null )
		{
			connections.eastPorts = candidates;
		}
		return candidates;
	}
	
	/// <summary>
	/// Builds all four side lists for the edge's inner end and returns them combined in the order
	/// north, south, west, east. It returns null only if the node has no connection set.
	/// </summary>
	private YList CreateCandidates ( Edge edge, bool atSource, YPoint location, double baseCost )
	{
		Node info = atSource ? edge.Source : edge.Target;
		SideConnectionSets tuple = (SideConnectionSets) this.sideConnections.Get ( info );
		this.CreateNorthCandidates ( edge, atSource, location, baseCost, tuple.northSet );
		this.CreateSouthCandidates ( edge, atSource, location, baseCost, tuple.southSet );
		this.CreateWestCandidates ( edge, atSource, location, baseCost, tuple.westSet );
		this.CreateEastCandidates ( edge, atSource, location, baseCost, tuple.eastSet );
		PortConnectionSet connections = (PortConnectionSet) portConnections.Get ( atSource ? edge.Source : edge.Target );
		if ( connections == null )
		{
			return null;
		}
		return connections.CombinePorts ();
	}
	
	/// <summary>
	/// Gives the group a grid of evenly spaced candidates on all four sides, using the same odd
	/// slot count as the edge builders, with default costs and offsets from the group center.
	/// Degree 0 gives an empty list.
	/// </summary>
	private PortCandidateList CreateNodeCandidates ( Node node, int degree )
	{
		PortCandidateList candidates = new PortCandidateList ();
		if ( degree == 0 )
		{
			return candidates;
		}
		YDimension size = layoutGraph.GetSize ( node );
		int count = degree % 2 == 0 ? degree + 1 : degree;
		double halfHeight = size.Height / 2d;
		double halfWidth = size.Width / 2d;
		double spacing = size.Width / ( count + 1 );
		for ( int i = 0; i < count; i++ )
		{
			double x = -halfWidth + spacing * ( i + 1 );
			candidates.Add ( PortCandidate.CreateCandidate ( x, -halfHeight, PortSides.North ) );
			candidates.Add ( PortCandidate.CreateCandidate ( x, halfHeight, PortSides.South ) );
		}
		spacing = size.Height / ( count + 1 );
		for ( int i = 0; i < count; i++ )
		{
			double y = -halfHeight + spacing * ( i + 1 );
			candidates.Add ( PortCandidate.CreateCandidate ( -halfWidth, y, PortSides.West ) );
			candidates.Add ( PortCandidate.CreateCandidate ( halfWidth, y, PortSides.East ) );
		}
		return candidates;
	}
	
	/// <summary>
	/// For each visible layoutable group with its own layouter, moves every edge that connects its
	/// hidden contents to the visible part onto the group node. The edge's candidates are turned
	/// into group-frame candidates, and a node candidate list is built for the group.
	/// </summary>
	private void RedirectGroupEdges ( GroupHierarchy hierarchy )
	{
		INodeCursor nodes = layoutGraph.GetNodeCursor ();
		while ( nodes.Ok )
		{
			Node group = nodes.Node;
			YList groupCandidates = new YList ();
			if ( IsLayoutableGroup ( group, hierarchy ) && HasNodeLayouter ( group ) )
			{
				// Group center before the pass; candidate locations are taken relative to it.
				YPoint groupCenter = layoutGraph.GetCenter ( group );
				// Starts at the group's current degree and grows by one for each redirected edge
				// that has no candidates, so that CreateNodeCandidates provides generic slots for
				// those edges.
				int degree = group.Degree;
				IEdgeCursor outEdges = hierarchy.GetEdgesGoingOut ( group ).Edges ();
				while ( outEdges.Ok )
				{
					Edge edge = outEdges.Edge;
					// Edges ending at the group node itself need no redirection.
					if ( edge.Target != group )
					{
						YPoint targetCenter = layoutGraph.GetCenter ( edge.Target );
						YPoint relative = new YPoint ( targetCenter.x - groupCenter.x, targetCenter.y - groupCenter.y );
						// The kept end is visible, so it belongs to the current pass.
						if ( edge.Source.Graph != null )
						{
							originalTargets.Put ( edge, edge.Target );
							YPoint targetPoint = layoutGraph.GetAbsoluteTargetPoint ( edge );
							// Groups between the inner node and this group may have been moved by
							// later passes while their contents were not (MoveContents runs last),
							// so positions are corrected by the summed displacement.
							YPoint offset = GetAccumulatedOffset ( hierarchy, edge.Target, group );
							YList candidates = GetCandidates ( edge.Target, edge, YPoint.Add ( offset, relative ) );
							if ( candidates == null )
							{
								degree++;
							}
							else
							{
								targetCandidateMap.Set ( edge, candidates );
								groupCandidates.AddAll ( candidates );
							}
							// The edge now ends at the group; its target point keeps the inner
							// absolute location corrected by the offset.
							ChangeEdgeEndpoints ( edge, edge.Source, group );
							layoutGraph.SetAbsoluteTargetPoint ( edge, new YPoint ( targetPoint.x + offset.x, targetPoint.y + offset.y ) );
							if ( edge.Graph == null )
							{
								layoutGraph.Reinsert ( edge );
							}
						}
						else
						{
							// The kept end is hidden, so the edge is redirected only if that end
							// is represented under the group's parent by a visible node.
							Node representative = hierarchy.GetRepresentative ( edge.Source, hierarchy.GetParent ( group ) );
							if ( representative != null && representative.Graph != null )
							{
								originalTargets.Put ( edge, edge.Target );
								YPoint targetPoint = layoutGraph.GetAbsoluteTargetPoint ( edge );
								YPoint offset = GetAccumulatedOffset ( hierarchy, edge.Target, group );
								YList candidates = GetCandidates ( edge.Target, edge, YPoint.Add ( offset, relative ) );
								if ( candidates != null )
								{
									targetCandidateMap.Set ( edge, candidates );
									groupCandidates.AddAll ( candidates );
								}
								else
								{
									degree++;
								}
								ChangeEdgeEndpoints ( edge, edge.Source, group );
								layoutGraph.SetAbsoluteTargetPoint ( edge, new YPoint ( targetPoint.x + offset.x, targetPoint.y + offset.y ) );
							}
						}
					}
					outEdges.Next ();
				}
				// Mirrors the loop above for the source end: the edge's source is replaced by the
				// group and recorded in originalSources.
				IEdgeCursor inEdges = hierarchy.GetEdgesGoingIn ( group ).Edges ();
				while ( inEdges.Ok )
				{
					Edge edge = inEdges.Edge;
					if ( edge.Source != group )
					{
						YPoint sourceCenter = layoutGraph.GetCenter ( edge.Source );
						YPoint relative = new YPoint ( sourceCenter.x - groupCenter.x, sourceCenter.y - groupCenter.y );
						if ( edge.Target.Graph != null )
						{
							originalSources.Put ( edge, edge.Source );
							YPoint sourcePoint = layoutGraph.GetAbsoluteSourcePoint ( edge );
							YPoint offset = GetAccumulatedOffset ( hierarchy, edge.Source, group );
							YList candidates = GetCandidates ( edge.Source, edge, YPoint.Add ( offset, relative ) );
							if ( candidates == null )
							{
								degree++;
							}
							else
							{
								sourceCandidateMap.Set ( edge, candidates );
								groupCandidates.AddAll ( candidates );
							}
							ChangeEdgeEndpoints ( edge, group, edge.Target );
							layoutGraph.SetAbsoluteSourcePoint ( edge, new YPoint ( sourcePoint.x + offset.x, sourcePoint.y + offset.y ) );
							if ( edge.Graph == null )
							{
								layoutGraph.Reinsert ( edge );
							}
						}
						else
						{
							Node representative = hierarchy.GetRepresentative ( edge.Target, hierarchy.GetParent ( group ) );
							if ( representative != null && representative.Graph != null )
							{
								originalSources.Put ( edge, edge.Source );
								YPoint sourcePoint = layoutGraph.GetAbsoluteSourcePoint ( edge );
								YPoint offset = GetAccumulatedOffset ( hierarchy, edge.Source, group );
								YList candidates = GetCandidates ( edge.Source, edge, YPoint.Add ( offset, relative ) );
								if ( candidates == null )
								{
									degree++;
								}
								else
								{
									sourceCandidateMap.Set ( edge, candidates );
									groupCandidates.AddAll ( candidates );
								}
								ChangeEdgeEndpoints ( edge, group, edge.Target );
								layoutGraph.SetAbsoluteSourcePoint ( edge, new YPoint ( sourcePoint.x + offset.x, sourcePoint.y + offset.y ) );
							}
						}
					}
					inEdges.Next ();
				}
				// Only groups with at least one resolved edge candidate get a node candidate list.
				// The generic grid comes first and the edge-derived candidates are appended after
				// it.
				if ( !groupCandidates.Empty )
				{
					PortCandidateList nodeCandidates = CreateNodeCandidates ( group, degree );
					ICursor cursor = groupCandidates.Cursor ();
					while ( cursor.Ok )
					{
						nodeCandidates.Add ( (PortCandidate) cursor.Current );
						cursor.Next ();
					}
					nodePortCandidates.Set ( group, nodeCandidates );
				}
			}
			nodes.Next ();
		}
	}
	
	/// <summary>
	/// Reconnects edge to newSource and newTarget even if the edge or its current ends are hidden.
	/// Whatever it reinserts is hidden again afterwards, so the visibility of these elements is
	/// unchanged.
	/// </summary>
	private void ChangeEdgeEndpoints ( Edge edge, Node newSource, Node newTarget )
	{
		bool sourceReinserted = false;
		Node source = edge.Source;
		if ( source.Graph == null )
		{
			layoutGraph.Reinsert ( source );
			sourceReinserted = true;
		}
		bool targetReinserted = false;
		Node target = edge.Target;
		if ( target.Graph == null )
		{
			layoutGraph.Reinsert ( target );
			targetReinserted = true;
		}
		bool edgeReinserted = false;
		if ( edge.Graph == null )
		{
			layoutGraph.Reinsert ( edge );
			edgeReinserted = true;
		}
		layoutGraph.ChangeEdge ( edge, newSource, newTarget );
		if ( edgeReinserted )
		{
			layoutGraph.Hide ( edge );
		}
		if ( sourceReinserted )
		{
			layoutGraph.Hide ( source );
		}
		if ( targetReinserted )
		{
			layoutGraph.Hide ( target );
		}
	}
	
	/// <summary>
	/// Returns a new path with offset subtracted from every point; a null offset gives an unshifted
	/// copy.
	/// </summary>
	private static YPointPath TranslatePath ( YPointPath path, YPoint offset )
	{
		if ( offset == null )
		{
			offset = new YPoint ( 0d, 0d );
		}
		YPoint[] points = new YPoint[path.Length ()];
		int index = 0;
		IPointCursor cursor = path.Points ();
		while ( cursor.Ok )
		{
			YPoint point = cursor.Point;
			points[index++] = new YPoint ( point.x - offset.x, point.y - offset.y );
			cursor.Next ();
		}
		return new YPointPath ( points );
	}
	
	/// <summary>
	/// After a pass, reconnects every redirected edge to its recorded inner endpoint and records
	/// where each routed edge leaves its end nodes. Source ends are handled in a first sweep and
	/// target ends in a second.
	/// </summary>
	private void RestoreGroupEdges ( GroupHierarchy hierarchy )
	{
		// Works on a snapshot, since reconnecting and hiding edges changes what the graph cursor
		// would yield.
		EdgeList edges = new EdgeList ( layoutGraph.GetEdgeCursor () );
		IEdgeCursor sourceCursor = edges.Edges ();
		while ( sourceCursor.Ok )
		{
			Edge edge = sourceCursor.Edge;
			Node originalSource = (Node) originalSources.Get ( edge );
			// An edge not redirected at this end has its path recorded as it is.
			if ( originalSource == null )
			{
				RegisterEdgePath ( edge, true, TranslatePath ( layoutGraph.GetPath ( edge ), null ) );
			}
			else
			{
				YPoint sourcePoint = layoutGraph.GetAbsoluteSourcePoint ( edge );
				// The offset is summed from the original end's parent up to and including the
				// group, and the path is shifted back by it into the uncorrected frame of the
				// inner contents.
				YPoint offset = GetAccumulatedOffset ( hierarchy, originalSource, hierarchy.GetParent ( edge.Source ) );
				YPointPath path = TranslatePath ( layoutGraph.GetPath ( edge ), offset );
				ChangeEdgeEndpoints ( edge, originalSource, edge.Target );
				layoutGraph.SetAbsoluteSourcePoint ( edge, new YPoint ( sourcePoint.x - offset.x, sourcePoint.y - offset.y ) );
				RegisterEdgePath ( edge, true, path );
				// A visible edge is hidden again once it has been reconnected to its inner
				// endpoint.
				if ( edge.Graph != null )
				{
					layoutGraph.Hide ( edge );
				}
			}
			sourceCursor.Next ();
		}
		IEdgeCursor targetCursor = edges.Edges ();
		while ( targetCursor.Ok )
		{
			Edge edge = targetCursor.Edge;
			Node originalTarget = (Node) originalTargets.Get ( edge );
			if ( originalTarget == null )
			{
				RegisterEdgePath ( edge, false, TranslatePath ( layoutGraph.GetPath ( edge ), null ) );
			}
			else
			{
				YPoint targetPoint = layoutGraph.GetAbsoluteTargetPoint ( edge );
				YPoint offset = GetAccumulatedOffset ( hierarchy, originalTarget, hierarchy.GetParent ( edge.Target ) );
				YPointPath path = TranslatePath ( layoutGraph.GetPath ( edge ), offset );
				ChangeEdgeEndpoints ( edge, edge.Source, originalTarget );
				layoutGraph.SetAbsoluteTargetPoint ( edge, new YPoint ( targetPoint.x - offset.x, targetPoint.y - offset.y ) );
				RegisterEdgePath ( edge, false, path );
				if ( edge.Graph != null )
				{
					layoutGraph.Hide ( edge );
				}
			}
			targetCursor.Next ();
		}
	}
	
	/// <summary>
	/// False when the edge has no constraint at that end.
	/// </summary>
	private bool IsStrongConstraint ( Edge edge, IDataHolderReader constraints )
	{
		PortConstraint constraint = (PortConstraint) constraints.Get ( edge );
		if ( constraint == null )
		{
			return false;
		}
		return constraint.Strong;
	}
	
	/// <summary>
	/// Displacement of the group's current top-left from its recorded origin, or (0, 0) when no
	/// origin is recorded or the map is gone.
	/// </summary>
	private YPoint GetGroupOffset ( Node group )
	{
		YPoint offset = null;
		INodeLayout groupLayout = layoutGraph.GetNodeLayout ( group );
		if ( groupOrigins != null )
		{
			Point2D.Double origin = (Point2D.Double) groupOrigins.Get ( group );
			if ( origin != null )
			{
				offset = new YPoint ( groupLayout.X - origin.x, groupLayout.Y - origin.y );
			}
		}
		if ( offset != null )
		{
			return offset;
		}
		return new YPoint ();
	}
	
	/// <summary>
	/// Sums the displacements of the groups from node's parent upward, stopping before ancestor. If
	/// ancestor is not on the chain, the sum runs to the top of the hierarchy.
	/// </summary>
	private YPoint GetAccumulatedOffset ( GroupHierarchy hierarchy, Node node, Node ancestor )
	{
		YPoint offset = new YPoint ();
		if ( groupOrigins != null )
		{
			Node parent = hierarchy.GetParent ( node );
			while ( parent != null && parent != ancestor )
			{
				offset = YPoint.Add ( offset, GetGroupOffset ( parent ) );
				parent = hierarchy.GetParent ( parent );
			}
		}
		return offset;
	}
	
	/// <summary>
	/// Latest generated side lists for one node; a list stays null until its builder has run for
	/// that node.
	/// </summary>
	internal class PortConnectionSet
	{
		/// <summary>
		/// Concatenates the lists in the order north, south, west, east, skipping any that are
		/// null.
		/// </summary>
		public virtual YList CombinePorts ()
		{
			YList ports = new YList ();
			if ( this.northPorts != null )
			{
				ports.AddAll ( this.northPorts );
			}
			if ( this.southPorts != null )
			{
				ports.AddAll ( this.southPorts );
			}
			if ( this.westPorts != null )
			{
				ports.AddAll ( this.westPorts );
			}
			if ( this.eastPorts != null )
			{
				ports.AddAll ( this.eastPorts );
			}
			return ports;
		}
		
		internal YList northPorts;
		
		internal YList southPorts;
		
		internal YList westPorts;
		
		internal YList eastPorts;
		
		public PortConnectionSet ()
		{
			northPorts = null;
			southPorts = null;
			westPorts = null;
			eastPorts = null;
		}
	}
	
	/// <summary>
	/// Controls which part of the graph is visible during each pass, through a GraphHider that it
	/// owns.
	/// </summary>
	internal class GroupTraversal
	{
		private GroupHierarchy hierarchy;
		
		private GraphHider hider;
		
		private readonly RecursiveGroupLayouter owner;
		
		internal GroupTraversal ( RecursiveGroupLayouter owner, Graph graph, GroupHierarchy hierarchy )
		{
			this.owner = owner;
			this.hierarchy = hierarchy;
			this.hider = new GraphHider ( graph );
		}
		
		/// <summary>
		/// Clears the previous pass's hiding, then leaves visible only the group's children and the
		/// contents of child groups that have no layouter of their own. The group node and
		/// everything else are hidden.
		/// </summary>
		public virtual void VisitGroup ( Node group )
		{
			this.hider.UnhideAll ();
			// A non-null group without its own layouter gets no pass, so only its node is hidden.
			if ( group != null && !this.owner.HasNodeLayouter ( group ) )
			{
				this.hider.HideNode ( group, false );
				return;
			}
			NodeList list = new NodeList ();
			NodeList nodes = new NodeList ( this.hierarchy.GetChildren ( group ) );
			while ( !nodes.Empty )
			{
				Node node = nodes.PopNode ();
				list.Add ( node );
				if ( !this.owner.IsLayoutableGroup ( node, this.hierarchy ) )
				{
					continue;
				}
				// A child group with its own layouter stays visible as a single node; its contents
				// remain hidden.
				if ( this.owner.HasNodeLayouter ( node ) )
				{
					continue;
				}
				nodes.AddAll ( this.hierarchy.GetChildren ( node ) );
			}
			this.hider.HideOthers ( list, true );
		}
		
		/// <summary>
		/// Restores everything the hider hid; DoLayout calls it once, after the last pass.
		/// </summary>
		public virtual void Finish ()
		{
			this.hider.RestoreAll ();
		}
	}
}
}
