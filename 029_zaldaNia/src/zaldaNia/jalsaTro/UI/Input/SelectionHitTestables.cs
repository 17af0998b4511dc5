/*
 * Exposes four hit testables over a graph, covering all nodes, all edges, and only the unselected
 * nodes or edges. Each tester keeps a back reference to the owning instance and reads Graph and
 * SelectionModel on every IsHit call, so a graph swapped in through the Graph setter and later
 * selection changes take effect without rebuilding any tester. A tester walks the items in the
 * graph's enumeration order, asks each item's style renderer for a hit testable, and stops at the
 * first one that reports a hit. The virtual Create methods are called at most once each, on the
 * first read of the matching property.
 */
using System;

using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;


namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides <see cref="IHitTestable"/>s for the nodes and edges of an <see cref="IGraph"/>,
  /// either for all of them or only for the unselected ones.
  /// </summary>
  public class SelectionHitTestables : SelectionManager<IModelItem>
  {
    /// <summary>
    /// Gets or sets the <see cref="IGraph"/> which <see cref="IHitTestable"/>s are being visited by this model. 
    /// </summary>
    public IGraph Graph
    {
      get { return model; }
      // Rejects null, then also replaces the base class's CollectionModel with the new graph's
      // collection, so the selection manager and the testers work on the same graph.
      set
      {
        if (value == null)
          throw new ArgumentNullException("value", "value cannot be null!");

        // The field must be set before the next line, which reads the collection model from it.
        model = value;
        CollectionModel = model.CollectionModel;
      }
    }

    /// <summary>
    /// Shared with every tester through the Graph property.
    /// </summary>
    private IGraph model;

    private IHitTestable unselectedEdgesHitTestable;

    /// <summary>
    /// Gets a <see cref="IHitTestable"/> for unselected edges.
    /// </summary>
    public IHitTestable UnselectedEdgesHitTestable
    {
      get
      {
        // The first read builds the tester through the overridable factory and caches it, so later
        // reads return the same instance even after Graph changes, which is fine because the
        // tester reads Graph on each call.
        if (unselectedEdgesHitTestable == null)
        {
          unselectedEdgesHitTestable = CreateUnselectedEdgesHitTestable();
        }
        return unselectedEdgesHitTestable;
      }
    }

    /// <summary>
    /// Creates a hit testable for unselected edges.
    /// </summary>
    protected virtual IHitTestable CreateUnselectedEdgesHitTestable()
    {
      return new UnselectedEdgesHitTester(this);
    }

    private IHitTestable nodesHitTestable;

    /// <summary>
    /// Gets a <see cref="IHitTestable"/> for nodes.
    /// </summary>
    public IHitTestable NodesHitTestable
    {
      get
      {
        if (nodesHitTestable == null)
        {
          nodesHitTestable = CreateNodesHitTestable();
        }
        return nodesHitTestable;
      }
    }

    /// <summary>
    /// Creates a hit testable for nodes.
    /// </summary>
    protected virtual IHitTestable CreateNodesHitTestable()
    {
      return new NodesHitTester(this);
    }

    private IHitTestable edgesHitTestable;

    /// <summary>
    /// Gets a <see cref="IHitTestable"/> for edges.
    /// </summary>
    public IHitTestable EdgesHitTestable
    {
      get
      {
        if (edgesHitTestable == null)
        {
          edgesHitTestable = CreateEdgesHitTestable();
        }
        return edgesHitTestable;
      }
    }

    /// <summary>
    /// Creates a hit testable for edges.
    /// </summary>
    protected virtual IHitTestable CreateEdgesHitTestable()
    {
      return new EdgesHitTester(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SelectionHitTestables"/> class.
    /// </summary>
    public SelectionHitTestables(IGraph graph, ISelectionModel<IModelItem> selectionModel, IInputModeContext inputModeContext)
        : base(graph.CollectionModel, inputModeContext)
    {
      if (selectionModel == null)
      {
        throw new ArgumentException("selectionModel cannot be null!", "selectionModel");
      }
      // Assigns the field directly instead of using the Graph setter because the base constructor
      // has already received graph.CollectionModel.
      this.model = graph;
      SelectionModel = selectionModel;
    }

    private IHitTestable unselectedNodesHitTestable;

    /// <summary>
    /// Gets a <see cref="IHitTestable"/> for unselected nodes.
    /// </summary>
    public IHitTestable UnselectedNodesHitTestable
    {
      get
      {
        if (unselectedNodesHitTestable == null)
        {
          unselectedNodesHitTestable = CreateUnselectedNodesHitTestable();
        }
        return unselectedNodesHitTestable;
      }
    }

    /// <summary>
    /// Creates a hit testable for unselected nodes.
    /// </summary>
    protected virtual IHitTestable CreateUnselectedNodesHitTestable()
    {
      return new UnselectedNodesHitTester(this);
    }

    private class UnselectedNodesHitTester : IHitTestable
    {
      private readonly SelectionHitTestables selectionHitTestables;

      public UnselectedNodesHitTester(SelectionHitTestables selectionHitTestables)
      {
        this.selectionHitTestables = selectionHitTestables;
      }

      /// <summary>
      /// Reports a hit only for nodes the selection model does not mark as selected. For example,
      /// with node A selected and node B unselected, a point over A alone returns false and a point
      /// over B returns true.
      /// </summary>
      public bool IsHit(PointD p, ICanvasContext ctx)
      {
        ISelectionModel<IModelItem> selection = selectionHitTestables.SelectionModel;
        foreach (INode node in selectionHitTestables.Graph.Nodes)
        {
          if (!selection.IsSelected(node))
          {
            INodeStyle style = node.Style;
            // A renderer may return no hit testable, and such a node is treated as never hit.
            IHitTestable hitTestable = style.Renderer.GetHitTestable(node, style);
            if (hitTestable != null && hitTestable.IsHit(p, ctx))
            {
              return true;
            }
          }
        }
        return false;
      }
    }

    private class NodesHitTester : IHitTestable
    {
      private readonly SelectionHitTestables selectionHitTestables;

      public NodesHitTester(SelectionHitTestables selectionHitTestables)
      {
        this.selectionHitTestables = selectionHitTestables;
      }


      /// <summary>
      /// Ignores the selection, so any node whose style hit testable contains the point gives true,
      /// and an empty graph gives false.
      /// </summary>
      public bool IsHit(PointD p, ICanvasContext ctx)
      {
        foreach (INode node in selectionHitTestables.Graph.Nodes)
        {
          INodeStyle style = node.Style;
          IHitTestable hitTestable = style.Renderer.GetHitTestable(node, style);
          if (hitTestable != null && hitTestable.IsHit(p, ctx))
          {
            return true;
          }
        }
        return false;
      }
    }
    private class UnselectedEdgesHitTester : IHitTestable
    {
      private readonly SelectionHitTestables selectionHitTestables;

      public UnselectedEdgesHitTester(SelectionHitTestables selectionHitTestables)
      {
        this.selectionHitTestables = selectionHitTestables;
      }


      /// <summary>
      /// Works like the unselected node tester, but iterates edges and skips those the selection
      /// model marks as selected.
      /// </summary>
      public bool IsHit(PointD p, ICanvasContext ctx)
      {
        ISelectionModel<IModelItem> selection = selectionHitTestables.SelectionModel;
        foreach (IEdge edge in selectionHitTestables.Graph.Edges)
        {
          if (!selection.IsSelected(edge))
          {
            IEdgeStyle style = edge.Style;
            // A null hit testable makes the edge unhittable rather than failing.
            IHitTestable hitTestable = style.Renderer.GetHitTestable(edge, style);
            if (hitTestable != null && hitTestable.IsHit(p, ctx))
            {
              return true;
            }
          }
        }
        return false;
      }
    }

    private class EdgesHitTester : IHitTestable
    {
      private readonly SelectionHitTestables selectionHitTestables;

      public EdgesHitTester(SelectionHitTestables selectionHitTestables)
      {
        this.selectionHitTestables = selectionHitTestables;
      }


      /// <summary>
      /// Returns true as soon as any edge, selected or not, is hit, and returns false when the
      /// graph has no edges or none contain the point.
      /// </summary>
      public bool IsHit(PointD p, ICanvasContext ctx)
      {
        foreach (IEdge edge in selectionHitTestables.Graph.Edges)
        {
          IEdgeStyle style = edge.Style;
          IHitTestable hitTestable = style.Renderer.GetHitTestable(edge, style);
          if (hitTestable != null && hitTestable.IsHit(p, ctx))
          {
            return true;
          }
        }
        return false;
      }
    }
  }
}
