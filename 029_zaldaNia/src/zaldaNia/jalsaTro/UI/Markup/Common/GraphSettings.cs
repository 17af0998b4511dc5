using System.ComponentModel;
using System.Reflection;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Extensions;



namespace zaldaNia.jalsaTro.UI.Markup.Common {

  /// <summary>
  /// Provides helper methods for configuring a the styles of the
  /// elements of an <see cref="IGraph"/>.
  /// </summary>
  /// <remarks>
  /// An instance may be used by a serializer to preconfigure an <see cref="IGraph"/> before serializing.
  /// </remarks>
  [Obfuscation(ApplyToMembers=true, Exclude=true, StripAfterObfuscation=false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class GraphSettings {
    INodeDefaults nodeDefaults;
    INodeDefaults groupNodeDefaults;
    IEdgeDefaults edgeDefaults;
    bool usePortCandidateProviders = false;

    /// <summary>
    /// Sets the default node style for an <see cref="IGraph"/>.
    /// </summary>
    [DefaultValue(null)]
    public INodeDefaults NodeDefaults {
      get { return nodeDefaults; }
      set { nodeDefaults = value; }
    }

    /// <summary>
    /// Sets the default node style for an <see cref="IGraph"/> that will be used to display group nodes.
    /// </summary>
    [DefaultValue(null)]
    public zaldaNia.jalsaTro.UI.Model.INodeDefaults GroupNodeDefaults {
      get { return groupNodeDefaults; }
      set { groupNodeDefaults = value; }
    }

    /// <summary>
    /// Sets the default edge style for an <see cref="IGraph"/>.
    /// </summary>
    [DefaultValue(null)]
    public zaldaNia.jalsaTro.UI.Model.IEdgeDefaults EdgeDefaults {
      get { return edgeDefaults; }
      set { edgeDefaults = value; }
    }

    /// <summary>
    /// If set to true, allows a graph to use port candidates to specify possible locations for ports..
    /// </summary>
    [DefaultValue(false)]
    public bool UsePortCandidateProviders {
      get { return usePortCandidateProviders; }
      set { usePortCandidateProviders = value; }
    }

    /// <summary>
    /// Sets the default values for styles and behaviors of elements of a graph.
    /// </summary>
    /// <param name="graph">The graph.</param>
    public virtual void ApplyTo(zaldaNia.jalsaTro.UI.Model.IGraph graph) {
      // A null default leaves the graph's current defaults in place rather than clearing them.
      if(nodeDefaults != null) {
        graph.NodeDefaults = nodeDefaults;
      }
      if(edgeDefaults != null) {
        graph.EdgeDefaults = edgeDefaults;
      }
      // Port candidate use is only applied when the graph resolves a DefaultGraph; for other
      // graphs the flag is ignored.
      DefaultGraph intel = LookupExtensions.Get<DefaultGraph>(graph);
      if(intel != null) {
        intel.UsePortCandidateProviders = usePortCandidateProviders;
      }

      IGroupingSupport groupNodeIntel = GraphExtensions.GetGraphHierarchy(graph);
      // Group node defaults need both grouping support on the graph and a non-null value; either
      // one missing leaves the graph as it is.
      if(groupNodeIntel != null && groupNodeDefaults != null) {
        groupNodeIntel.GroupNodeDefaults = groupNodeDefaults;
      }
    }

    /// <summary>
    /// Initializes an object with values specified by the graph.
    /// </summary>
    /// <param name="graph">The graph.</param>
    public virtual void ReadFrom(zaldaNia.jalsaTro.UI.Model.IGraph graph) {
      // Every field is overwritten here, with false or null when a feature is absent, so nothing
      // from an earlier read carries over.
      var intel = LookupExtensions.Get<DefaultGraph>(graph);
      if(intel != null) {
        usePortCandidateProviders = intel.UsePortCandidateProviders;
      } else {
        usePortCandidateProviders = false;
      }
      // Node and edge defaults are copied as references, so later changes to these objects also
      // show up on the graph.
      nodeDefaults = graph.NodeDefaults;
      edgeDefaults = graph.EdgeDefaults;

      IGroupingSupport groupNodeIntel = GraphExtensions.GetGraphHierarchy(graph);
      if(groupNodeIntel != null) {
        groupNodeDefaults = groupNodeIntel.GroupNodeDefaults;
      } else {
        groupNodeDefaults = null;
      }
    }
  }
}
