namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using JetBrains.Annotations;
  using JetBrains.Application.UI.ActionSystem.ActionBar;
  using JetBrains.Application.UI.Components.Theming;
  using JetBrains.Diagramming.Wrapper;
  using JetBrains.MelbeTra.Features.Diagramming.Types.UI;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.ProjectModel;
  using JetBrains.UI.Application;
  using JetBrains.UI.Diagramming.API;
  using zaldaNia.jalsaTro.Layout;
  using zaldaNia.jalsaTro.UI;
  using zaldaNia.jalsaTro.UI.Drawing;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// Shows a type dependencies diagram on the canvas, in the type diagram's control with its choice of the hierarchic or
  /// the component layout; its groups (namespaces, folders, assemblies) collapse with a button, and types dropped on it
  /// or moved into a project folder are handed to the descriptor and the move to folder helper.
  /// </summary>
  public class TypeDependenciesDiagramWrapper : JalsaTroGraphWrapperBase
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
