/*
 * Turns a data item into a graph edge, and later brings that edge back in line with a changed
 * item. CreateEdge first resolves the style from the provider result or a default instance and
 * applies the style bindings to it. It then creates the edge with its tag, adds bends, lets the
 * shared LabelCreationHelper create labels, and finally raises EdgeCreated. Updating is split into
 * separate UpdateTag, UpdateStyle, UpdateBends and UpdateLabels calls, each re-evaluating the
 * providers through overridable GetUpdated* hooks, while UpdateEdge itself only raises
 * EdgeUpdated. Label notifications from the helper are re-raised as this class's internal Label*
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Graph
{
  /// <summary>
  /// Creates and updates edges for data items, including their style, tag, bends and labels.
  /// </summary>
  public class EdgeCreator<TDataItem>
  {
    /// <summary>
    /// Created lazily by the Defaults getter and null until that getter is first read.
    /// </summary>
    [CanBeNull]
    private IEdgeDefaults defaults;
    /// <summary>
    /// Stays null until the StyleBindings getter is read, which lets ApplyBindings skip binding
    /// work when no bindings were ever requested.
    /// </summary>
    [CanBeNull]
    private StyleBindings<TDataItem> styleBindings;
    private readonly LabelCreationHelper<TDataItem> labelHelper;

    public EdgeCreator()
    {
      // By default the data item itself becomes the edge tag.
      TagProvider = dataItem => dataItem;
      // The helper receives the private raisers as callbacks, so labels it adds, updates or
      // removes surface as this class's LabelAdded, LabelUpdated and LabelRemoved events; its
      // label defaults come through GetLabelDefaults, that is from Defaults.Labels.
      labelHelper = new LabelCreationHelper<TDataItem>(RaiseLabelAdded, RaiseLabelUpdated, RaiseLabelRemoved, GetLabelDefaults);
    }

    public event EventHandler<GraphBuilderItemEventArgs<IEdge, TDataItem>> EdgeCreated;

    public event EventHandler<GraphBuilderItemEventArgs<IEdge, TDataItem>> EdgeUpdated;

    internal event EventHandler<GraphBuilderItemEventArgs<ILabel, object>> LabelAdded;

    internal event EventHandler<GraphBuilderItemEventArgs<ILabel, object>> LabelUpdated;

    internal event EventHandler<GraphBuilderItemEventArgs<ILabel, object>> LabelRemoved;

    internal void AcceptVisitor<T>(SourceVisitor<T> visitor)
    {
      labelHelper.AcceptVisitor(visitor);
    }

    [CanBeNull]
    public DataProvider<TDataItem, object> TagProvider { get; set; }

    [CanBeNull]
    public DataProvider<TDataItem, IEnumerable<PointD>> BendsProvider { get; set; }

    [CanBeNull]
    public DataProvider<TDataItem, IEdgeStyle> StyleProvider { get; set; }

    [NotNull]
    public StyleBindings<TDataItem> StyleBindings
    {
      get { return styleBindings ?? (styleBindings = new StyleBindings<TDataItem>()); }
      set { styleBindings = value; }
    }

    [NotNull]
    public IEdgeDefaults Defaults
    {
      get { return defaults ?? (defaults = new EdgeDefaults()); }
      set { defaults = value; }
    }

    [CanBeNull]
    protected virtual IEdgeStyle GetStyle([NotNull] TDataItem dataItem)
    {
      return DataProviders.Evaluate(StyleProvider, dataItem);
    }

    [CanBeNull]
    protected virtual object GetTag([NotNull] TDataItem dataItem)
    {
      return DataProviders.Evaluate(TagProvider, dataItem);
    }

    [CanBeNull]
    protected virtual IEnumerable<PointD> GetBends([NotNull] TDataItem dataItem)
    {
      return DataProviders.Evaluate(BendsProvider, dataItem);
    }

    [NotNull]
    public virtual IEdge CreateEdge([NotNull] IGraph graph, [NotNull] INode source, [NotNull] INode target, [NotNull] TDataItem dataItem)
    {
      // Style and tag are resolved before the edge exists, so the bindings are applied to the
      // style instance before the graph receives it.
      var edge = CreateEdgeCore(graph, source, target, CreateStyle(dataItem), GetTag(dataItem));
      var bends = GetBends(dataItem);
      // Bends are optional: with no BendsProvider, or a null result, no bends are added.
      if (bends != null)
      {
        GraphExtensions.AddBends(graph, edge, bends);
      }
      labelHelper.CreateLabels(graph, edge, dataItem);
      // Raised last, so EdgeCreated handlers see the edge with its bends and labels already in
      // place, and any LabelAdded events for this edge have already fired.
      OnEdgeCreated(graph, edge, dataItem);
      return edge;
    }

    [NotNull]
    protected virtual IEdge CreateEdgeCore([NotNull] IGraph graph, [NotNull] INode source, [NotNull] INode target, [NotNull] IEdgeStyle style, [CanBeNull] object tag)
    {
      return graph.CreateEdge(source, target, style, tag);
    }

    private IEdgeStyle CreateStyle(TDataItem dataItem)
    {
      // The default style instance is used only when the provider is unset or returns null.
      var style = GetStyle(dataItem) ?? Defaults.GetStyleInstance();
      ApplyBindings(style, dataItem);
      return style;
    }

    public void ApplyStyleBindings([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      ApplyBindings(edge.Style, dataItem);
    }

    private void ApplyBindings([NotNull] IEdgeStyle style, [NotNull] TDataItem dataItem)
    {
      // Reads the field rather than the property, so no empty StyleBindings is created just to
      // apply nothing.
      if (styleBindings != null)
      {
        styleBindings.Apply(style, dataItem);
      }
    }

    public virtual void UpdateEdge([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      // Only raises EdgeUpdated; tag, style, bends and labels are refreshed only by their own
      // Update* methods.
      OnEdgeUpdated(graph, edge, dataItem);
    }

    public void UpdateTag([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      var tag = GetUpdatedTag(graph, edge, dataItem);
      // The != operator on object compares references, so an equal but distinct tag object still
      // replaces the old one.
      if (tag != edge.Tag)
      {
        edge.Tag = tag;
      }
    }

    public void UpdateStyle([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      var style = GetUpdatedStyle(graph, edge, dataItem);
      // The style is set only when a different instance comes back; a style that the bindings
      // changed in place is not set again.
      if (!ReferenceEquals(style, edge.Style))
      {
        graph.SetStyle(edge, style);
      }
    }

    public void UpdateBends([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      var bends = GetUpdatedBends(graph, edge, dataItem);
      // A null or empty result clears all bends of the edge.
      var points = bends != null ? bends.ToArray() : null;
      if (points == null || points.Length == 0)
      {
        GraphExtensions.ClearBends(graph, edge);
        return;
      }

      // Existing bends are reused in order. For example, 3 bends and 2 points moves bends 0 and 1
      // and removes bend 2; 1 bend and 3 points moves bend 0 and leaves points 1 and 2 to be added
      // after the loop. The bend list is copied first because bends are removed while it is
      // walked.
      var index = 0;
      foreach (var bend in edge.Bends.ToArray())
      {
        if (index < points.Length)
        {
          graph.SetBendLocation(bend, points[index]);
        }
        else
        {
          graph.Remove(bend);
        }
        index++;
      }
      // index ends at the old bend count, so Skip yields only the points that had no existing bend
      // to reuse, and nothing when the edge had as many bends or more.
      GraphExtensions.AddBends(graph, edge, points.Skip(index));
    }

    [CanBeNull]
    protected virtual IEnumerable<PointD> GetUpdatedBends([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      return GetBends(dataItem);
    }

    [CanBeNull]
    protected virtual object GetUpdatedTag([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      return GetTag(dataItem);
    }

    [NotNull]
    protected virtual IEdgeStyle GetUpdatedStyle([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      // Same resolution as CreateStyle: provider result, otherwise the default instance, then the
      // bindings.
      var style = GetStyle(dataItem) ?? Defaults.GetStyleInstance();
      ApplyBindings(style, dataItem);
      return style;
    }

    [NotNull]
    public LabelCreator<TDataItem> CreateLabelBinding([CanBeNull] DataProvider<TDataItem, string> textProvider = null)
    {
      // Each call registers another binding, and the helper runs all bindings in the order they
      // were registered.
      return labelHelper.CreateLabelBinding(textProvider);
    }

    [NotNull]
    public LabelsSource<TLabelDataItem> CreateLabelsSource<TLabelDataItem>([NotNull] DataProvider<TDataItem, IEnumerable<TLabelDataItem>> dataProvider, [CanBeNull] IdProvider<TLabelDataItem> idProvider = null)
    {
      return labelHelper.CreateLabelsSource(dataProvider, idProvider);
    }

    public void AddLabelsSource<TLabelDataItem>([NotNull] DataProvider<TDataItem, IEnumerable<TLabelDataItem>> dataProvider, [NotNull] LabelsSource<TLabelDataItem> labelsSource)
    {
      labelHelper.AddLabelsSource(dataProvider, labelsSource);
    }

    public virtual void UpdateLabels([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      labelHelper.UpdateLabels(graph, edge, dataItem);
    }

    private void RaiseLabelAdded([NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] object dataItem)
    {
      // The label data item is typed object because label sources may use an item type other than
      // TDataItem.
      LabelAdded?.Invoke(this, new GraphBuilderItemEventArgs<ILabel, object>(graph, label, dataItem));
    }

    private void RaiseLabelUpdated([NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] object dataItem)
    {
      LabelUpdated?.Invoke(this, new GraphBuilderItemEventArgs<ILabel, object>(graph, label, dataItem));
    }

    private void RaiseLabelRemoved([NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] object dataItem)
    {
      LabelRemoved?.Invoke(this, new GraphBuilderItemEventArgs<ILabel, object>(graph, label, dataItem));
    }

    protected virtual void OnEdgeCreated([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      EdgeCreated?.Invoke(this, new GraphBuilderItemEventArgs<IEdge, TDataItem>(graph, edge, dataItem));
    }

    protected virtual void OnEdgeUpdated([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] TDataItem dataItem)
    {
      EdgeUpdated?.Invoke(this, new GraphBuilderItemEventArgs<IEdge, TDataItem>(graph, edge, dataItem));
    }

    private ILabelDefaults GetLabelDefaults()
    {
      // Evaluated on each call, so it returns the label defaults of whatever Defaults holds at
      // that moment.
      return Defaults.Labels;
    }
  }
}
