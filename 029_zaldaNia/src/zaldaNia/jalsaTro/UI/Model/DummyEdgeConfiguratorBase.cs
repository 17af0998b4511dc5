using System;
using System.Collections.Generic;
using System.Collections;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Decides how a separate dummy edge is created.
  /// </summary>
  public abstract class DummyEdgeConfiguratorBase : IDummyEdgeFactory
  {
    private zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle dummyEdgeStyle;
    private bool resetBends;
    private bool copyFirstLabel;
    private bool resetDummyPorts;
    private zaldaNia.jalsaTro.UI.Drawing.IPortStyle dummySourcePortStyle;
    private zaldaNia.jalsaTro.UI.Drawing.IPortStyle dummyTargetPortStyle;
    private zaldaNia.jalsaTro.UI.Drawing.ILabelStyle firstLabelStyle;
    private ILabelModelParameter firstLabelModelParameter;
    private bool cloneEdgeStyle;

    /// <summary>
    ///   Adds a dummy edge for a specific edge to the given folded graph.
    /// </summary>
    /// <remarks>
    ///   All newly created edges should be created via the provided callback instance.
    /// </remarks>
    /// <param name="callback">the callback object via which the edge is created</param>
    /// <param name="foldedGraph">the folding view that results from folding a graph</param>
    /// <param name="masterEdge">An edge from the master graph.</param>
    /// <param name="localSourceNode">
    ///   The source node of <paramref name="masterEdge" />
    ///   at the time the dummy edge will be created.
    /// </param>
    /// <param name="sourceDummy">
    ///   if <see langword="true" />, the source node of the given edge has been replaced by a dummy node otherwise it
    ///   hasn't been replaced
    /// </param>
    /// <param name="localTargetNode">
    ///   The target node of <paramref name="masterEdge" />
    ///   at the time the dummy edge will be created.
    /// </param>
    /// <param name="targetDummy">
    ///   if <see langword="true" />, the target node of the given edge has been replaced by a dummy node otherwise it
    ///   hasn't been replaced
    /// </param>
    /// <returns>the newly created dummy edge</returns>
    public abstract IEdge AddDummyEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge, INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy);
    
    /// <summary>
    /// Controls whether the <see cref="DummyEdgeStyle"/> is cloned for each dummy edge instead of being shared.
    /// </summary>
    public bool CloneEdgeStyle {
      set { cloneEdgeStyle = value; }
      get { return cloneEdgeStyle; }
    }

    /// <summary>
    ///   A template for the style that will be assigned to the source port of a newly created dummy edge.
    /// </summary>
    /// <seealso cref="DummyTargetPortStyle"/>
    public zaldaNia.jalsaTro.UI.Drawing.IPortStyle DummySourcePortStyle {
      get { return dummySourcePortStyle; }
      set { dummySourcePortStyle = value; }
    }

    /// <summary>
    ///   A template for the style that will be assigned to the target port of a newly created dummy edge.
    /// </summary>
    /// <seealso cref="DummySourcePortStyle"/>
    public zaldaNia.jalsaTro.UI.Drawing.IPortStyle DummyTargetPortStyle {
      get { return dummyTargetPortStyle; }
      set { dummyTargetPortStyle = value; }
    }

    /// <summary>
    ///   A template for the style that will be assigned to the first label instance of a newly created dummy edge.
    /// </summary>
    /// <remarks>
    ///   If no style is specified, the style of the first label of the master edge will be assigned.
    /// </remarks>
    /// <seealso cref="FirstLabelModelParameter"/>
    public zaldaNia.jalsaTro.UI.Drawing.ILabelStyle FirstLabelStyle {
      set { firstLabelStyle = value; }
      get { return firstLabelStyle; }
    }
    
    /// <summary>
    ///   The label model parameter that will be assigned to the first label instance of a newly created dummy edge.
    /// </summary>
    /// <remarks>
    ///   If no parameter is specified, the label model parameter of the first label of the master edge will be assigned.
    /// </remarks>
    /// <seealso cref="FirstLabelStyle"/>
    public zaldaNia.jalsaTro.UI.Model.ILabelModelParameter FirstLabelModelParameter {
      set { firstLabelModelParameter = value; }
      get { return firstLabelModelParameter; }
    }

    /// <summary>
    /// Determines if the location parameters of the dummy edge ports that are visible in the folding view
    /// will be reset.
    /// </summary>
    public bool ResetDummyPorts {
      set { resetDummyPorts = value; }
      get { return resetDummyPorts; }
    }

    /// <summary>
    ///   A template for the style that will be assigned to a newly created dummy edge.
    /// </summary>
    public zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle DummyEdgeStyle {
      set { dummyEdgeStyle = value; }
      get { return dummyEdgeStyle; }
    }

    /// <summary>
    /// Controls if all bends of a newly created dummy edge are removed.
    /// </summary>
    /// <seealso cref="CopyFirstLabel"/>
    public bool ResetBends {
      set { resetBends = value; }
      get { return resetBends; }
    }
    /// <summary>
    /// Controls if first label should copied.
    /// If <b>true</b>, the label model parameter and the style of the dummy edge's first label will be copied from 
    /// the first label of a master edge if it is used as the only representative.
    ///
    /// By default, this value is <b>false</b>.
    /// </summary>
    /// <seealso cref="ResetBends"/>
    public bool CopyFirstLabel {
      set { copyFirstLabel = value; }
      get { return copyFirstLabel; }
    }

    /// <summary>
    /// Updates the dummy edge after the set of master edges it represents has changed.
    /// </summary>
    /// <remarks>
    /// This method calls <see cref="CopyMasterLabels" />.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the dummy edge</param>
    /// <param name="masterEdges">a list that holds edges from the master graph</param>
    public virtual void UpdateDummyEdge(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      CopyMasterLabels(callback, foldedGraph, dummyEdge, masterEdges);
    }
    
    /// <summary>
    /// Copies text and size of the first master edge label to the first dummy edge label.
    /// </summary>
    /// <remarks>
    /// This only happens if <see cref="CopyFirstLabel"/> is set, there is exactly one master edge and both edges have labels.
    /// Otherwise, if <see cref="CopyFirstLabel"/> is set, the labels of the dummy edge are removed.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    protected virtual void CopyMasterLabels(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      // This method changes nothing while CopyFirstLabel is false. While it is true, the text and
      // size of the dummy edge's first label are replaced only when the edge stands for exactly
      // one master edge and both edges have at least one label. In every other case, such as two
      // or more master edges, or either side having no labels, all labels of the dummy edge are
      // removed.
      if (copyFirstLabel) {
        if (masterEdges.Count == 1) {
          Canvas.Model.IListEnumerable<ILabel> labels = masterEdges[0].Labels; if (labels.Count > 0 && dummyEdge.Labels.Count > 0) {            
        callback.SetLabelText(dummyEdge.Labels[0], labels[0].Text);
        callback.SetLabelSize(dummyEdge.Labels[0], labels[0].PreferredSize.Width, labels[0].PreferredSize.Height);
        // Returning here skips the ClearLabels call below. Only the text and size are updated;
        // the style and model parameter set when the label was created stay as they are.
        return; }
          
        }
        callback.ClearLabels();
      }
    }

    /// <summary>
    /// Assigns values to the different appearance parameters of the dummy edge.
    /// </summary>
    /// <remarks>
    /// At first <see cref="CreateInitialStyle" /> is called. Next, <see cref="ConfigureDummyPorts" /> configures the
    /// ports of the dummy edge, <see cref="ConfigureDummyBends" /> takes care of the bends and finally <see cref="AddFirstLabel" />
    /// takes care of dummy edge labels.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the newly created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    public virtual void CreateDummyEdgeAppearance(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      // The steps run in this order: style, ports, bends, then labels. AddFirstLabel runs last and
      // clears all labels, so any label added by an earlier step would not survive.
      CreateInitialStyle(callback, foldedGraph, dummyEdge, masterEdges);
      ConfigureDummyPorts(callback, foldedGraph, dummyEdge, masterEdges);
      ConfigureDummyBends(callback, foldedGraph, dummyEdge, masterEdges);
      AddFirstLabel(callback, foldedGraph, dummyEdge, masterEdges);
    }

    /// <summary>
    /// Applies the style for the dummy edge.
    /// </summary>
    /// <remarks>
    /// This method calls <see cref="CreateEdgeStyle"/> and applies the returned style unless it is <see langword="null"/>.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the newly created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    protected virtual void CreateInitialStyle(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      // A null style leaves the edge's current style unchanged.
      zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style = CreateEdgeStyle(foldedGraph, dummyEdge, masterEdges); if (style != null) {
        callback.SetStyle(style); }
      
    }

    /// <summary>
    /// Creates the style to be applied for the dummy edge.
    /// </summary>
    /// <remarks>
    /// This method returns <see cref="DummyEdgeStyle"/> or, if <see cref="CloneEdgeStyle"/> is set, a clone of it.
    /// </remarks>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the newly created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    /// <returns>
    /// A style to be applied for the dummy edge or <see langword="null"/> if no <see cref="DummyEdgeStyle"/> is set.
    /// </returns>
    protected virtual zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle CreateEdgeStyle(IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      // While CloneEdgeStyle is false, every dummy edge shares the single DummyEdgeStyle instance,
      // so changing that instance affects all dummy edges that use it.
      if (dummyEdgeStyle != null) { if (cloneEdgeStyle) { return (zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle)dummyEdgeStyle.Clone();
        }
        return dummyEdgeStyle;
      }
      return null;
    }

    /// <summary>
    /// Configures the source and target port of the dummy edge.
    /// </summary>
    /// <remarks>
    /// For each end whose port is visible in the folding view, the location parameter is reset if
    /// <see cref="ResetDummyPorts"/> is set and <see cref="DummySourcePortStyle"/> or
    /// <see cref="DummyTargetPortStyle"/> is assigned if set.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the newly created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    protected virtual void ConfigureDummyPorts(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      // Ports that are not visible in the folding view are skipped entirely. Neither their
      // location parameter nor their style is changed.
      if (foldedGraph.IsItemVisible(dummyEdge.SourcePort)) { if (this.resetDummyPorts) {
          callback.SetSourceLocationParameter(GetSourcePortLocationModel(foldedGraph, dummyEdge, masterEdges)); }
        // The port style template is assigned as is, not cloned, so all dummy edges share it.
        if (dummySourcePortStyle != null) {
          callback.SetSourcePortStyle(dummySourcePortStyle); }
        
      }
      if (foldedGraph.IsItemVisible(dummyEdge.TargetPort)) {
        if (this.resetDummyPorts) {
          callback.SetTargetLocationParameter(GetTargetPortLocationModel(foldedGraph, dummyEdge, masterEdges)); }
        if (dummyTargetPortStyle != null) {
          callback.SetTargetPortStyle(dummyTargetPortStyle); }
        
      }
    }
    /// <summary>
    /// Determines the location parameter for the target port of the dummy edge.
    /// </summary>
    /// <remarks>
    /// This method returns <c>NodeScaledPortLocationModel.NodeCenterAnchored</c>
    /// </remarks>
    /// <param name="graph">the actual foldedGraph</param>
    /// <param name="edge">the newly created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    /// <returns>the port location model parameter to be used for the target port</returns>
    protected virtual IPortLocationModelParameter GetTargetPortLocationModel(IFoldingView graph, IEdge edge, System.Collections.Generic.IList<IEdge> masterEdges) {
      return zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored;
    }

    /// <summary>
    /// Determines the location parameter for the source port of the dummy edge.
    /// </summary>
    /// <remarks>
    /// This method returns <c>NodeScaledPortLocationModel.NodeCenterAnchored</c>
    /// </remarks>
    /// <param name="graph">the actual foldedGraph</param>
    /// <param name="edge">the newly created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    /// <returns>the port location model parameter to be used for the source port</returns>
    protected virtual IPortLocationModelParameter GetSourcePortLocationModel(IFoldingView graph, IEdge edge, System.Collections.Generic.IList<IEdge> masterEdges) {
      return zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored;
    }
    /// <summary>
    /// Removes the bends of the dummy edge if <see cref="ResetBends"/> is set.
    /// </summary>
    /// <remarks>
    /// This method may be overriden to set dummy edge bend locations in other ways.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the newly created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    protected virtual void ConfigureDummyBends(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      if (resetBends) {
        // The bends are removed only when ResetBends is set; otherwise whatever bends the callback
        // supplied are kept.
        callback.ClearBends();
      }
    }
	
    /// <summary>
    /// Creates the label list for the dummy edge from the labels of the collapsed edges.
    /// </summary>
    /// <remarks>
    /// This method removes all previous labels of the dummy edge. The <see cref="CopyFirstLabel"/> property is used to govern if 
    /// a dummy edge should get the first label of its only master edge.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="dummyEdge">the created dummy edge</param>
    /// <param name="masterEdges">a list that holds edges of the master graph that are collapsed by the usage of this dummy edge</param>
    /// <seealso cref="CopyFirstLabel"/>
    protected virtual void AddFirstLabel(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
      // Existing labels are always removed first, even when CopyFirstLabel is false. With that
      // flag off, or with no single master edge, the dummy edge ends up with no labels.
      callback.ClearLabels();
      if (copyFirstLabel && masterEdges.Count == 1) {
        var labels = masterEdges[0].Labels;
        if (labels.Count > 0) {
          ILabel l = labels[0]; zaldaNia.Canvas.Geometry.Structs.SizeD size = l.PreferredSize;
          // FirstLabelModelParameter and FirstLabelStyle take precedence, and the master label's
          // own values are used only where they are null.
          zaldaNia.jalsaTro.UI.Model.ILabelModelParameter para = FirstLabelModelParameter ?? l.LabelModelParameter;
          zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style = FirstLabelStyle ?? l.Style;
          // The dummy edge label gets no tag here, unlike the collapsed node label.
          callback.AddLabel(para, style, l.Text, size, null);
        }
      }
    }

    
  }

  /// <summary>
