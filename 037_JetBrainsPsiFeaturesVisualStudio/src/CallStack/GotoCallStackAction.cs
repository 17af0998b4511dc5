/*
 * Implements the Go to Call Stack action on Shift+F2, placed last in the navigate group and
 * enabled only while the debugger wrapper reports a current stack. Executing it builds the frame
 * list and wires a GotoByNameModel, a GotoStackItemsProvider over the frames and a
 * GotoStackController to one lifetime nested in the solution's. It then adds a toolbar button that
 * opens the call-stack tool window and shows everything as a popup menu over the active window.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.StdApplicationUI;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints;
using static JetBrains.PsiFeatures.VisualStudio.Debugger.Resources.Strings;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  [Action("GotoCallStack", "Go to Call Stack", VsShortcuts = new[] {"Shift+F2"}, IdeaShortcuts = new[] {"Shift+F2"})]
  public class GotoCallStackAction : IExecutableAction, IInsertLast<NavigateGlobalGroup>, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var debuggerInternalWrapper = context.TryGetComponent<VsDebuggerInternalWrapper>();
      // A missing wrapper component and a missing stack both give false through the
      // null-conditional access.
      return debuggerInternalWrapper?.CurrentStack != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION).NotNull("context.GetData(ProjectModelDataConstants.SOLUTION)");
      var frames = solution.GetComponent<StackFramesOccurrencesProvider>().CreateStackFrames();
      // With no frames there is nothing to list, so no popup is opened.
      if (frames == null)
        return;
      // This definition is passed to the popup menu; bounding it by the solution-close lifetime
      // ends the model, provider and controller no later than the solution closes.
      var lifetimeDefinition = Lifetime.Define(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime);
      var lifetime = lifetimeDefinition.Lifetime;
      var manager = solution.GetComponent<GotoCallStackManager>();
      var model = new GotoByNameModel(lifetime);
      var provider = new GotoStackItemsProvider(lifetime, model, frames, manager);
      new GotoStackController(lifetime, model, solution.Locks, manager, provider);
      model.ToolbarButtons.Add(lifetime, ToolbarItemHelper.CreateActivateToolWindowDescriptor<CallStackWindowDescriptor>(context, 
        ShowInCallStackWindow_Text));

      var window = context.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow();
      var popupMenu = new GotoByNameMenu(context.GetComponent<GotoByNameMenuComponent>(), lifetimeDefinition, model, window, null, null);
    }
  }
}
