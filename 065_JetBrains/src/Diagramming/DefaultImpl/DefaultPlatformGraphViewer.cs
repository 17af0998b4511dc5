/*
 * Builds the WPF control that shows a diagram graph. It wraps the graph, creates a descriptor from
 * a definition nested in the caller's lifetime, and publishes that descriptor through data rules
 * on both the window and graph controls. The shell component keeps only the services it gets
 * through its constructor and passes them into each wrapper and descriptor it creates. Subclasses
 * can supply a different descriptor by overriding CreateGraphDescriptor.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.DataFlow;
using JetBrains.UI.Extensions;
using JetBrains.UI.DataContext;
using JetBrains.Util.Logging;
using System.Windows.Controls;

namespace JetBrains.Diagramming.DefaultImpl
{
  /// <summary>
  /// Marked for the interactive UI environment zone.
  /// </summary>
  [ShellComponent, ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class DefaultPlatformGraphViewer : GraphViewerStub
  {
    private readonly JetBrains.Application.Threading.IShellLocks myLocks;
    private readonly IActionBarManager myActionBarManager;
    private readonly IUIApplication myUiApplication;
    private readonly IColorThemeManager myColorThemeManager;
    /// <summary>
    /// The data key under which both controls expose the descriptor, so that code reading their
    /// data context can find it.
    /// </summary>
    public static readonly DataConstant<DiagramDescriptorBase> DiagramDescriptor =
      new DataConstant<DiagramDescriptorBase>("DiagramDescriptor");

    public DefaultPlatformGraphViewer(
      IUIApplication uiApplication,
      IActionBarManager actionBarManager,
      JetBrains.Application.Threading.IShellLocks locks, 
      IColorThemeManager colorThemeManager)
    {
      myUiApplication = uiApplication;
      myActionBarManager = actionBarManager;
      myLocks = locks;      
      myColorThemeManager = colorThemeManager;
    }

    private AnyGraphWrapper CreateGraphWrapper(IDiagramGraph graph, Lifetime lifetime)
    {
      var wrapper = new AnyGraphWrapper(graph, lifetime, myActionBarManager, myUiApplication, myColorThemeManager);
      return wrapper;
    }

    public override Control GetDiagramControl(string name, IDiagramGraph graph, Lifetime lifetime)
    {
      var graphWrapper = CreateGraphWrapper(graph, lifetime);
      // This definition is nested in the caller's lifetime and is handed to the descriptor.
      var definition = lifetime.Define();
      var descriptor = CreateGraphDescriptor(definition, graph, myActionBarManager.ActionManager, graphWrapper, myActionBarManager);
      // Both handlers add the same rule, so a data request from either the window or the graph
      // control resolves DiagramDescriptor to this descriptor. Both are pushed with the caller's
      // lifetime.
      graphWrapper.WindowControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(lifetime, GetDataRulesEventArgs.GetDataRulesEvent, delegate (object sender, GetDataRulesEventArgs args)
      {
        DataRules.AddRule(args.DataRules, "Window->AnyGraphDescriptor", DiagramDescriptor, dataContext => descriptor);
      });
      graphWrapper.GraphControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(lifetime, GetDataRulesEventArgs.GetDataRulesEvent, delegate (object sender, GetDataRulesEventArgs args)
      {
        DataRules.AddRule(args.DataRules, "Graph->AnyGraphDescriptor", DiagramDescriptor, dataContext => descriptor);
      });
      // The whole graph is laid out once before the window control is returned.
      descriptor.JalsaTroWrapper.RefreshLayoutAll();
      return graphWrapper.WindowControl;
    }

    /// <summary>
    /// Override point for the descriptor. The default builds an AnyGraphDescriptor from the
    /// definition, the wrapper, the action bar manager and the stored shell locks.
    /// </summary>
    protected virtual AnyGraphDescriptor CreateGraphDescriptor(LifetimeDefinition definition, IDiagramGraph typeInheritanceGraph, 
      IActionManager actionManager, AnyGraphWrapper wrapper, IActionBarManager actionBarManager)
    {
      return new AnyGraphDescriptor(definition, wrapper, actionBarManager, myLocks);
    }
  }
}