/// Decides how a separate dummy edge is created.
/// </summary>
  public class PortReusingDummyEdgeConfigurator : DummyEdgeConfiguratorBase
  {
    private bool reuseMasterPorts;
    private bool reuseDummyNodePorts;
    /// <summary>
    ///   Controls if the dummy edge will be connected to the local counterpart of the master edge port
    ///   at ends whose node has not been replaced by a dummy node.
    /// </summary>
    public bool ReuseMasterPorts {
      get { return reuseMasterPorts; }
      set { reuseMasterPorts = value; }
    }

    /// <summary>
    ///   Controls if the dummy edge will be connected to the local counterpart of the master edge port
    ///   at ends whose node has been replaced by a dummy node.
    /// </summary>
    public bool ReuseDummyNodePorts {
      get { return reuseDummyNodePorts; }
      set { reuseDummyNodePorts = value; }
    }

    /// <summary>
    /// Creates a dummy edge for the given parameters.
    /// </summary>
    /// <remarks>
    /// Depending on <see cref="ReuseMasterPorts"/> and <see cref="ReuseDummyNodePorts"/>, the dummy edge
    /// will be configured to use the local counterparts of the master edge ports.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="masterEdge">the edge from the master graph</param>
    /// <param name="localSourceNode">the source node of the <paramref name="masterEdge"/> localized in folded graph</param>
    /// <param name="sourceDummy">if <see langword="true"/>, the source node of the given edge has been replaced by a
    /// dummy node otherwise it hasn't been replaced</param>
    /// <param name="localTargetNode">the target node of the <paramref name="masterEdge"/> localized in folded graph</param>
    /// <param name="targetDummy">if <see langword="true"/>, the target node of the given edge has been replaced by a
    /// dummy node otherwise it hasn't been replaced</param>
    /// <returns>the newly created dummy edge</returns>
    public override IEdge AddDummyEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge, INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy) {
      // && binds tighter than ||, so each end reuses a port under exactly one flag. An end whose
      // node became a dummy node follows reuseDummyNodePorts, and an end whose node is still
      // present follows reuseMasterPorts. For example, with sourceDummy = true,
      // reuseDummyNodePorts = false and reuseMasterPorts = true, the source port is not reused.
      bool reuseSourcePort = sourceDummy && reuseDummyNodePorts || !sourceDummy && reuseMasterPorts;
      bool reuseTargetPort = targetDummy && reuseDummyNodePorts || !targetDummy && reuseMasterPorts;
      // A null port is passed for each end that does not reuse a port, which leaves port creation
      // at that end to the callback. FindLocalItem maps a master port to its counterpart in the
      // folding view.
      return callback.CreateEdge(
        reuseSourcePort ? foldedGraph.FindLocalItem<IPort>(masterEdge.SourcePort) : null,
        reuseTargetPort ? foldedGraph.FindLocalItem<IPort>(masterEdge.TargetPort) : null);
    }
  }

  /// <summary>
