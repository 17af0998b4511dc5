/*
 * Builds the control that shows a diagram graph. GetDiagramControl wraps the graph and creates a
 * descriptor under a lifetime nested in the caller's. It then registers data rules on both the
 * window control and the graph control, so that data-context lookups for DiagramDescriptor from
 * either control return that descriptor. Finally it refreshes the layout and hands back the window
 * control. Subclasses can replace the descriptor through the virtual CreateGraphDescriptor.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;
using JetBrains.Threading;
using JetBrains.UI.Avalon;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using zaldaNia.Canvas.Model;

namespace JetBrains.Diagramming.DefaultImpl
{
  [ShellComponent]
  public class DefaultPlatformGraphViewer : IGraphViewer
  {
    /// <summary>
    /// Data-context key under which both controls built by GetDiagramControl expose their
    /// descriptor.
    /// </summary>
    public static readonly DataConstant<DiagramDescriptorBase> DiagramDescriptor = new DataConstant<DiagramDescriptorBase>("DiagramDescriptor");
    private readonly IShellLocks myLocks;
    private readonly IThreading myThreading;
    private readonly IActionBarManager myActionBarManager;
    private readonly IUIApplication myUiApplication;
    private readonly IColorThemeManager myColorThemeManager;

    public DefaultPlatformGraphViewer(
      IUIApplication uiApplication,
      IActionBarManager actionBarManager,
      IThreading threading,
      IShellLocks locks,
      IColorThemeManager colorThemeManager)
    {
      myUiApplication = uiApplication;
      myActionBarManager = actionBarManager;
      myThreading = threading;
      myLocks = locks;
      myColorThemeManager = colorThemeManager;
    }

    private AnyGraphWrapper CreateGraphWrapper(IDiagramGraph graph, Lifetime lifetime)
    {
      return new AnyGraphWrapper(graph, lifetime, myActionBarManager, myUiApplication, myColorThemeManager);
    }

    public virtual Control GetDiagramControl(string name, IDiagramGraph graph, Lifetime lifetime)
    {
      var graphWrapper = CreateGraphWrapper(graph, lifetime);

      // The nested definition lets the descriptor's lifetime be ended on its own, while it still
      // ends when the caller's lifetime does.
      var definition = Lifetime.Define(lifetime);
      var descriptor = CreateGraphDescriptor(
        definition, graph, myActionBarManager.ActionManager, graphWrapper, myActionBarManager);

      // Both handlers are bound to the caller's lifetime, and their rules return the same
      // descriptor captured by the closure.
      graphWrapper.WindowControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(lifetime, GetDataRulesEventArgs.GetDataRulesEvent,
        (sender, args) =>
        {
          args.DataRules.AddRule("Window->AnyGraphDescriptor", DiagramDescriptor, dataContext => descriptor);
        });

      graphWrapper.GraphControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(lifetime, GetDataRulesEventArgs.GetDataRulesEvent,
        (sender, args) =>
        {
          args.DataRules.AddRule("Graph->AnyGraphDescriptor", DiagramDescriptor, dataContext => descriptor);
        });

      // The descriptor stores the wrapper created above, so this refreshes the layout of the
      // control being returned.
      descriptor.JalsaTroWrapper.RefreshLayoutAll();

      // The window control holding the toolbar and the graph control is returned.
      return graphWrapper.WindowControl;
    }

    /// <summary>
    /// Default factory: returns a plain AnyGraphDescriptor that uses the shell locks captured in
    /// the constructor.
    /// </summary>
    protected virtual AnyGraphDescriptor CreateGraphDescriptor(LifetimeDefinition definition, IDiagramGraph typeInheritanceGraph, IActionManager actionManager,
      AnyGraphWrapper wrapper, IActionBarManager actionBarManager)
    {
      return new AnyGraphDescriptor(definition, wrapper, actionBarManager, myLocks);
    }
  }
}
