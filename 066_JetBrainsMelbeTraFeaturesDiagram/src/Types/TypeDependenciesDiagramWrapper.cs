namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using JetBrains.Annotations;
  using JetBrains.Application.UI.ActionSystem.ActionBar;
  using JetBrains.Application.UI.Components.Theming;
  using JetBrains.Diagramming.Wrapper;
  using JetBrains.Application.Threading;
  using JetBrains.MelbeTra.Feature.Services.Diagrams;
  using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
  using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
  using JetBrains.MelbeTra.Features.Diagramming.Types.UI;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.ProjectModel;
  using JetBrains.UI.Application;
  using JetBrains.UI.Diagramming.API;
  using zaldaNia.jalsaTro.Layout;
  using zaldaNia.jalsaTro.UI;
  using zaldaNia.jalsaTro.UI.Drawing;
  using zaldaNia.jalsaTro.UI.Model;
  using zaldaNia.Canvas.Input;
  using zaldaNia.Canvas.Model;

  /// <summary>
  /// Shows a type dependencies diagram on the canvas, in the type diagram's control with its choice of the hierarchic or
  /// the component layout; its groups (namespaces, folders, assemblies) collapse with a button, and types dropped on it
  /// or moved into a project folder are handed to the descriptor and the move to folder helper.
  /// </summary>
  public partial class TypeDependenciesDiagramWrapper : JalsaTroGraphWrapperBase
  {
    private TypeDependenciesControl myControl;
    private Layouting myLayouting = Layouting.Hierarchic;
    private MoveToFolderHelper myMoveToFolderHelper;
    private bool myReparentingAllowed;

    public TypeDependenciesDiagramWrapper(IDiagramGraph graph, Lifetime lifetime, IActionBarManager actionBarManager,
      IUIApplication uiApplication, [CanBeNull] ISolution solution)
      : base(graph, lifetime, actionBarManager, uiApplication, Shell.Instance.GetComponent<IColorThemeManager>())
    {
    }

    /// <summary>How a member is named in the tooltips: its name after its type's.</summary>
    public static readonly DeclaredElementPresenterStyle StyleMemberName = new DeclaredElementPresenterStyle(NameStyle.QUALIFIED);

    /// <summary>The colour of the usages, whose edges are as wide as the usages are many.</summary>
    public SolidColorBrush DefaultWeightedEdgeColor { get; private set; }

    public PolylineEdgeStyle AggregationEdgeStyle { get; private set; }

    public PolylineEdgeStyle ImplementationEdgeStyle { get; private set; }

    public PolylineEdgeStyle InjectionTypeEdgeStyle { get; private set; }

    public PolylineEdgeStyle ReturnTypeEdgeStyle { get; private set; }

    /// <summary>Files, projects or text dropped on the graph control.</summary>
    public event DragEventHandler OnDrop;

    /// <summary>While locked, the graph keeps its layout: no layout runs.</summary>
    public bool LayoutingLocked { get; set; }

    /// <summary>Whether a type or folder moved into a project folder group moves its file or folder there.</summary>
    public bool ReparentingAllowed
    {
      get { return myReparentingAllowed; }
      set
      {
        myReparentingAllowed = value;
        InitializeReparentingHandler();
      }
    }

    public MoveToFolderHelper MoveToFolderHelper
    {
      get { return myMoveToFolderHelper; }
      set
      {
        myMoveToFolderHelper = value;
        InitializeReparentingHandler();
      }
    }

    public override GraphControl GraphControl
    {
      get { return myControl.GraphControl; }
    }

    public override Control WindowControl
    {
      get { return myControl; }
    }

    protected override void InitializeControl()
    {
      myControl = new TypeDependenciesControl(this);
    }

    /// <summary>The control's layout toggles show the layouter in use.</summary>
    public void GuessSelectedLayouter()
    {
      myControl.CurrentLayouting = myLayouting;
    }

    /// <summary>The layouter chosen in the control lays the whole graph out again.</summary>
    public void LayoutersSelectionChanged()
    {
      if (myControl.CurrentLayouting == myLayouting)
        return;
      myLayouting = myControl.CurrentLayouting;
      RefreshLayoutAll();
    }

    protected override void InitializeLayouters()
    {
      base.InitializeLayouters();
      // The component layout places the graph's connected parts side by side, each laid out hierarchically.
      myLayouters.Add(new ComponentLayouter(myLayouters[0]));
    }

    protected override void LayoutAll()
    {
      if (LayoutingLocked)
        return;
      var layouter = myLayouters[myLayouting == Layouting.Component ? 1 : 0];
      myIsLayouting = true;
      layouter.ApplyLayoutTo(GraphControl.Graph);
      Align(layouter);
    }

    protected override void LayoutIncrementalInternal()
    {
      if (LayoutingLocked)
        return;
      // Incremental hints are the hierarchic layouter's: the component layout lays everything out.
      if (myLayouting == Layouting.Component)
        LayoutAll();
      else
        base.LayoutIncrementalInternal();
    }

    protected override void InitializeInputMode()
    {
      base.InitializeInputMode();
      myInputMode.HandleInputMode = new MyOrthogonalEdgeEditingContext { OrthogonalEdgeEditing = true, MovePorts = true };
      GraphControl.AllowDrop = true;
      Lifetime.AddBracket(() => GraphControl.Drop += GraphControlOnDrop, () => GraphControl.Drop -= GraphControlOnDrop);
    }

    private void GraphControlOnDrop(object sender, DragEventArgs e)
    {
      OnDrop?.Invoke(sender, e);
    }

    protected override void InitializeReparentingHandler()
    {
      if (myReparentingAllowed && myMoveToFolderHelper != null && myMoveToFolderHelper.ReparentingAllowed())
        myInputMode.ReparentHandler = new TypesDiagramReparentingHandler(myMoveToFolderHelper);
      else
        base.InitializeReparentingHandler();
    }

    /// <summary>Each kind of dependency has its colour; inheritance ends in a hollow triangle.</summary>
    protected override void InitializeEdgeStyle()
    {
      base.InitializeEdgeStyle();
      DefaultWeightedEdgeColor = new SolidColorBrush(IsDarkTheme ? Color.FromRgb(91, 144, 191) : Color.FromRgb(50, 116, 175));
      AggregationEdgeStyle = CreateDependencyEdgeStyle(IsDarkTheme ? Color.FromRgb(214, 157, 83) : Color.FromRgb(196, 120, 30), ArrowType.Diamond);
      ImplementationEdgeStyle = CreateDependencyEdgeStyle(IsDarkTheme ? Color.FromRgb(120, 190, 120) : Color.FromRgb(60, 140, 60), ArrowType.Triangle);
      InjectionTypeEdgeStyle = CreateDependencyEdgeStyle(IsDarkTheme ? Color.FromRgb(190, 130, 200) : Color.FromRgb(140, 70, 160), ArrowType.Default);
      ReturnTypeEdgeStyle = CreateDependencyEdgeStyle(IsDarkTheme ? Color.FromRgb(210, 110, 210) : Color.FromRgb(199, 73, 204), ArrowType.Default);
    }

    private static PolylineEdgeStyle CreateDependencyEdgeStyle(Color color, ArrowType arrowType, double width = 3)
    {
      var brush = new SolidColorBrush(color);
      return new PolylineEdgeStyle(new Pen(brush, width))
      {
        TargetArrow = DefaultArrow.Create(arrowType, new Pen(brush, 1), arrowType == ArrowType.Triangle ? Brushes.Transparent : brush, 0, 2)
      };
    }

    protected override IEdgeStyle GetEdgeStyle(IDiagramGraphEdge edge, IEdge yEdge)
    {
      var relation = edge as ITypesRelationEdge;
      switch (relation?.Type)
      {
        case TypeElementDependencyType.Aggregation:
          return AggregationEdgeStyle;
        case TypeElementDependencyType.Inheritance:
          return ImplementationEdgeStyle;
        case TypeElementDependencyType.Injection:
          return InjectionTypeEdgeStyle;
        case TypeElementDependencyType.ReturnType:
          return ReturnTypeEdgeStyle;
        case TypeElementDependencyType.Usages when relation.Dependency is UsagesDependency usages:
          return CreateDependencyEdgeStyle(DefaultWeightedEdgeColor.Color, ArrowType.Default, TypeDependenciesUtil.GetWidthByWeight(usages.Usages.Count));
      }
      return base.GetEdgeStyle(edge, yEdge);
    }

    protected override SeparateEdgeDummyConfigurator InitializeDummyEdgeConverter()
    {
      return new TypeDependenciesDummyEdgeConverter { DummyEdgeStyle = DefaultEdgeStyle };
    }

    protected override INodeStyle GetNodeStyle(IDiagramGraphElement diagramNode, INode yNode)
    {
      var groupNode = diagramNode as IDiagramGroupNode;
      if (groupNode == null)
        return base.GetNodeStyle(diagramNode, yNode);

      // A group is shaded by its grouping level, as the architecture diagram's groups are.
      var borderColor = GetLevelBorderColor(groupNode.Level, ViewModelGraph.GroupingDepth);
      var backgroundColor = GetLevelBackgroundColor(groupNode.Level, ViewModelGraph.GroupingDepth);
      var nodeStyle = new ShapeNodeStyle(ShapeNodeShape.Rectangle, new Pen(new SolidColorBrush(borderColor), 1.0),
        new SolidColorBrush(backgroundColor));
      return new MyCollapsibleNodeStyleDecorator(nodeStyle,
        new MyCollapsibleNodeStyleDecoratorRenderer(IsDarkTheme ? Colors.White : Colors.Black));
    }

    protected override string GetContextActionMenu()
    {
      return "TypeDependenciesGraphContextMenu";
    }
  }
}