/// Decides how a separate node that represents other nodes will be created.
/// </summary>
  public class CollapsedNodeConfigurator : IFoldingSetup
  {
    private zaldaNia.jalsaTro.UI.Drawing.INodeStyle collapsedNodeStyle;
    private bool copyFirstLabel;
    private zaldaNia.jalsaTro.UI.Drawing.ILabelStyle firstLabelStyle;
    private ILabelModelParameter firstLabelModelParameter;
    private zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle;
    private zaldaNia.Canvas.Geometry.Structs.SizeD? initialSize;
    private bool resetPortLocation;
    private bool cloneNodeStyle;
    private bool clonePortStyle;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public CollapsedNodeConfigurator() { }
    /// <summary>
    ///   Creates an instance of this class that copies all relevant properties from a given node defaults instance.
    /// </summary>
    /// <remarks>
    ///   This will not copy <see cref="ResetPortLocation" /> and
    ///   <see cref="CopyFirstLabel" />.
    /// </remarks>
    /// <param name="collapsedNodeDefaults">The node defaults instance to copy properties from.</param>
    public CollapsedNodeConfigurator(INodeDefaults collapsedNodeDefaults) {
      // CloneNodeStyle is the inverse of ShareStyleInstance, and ClonePortStyle likewise of
      // Ports.ShareStyleInstance. The node style stored here is a clone from CloneStyle(). The
      // port style, label style and label model parameter are stored as the same instances, not
      // copies. ResetPortLocation and CopyFirstLabel keep their default value of false.
      collapsedNodeStyle = collapsedNodeDefaults.CloneStyle(); initialSize = new Canvas.Geometry.Structs.SizeD?(collapsedNodeDefaults.Size);this.cloneNodeStyle = !collapsedNodeDefaults.ShareStyleInstance;clonePortStyle = !collapsedNodeDefaults.Ports.ShareStyleInstance;
      portStyle = collapsedNodeDefaults.Ports.Style; this.firstLabelModelParameter = collapsedNodeDefaults.Labels.LabelModelParameter;firstLabelStyle = collapsedNodeDefaults.Labels.Style;
    }

    /// <summary>
    ///   The style that is going be copied to newly created collapsed nodes.
    ///   If <see langword="null" /> the style of the collapsed node is not changed.
    /// </summary>
    [zaldaNia.Support.Annotations.CanBeNull]
    public zaldaNia.jalsaTro.UI.Drawing.INodeStyle CollapsedNodeStyle {
      get { return collapsedNodeStyle; }
      set { collapsedNodeStyle = value; }
    }
    /// <summary>
    /// Controls if a label should be copied from the existing one. If <see cref="CopyFirstLabel"/> is set
    /// to <see langword="false"/> neither the label model parameter nor the style or the text of the first original label 
    /// will be used.
    /// </summary>
    public bool CopyFirstLabel {
      get { return copyFirstLabel; }
      set { copyFirstLabel = value; }
    }
    /// <summary>
    /// The style to be used for the new label. If this value is <c>null</c> the style of the first label of the master
    /// node will be used (compare <see cref="CopyFirstLabel"/>).
    /// </summary>
    [zaldaNia.Support.Annotations.CanBeNull]
    public zaldaNia.jalsaTro.UI.Drawing.ILabelStyle FirstLabelStyle {
      get { return firstLabelStyle; }
      set { firstLabelStyle = value; }
    }

    /// <summary>
    /// The model parameter to be used for the new label. If this value is <c>null</c> the model parameter of the first label of the master
    /// node will be used (compare <see cref="CopyFirstLabel"/>).
    /// </summary>
    [zaldaNia.Support.Annotations.CanBeNull]
    public ILabelModelParameter FirstLabelModelParameter {
      set { this.firstLabelModelParameter = value; }
      get { return this.firstLabelModelParameter; }
    }

    /// <summary>
    /// The style to be used for ports at the created collapsed node. If this value is <c>null</c>
    /// the port styles are not changed.
    /// </summary>
    [zaldaNia.Support.Annotations.CanBeNull]
    public zaldaNia.jalsaTro.UI.Drawing.IPortStyle PortStyle {
      get { return portStyle; }
      set { portStyle = value; }
    }
    /// <summary>
    /// Controls the size the the node should have at creation time.
    /// If this value is <c>null</c> the size of the node is not changed, otherwise the node gets this size,
    /// at least its minimum size, centered on the layout of the master node.
    /// </summary>
    public System.Nullable<Canvas.Geometry.Structs.SizeD> InitialSize {
      get { return initialSize; }
      set { initialSize = value;}
    }
    /// <summary>
    /// Controls if the ports will change their relative position on its node. If this value is <c>true</c> the port location
    /// will be set to match <c>PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored</c>.
    /// </summary>
    public bool ResetPortLocation {
      get { return this.resetPortLocation;}
      set {this.resetPortLocation = value;}
    }
    /// <summary>
    /// Controls if the new node uses a clone of the <see cref="CollapsedNodeStyle" /> or uses the same style instance.
    /// </summary>
    public bool CloneNodeStyle {
      get { return this.cloneNodeStyle; }
      set { this.cloneNodeStyle = value; }
    }
    /// <summary>
    /// Controls if port styles should be cloned or shared.
    /// </summary>
    public bool ClonePortStyle {
      get { return clonePortStyle; }
      set { clonePortStyle = value; }
    }
    /// <summary>
    /// Updates an existing folded node.
    /// </summary>
    /// <remarks>
    /// This method calls <see cref="CopyMasterLabel" />.
    /// </remarks>
    /// <param name="callback">callback for node modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the collapsed node</param>
    /// <param name="masterNode">the master node</param>
    public virtual void ConfigureFoldedNodes(INodeFoldingCallback callback, IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      CopyMasterLabel(callback, foldedGraph, localCollapsedNode, masterNode);
    }

    /// <summary>
    /// Copies text, size and tag of the first master node label to the first label of the collapsed node.
    /// </summary>
    /// <remarks>
    /// This only happens if <see cref="CopyFirstLabel"/> is set and both nodes have labels.
    /// Otherwise, if <see cref="CopyFirstLabel"/> is set, the labels of the collapsed node are removed.
    /// </remarks>
    /// <param name="callback">callback for node modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the collapsed node</param>
    /// <param name="masterNode">the master node</param>
    protected virtual void CopyMasterLabel(INodeFoldingCallback callback, IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      // With CopyFirstLabel set and a label on both nodes, the text, preferred size and tag of the
      // master node's first label are copied onto the collapsed node's first label. If either node
      // has no label, all labels of the collapsed node are removed. With the flag off, nothing is
      // changed.
      if (copyFirstLabel) {
        if (masterNode.Labels.Count > 0 && localCollapsedNode.Labels.Count > 0) {
          ILabel l = masterNode.Labels[0]; ILabel label = localCollapsedNode.Labels[0];
          callback.SetLabelText(label, l.Text);
          callback.SetLabelSize(label, l.PreferredSize.Width, l.PreferredSize.Height);
          // The tag is written directly on the label object, not through the callback like the
          // text and size.
          label.Tag = l.Tag;
        } else {
          callback.ClearLabels(); }
      }
    }

    /// <summary>
    /// Configures the appearance of a newly collapsed node.
    /// </summary>
    /// <remarks>
    /// At first <see cref="CreateInitialStyle" /> is called. Thereafter <see cref="AddCollapsedNodeLabel" /> takes care
    /// of the labels which are changed according to <see cref="CopyFirstLabel"/>. 
    /// The size of the new node is set by <see cref="ConfigureCollapsedNodeSize" />.
    /// Finally <see cref="ConfigureCollapsedNodePorts" /> sets the port styles and locations.
    /// </remarks>
    /// <param name="callback">callback for node modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the newly created collapsed node</param>
    /// <param name="masterNode">the master node</param>    
    public virtual void ConfigureFoldedNodesChecked(INodeFoldingCallback callback, IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      // The order is style, labels, size, then ports. This runs after labels exist, so a size
      // provider queried in ConfigureCollapsedNodeSize sees the label that AddCollapsedNodeLabel
      // just added.
      CreateInitialStyle(callback, foldedGraph, localCollapsedNode, masterNode);
      AddCollapsedNodeLabel(callback, foldedGraph, localCollapsedNode, masterNode);
      ConfigureCollapsedNodeSize(callback, foldedGraph, localCollapsedNode, masterNode);
      ConfigureCollapsedNodePorts(callback, foldedGraph, localCollapsedNode, masterNode);
    }

    /// <summary>
    /// Sets the style of the ports on the collapsed node and changes the PortLocation.
    /// </summary>
    /// <remarks>
    /// This method may be overwritten to set new ports styles.
    ///
    /// The port locations will be set to match
    /// <c>NodeScaledPortLocationModel.NodeCenterAnchored</c>
    /// if ResetPortLocation is <see langword="true"/>.
    /// </remarks>
    /// <seealso cref="ResetPortLocation"/>
    /// <param name="callback">callback for node modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the collapsed node</param>
    /// <param name="masterNode">the node in the master graph that is going to be collapsed</param>
    protected virtual void ConfigureCollapsedNodePorts(INodeFoldingCallback callback, IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      // The master port is looked up for every port, but GetPortStyle in this class does not use
      // it. Overrides may use it.
      foreach (var port in localCollapsedNode.Ports) {
        var style = GetPortStyle(foldedGraph, port, foldedGraph.FindMasterItem(port));
        if (style != null) {
          callback.SetPortStyle(port, style); }
        // The location is reset independently of the style, so it still happens when PortStyle is
        // null.
        if (this.resetPortLocation) {
          callback.SetPortLocationParameter(port, zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored); } 
      
      }
    }

    /// <summary>
    /// Applies the style for the collapsed node.
    /// </summary>
    /// <remarks>
    /// This method calls <see cref="GetCollapsedNodeStyle"/> and applies the returned style unless it is <see langword="null"/>.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the collapsed node</param>
    /// <param name="masterNode">the node in the master graph that is going to be collapsed</param>
    protected virtual void CreateInitialStyle(INodeFoldingCallback callback, IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      zaldaNia.jalsaTro.UI.Drawing.INodeStyle style = GetCollapsedNodeStyle(foldedGraph, localCollapsedNode, masterNode);
      if (style != null) {
        callback.SetStyle(style);}
      
    }

    /// <summary>
    /// Determines the right collapsed node style acoording to the given parameters.
    /// </summary>
    /// <remarks>
    /// Depending on the value of <see cref="CloneNodeStyle"/>, this method returns a clone
    /// of <see cref="CollapsedNodeStyle"/> or <see cref="CollapsedNodeStyle"/> itself.
    /// This method may return <see langword="null"/>, because <see cref="CollapsedNodeStyle"/> might be <see langword="null"/>.
    /// This method is invoked by <see cref="CreateInitialStyle"/>.
    /// </remarks>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the collapsed node</param>
    /// <param name="masterNode">the node in the master graph that is going to be collapsed</param>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual zaldaNia.jalsaTro.UI.Drawing.INodeStyle GetCollapsedNodeStyle(IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      // While CloneNodeStyle is false, all collapsed nodes share the one CollapsedNodeStyle
      // instance.
      if (collapsedNodeStyle != null) { if (this.cloneNodeStyle) { return (zaldaNia.jalsaTro.UI.Drawing.INodeStyle)collapsedNodeStyle.Clone();
        }
        return collapsedNodeStyle;
      }
      return null;
    }

    /// <summary>
    /// Determines the style for a port of the collapsed node.
    /// </summary>
    /// <remarks>
    /// Depending on the value of <see cref="ClonePortStyle"/>, this method returns a clone
    /// of <see cref="PortStyle"/> or <see cref="PortStyle"/> itself.
    /// This method may return <see langword="null"/>, because <see cref="PortStyle"/> might be <see langword="null"/>.
    /// </remarks>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localPort">the port of the collapsed node</param>
    /// <param name="masterPort">the corresponding port in the master graph</param>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual zaldaNia.jalsaTro.UI.Drawing.IPortStyle GetPortStyle(IFoldingView foldedGraph, IPort localPort, IPort masterPort) {
      // While ClonePortStyle is false, every port of every collapsed node shares the one PortStyle
      // instance.
      if (portStyle != null) { if (clonePortStyle) { return (zaldaNia.jalsaTro.UI.Drawing.IPortStyle)portStyle.Clone();
        }
        return portStyle;
      }
      return null;
    }

    /// <summary>
    /// Copies the labels from the original node to the collapsed node if <see cref="CopyFirstLabel"/> is true.
    /// </summary>
    /// <remarks>
    /// This method removes all existing labels and adds a label
    /// to the collapsed node with data from the first label of the original node if <see cref="CopyFirstLabel"/> is true.
    /// </remarks>
    /// <param name="callback">callback for node modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the collapsed node</param>
    /// <param name="masterNode">the node in the master graph that is going to be collapsed</param>
    protected virtual void AddCollapsedNodeLabel(INodeFoldingCallback callback, IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      // All labels are removed even when CopyFirstLabel is false, so by default a collapsed node
      // starts with no labels.
      callback.ClearLabels();
      if (copyFirstLabel) {
        var labels = masterNode.Labels;
        if (labels.Count > 0) {
          ILabel l = labels[0]; zaldaNia.Canvas.Geometry.Structs.SizeD size = l.PreferredSize;
          // The configured model parameter and style take precedence, with the master label's
          // values used where they are null. The tag is carried over as well.
          callback.AddLabel(this.firstLabelModelParameter ?? l.LabelModelParameter, this.firstLabelStyle ?? l.Style, l.Text, size, l.Tag);
        }
      }
    }

    /// <summary>
    /// Updates the collapsed node's size.
    /// </summary>
    /// <param name="callback">callback for node modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="localCollapsedNode">the collapsed node</param>
    /// <param name="masterNode">the node in the master graph that is going to be collapsed</param>
    protected virtual void ConfigureCollapsedNodeSize(INodeFoldingCallback callback, IFoldingView foldedGraph, INode localCollapsedNode, INode masterNode) {
      // A null InitialSize leaves the layout untouched.
      if (initialSize.HasValue) {
        double width = initialSize.Value.Width;
        double height = initialSize.Value.Height;
        var sizeProvider = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Input.IItemSizeProvider<INode>>(localCollapsedNode);
        // The size is raised to the minimum size per dimension, not lowered. For example, an
        // initial size of 30×20 with a minimum of 40×10 gives 40×20.
        if (sizeProvider != null) {
          var s = sizeProvider.GetMinimumSize(localCollapsedNode);
          width = Math.Max(s.Width, width);
          height = Math.Max(s.Height, height);
        }
        // The new box is centered on the master node's layout. A master node at (0, 0) sized
        // 100×60 and a size of 40×20 give differences of 60 and 40, so the box is placed at (30,
        // 20). When the new size is larger than the master, the differences are negative and the
        // box extends past the master on all sides.
        double masterNodeLayoutWidthDiff = masterNode.Layout.Width - width;
        double masterNodeLayoutHeightDiff = masterNode.Layout.Height - height;
        callback.SetBounds(new zaldaNia.Canvas.Geometry.Structs.RectD(masterNode.Layout.X + masterNodeLayoutWidthDiff * 0.5, masterNode.Layout.Y + masterNodeLayoutHeightDiff * 0.5, width, height));
      }
    }
  }
  /// <summary>
