/*
 * Offers one menu entry per custom visualizer of a single selected debugger property. Each
 * instance is bound, through its constructor index, to one position in the DEBUG_VISUALIZERS list,
 * and the attribute declares an ID range length of ten. Update names and shows the entry only when
 * that index exists. Execute repeats the same checks, asks the internal debugger to show the
 * chosen visualizer, and raises and later lowers the data tip popup's stay-open count around that
 * call.
 */
using System.Linq;
using JetBrains.Application.I18n;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action(typeof (Strings), "ShowCustomVisualizerActionText", IdRangeLength = 10)]
  public class DebugPropertyCustomVisualizer : IExecutableAction
  {
    /// <summary>
    /// Position of this entry in the visualizer list. With three visualizers, only the entries with
    /// indices 0, 1 and 2 are shown, and every other index stays hidden.
    /// </summary>
    private readonly int myIndex;

    public DebugPropertyCustomVisualizer(int index) => myIndex = index;

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var properties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      // Visualizers apply to exactly one property, so a null, empty or multiple selection hides
      // the entry.
      if (properties == null || properties.Count != 1)
      {
        presentation.Visible = false;
        return false;
      }

      var customViewers = context.GetData(DebugObjectExplorerDataConstants.DEBUG_VISUALIZERS);
      if (customViewers == null)
      {
        presentation.Visible = false;
        return false;
      }

      // Only a single node is selected, update the visualizer text
      if (myIndex >= 0 && myIndex < customViewers.Count)
      {
        presentation.Text = Strings.Show__Text.Format(customViewers[myIndex].bstrMenuName.NON_LOCALIZABLE());
        presentation.Visible = true;
        return true;
      }

      presentation.Visible = false;
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      
      var properties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (properties == null || properties.Count != 1)
        return;

      var customViewers = context.GetData(DebugObjectExplorerDataConstants.DEBUG_VISUALIZERS);
      if (customViewers == null)
        return;

      if (myIndex >= 0 && myIndex < customViewers.Count)
      {
        // Without a solution or an internal debugger interface the visualizer cannot be shown, so
        // the action does nothing.
        var debuggerInternal = solution?.GetComponent<VsDebuggerSettings>().DebuggerInternal;
        if (debuggerInternal == null)
          return;

        var popup = context.GetData(DebugObjectExplorerDataConstants.DEBUG_DATATIP_POPUP);
        // The stay-open count is raised before the visualizer is shown. The queued call below
        // lowers it again.
        popup?.IncrementStayOpen();

        debuggerInternal.ShowVisualizer(
          new[] {properties.Single().DebugPropertyInfo}, customViewers[myIndex].dwID);

        // The matching decrement is queued under a read lock tied to the solution-close lifetime
        // rather than run inline, so it runs after ShowVisualizer has returned.
        solution.Locks.QueueReadLock(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime,
          "DecrementStayOpen",
          () => { popup?.DecrementStayOpen(); });
      }
    }
  }
}
