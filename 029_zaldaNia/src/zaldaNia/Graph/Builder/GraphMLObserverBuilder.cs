using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Builder
{
  /// <summary>
  /// Creates and updates the nodes of a graph that represent the items of a data source.
  /// </summary>
  /// <typeparam name="TItem">The type of the data items that are represented by nodes.</typeparam>
  public class GraphMLObserverBuilder<TItem>
  {
    [CanBeNull]
    private INodeDefaults nodeDefaults;
    [CanBeNull]
    private TemplateBindings<TItem> nodeTemplateProperties;
    private readonly LabelManager<TItem> labelManager;

    public GraphMLObserverBuilder()
    {
      // Defaults: no item becomes a group node, and each item is its own tag until a provider is
      // set.
      GroupPredicate = dataItem => false;
      NodeTagProvider = dataItem => dataItem;
      // The label manager reads label defaults through a callback, so replacing NodeDefaults later
      // still affects labels created afterwards.
      labelManager = new LabelManager<TItem>(OnLabelAdded, OnLabelUpdated, OnLabelRemoved, GetLabelDefaults);
    }

    /// <summary>
    /// Raised after a node has been created for a data item.
    /// </summary>
    public event EventHandler<ItemCopiedEventArgs<INode, TItem>> NodeCreated;

    /// <summary>
    /// Raised after a node has been updated for a data item.
    /// </summary>
    public event EventHandler<ItemCopiedEventArgs<INode, TItem>> NodeUpdated;

    internal event EventHandler<ItemCopiedEventArgs<ILabel, object>> LabelAdded;

    internal event EventHandler<ItemCopiedEventArgs<ILabel, object>> LabelUpdated;

    internal event EventHandler<ItemCopiedEventArgs<ILabel, object>> LabelRemoved;

    internal void RegisterLabelsSource<TLabelItem>(LabelsSourceBase<TLabelItem> labelsSource)
    {
      labelManager.RegisterLabelsSource(labelsSource);
    }

    /// <summary>
    /// Gets or sets the predicate that determines whether a given data item is represented by a group node.
    /// </summary>
    /// <value>By default, no data item is represented by a group node.</value>
    [NotNull]
    public Predicate<TItem> GroupPredicate { get; set; }

    /// <summary>
    /// Gets or sets the provider of the node's layout.
    /// </summary>
    [CanBeNull]
    public DataProvider<TItem, RectD> NodeLayoutProvider { get; set; }

    /// <summary>
    /// Gets or sets the provider of the node's tag.
    /// </summary>
    /// <value>By default, the data item itself is used as tag.</value>
    [CanBeNull]
    public DataProvider<TItem, object> NodeTagProvider { get; set; }

    /// <summary>
    /// Gets or sets the provider of the node's style.
    /// </summary>
    [CanBeNull]
    public DataProvider<TItem, INodeStyle> NodeStyleProvider { get; set; }

    /// <summary>
    /// Gets or sets the bindings that are applied to the node styles.
    /// </summary>
    [NotNull]
    public TemplateBindings<TItem> NodeTemplateProperties
    {
      // Created on first read; AssignNodeTemplateProperties reads the field directly, so bindings
      // are only applied once this getter has run or a value has been set.
      get { return nodeTemplateProperties ?? (nodeTemplateProperties = new TemplateBindings<TItem>()); }
      set { nodeTemplateProperties = value; }
    }

    /// <summary>
    /// Default values for creating new nodes
    /// </summary>
    [NotNull]
    public INodeDefaults NodeDefaults
    {
      // Created lazily so the defaults are only built when a layout, style or label actually needs
      // them.
      get { return nodeDefaults ?? (nodeDefaults = new zaldaNia.Graph.NodeDefaults()); }
      set { nodeDefaults = value; }
    }

    /// <summary>
    /// Creates a node representing the given item as a new node in graph as a child of parent.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="parent"></param>
    /// <param name="dataItem"></param>
    /// <seealso cref="NodeLayoutProvider"/>
    /// <seealso cref="NodeStyleProvider"/>
    /// <seealso cref="NodeDefaults"/>
    /// <seealso cref="NodeTagProvider"/>
    /// <seealso cref="GroupPredicate"/>
    [NotNull]
    public virtual INode CreateNode([NotNull] IGraph graph, [CanBeNull] INode parent, [NotNull] TItem dataItem)
    {
      // GroupPredicate is marked NotNull but has a public setter, so a null value is treated as
      // "not a group" instead of throwing.
      bool isGroupNode = GroupPredicate != null
      && GroupPredicate(dataItem);
      // Layout, style and tag are all computed before the node exists, so the providers see only
      // the data item and never a partial node.
      var node = CreateNode(graph, isGroupNode, parent, CreateLayout(dataItem), CreateStyle(dataItem), GetTag(dataItem));

      // Labels are added before NodeCreated is raised, so handlers see the node with its labels in
      // place.
      labelManager.CreateLabels(graph, node, dataItem);
      OnNodeCreated(graph, node, dataItem);
      return node;
    }

    [NotNull]
    protected virtual INode CreateNode([NotNull] IGraph graph, bool isGroupNode, [CanBeNull] INode parent, RectD layout, [NotNull] INodeStyle style, [CanBeNull] object tag)
    {
      try
      {
        return isGroupNode
            ? graph.CreateGroupNode(parent, layout, style, tag)
            : graph.CreateNode(parent, layout, style, tag);
      }
      catch (Exception ex)
      {
        // The message text is the only way this catch recognises a failed creation; any other
        // exception is rethrown unchanged, so rewording the graph's message silently disables the
        // folding hint.
        if (ex.Message == "No node created!"){
          throw new Exception("Could not create node. When folding is used, make sure to use " +
                              "the master graph in the GraphBuilder.", ex);
        }
        else{
          throw;
        }
      }
    }

    /// <summary>
    /// Updates the parent and the group node state of the node.
    /// </summary>
    /// <remarks>The group node state is only changed for nodes without children.</remarks>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="parent"></param>
    /// <param name="dataItem"></param>
    /// <seealso cref="GroupPredicate"/>
    public virtual void UpdateNode([NotNull] IGraph graph, [NotNull] INode node, [CanBeNull] INode parent, [NotNull] TItem dataItem)
    {
      // The parent is set before the group state is checked, so a node moved into a new parent is
      // already in place when the children count is read.
      graph.SetParent(node, parent);
      bool isGroupNode = GroupPredicate != null && GroupPredicate(dataItem);
      // A node that already has children keeps its group state even if the predicate now
      // disagrees, so turning a parent into a plain node never orphans or loses its children.
      if (graph.IsGroupNode(node) != isGroupNode && graph.GetChildren(node).Count == 0){
        graph.SetIsGroupNode(node, isGroupNode);
      }
      OnNodeUpdated(graph, node, dataItem);
    }

    /// <summary>
    /// Updates the node tag.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    /// <see cref="NodeTagProvider"/>
    public void UpdateNodeTag([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      object newTag = CreateTag(graph, node, dataItem);
      // Reference comparison: a tag that is equal by value but a different instance is still
      // written.
      if (newTag != node.Tag){
        node.Tag = newTag;
      }
    }

    /// <summary>
    /// Updates the node layout.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    /// <see cref="NodeLayoutProvider"/>
    public void UpdateNodeLayout([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      RectD layout = CreateLayout(graph, node, dataItem);
      // The node's current layout is converted to a RectD and compared by value;
      // SetNodeLayout is called only when they differ.
      if (!layout.Equals(node.Layout.ToRectD())){
        graph.SetNodeLayout(node, layout);
      }
    }

    /// <summary>
    /// Updates the style of the node.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    /// <see cref="NodeStyleProvider"/>
    public void UpdateNodeStyle([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      INodeStyle newStyle = CreateStyle(graph, node, dataItem);
      // Reference comparison, so a provider that returns a new style instance each time causes
      // SetStyle on every update.
      if (newStyle != node.Style){
        graph.SetStyle(node, newStyle);
      }
    }

    /// <summary>
    /// Returns the node layout, or the current layout of the node if no layout is provided.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    [NotNull]
    protected virtual RectD CreateLayout([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {           
      var nodeLayout = GetLayout(dataItem);
      if (!nodeLayout.HasValue){
        // With no provider or a null result the current layout is kept, so an update never moves a
        // node back to the origin.
        return node.Layout.ToRectD();
      }
      return nodeLayout.Value;
    }

    /// <summary>
    /// Returns the node style which is the final style applied to the given node.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    [NotNull]
    protected virtual INodeStyle CreateStyle([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      // When the provider gives no style, a fresh default instance is used and the template
      // bindings are applied to it.
      var result = GetStyle(dataItem) ?? NodeDefaults.GetStyleInstance();
      AssignNodeTemplateProperties(result, dataItem);
      return result;
    }

    /// <summary>
    /// Returns the node tag.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    [CanBeNull]
    protected virtual object CreateTag([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {           
      return GetTag(dataItem);
    }

    /// <summary>
    /// Used only for new nodes: with no layout given the node is placed at the origin with the
    /// default size, e.g. a default size of 30 by 30 gives the rectangle (0, 0, 30, 30).
    /// </summary>
    private RectD CreateLayout(TItem dataItem)
    {           
      var result = GetLayout(dataItem);
      if (!result.HasValue){
        return new RectD(PointD.Origin, NodeDefaults.Size);
      }
      // HasValue was checked above, so this is always the provided rectangle.
      return result.GetValueOrDefault();
    }

    [NotNull]
    private INodeStyle CreateStyle(TItem dataItem)
    {
      var result = GetStyle(dataItem) ?? NodeDefaults.GetStyleInstance();       
      AssignNodeTemplateProperties(result, dataItem);
      return result;
    }

    /// <summary>
    /// Applies the template bindings to the current style of the node.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    /// <see cref="NodeTemplateProperties"/>
    public void UpdateNodeTemplateProperties([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      // Bindings are applied to the style already on the node, without replacing it.
      AssignNodeTemplateProperties(node.Style, dataItem);
    }

    private void AssignNodeTemplateProperties([NotNull] INodeStyle style, [NotNull] TItem dataItem)
    {
      // The field is read rather than the property so no empty binding set is created just to
      // apply nothing.
      if (nodeTemplateProperties != null){
        nodeTemplateProperties.Apply(style, dataItem);
      }
    }

    [CanBeNull]
    protected virtual RectD? GetLayout([NotNull] TItem dataItem)
    {
      RectD? layout = null;
      // Without a provider, null is returned and callers fall back to defaults or the current
      // layout.
      if (NodeLayoutProvider is not null){
        layout = NodeLayoutProvider(dataItem);
      }
      return layout;
    }

    [CanBeNull]
    protected virtual INodeStyle GetStyle([NotNull] TItem item)
    {
      INodeStyle style = null;
      if (NodeStyleProvider is not null){
        style = NodeStyleProvider(item);
      }

      return style;
    }

    [CanBeNull]
    protected virtual object GetTag([NotNull] TItem item)
    {
      object tag = null;
      // Setting NodeTagProvider to null gives nodes a null tag rather than the data item.
      if (NodeTagProvider is not null){
        tag = NodeTagProvider(item);
      }

      return tag;
    }

    /// <summary>
    /// Creates a binding that adds a label to each node.
    /// </summary>
    /// <param name="textProvider">The provider of the label text.</param>
    [NotNull]
    public LabelCreator<TItem> CreateLabelBinding([CanBeNull] DataProvider<TItem, string> textProvider = null)
    {
      return labelManager.CreateLabelBinding(textProvider);
    }

    /// <summary>
    /// Creates a source of labels whose data items are provided for each node.
    /// </summary>
    /// <param name="dataProvider">The provider of the label data items.</param>
    /// <param name="idProvider">The provider of the label ids.</param>
    [NotNull]
    public LabelsSource<TLabelItem> CreateLabelsSource<TLabelItem>([NotNull] DataProvider<TItem, IEnumerable<TLabelItem>> dataProvider, [CanBeNull] IdProvider<TLabelItem> idProvider = null)
    {
      return labelManager.CreateLabelsSource(dataProvider, idProvider);
    }

    /// <summary>
    /// Adds an existing source of labels whose data items are provided for each node.
    /// </summary>
    /// <param name="dataProvider">The provider of the label data items.</param>
    /// <param name="labelsSource">The source of labels.</param>
    public void AddLabelsSource<TLabelItem>([NotNull] DataProvider<TItem, IEnumerable<TLabelItem>> dataProvider, [NotNull] LabelsSource<TLabelItem> labelsSource)
    {
      labelManager.AddLabelsSource(dataProvider, labelsSource);
    }

    /// <summary>
    /// Updates the labels of the node.
    /// </summary>
    /// <param name="graph"></param>
    /// <param name="node"></param>
    /// <param name="dataItem"></param>
    public virtual void UpdateLabels([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      labelManager.UpdateLabels(graph, node, dataItem);
    }

    protected virtual void OnNodeCreated([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      NodeCreated?.Invoke(this, new ItemCopiedEventArgs<INode, TItem>(graph, node, dataItem));
    }

    protected virtual void OnNodeUpdated([NotNull] IGraph graph, [NotNull] INode node, [NotNull] TItem dataItem)
    {
      NodeUpdated?.Invoke(this, new ItemCopiedEventArgs<INode, TItem>(graph, node, dataItem));
    }

    private void OnLabelAdded([NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] object dataItem)
    {
      LabelAdded?.Invoke(this, new ItemCopiedEventArgs<ILabel, object>(graph, label, dataItem));
    }

    private void OnLabelUpdated([NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] object dataItem)
    {
      LabelUpdated?.Invoke(this, new ItemCopiedEventArgs<ILabel, object>(graph, label, dataItem));
    }

    private void OnLabelRemoved([NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] object dataItem)
    {
      LabelRemoved?.Invoke(this, new ItemCopiedEventArgs<ILabel, object>(graph, label, dataItem));
    }

    /// <summary>
    /// Labels created for nodes take their defaults from NodeDefaults.Labels.
    /// </summary>
    private ILabelDefaults GetLabelDefaults()
    {
      return NodeDefaults.Labels;
    }
  }

  /// <summary> Event arguments for events that concern a graph item and the data item it represents.
  /// </summary>
  /// <typeparam name="TItem">The type of the graph item.</typeparam>
  /// <typeparam name="TDataItem">The type of the data item.</typeparam>
  public class ItemCopiedEventArgs<TItem, TDataItem>:ItemEventArgs<TItem>
  {
    /// <summary>
    /// The data item may be null for label events typed as object; the graph is expected to be
    /// given.
    /// </summary>
    public ItemCopiedEventArgs([NotNull] IGraph graph, [NotNull] TItem item, TDataItem dataItem):base(item)
    {
      Graph = graph;
      DataItem = dataItem;
    }

    [NotNull]
    public IGraph Graph { get; private set; }

    public TDataItem DataItem { get; private set; }
  }
}