///   Stubs the dummy edge creation callback methods.
/// </summary>
/// <remarks>
///   Use this implementation of <see cref="IDummyEdgeFactory" /> as a base class for your
///   own derived dummy edge creator implementation
///   and only override the methods you are interested in.
/// </remarks>
/// <seealso cref="SeparateEdgeDummyConfigurator" />
/// <seealso cref="IDummyEdgeFactory" /> 
  public class NoOpDummyEdgeConfigurator : IDummyEdgeFactory
  {
    /// <summary>
    /// Does nothing and returns the dummy edge provided by the callback.
    /// </summary>
    /// <returns>the dummy edge</returns>
    public virtual IEdge AddDummyEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge, INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy) {
      // The dummy edge is returned exactly as the callback already has it, with no ports or style
      // changed.
      return callback.GetDummyEdge();
    }
    /// <summary>
    /// Does nothing.
    /// </summary>
    public virtual void UpdateDummyEdge(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
    }
    /// <summary>
    /// Does nothing.
    /// </summary>
    public virtual void CreateDummyEdgeAppearance(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges) {
    }
  }
  /// <summary>
  /// The default implementation for <see cref="IDummyEdgeFactory"/>.
  /// </summary>
  /// <seealso cref="NoOpDummyEdgeConfigurator"/>
  public class SeparateEdgeDummyConfigurator : DummyEdgeConfiguratorBase
  {
    private bool ignoreEdgeDirection;

    /// <summary>
    /// Configures this instance to use default settings.
    /// </summary>
    /// <seealso cref="DummyEdgeConfiguratorBase.ResetDummyPorts"/>
    /// <seealso cref="DummyEdgeConfiguratorBase.ResetBends"/>
    public SeparateEdgeDummyConfigurator() {
      // These defaults differ from the base class, where every flag starts as false.
      ResetDummyPorts = true;
      ResetBends = true;
    }
    /// <summary>
    /// Controls if edge direction is ignored when looking for an existing dummy edge that a master edge shall be
    /// represented with.
    ///
    /// The default value is <see langword="false" />.
    /// </summary>
    public bool IgnoreEdgeDirection {
      set { ignoreEdgeDirection = value; }
      get { return ignoreEdgeDirection; }
    }
    /// <summary>
    /// Creates a dummy edge for the given parameters.
    /// </summary>
    /// <remarks>
    /// If an adjacent dummy edge already exists, the new edge is created from it as a template,
    /// otherwise <see cref="AddFirstSeparateEdge"/> is called.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="masterEdge">the edge from the master graph</param>
    /// <param name="localSourceNode">the source node of the <paramref name="masterEdge"/> localized in folded graph</param>
    /// <param name="sourceDummy">if <see langword="true"/>, the source node of the given edge has been replaced by a
    /// dummy node otherwise it hasn't been replaced</param>
    /// <param name="localTargetNode">the target node of the <paramref name="masterEdge"/> localized in folded graph</param>
    /// <param name="targetDummy">if <see langword="true"/>, the target node of the given edge has been replaced by a
    /// dummy node otherwise it hasn't been replaced</param>
    /// <returns>the newly created dummy edge</returns>
    /// <seealso cref="IgnoreEdgeDirection"/>
    public override IEdge AddDummyEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge, INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy) {
      // Only the first adjacent edge found is used as the template, and the rest of the sequence
      // is never enumerated. IgnoreEdgeDirection decides whether edges running in the opposite
      // direction count as adjacent.
      System.Collections.Generic.IEnumerable<IEdge> existingDummyEdges = callback.GetAdjacentEdges(ignoreEdgeDirection);
      System.Collections.Generic.IEnumerator<IEdge> e = existingDummyEdges.GetEnumerator();
      if (e.MoveNext()) {
        // Every later master edge between the same ends is built from this existing edge, so only
        // the first one goes through AddFirstSeparateEdge.
        return callback.CreateEdgeFromTemplate(e.Current); }
      
      return AddFirstSeparateEdge(callback, foldedGraph, masterEdge,
                                  localSourceNode, sourceDummy, localTargetNode, targetDummy);
    }
    /// <summary>
    /// Creates the first dummy edge if no adjacent dummy edge exists.
    /// </summary>
    /// <remarks>
    /// This method is used by <see cref="AddDummyEdge" /> if no existing adjacent dummy edge is found.
    /// The edge is created without specific ports.
    /// </remarks>
    /// <param name="callback">callback for edge modifications</param>
    /// <param name="foldedGraph">the actual foldedGraph</param>
    /// <param name="masterEdge">the edge from the master graph</param>
    /// <param name="localSourceNode">the source node of the <paramref name="masterEdge"/> localized in folded graph</param>
    /// <param name="sourceDummy">if <see langword="true"/>, the source node of the given edge has been replaced by a
    /// dummy node otherwise it hasn't been replaced</param>
    /// <param name="localTargetNode">the target node of the <paramref name="masterEdge"/> localized in folded graph</param>
    /// <param name="targetDummy">if <see langword="true"/>, the target node of the given edge has been replaced by a
    /// dummy node otherwise it hasn't been replaced</param>
    /// <returns>the newly created dummy edge</returns>
    protected virtual IEdge AddFirstSeparateEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge, INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy) {
      // Both ports are null, so which ports are used is left to the callback.
      return callback.CreateEdge(null, null);
    }
  }
}
