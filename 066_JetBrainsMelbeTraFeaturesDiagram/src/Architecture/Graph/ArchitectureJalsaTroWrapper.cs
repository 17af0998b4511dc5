/*
 * Adapts an architecture view graph to a jalsaTro graph control by overriding the style, label,
 * tooltip, fade and input hooks of JalsaTroGraphWrapperBase. Each element's tag drives the choice.
 * Project-model nodes and edges with Kind New or Removed get their own styles when ShowAdvanced is
 * on. Module-to-module references with a Weight get arrow widths scaled by usage count when
 * metrics are shown. The brushes that GetEdgeStyle and FadeEdge use for weighted edges are only
 * assigned in InitializeEdgeStyle. The metrics flag is set either through ShowMetrics, which
 * restyles at once, or through UpdateJalsaTroGraph before a diff is applied.
 */
namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph
{
  using System;
  using System.Globalization;
  using System.Text;
  using System.Windows;
  using System.Windows.Media;
  using JetBrains.Annotations;
  using JetBrains.Application;
  using JetBrains.ProjectModel;
  using JetBrains.Application.UI.ActionSystem.ActionBar;
  using JetBrains.UI.Application;
  using JetBrains.Application.UI.Components.Theming;
  using JetBrains.UI.Diagramming;
  using JetBrains.UI.Diagramming.API;
  using JetBrains.Application.UI.PopupLayout;
  using JetBrains.Util;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
  using JetBrains.Diagramming.DiagramsAPI.Graph;
  using JetBrains.Diagramming.Wrapper;
  using JetBrains.DataFlow;
  using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
  using JetBrains.MelbeTra.Resources.Shell;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Input;
  using zaldaNia.Canvas.Model;
  using zaldaNia.Support;
  using zaldaNia.jalsaTro.UI.Drawing;
  using zaldaNia.jalsaTro.UI.LabelModels;
  using zaldaNia.jalsaTro.UI.Model;
  using ArrowType = zaldaNia.jalsaTro.UI.Drawing.ArrowType;
  using INode = zaldaNia.jalsaTro.UI.Model.INode;
  using Color = System.Windows.Media.Color;
  using Style = System.Windows.Style;

  /// <summary>
  /// Renders the architecture graph with jalsaTro, adding styles for new and removed elements,
  /// usage-weighted reference arrows, tooltips and double-click navigation.
  /// </summary>
  public class ArchitectureJalsaTroWrapper : JalsaTroGraphWrapperBase
  {
    /// <summary>
    /// Whether reference edges are styled by their usage Weight; read by GetEdgeStyle and FadeEdge.
    /// </summary>
    private bool myShowMetrics;
    /// <summary>
    /// Brush for weighted edges when they are faded; null until InitializeEdgeStyle runs.
    /// </summary>
    private SolidColorBrush myDimmedWeightedEdgeColor;
    /// <summary>
    /// Collapse toggle style taken from the merged XAML dictionary and applied to every group node.
    /// </summary>
    private readonly Style myToggleButtonStyle;
    /// <summary>
    /// Brush for weighted edges at normal emphasis, also used as the weight label colour.
    /// </summary>
    private SolidColorBrush myDefaultWeightedEdgeColor;

    /// <summary>
    /// When null, double-clicking a node does nothing.
    /// </summary>
    [CanBeNull]
    private readonly ISolution mySolution;

    public ArchitectureJalsaTroWrapper(IArcitectureViewGraph graph, Lifetime lifetime, IActionBarManager actionBarManager, 
      IUIApplication uiApplication, [CanBeNull] ISolution solution)
      : base(graph, lifetime, actionBarManager, uiApplication, Shell.Instance.GetComponent<IColorThemeManager>())
    {
      mySolution = solution;
      // Source is assigned between BeginInit and EndInit so the dictionary is initialized in one
      // batch from the packed XAML resource.
      var dict = new ResourceDictionary();
      dict.BeginInit();
      dict.Source = new Uri(
        @"pack://application:,,,/066_JetBrainsMelbeTraFeaturesDiagram;Component/src/Architecture/UI/CustomTemplates.xaml");
      dict.EndInit();
      // Merging into the control's resources makes the custom templates resolvable by the graph
      // control.
      GraphControl.Resources.MergedDictionaries.Add(dict);
      myToggleButtonStyle = (Style) dict["CollapsibleButtonStyle"];
    }

    public bool ShowMetrics
    {
      get { return myShowMetrics; }
      set
      {
        // An unchanged value returns early, so no RefreshStyles call is made.
        if (myShowMetrics == value)
          return;
        myShowMetrics = value;
        RefreshStyles();
      }
    }

    /// <summary>
    /// New and Removed project-model elements keep a highlight colour of their own; anything else,
    /// including untagged nodes, uses the base highlight.
    /// </summary>
    protected override INodeStyle GetHighlightedStyle(INode node)
    {
      var nodeTag = node.Tag as IProjectModelGraphElement;
      if (nodeTag != null)
      {
        if (nodeTag.Kind == ElementKind.New)
          return HighlightedNewNodeStyle;
        if (nodeTag.Kind == ElementKind.Removed)
          return HighlightedRemovedNodeStyle;
      }

      return base.GetHighlightedStyle(node);
    }

    /// <summary>
    /// Adds a text label with the usage count to each reference edge.
    /// </summary>
    protected override void ShowCustom()
    {
      //show edge's weight label
      var edgeWeightLabelModel = new RotatedSliderEdgeLabelModel
      {
        Distance = 10.0f,
        AutoRotationEnabled = false,
        Angle = 0.0f
      };
      // One label parameter object is shared by all weight labels.
      var edgeWeightLabelParams = edgeWeightLabelModel.CreateDefaultParameter(1, 0.5f);

      foreach (var edge in GraphControl.Graph.Edges)
      {
        // Only positive weights get a label, so unused (0) and unmeasured references stay
        // unlabeled; for example a Weight of 42 adds the text "42".
        if (edge.Tag is IArchitectureModuleToModuleReference edgeTagWithWeight && edgeTagWithWeight.Weight > 0 && GraphControl.Graph.Contains(edge))
          GraphControl.Graph.AddLabel(edge, edgeWeightLabelParams, ReferencesWeightStyle,
            edgeTagWithWeight.Weight.ToString(CultureInfo.InvariantCulture), edgeTagWithWeight);
      }
    }

    protected override IEdge CreateEdge(IDiagramGraphEdge edge)
    {
      // Returning null leaves path edges out of the jalsaTro graph entirely while paths are hidden.
      if (edge is ModulesPathEdge && !ArchitectureViewModelGraph.ShowPathes)
        return null;
      return base.CreateEdge(edge);
    }

    /// <summary>
    /// Precedence: path edges first, then New or Removed when ShowAdvanced is on, then Output
    /// references, then weighted references when metrics are shown, else the base style. Example:
    /// with metrics on, a regular reference of Weight 250 gets a width-8 arrow.
    /// </summary>
    protected override IEdgeStyle GetEdgeStyle(IDiagramGraphEdge e, IEdge yEdge)
    {
      if (e is ModulesPathEdge)
        return PathEdgesStyle;

      var edge = e as IProjectModelEdge;
      // Every non-path edge reaching here must be a project-model edge.
      Assertion.AssertNotNull(edge, "edge");
      if (edge.Kind == ElementKind.New && ArchitectureViewModelGraph.ShowAdvanced)
        return NewEdgesStyle;

      if (edge.Kind == ElementKind.Removed && ArchitectureViewModelGraph.ShowAdvanced)
        return RemovedEdgesStyle;

      if (edge.Type == DependencyType.Output)
        return OutputEdgeStyle;

      var edgeWithWeight = edge as IArchitectureModuleToModuleReference;
      if (edgeWithWeight != null && myShowMetrics)
      {
        if (edgeWithWeight.Weight == 0)
          return UnusedEdgeStyle;

        if (edgeWithWeight.Weight > 0)
        {
          var width = GetWidthByWeight(edgeWithWeight.Weight);
          return GetWeightStyle(width, myDefaultWeightedEdgeColor);
        }
      }

      return base.GetEdgeStyle(edge, yEdge);
    }

    /// <summary>
    /// Marks changed nodes in their displayed name, e.g. a new node "Core" becomes "+ Core" and a
    /// removed one "× Core".
    /// </summary>
    protected override string GetNonGroupNodeName(IDiagramGraphElement n)
    {
      var node = n as IProjectModelNode;
      Assertion.AssertNotNull(node, "node");
      var name = base.GetNonGroupNodeName(node);
      if (node.Kind == ElementKind.New)
        name = string.Format("+ {0}", name);
      if (node.Kind == ElementKind.Removed)
        name = string.Format("× {0}", name);
      return name;
    }

    protected override ILabelStyle GetNodeLabelStyle(IDiagramGraphElement node, ILabel label)
    {
      var pmNode = node as IProjectModelNode;
      Assertion.AssertNotNull(pmNode, "pmNode");
      if (pmNode.Kind == ElementKind.New)
        return NewNodeLabelStyle;
      if (pmNode.Kind == ElementKind.Removed)
        return RemovedNodeLabelStyle;
      return base.GetNodeLabelStyle(node, label);
    }

    /// <summary>
    /// Group nodes are filled and outlined by their nesting level relative to GroupingDepth and
    /// wrapped in a collapsible decorator. Item nodes get New or Removed styles only when
    /// ShowAdvanced is on.
    /// </summary>
    protected override INodeStyle GetNodeStyle(IDiagramGraphElement diagramNode, INode yNode)
    {
      var groupNode = diagramNode as IDiagramGroupNode;
      if (groupNode != null)
      {
        Color levelBackgroundColor = GetLevelBackgroundColor(groupNode.Level, ArchitectureViewModelGraph.GroupingDepth);
        Color levelBorderColor = GetLevelBorderColor(groupNode.Level, ArchitectureViewModelGraph.GroupingDepth);
        var nodeStyle = new ShapeNodeStyle(ShapeNodeShape.Rectangle, new Pen(new SolidColorBrush(levelBorderColor), 1.0f), new SolidColorBrush(levelBackgroundColor));
        return new CollapsibleNodeStyleDecorator(nodeStyle)
        {
          Insets = new InsetsD(50, 90, 50, 50),
          ButtonStyle = myToggleButtonStyle
        };
      }

      var architectureNode = diagramNode as IProjectModelNode;
      Assertion.AssertNotNull(architectureNode, "architectureNode");
      if (architectureNode.Kind == ElementKind.New && ArchitectureViewModelGraph.ShowAdvanced)
        return NewNodesStyle;

      if (architectureNode.Kind == ElementKind.Removed && ArchitectureViewModelGraph.ShowAdvanced)
        return RemovedNodesStyle;

      // An invalid node is drawn with the removed style even when ShowAdvanced is off.
      if (!architectureNode.IsValid)
        return RemovedNodesStyle;

      return RegularItemNodeStyle;
    }

    protected override Color GetLevelBorderColor(int level, int maxLevel)
    {
      // Counts levels from the deepest one: level equal to maxLevel gives 1. Example: maxLevel 3,
      // level 1 gives 3, which in the light theme is (242, 242, 242). Values outside 1–5 use the
      // default branch.
      var levelSubtracted = maxLevel - level + 1;

      if (IsDarkTheme)
      {
        switch (levelSubtracted)
        {
          case 1:
            return Color.FromRgb(0, 0, 0);
          case 2:
            return Color.FromRgb(0, 0, 0);
          case 3:
            return Color.FromRgb(0, 0, 0);
          case 4:
            return Color.FromRgb(12, 12, 12);
          case 5:
            return Color.FromRgb(25, 25, 25);
          default:
            return Color.FromRgb(25, 25, 25);
        }
      }

      switch (levelSubtracted)
      {
        case 1:
          return Color.FromRgb(255, 255, 255);
        case 2:
          return Color.FromRgb(255, 255, 255);
        case 3:
          return Color.FromRgb(242, 242, 242);
        case 4:
          return Color.FromRgb(230, 230, 230);
        case 5:
          return Color.FromRgb(217, 217, 217);
        default:
          return Color.FromRgb(230, 230, 230);
      }
    }

    protected override Color GetLevelBackgroundColor(int level, int maxLevel)
    {
      // Same level mapping as the border colour. In the light theme the fill darkens from (242,
      // 242, 242) at 1 to (191, 191, 191) at 5. In the dark theme it lightens from black to (50,
      // 50, 50), so outer groups stand out from inner ones in both.
      var levelSubtracted = maxLevel - level + 1;

      if (IsDarkTheme)
      {
        switch (levelSubtracted)
        {
          case 1:
            return Color.FromRgb(0, 0, 0);
          case 2:
            return Color.FromRgb(12, 12, 12);
          case 3:
            return Color.FromRgb(26, 26, 26);
          case 4:
            return Color.FromRgb(37, 37, 37);
          case 5:
            return Color.FromRgb(50, 50, 50);
          default:
            return Color.FromRgb(50, 50, 50);
        }
      }

      switch (levelSubtracted)
      {
        case 1:
          return Color.FromRgb(242, 242, 242);
        case 2:
          return Color.FromRgb(230, 230, 230);
        case 3:
          return Color.FromRgb(217, 217, 217);
        case 4:
          return Color.FromRgb(204, 204, 204);
        case 5:
          return Color.FromRgb(191, 191, 191);
        default:
          return Color.FromRgb(191, 191, 191);
      }
    }

    public IArcitectureViewGraph ArchitectureViewModelGraph
    {
      // Null if the view model graph is not an IArcitectureViewGraph.
      get { return ViewModelGraph as IArcitectureViewGraph; }
    }

    public void UpdateJalsaTroGraph(GraphDiff graphDiff, bool showCodeMetrics)
    {
      // Assigned directly rather than through ShowMetrics, so no RefreshStyles call happens before
      // the diff is applied.
      myShowMetrics = showCodeMetrics;
      UpdateJalsaTroGraph(graphDiff);
    }

    protected override void QueryItemToolTip(object sender,
      ItemToolTipQuery<IModelItem> eventArgs)
    {
      // An earlier handler's tooltip is kept.
      if (eventArgs.Handled)
        return;

      var toolTipText = new StringBuilder();
      var edge = eventArgs.Item as IEdge;
      if (edge != null)
      {
        var edgeTag = edge.Tag as IArchitectureModuleToModuleReference;

        if (edgeTag != null)
        {
          // A reference with no target is shown as unresolved instead of "Source -> Target".
          if (edgeTag.Target == null)
            toolTipText.Append("Unresolved reference");
          else
          {
            string sourceName = edgeTag.Source.Name;
            string targetName = edgeTag.Target.Name;
            toolTipText.Append(string.Format("{0} -> {1}", sourceName, targetName));
          }
          if (edgeTag.Type == DependencyType.Output)
          {
            toolTipText.Append("\n");
            toolTipText.Append("Reference to output assembly");
          }
          // A weight of -1 adds no metrics line. Example: Weight 12 yields "A -> B", a newline,
          // then "12 usages".
          if (edgeTag.Weight != -1) 
            toolTipText.Append("\n");
          if (edgeTag.Weight > 0)
            toolTipText.Append(string.Format("{0} usages", edgeTag.Weight));
          else if (edgeTag.Weight == 0)
            toolTipText.Append("This reference has no compile-time usages");

          // Only edges tagged as module references are handled here; other items are left for
          // other handlers.
          eventArgs.ToolTip = toolTipText.ToString();
          eventArgs.Handled = true;
        }
      }
    }

    protected override void InitializeEdgeStyle()
    {
      // Base styles are set up first; the brushes below depend on the current theme.
      base.InitializeEdgeStyle();

      myDimmedWeightedEdgeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(112, 158, 199)) :
        new SolidColorBrush(Color.FromRgb(50, 116, 175));
      myDefaultWeightedEdgeColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(50, 116, 175)) :
        new SolidColorBrush(Color.FromRgb(91, 144, 191));
      string fontName;
      // Resolves the system's generic sans-serif family name through System.Drawing so it can
      // build a WPF Typeface. The font is disposed once its name is read.
      using (var font = new System.Drawing.Font(
          System.Drawing.FontFamily.GenericSansSerif, 35, System.Drawing.FontStyle.Bold))
        fontName = font.Name;
      ReferencesWeightStyle = new SimpleLabelStyle(
        new Typeface(fontName),
        35.0f, myDefaultWeightedEdgeColor);
    }

    protected override void InitializeItemNodesStyle()
    {
      // After the base node styles, defines highlight styles for New and Removed nodes and the
      // processing-project style. In each, outline and fill share one colour with a 5-wide pen.
      base.InitializeItemNodesStyle();

      SolidColorBrush outlineColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(113, 147, 113)) :
        new SolidColorBrush(Color.FromRgb(93, 132, 93));
      SolidColorBrush backgroundColor = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(113, 147, 113)) :
        new SolidColorBrush(Color.FromRgb(93, 132, 93));
      HighlightedNewNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(outlineColor, 5), backgroundColor);

      SolidColorBrush backgroundColor2 = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(183, 135, 135)) :
        new SolidColorBrush(Color.FromRgb(173, 118, 118));
      SolidColorBrush outlineColor2 = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(183, 135, 135)) :
        new SolidColorBrush(Color.FromRgb(173, 118, 118));
      HighlightedRemovedNodeStyle = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(outlineColor2, 5), backgroundColor2);

      SolidColorBrush outlineColor3 = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(142, 161, 168)) :
        new SolidColorBrush(Color.FromRgb(96, 110, 115));
      SolidColorBrush backgroundColor3 = !IsDarkTheme
        ? new SolidColorBrush(Color.FromRgb(175, 189, 193)) :
        new SolidColorBrush(Color.FromRgb(62, 79, 85));
      var item = new ShapeNodeStyle(ShapeNodeShape.RoundRectangle, new Pen(outlineColor3, 5), backgroundColor3);
      // The processing-project shape is wrapped in a shadow decorator.
      ProcessingProjectStyle = new ShadowNodeStyleDecorator(item);
    }

    protected override void InitializeInputMode()
    {
      // The double-click handler is attached before the base setup runs.
      myInputMode.ItemDoubleClicked += OnItemDoubleClicked;
      base.InitializeInputMode();
    }

    /// <summary>
    /// Navigates from a double-clicked node to its project-model element; edges and other items are
    /// ignored.
    /// </summary>
    private void OnItemDoubleClicked(object sender,
      HandledItem<IModelItem> e)
    {
      var node = e.Item as INode;
      if (node == null)
        return;

      if (mySolution == null)
        return;

      // The navigation runs under a read lock, either now or queued, within the wrapper's
      // Lifetime.
      Shell.Instance.Locks.ExecuteOrQueueReadLockEx(Lifetime, "show in solution explorer", () =>
      {
        var yNodeTag = node.Tag as IProjectModelGraphElement;
        if (yNodeTag == null)
          return;
        yNodeTag.GetProjectModelElement(mySolution).Navigate(mySolution.GetComponent<IMainWindowPopupWindowContext>().Source,
          true);
      });
    }

    /// <summary>
    /// Picks the faded node and label styles by Kind; nodes without a project-model tag keep their
    /// current styles.
    /// </summary>
    protected override void FadeNode(INode node)
    {
      var tag = node.Tag as IProjectModelNode;
      if (tag == null)
        return;

      if (tag.Kind == ElementKind.New)
        GraphControl.Graph.SetStyle(node, FadedNewNodeStyle);
      else if (tag.Kind == ElementKind.Removed)
        GraphControl.Graph.SetStyle(node, FadedRemovedNodeStyle);
      else
        GraphControl.Graph.SetStyle(node, FadedNodeStyle);

      foreach (var label in node.Labels)
      {
        if (tag.Kind == ElementKind.New)
          GraphControl.Graph.SetStyle(label, FadedNewNodeLabelStyle);
        else if (tag.Kind == ElementKind.Removed)
          GraphControl.Graph.SetStyle(label, FadedRemovedNodeLabelStyle);
        else
          GraphControl.Graph.SetStyle(label, FadedNodeLabelStyle);
      }
    }

    /// <summary>
    /// Faded path edges use FadedPathStyle. Removed references always use the plain faded edge
    /// style. With metrics on, unused references get their own faded style and used ones keep their
    /// width in the dimmed brush. With metrics off, Output references have their own faded style.
    /// </summary>
    protected override void FadeEdge(IEdge edge)
    {
      var pathEdge = edge.Tag as ModulesPathEdge;
      if (pathEdge != null)
        GraphControl.Graph.SetStyle(edge, FadedPathStyle);

      var tag = edge.Tag as IProjectModelEdge;
      if (tag == null)
        return;

      if (tag.Kind == ElementKind.Removed)
      {
        GraphControl.Graph.SetStyle(edge, FadedEdgesStyle);
        return;
      }

      var edgeWithWeight = tag as IArchitectureModuleToModuleReference;
      if (edgeWithWeight != null && myShowMetrics)
      {
        if (edgeWithWeight.Weight == 0)
        {
          GraphControl.Graph.SetStyle(edge, UnusedFadedEdgeStyle);
          return;
        }

        if (edgeWithWeight.Weight > 0)
        {
          var width = GetWidthByWeight(edgeWithWeight.Weight);
          IEdgeStyle result = GetWeightStyle(width, myDimmedWeightedEdgeColor);
          GraphControl.Graph.SetStyle(edge, result);
          return;
        }
      }
      else
      {
        if (tag.Type == DependencyType.Output)
        {
          GraphControl.Graph.SetStyle(edge, FadedOutputEdgeStyle);
          return;
        }

        GraphControl.Graph.SetStyle(edge, FadedEdgesStyle);
      }
    }

    protected override string GetContextActionMenu()
    {
      return "GraphContextMenu";
    }

    /// <summary>
    /// Maps usage counts to pen widths: 1–9 gives 2, 10–99 gives 5, 100–999 gives 8, 1000 and up
    /// gives 11. Zero and negative counts also give 2.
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

    internal static IEdgeStyle GetWeightStyle(int width, Brush defaultWeightedEdgeColor)
    {
      var polylineEdgeStyle = new PolylineEdgeStyle(new Pen(defaultWeightedEdgeColor, width));
      // Integer division with a floor of 1: width 2 gives 0, raised to 1; width 11 gives 2. The
      // arrow outline pen stays 3 wide whatever the edge width.
      var arrowLength = Math.Max(width / 4, 1);
      polylineEdgeStyle.TargetArrow = DefaultArrow.Create(ArrowType.Triangle, new Pen(defaultWeightedEdgeColor, 3),
        defaultWeightedEdgeColor, 1, arrowLength);
      return polylineEdgeStyle;
    }
  }
}
