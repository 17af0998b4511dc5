using zaldaNia.Graph;

namespace zaldaNia.Controls {
  /// <summary>
  /// Provides a path that combines the paths of the graph's items, as provided by their own <see cref="IPathProvider"/>.
  /// </summary>
  public class GraphItemPathProvider : IPathProvider {
    /// <summary>
    /// Edges are included by default while nodes are not.
    /// </summary>
    private bool includeEdges = true;
    private bool includeNodes;

    /// <summary>
    /// Whether the paths of the graph's edges are included.
    /// </summary>
    /// <value>Defaults to <see langword="true"/>.</value>
    public bool IncludeEdges {
      get { return includeEdges; }
      set { includeEdges = value; }
    }

    /// <summary>
    /// Whether the paths of the graph's nodes are included.
    /// </summary>
    /// <value>Defaults to <see langword="false"/>.</value>
    public bool IncludeNodes {
      get { return includeNodes; }
      set { includeNodes = value; }
    }

    /// <summary>
    /// Returns the combined path of the included items, or <see langword="null"/> if no graph is available.
    /// </summary>
    public virtual GeneralPath GetPath(IRenderContext context) {
      IGraph graph = GetGraph(context);
      if (graph == null) {
        return null;
      }
      // An empty path is returned when a graph exists but no item contributes, so null means only
      // that no graph was found.
      var path = new GeneralPath(0);
      if (includeEdges) {
        foreach (var edge in graph.Edges) {
          var provider = edge.Lookup(typeof(IPathProvider)) as IPathProvider;
          if (provider == null) {
            continue;
          }
          GeneralPath itemPath = provider.GetPath(context);
          if (itemPath != null && !itemPath.IsEmpty()) {
            // Items are appended without connecting them, so each outline stays a separate
            // subpath.
            path.Append(itemPath, false);
          }
        }
      }
      if (includeNodes) {
        // Node outlines are appended after all edge outlines, so the subpath order is edges first,
        // then nodes.
        foreach (INode node in graph.Nodes) {
          var provider = node.Lookup(typeof(IPathProvider)) as IPathProvider;
          if (provider == null) {
            continue;
          }
          GeneralPath itemPath = provider.GetPath(context);
          if (itemPath != null && !itemPath.IsEmpty()) {
            path.Append(itemPath, false);
          }
        }
      }
      return path;
    }

    /// <summary>
    /// Returns the graph that is shown in the context's canvas control.
    /// </summary>
    protected virtual IGraph GetGraph(IRenderContext context) {
      // This throws if the context has no canvas control; the lookup itself may yield null when
      // the control provides no graph.
      return context.CanvasControl.Lookup(typeof(IGraph)) as IGraph;
    }
  }
}
