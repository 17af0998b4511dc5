/*
 * Customises how an architecture graph of projects and their references is drawn and handled on
 * top of the shared graph wrapper base. Nodes, labels and edges get their styles from the
 * element's Kind (New or Removed), the ShowAdvanced and ShowPathes switches, the reference type
 * and, when metrics are on, the reference weight. ShowCustom adds usage-count labels to weighted
 * edges, QueryItemToolTip describes references, and a double-click navigates to the project model
 * element. The weighted-edge brushes and the weight label style are assigned only in
 * InitializeEdgeStyle, and GetEdgeStyle, FadeEdge and ShowCustom read them along with
 * myShowMetrics.
 */
using System;
using System.Drawing;
using System.Globalization;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.Diagramming.Wrapper;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using zaldaNia.jalsaTro.UI.Model;
using Color = System.Windows.Media.Color;
using Font = System.Drawing.Font;
using ILabeledItem = zaldaNia.jalsaTro.UI.Model.ILabeledItem;
using Pen = System.Windows.Media.Pen;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Typeface = System.Windows.Media.Typeface;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph
{
  public class ArchitectureJalsaTroWrapper : JalsaTroGraphWrapperBase 
  {
    /// <summary>
    /// When true, module references are styled by weight. It is changed through ShowMetrics, which
    /// refreshes styles, or through UpdateJalsaTroGraph, which does not.
    /// </summary>
    private bool myShowMetrics;
    /// <summary>
    /// Theme-dependent brush for weighted edges in the faded state, read by FadeEdge.
    /// </summary>
    private SolidColorBrush myDimmedWeightedEdgeColor;
    /// <summary>
    /// Style taken from CustomTemplates.xaml and used for the collapse button of group nodes.
    /// </summary>
    private readonly System.Windows.Style myToggleButtonStyle;
    /// <summary>
    /// Theme-dependent brush for normal weighted edges, shared by GetEdgeStyle and the weight label
    /// style.
    /// </summary>
    private SolidColorBrush myDefaultWeightedEdgeColor;
    /// <summary>
    /// When this is null, double-clicking a node does nothing.
    /// </summary>
    [CanBeNull]
    private readonly ISolution mySolution;
    private readonly IMainWindowPopupWindowContext myMainWindowPopupWindowContext;

    public ArchitectureJalsaTroWrapper(IArcitectureViewGraph graph, Lifetime lifetime, IActionBarManager actionBarManager, IUIApplication uiApplication,
      [CanBeNull] ISolution solution, IMainWindowPopupWindowContext mainWindowPopupWindowContext, IColorThemeManager colorThemeManager)
      : base(graph, lifetime, actionBarManager, uiApplication, colorThemeManager)
    {
      mySolution = solution;
      // The dictionary's Source is set between BeginInit and EndInit. The pack URI is built from
      // the assembly's short name so the XAML is looked up inside this assembly.
      var resourceDictionary = new System.Windows.ResourceDictionary();
      resourceDictionary.BeginInit();
      var shortName = typeof(ArchitectureJalsaTroWrapper).Assembly.GetName().Name;
      var uri = new Uri($"pack://application:,,,/{shortName};Component/src/Architecture/UI/CustomTemplates.xaml");
      resourceDictionary.Source = uri;
      resourceDictionary.EndInit();
      // Merging into GraphControl's resources lets the control resolve the templates defined in
      // the XAML.
      GraphControl.Resources.MergedDictionaries.Add(resourceDictionary);
      // The indexer yields null for a missing key, which leaves the button style null. A value
      // that is not a Style makes the cast throw.
      myToggleButtonStyle = (System.Windows.Style)resourceDictionary["CollapsibleButtonStyle"];
      myMainWindowPopupWindowContext = mainWindowPopupWindowContext;
    }

    public bool ShowMetrics
    {
      get { return myShowMetrics; }
      set
      {
        // An unchanged value returns early, so RefreshStyles runs only on a real change.
        if (myShowMetrics == value)
          return;
        myShowMetrics = value;
        RefreshStyles();
      }
    }

    protected override zaldaNia.jalsaTro.UI.Drawing.INodeStyle GetHighlightedStyle(zaldaNia.jalsaTro.UI.Model.INode node)
    {
      // Only project model elements with Kind New or Removed get their own highlight. Every other
      // node falls back to the base highlight.
      var pmNode = node.Tag as IProjectModelGraphElement;
      if (pmNode != null)
      {
        if (pmNode.Kind == ElementKind.New)
          return HighlightedNewNodeStyle;
        if (pmNode.Kind == ElementKind.Removed)
          return HighlightedRemovedNodeStyle;
      }
        
      return base.GetHighlightedStyle(node);
    }

    protected override void ShowCustom()
    {
      // The label is kept at distance 10 from the edge with auto-rotation off and angle 0, so the
      // number stays horizontal.
      var model = new zaldaNia.jalsaTro.UI.LabelModels.RotatedSliderEdgeLabelModel();
      model.Distance = 10;
      model.AutoRotationEnabled = false;
      model.Angle = 0;

      var parameter = model.CreateParameterFromSource(1, 0.5d);
      
      foreach (var edge in GraphControl.Graph.Edges)
      {
        var yEdge = edge.Tag as IArchitectureModuleToModuleReference;
        // References with zero or negative weight get no label. The Contains check skips edges
        // that are no longer in the graph.
        if (yEdge != null && yEdge.Weight > 0 && GraphControl.Graph.Contains(edge))
        {
          // The weight is formatted with the invariant culture, so the label text does not depend
          // on the user's locale.
          GraphControl.Graph.AddLabel((ILabeledItem)edge, parameter, ReferencesWeightStyle, yEdge.Weight.ToString(CultureInfo.InvariantCulture), yEdge);
        }
      }
    }

    protected override zaldaNia.jalsaTro.UI.Model.IEdge CreateEdge(IDiagramGraphEdge edge)
    {
      // When ShowPathes is off, path edges get null instead of a created edge.
      if (edge is ModulesPathEdge && !ArchitectureViewModelGraph.ShowPathes)
        return null;

      return base.CreateEdge(edge);
    }

    /// <summary>
    /// Styles are chosen in a fixed order: path edge, then New or Removed (advanced mode only),
    /// then output assembly, then weight (metrics only), then the base style. For example, with
    /// metrics on, weight 0 gives UnusedEdgeStyle and weight 42 gives a width-5 edge in the default
    /// brush.
    /// </summary>
    protected override zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle GetEdgeStyle(IDiagramGraphEdge e, zaldaNia.jalsaTro.UI.Model.IEdge yEdge)
    {
      if (e is ModulesPathEdge)
        return PathEdgesStyle;

      var projectModelEdge = e as IProjectModelEdge;
      // Every edge that is not a path edge must be a project model edge.
      Assertion.AssertNotNull(projectModelEdge, "edge");

      if (projectModelEdge.Kind == ElementKind.New && ArchitectureViewModelGraph.ShowAdvanced)
        return NewEdgesStyle;

      if (projectModelEdge.Kind == ElementKind.Removed && ArchitectureViewModelGraph.ShowAdvanced)
        return RemovedEdgesStyle;

      if (projectModelEdge.Type == DependencyType.OutputAssembly)
        return OutputEdgeStyle;

      var yModuleEdge = projectModelEdge as IArchitectureModuleToModuleReference;
      if (yModuleEdge != null && myShowMetrics)
      {
        if (yModuleEdge.Weight == 0)
          return UnusedEdgeStyle;
        if (yModuleEdge.Weight > 0)
        {
          var width = GetWidthByWeight(yModuleEdge.Weight);
          var style = GetWeightStyle(width, myDefaultWeightedEdgeColor);
          return style;
        }
      }

      // Negative weights and the metrics-off case reach this fallback.
      return base.GetEdgeStyle(projectModelEdge, yEdge);
    }

    protected override string GetNonGroupNodeName(IDiagramGraphElement n)
    {
      var node = n as IProjectModelNode;
      Assertion.AssertNotNull(node, "node");

      var name = base.GetNonGroupNodeName(node);
      // New nodes get a "+ " prefix and removed nodes a "× " prefix, so MyLib becomes "+ MyLib".
      if (node.Kind == ElementKind.New)
        name = $"+ {name}";
      if (node.Kind == ElementKind.Removed)
        name = $"× {name}";
      return name;
    }

    protected override zaldaNia.jalsaTro.UI.Drawing.ILabelStyle GetNodeLabelStyle(IDiagramGraphElement node, zaldaNia.jalsaTro.UI.Model.ILabel label)
    {
      var pmNode = node as IProjectModelNode;
      Assertion.AssertNotNull(pmNode, "pmNode");
      
      if (pmNode.Kind == ElementKind.New)
        return NewNodeLabelStyle;

      if (pmNode.Kind == ElementKind.Removed)
        return RemovedNodeLabelStyle;

      return base.GetNodeLabelStyle(node, label);
    }

    protected override zaldaNia.jalsaTro.UI.Drawing.INodeStyle GetNodeStyle(IDiagramGraphElement diagramNode, zaldaNia.jalsaTro.UI.Model.INode yNode)
    {
      var groupNode = diagramNode as IDiagramGroupNode;
      if (groupNode != null)
      {
        // Both colours depend on the group's depth relative to GroupingDepth, as computed in the
        // two level-colour methods below.
        var color = GetLevelBackgroundColor(groupNode.Level,ArchitectureViewModelGraph.GroupingDepth);
        var borderColor = GetLevelBorderColor(groupNode.Level, ArchitectureViewModelGraph.GroupingDepth);
        var nodeStyle = new zaldaNia.jalsaTro.UI.Drawing.ShapeNodeStyle(zaldaNia.jalsaTro.UI.Drawing.ShapeNodeShape.RECTANGLE,
          new Pen(new SolidColorBrush(borderColor),1), new SolidColorBrush(color));
        // The rectangle is wrapped so group nodes can collapse. The toggle uses the button style
        // loaded from XAML.
        var groupNodeStyle = new zaldaNia.jalsaTro.UI.Drawing.CollapsibleNodeStyleDecorator(nodeStyle)
        {Insets = new zaldaNia.Canvas.Geometry.Structs.InsetsD(50d, 90d, 50d, 50d),ButtonStyle = myToggleButtonStyle};
        return groupNodeStyle;
      }

      var architectureNode = diagramNode as IProjectModelNode;
      Assertion.AssertNotNull(architectureNode, "architectureNode");
      if (architectureNode.Kind == ElementKind.New && ArchitectureViewModelGraph.ShowAdvanced)
        return NewNodesStyle;
      if (architectureNode.Kind == ElementKind.Removed && ArchitectureViewModelGraph.ShowAdvanced)
        return RemovedNodesStyle;
      // Invalid nodes reuse the removed style even when ShowAdvanced is off.
      if (!architectureNode.IsValid)
        return RemovedNodesStyle;
      return RegularItemNodeStyle;
    }


    protected override Color GetLevelBorderColor(int level, int maxLevel)
    {
      // Levels are counted from the deepest one: with maxLevel 3, level 1 maps to 3 and level 3
      // maps to 1. Results outside 1 to 5 use the default branch.
      var actualLevel = maxLevel - level + 1;
      if (IsDarkTheme)
      {
        switch (actualLevel)
        {
          case 1:
            return System.Windows.Media.Color.FromRgb(0, 0, 0);
          case 2:
            return System.Windows.Media.Color.FromRgb(0, 0, 0);
          case 3:
            return System.Windows.Media.Color.FromRgb(0, 0, 0);
          case 4:
            return System.Windows.Media.Color.FromRgb(12, 12, 12);
          case 5:
            return System.Windows.Media.Color.FromRgb(25, 25, 25);
          default:
            return System.Windows.Media.Color.FromRgb(25, 25, 25);
        }
      }
      else
      {
        switch (actualLevel)
        {
          case 1:
            return System.Windows.Media.Color.FromRgb(255, 255, 255);
          case 2:
            return System.Windows.Media.Color.FromRgb(255, 255, 255);
          case 3:
            return System.Windows.Media.Color.FromRgb(242, 242, 242);
          case 4:
            return System.Windows.Media.Color.FromRgb(230, 230, 230);
          case 5:
            return System.Windows.Media.Color.FromRgb(217, 217, 217);
          default:
            return System.Windows.Media.Color.FromRgb(230, 230, 230);
        }
      }
    }

    protected override Color GetLevelBackgroundColor(int level, int maxLevel)
    {
      // Uses the same level inversion as GetLevelBorderColor. For example, maxLevel 4 and level 2
      // give actualLevel 3.
      var actualLevel = maxLevel - level + 1;
      if (IsDarkTheme)
      {
        switch (actualLevel)
        {
          case 1:
            return System.Windows.Media.Color.FromRgb(0, 0, 0);
          case 2:
            return System.Windows.Media.Color.FromRgb(12, 12, 12);
          case 3:
            return System.Windows.Media.Color.FromRgb(26, 26, 26);
          case 4:
            return System.Windows.Media.Color.FromRgb(37, 37, 37);
          case 5:
            return System.Windows.Media.Color.FromRgb(50, 50, 50);
          default:
            return System.Windows.Media.Color.FromRgb(50, 50, 50);
        }
      }
      else
      {
        switch (actualLevel)
        {
          case 1:
            return System.Windows.Media.Color.FromRgb(242, 242, 242);
          case 2:
            return System.Windows.Media.Color.FromRgb(230, 230, 230);
          case 3:
            return System.Windows.Media.Color.FromRgb(217, 217, 217);
          case 4:
            return System.Windows.Media.Color.FromRgb(204, 204, 204);
          case 5:
            return System.Windows.Media.Color.FromRgb(191, 191, 191);
          default:
            return System.Windows.Media.Color.FromRgb(191, 191, 191);
        }
      }

    }

    public IArcitectureViewGraph ArchitectureViewModelGraph
    {
      // Returns null when the view model graph does not implement this interface.
      get { return ViewModelGraph as IArcitectureViewGraph; }
    }
    
    public void UpdateJalsaTroGraph(GraphDiff graphDiff, bool showCodeMetrics)
    {
      // Writes the field directly instead of going through ShowMetrics, so RefreshStyles is not
      // called here. The update that follows reads the new value.
      myShowMetrics = showCodeMetrics;
      UpdateJalsaTroGraph(graphDiff);
    }

    protected override void QueryItemToolTip(object sender, zaldaNia.Canvas.Input.QueryItemToolTipEventArgs<zaldaNia.Canvas.Model.IModelItem> eventArgs)
    {
      // An item another handler already served is left alone.
      if (eventArgs.Handled)
        return;
      var builder = new System.Text.StringBuilder();
      var edge = eventArgs.Item as zaldaNia.jalsaTro.UI.Model.IEdge;
      if (edge != null)
      {
        var reference = edge.Tag as IArchitectureModuleToModuleReference;
        if (reference != null)
        {
          // A reference with no target is reported as unresolved instead of being named.
          if (reference.Target == null)
            builder.Append("Unresolved reference");
          else
          {
            var sourceName = reference.Source.Name;
            var targetName = reference.Target.Name;
            builder.Append($"{sourceName} -> {targetName}");
          }
          if (reference.Type == DependencyType.OutputAssembly)
          {
            builder.Append("\n");
            builder.Append("Reference to output assembly");
          }

          // A weight of -1 adds neither a line break nor any usage text. For example, weight 12
          // gives "A -> B\n12 usages".
          if (reference.Weight != -1)
          {
            builder.Append("\n");
          }
          if (reference.Weight > 0)
          {
            builder.Append($"{reference.Weight} usages");
          }
          else if (reference.Weight == 0)
          {
            builder.Append("This reference has no compile-time usages");
          }

          eventArgs.ToolTip = builder.ToString();
          // Only module references set a tooltip and mark the event handled. Other items pass
          // through untouched.
          eventArgs.Handled = true;
        }
      }
    }

    protected override void InitializeEdgeStyle()
    {
      // The base styles are set up first, then the weighted-edge brushes and the weight label
      // style are added.
      base.InitializeEdgeStyle();
      myDimmedWeightedEdgeColor = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(50, 116, 175)) : new SolidColorBrush(Color.FromRgb(112, 158, 199));
      myDefaultWeightedEdgeColor = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(91, 144, 191)) : new SolidColorBrush(Color.FromRgb(50, 116, 175));
      string fontName;
      // The font is created only to read the resolved name of the generic sans-serif family, and
      // the using block disposes it right away.
      using (var font = new Font(FontFamily.GenericSansSerif, 35, System.Drawing.FontStyle.Bold))
        fontName = font.Name;
      ReferencesWeightStyle = new zaldaNia.jalsaTro.UI.Drawing.SimpleLabelStyle(
        new Typeface(fontName), 35, myDefaultWeightedEdgeColor);
    }

    protected override void InitializeItemNodesStyle()
    {
      // Adds highlight styles for New and Removed nodes, plus a shadow-decorated style for
      // ProcessingProjectStyle.
      base.InitializeItemNodesStyle();
      var newColor = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(93, 132, 93)) : new SolidColorBrush(Color.FromRgb(113, 147, 113));
      var newBorderColor = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(93, 132, 93)) : new SolidColorBrush(Color.FromRgb(113, 147, 113));
      HighlightedNewNodeStyle = new zaldaNia.jalsaTro.UI.Drawing.ShapeNodeStyle(
        zaldaNia.jalsaTro.UI.Drawing.ShapeNodeShape.ROUND_RECTANGLE, new Pen(newBorderColor, 5),
        newColor);

      var removedColor = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(173, 118, 118)) : new SolidColorBrush(Color.FromRgb(183, 135, 135));
      var removedBorderColor = IsDarkTheme ? new SolidColorBrush(Color.FromRgb(173, 118, 118)) : new SolidColorBrush(Color.FromRgb(183, 135, 135));
      HighlightedRemovedNodeStyle = new zaldaNia.jalsaTro.UI.Drawing.ShapeNodeStyle(
        zaldaNia.jalsaTro.UI.Drawing.ShapeNodeShape.ROUND_RECTANGLE, new Pen(removedBorderColor, 5),
        removedColor);
      
      var borderColor =
        IsDarkTheme
          ? new SolidColorBrush(Color.FromRgb(96,110,115))
          : new SolidColorBrush(Color.FromRgb(142,161,168));
      var fillColor =
        IsDarkTheme
          ? new SolidColorBrush(Color.FromRgb(62,79,85))
          : new SolidColorBrush(Color.FromRgb(175,189,193));

      var processingNodeStyle = new zaldaNia.jalsaTro.UI.Drawing.ShapeNodeStyle(
        zaldaNia.jalsaTro.UI.Drawing.ShapeNodeShape.ROUND_RECTANGLE, new Pen(borderColor, 5),
        fillColor);
      ProcessingProjectStyle = new zaldaNia.jalsaTro.UI.Drawing.ShadowNodeStyleDecorator(processingNodeStyle);
    }

    protected internal override void InitializeInputMode()
    {
      // The double-click handler is subscribed before the base input mode setup runs.
      myInputMode.ItemDoubleClicked += OnItemDoubleClicked;
      base.InitializeInputMode();
    }

    private void OnItemDoubleClicked(object sender, zaldaNia.Support.ItemInputEventArgs<zaldaNia.Canvas.Model.IModelItem> e)
    {
      var node = e.Item as zaldaNia.jalsaTro.UI.Model.INode;
      if (node == null)
        return;
      // Navigation needs a solution to resolve the project model element.
      if (mySolution == null)
        return;
      // The lookup and navigation run under a read lock tied to the wrapper's Lifetime, either
      // immediately or once queued.
      Shell.Instance.Locks.ExecuteOrQueueReadLockEx(Lifetime, "show in solution explorer", () =>
      {
        var pmNode = node.Tag as IProjectModelGraphElement;
        if (pmNode == null)
          return;
        
        var pms = pmNode.GetProjectModelElement(mySolution);
        CommonElementsNavigationExtensions.Navigate(pms, myMainWindowPopupWindowContext.Source, true);
      });
    }

    protected override void FadeNode(zaldaNia.jalsaTro.UI.Model.INode node)
    {
      // Nodes whose tag is not a project model node keep their current style.
      var pmNode = node.Tag as IProjectModelNode;
      if (pmNode == null)
        return;
      if (pmNode.Kind == ElementKind.New)
        GraphControl.Graph.SetStyle(node, FadedNewNodeStyle);
      else if (pmNode.Kind == ElementKind.Removed)
        GraphControl.Graph.SetStyle(node, FadedRemovedNodeStyle);
      else
        GraphControl.Graph.SetStyle(node, FadedNodeStyle);

      // Labels are faded with the style that matches their node's Kind.
      foreach (var label in node.Labels)
      {
        if (pmNode.Kind == ElementKind.New)
          GraphControl.Graph.SetStyle(label, FadedNewNodeLabelStyle);
        else if (pmNode.Kind == ElementKind.Removed)
          GraphControl.Graph.SetStyle(label, FadedRemovedNodeLabelStyle);
        else
          GraphControl.Graph.SetStyle(label, FadedNodeLabelStyle);
      }
    }

    protected override void FadeEdge(zaldaNia.jalsaTro.UI.Model.IEdge edge)
    {
      // Path edges get FadedPathStyle and then still go through the project model checks below.
      var pathEdge = edge.Tag as ModulesPathEdge;
      if (pathEdge != null)
      {
        GraphControl.Graph.SetStyle(edge, FadedPathStyle);
      }

      var pmEdge = edge.Tag as IProjectModelEdge;
      if (pmEdge == null)
        return;
      if (pmEdge.Kind == ElementKind.Removed)
        GraphControl.Graph.SetStyle(edge, FadedEdgesStyle);
      else
      {
        var yModuleEdge = pmEdge as IArchitectureModuleToModuleReference;
        // Mirrors GetEdgeStyle, but uses the dimmed brush for weighted edges.
        if (yModuleEdge != null && myShowMetrics)
        {
          if (yModuleEdge.Weight == 0)
            GraphControl.Graph.SetStyle(edge, UnusedFadedEdgeStyle);
          else if (yModuleEdge.Weight > 0)
          {
            var width = GetWidthByWeight(yModuleEdge.Weight);
            var style = GetWeightStyle(width, myDimmedWeightedEdgeColor);
            GraphControl.Graph.SetStyle(edge, style);
          }
        }
        else
        {
          if (pmEdge.Type == DependencyType.OutputAssembly)
            GraphControl.Graph.SetStyle(edge, FadedOutputEdgeStyle);
          else
            GraphControl.Graph.SetStyle(edge, FadedEdgesStyle);
        }
      }
    }


    protected override string GetContextActionMenu()
    {
      return "GraphContextMenu";
    }

    /// <summary>
    /// Maps a weight to a stroke width in steps: 9→2, 10→5, 999→8, 1000 and above→11. Negative
    /// weights get 2.
    /// </summary>
    internal static int GetWidthByWeight(int weight)
    {
      if (weight < 10)
        return 2;
      if (weight >= 10 && weight < 100)
        return 5;
      if (weight >= 100 && weight < 1000)
        return 8;
      if (weight >= 1000)
        return 11;
      return 2;
    }

    internal static zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle GetWeightStyle(int width, System.Windows.Media.Brush defaultWeightedEdgeColor)
    {
      var style = new zaldaNia.jalsaTro.UI.Drawing.PolylineEdgeStyle(new Pen(defaultWeightedEdgeColor, width));
      // Integer division is clamped to 1, so width 2 gives radius 1, width 5 gives 1, and widths 8
      // and 11 give 2.
      var arrowRadius = Math.Max(width / 4, 1);
      style.TargetArrow = zaldaNia.jalsaTro.UI.Drawing.DefaultArrow.Create(zaldaNia.jalsaTro.UI.Drawing.ArrowType.TRIANGLE,
        new Pen(defaultWeightedEdgeColor, 3), defaultWeightedEdgeColor, 1, arrowRadius);
      return style;
    }
  }
}
