/*
 * Builds an assembly explorer by matching the descriptor's concrete type, so each descriptor kind
 * gets its own panel. A classic AssemblyExplorerDescriptor gets an AssemblyExplorerPanelNew
 * wrapped in an EitherControl. An AssemblyExplorerDescriptorNew gets an AssemblyExplorerPanelNew2
 * that serves as both panel and control. The shell services injected at construction are only
 * passed through to these panels.
 */
using System;
using JetBrains.Application.changes;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.ExternalSources.AssemblyExplorer;
using JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content;
using JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content.New;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.AssemblyExplorer;

[SolutionComponent]
public class AssemblyExplorerFactoryInteractive
{
  private readonly IActionBarManager myActionBarManager;
  private readonly IActionManager myActionManager;
  private readonly IUIApplication myApplication;
  private readonly ChangeManager myChangeManager;

  public AssemblyExplorerFactoryInteractive(IActionBarManager actionBarManager, IActionManager actionManager,
    IUIApplication application, ChangeManager changeManager)
  {
    myActionBarManager = actionBarManager;
    myActionManager = actionManager;
    myApplication = application;
    myChangeManager = changeManager;
  }

  /// <summary>
  /// Type patterns never match null, so a null descriptor goes to the default branch and throws,
  /// just like a descriptor of any other type.
  /// </summary>
  public MelbeTra.ExternalSources.AssemblyExplorer.AssemblyExplorer Create(Lifetime lifetime,
    IAssemblyExplorerDescriptor assemblyExplorerDescriptor)
  {
    switch (assemblyExplorerDescriptor)
    {
      case AssemblyExplorerDescriptor explorerDescriptor:
        return CreateOldAssemblyExplorer(lifetime, explorerDescriptor);
      case AssemblyExplorerDescriptorNew explorerDescriptorNew:
        // The new panel needs only the action manager and the application's shell locks. It is
        // handed to the explorer twice because it plays both roles.
        var panel = new AssemblyExplorerPanelNew2(lifetime, explorerDescriptorNew, myActionManager,
          myApplication.ShellLocks);
        return new MelbeTra.ExternalSources.AssemblyExplorer.AssemblyExplorer(assemblyExplorerDescriptor, panel, panel);
      default:
        throw new ArgumentOutOfRangeException($"Unknown descriptor {assemblyExplorerDescriptor}");
    }
  }

  private MelbeTra.ExternalSources.AssemblyExplorer.AssemblyExplorer CreateOldAssemblyExplorer(Lifetime lifetime,
    AssemblyExplorerDescriptor assemblyExplorerDescriptor)
  {
    var panel = new AssemblyExplorerPanelNew(lifetime, assemblyExplorerDescriptor, myActionBarManager,
      myActionManager, myApplication, myChangeManager);

    // The EitherControl wraps the older panel under the same lifetime to supply the control the
    // explorer needs.
    var control = new EitherControl(lifetime, panel);
    return new MelbeTra.ExternalSources.AssemblyExplorer.AssemblyExplorer(assemblyExplorerDescriptor, panel,
      control);
  }
}
