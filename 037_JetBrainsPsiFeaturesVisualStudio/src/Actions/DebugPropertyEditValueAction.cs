/*
 * Starts in-place editing of the value of one selected debugger property. Update enables the
 * action only for a single property whose value can be set as a string. Execute hands the single
 * selected tree node to the data tip descriptor, queued under a read lock.
 */
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.EditValue",  typeof(Strings), "EditValueActionText",
    DescriptionResourceName = "EditValueActionText")]
  public class DebugPropertyEditValueAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var properties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      
      // Null and empty selections are rejected before the property is indexed. A multiple
      // selection is rejected because only one value is edited at a time.
      if (properties.IsNullOrEmpty())
        return false;

      if (properties.Count > 1)
        return false;

      return properties[0].CanSetValueAsString();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as DebugDataTipDescriptor;
      var children = context.GetData(TreeModelBrowser.TREE_MODEL_NODES);
      // Execute checks the selected tree nodes, not the properties Update checked. It requires
      // exactly one node along with a solution and a data tip descriptor, and otherwise does
      // nothing.
      if (solution != null && descriptor != null && children != null && children.Count == 1)
      {
        // Editing is queued under the solution's read lock instead of run inline, so EditNodeValue
        // runs after this action returns.
        solution.Locks.QueueReadLock("EditValue", () =>
        {
          descriptor.EditNodeValue(solution, children.FirstOrDefault());
        });
      }
    }
  }
}
