using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router
{
  /// <summary>
  /// Layout stage that routes (some or all) edges of this <code>Graph</code>
  /// between the nodes.
  /// <para>
  /// First, an initial layout is constructed by pathfinding and
  /// edge distribution.
  /// The former is done by the <see cref="PathFinderStrategy">pathfinding strategy</see>,
  /// the latter by the <see cref="EdgeDistributionStrategy">edge distribution strategy</see>,
  /// which sorts the edges into every channel.
  /// </para>
  /// </summary>
  public class ChannelEdgeRouter : DelegatingLayouter
  {
    /// <summary>
    /// Creates a new instance of the router.
    /// </summary>
    public ChannelEdgeRouter()
    {
      // Both default strategies share the class-wide affected-edges key so they act on the same
      // marked edges.
      PathFinder mri = new PathFinder();
      mri.AffectedEdgesDpKey = AffectedEdgesDpKey;
      this.pathFinderStrategy = mri;
      EdgeDistributor bmb =
        new EdgeDistributor();
      bmb.AffectedEdgesDpKey = AffectedEdgesDpKey;
      this.edgeDistributionStrategy = bmb;
    }

    /// <summary>
    /// Returns whether the node sizes of the given graph are valid and
    /// the core layouter, if any, can lay out the graph.
    /// </summary>
    /// <seealso cref="DoLayout(LayoutGraph)"/>
    public override bool CanLayout(LayoutGraph graph)
    {
      // The same marker as in DoLayout: if present, sizes were already checked and a failure would
      // have surfaced there.
      if ((graph.afplfahgarrjhao(NodeSizeCheckedDpKey) == null))
      {
        try
        {
          this.Check(graph);
        } catch (ArgumentException e)
        {
          // A size failure is reported as false rather than thrown, so callers can test a graph
          // without catching.
          return false;
        }
      }

      hctrdojge core = CoreLayouter;
      return (core == null) || core.toscdncsf(graph);
    }

    /// <summary>
    /// Routes the given graph.
    /// </summary>
    public override void DoLayout(LayoutGraph graph)
    {
      // Remembers whether this call set the checked marker, so only the call that set it removes
      // it and an outer router's marker is left in place.
      bool sizeChecked = false;
      // A marker already on the graph means an enclosing run has validated node sizes, so the
      // check is skipped here.
      if ((graph.afplfahgarrjhao(NodeSizeCheckedDpKey) == null))
      {
        // Throws ArgumentException on a zero-sized node before anything is routed, so the graph is
        // never partly laid out by a failing run.
        this.Check(graph);
        graph.fbkkhmneglnseff(NodeSizeCheckedDpKey,
                              zaldaNia.jalsaTro.Algorithms.Util.aijhnhssjfhkp.bacghjmggeqjjqbqimlncqfopq(true));
        sizeChecked = true;
      }

      try
      {
        // The core layouter runs first so path finding sees the node positions it produces.
        DoLayoutCore(graph);
        // With no edges there is nothing to route; path finding and distribution are skipped, but
        // the marker is still removed below.
        if (graph.EdgeCount > 0)
        {
          hctrdojge pf = this.pathFinderStrategy;
          if (pf != null)
          {
            // A ChannelRouterBase path finder is wrapped rather than called directly; any other
            // strategy runs as is.
            if (pf is ChannelRouterBase)
            {
              new PathFinderWrapper(pf).DoLayout(graph);
            }
            else
            {
              pf.DoLayout(graph);
            }
          }

          // Distribution runs after path finding because it spreads the edges within the channels
          // the paths use.
          hctrdojge dg = this.edgeDistributionStrategy;
          if (dg != null)
          {
            dg.DoLayout(graph);
          }
        }
      }
      finally
      {
        if (sizeChecked)
        {
          // Without this removal a later run on the same graph would find the marker and skip its
          // size check.
          graph.shoqscpdakhfdbqeqp(NodeSizeCheckedDpKey);
        }
      }
    }

    private void Check(LayoutGraph graph)
    {
      Check(graph, graph);
    }

    private void Check(zaldaNia.jalsaTro.Algorithms.kaodjegsppgssie graph, ffdthandkisi layout)
    {
      // Nodes with no group entry, or a graph without the group provider, are checked as ordinary
      // nodes.
      zaldaNia.jalsaTro.Algorithms.irinqreseknsj mm =
        graph.afplfahgarrjhao(sormkcttsttt.GroupDpKey);
      if ((mm == null))
      {
        mm =
          zaldaNia.jalsaTro.Algorithms.Util.aijhnhssjfhkp.bacghjmggeqjjqbqimlncqfopq(false);
      }

      for (zaldaNia.jalsaTro.Util.ghtldosrs gi = graph.okpkhlrbhli(); gi.HasNext; )
      {
        object node = gi.Next();
        // Group and plain nodes go to separate virtual checks so subclasses can relax or tighten
        // each rule alone.
        if (mm.GetBool(node))
        {
          ValidateGroupNodeSize(layout, node);
        }
        else
        {
          ValidateNodeSize(layout, node);
        }
      }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if the given node has zero width or height.
    /// </summary>
    protected virtual void ValidateNodeSize(ffdthandkisi layout, object node)
    {
      NodeSize box = layout.mjmhbkicdbsjm(node);
      // Only exactly zero fails; negative or tiny sizes pass this check.
      if ((box.Width == 0.0) ||
          (box.Height == 0.0))
      {
        throw new ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
      }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentException"/> if the given group node has zero width or height.
    /// </summary>
    protected virtual void ValidateGroupNodeSize(ffdthandkisi layout, object node)
    {
      NodeSize box = layout.mjmhbkicdbsjm(node);
      if ((box.Width == 0.0) ||
          (box.Height == 0.0))
      {
        throw new ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
      }
    }

    /// <summary>
    /// Gets or sets the channel path finder strategy used by this channel edge router.
    /// <seealso cref="PathFinder"/>
    /// <seealso cref="ChannelRouterBase"/>
    /// </summary>
    /// <value>The path finder strategy.</value>
    public virtual hctrdojge PathFinderStrategy
    {
      get
      {
        return this.pathFinderStrategy;
      }
      set
      {
        this.pathFinderStrategy = value;
      }
    }

    /// <summary>
    /// Gets or sets the edge distribution strategy used by this router.
    /// <seealso cref="EdgeDistributor"/>
    /// </summary>
    /// <value>The edge distribution strategy.</value>
    public virtual hctrdojge EdgeDistributionStrategy
    {
      get
      {
        return this.edgeDistributionStrategy;
      }
      set
      {
        this.edgeDistributionStrategy = value;
      }
    }

    /// <summary>
    /// The DataProvider key used to mark the edges which should be affected by this layout stage.
    /// </summary>
    public static readonly object AffectedEdgesDpKey =
      "y.layout.router.ChannelEdgeRouter.AFFECTED_EDGES";

    private hctrdojge pathFinderStrategy;
    private hctrdojge edgeDistributionStrategy;
    private static readonly string NodeSizeCheckedDpKey =
      "y.layout.router.CHANNEL_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";

    /// <summary>
    /// Channel router that routes only the edges marked by the affected edges key,
    /// or all edges if no such marks exist.
    /// </summary>
    public class SelectedEdgesRouter : ChannelRouterBase
    {
      /// <seealso cref="DelegatingLayouter.CanLayout(LayoutGraph)"/>
      public override bool CanLayout(LayoutGraph graph)
      {
        hctrdojge core = CoreLayouter;
        return ((core == null) || core.toscdncsf(graph));
      }

      /// <seealso cref="DelegatingLayouter.DoLayout(LayoutGraph)"/>
      public override void DoLayout(LayoutGraph graph)
      {
        DoLayoutCore(graph);
        // store current settings
        object se = SelectedEdgesDpKey;
        zaldaNia.jalsaTro.Algorithms.irinqreseknsj qmam =
          graph.afplfahgarrjhao(AffectedEdgesDpKey);
        // With no affected-edges provider on the graph, every edge is routed; otherwise only
        // marked edges.
        if ((qmam == null))
        {
          this.dhijhcmntfrbre = RoutingSelection.RouteAllEdges;
        }
        else
        {
          this.dhijhcmntfrbre = RoutingSelection.RouteSelectedEdges;
          // Points the selection at the affected-edges key only for this run; the previous key is
          // put back after routing.
          SelectedEdgesDpKey = this.AffectedEdgesDpKey;
        }

        // initialize
        lqjcqeqatid("AllowRigModification", false);
        // Rig modification and local crossing minimisation are switched off on every run,
        // overriding any earlier setting.
        this.LocalCrossingMinimization = false;
        // do layout
        base.DoLayout(graph);
        // restore old settings
        SelectedEdgesDpKey = se;
      }

      /// <summary>
      /// Gets or sets the actual DataProvider for
      /// edge selection. By default, all edges of a given graph will be
      /// selected. Arbitrary objects can be used as keys. The values that
      /// are accepted by the DataProvider are interpreted as follows:
      /// <br/>
      /// If the mapper specified by this key does not exist, all edges
      /// are routed. If such a mapper is present, only those edges
      /// mapped to <code>true</code> are routed.
      /// </summary>
      /// <value>The affected edges DP key.</value>
      public virtual object AffectedEdgesDpKey
      {
        get
        {
          return this.affectedEdgesDpKey;
        }
        set
        {
          this.affectedEdgesDpKey = value;
        }
      }

      public SelectedEdgesRouter()
      {
        // Defaults to the same key the outer router and its strategies use, so marks set once
        // reach all of them.
        this.affectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesDpKey;
      }

      private object affectedEdgesDpKey;
    }
  }
}
