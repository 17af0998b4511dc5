/*
 * Registers the IL viewer tool window content, but only for a real solution owner. Each time the
 * window content is built, a fresh IlViewerViewModel tied to the window's lifetime is created and
 * returned as the content. It is also stored in BaseIlViewerModel, replacing any earlier one.
 */
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.ExternalSources.ILViewer;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.ILViewer;

[SolutionComponent]
public class IlViewerToolWindowRegister
{
  public IlViewerToolWindowRegister(Lifetime lifetime, ToolWindowManager toolWindowManager,
    IlViewerToolWindowDescriptor toolWindowDescriptor, BaseIlViewerModel model, IlViewerManager ilViewerManager,
    JetBrains.Application.UI.ActionSystem.ActionBar.IActionBarManager actionBarManager, IUIApplication uiapp,
    ISolutionOwner solutionOwner)
  {
    // For any other owner nothing is registered, and the model's ViewModel stays unset.
    if (!solutionOwner.IsRealSolutionOwner)
      return;

    toolWindowManager.Classes[toolWindowDescriptor]
      .RegisterInstance(lifetime, null, null, (toolWindowLifetime, toolWindow) =>
      {
        var viewModel = new IlViewerViewModel(toolWindowLifetime, actionBarManager, uiapp);
        model.ViewModel = viewModel;
        // The content factory takes the pane's lifetime and follows the pane's visibility
        // property.
        ilViewerManager.IlViewerContentFactory(toolWindowLifetime, toolWindow.Visible);
        return viewModel;
      });
  }
}
