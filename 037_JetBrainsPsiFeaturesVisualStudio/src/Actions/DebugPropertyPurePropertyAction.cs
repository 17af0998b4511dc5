/*
 * Toggles whether selected debugger properties appear in their parent's pure list, kept per parent
 * as child names through DebugVisualizerSettingHelper over a context-bound settings store. In both
 * Update and Execute, only entries that are properties and have a DebugProperty2 parent count.
 * Update checks the item when all counted entries are already listed and hides it for mixed
 * selections. Execute flips each name and, when adding one, queues reevaluation of the first
 * selected tree node; no tree refresh follows.
 */
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;
using JetBrains.Application.DataContext;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.DebugPropertyPurePropertyAction", typeof(Strings), "AutoEvaluatePropertyActionText",
    DescriptionResourceName = "AutoEvaluatePropertyActionText")]
  public class DebugPropertyPurePropertyAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var debugProperties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (debugProperties.IsNullOrEmpty())
        return false;

      // Both flags stay false when nothing passes the filters, for example a selection of fields
      // only, and that case hides the item.
      var hasNoPure = false;
      var hasPure = false;
      var settingsStore = context.GetComponent<ISettingsStore>().BindToContextTransient(
        ContextRange.Smart((lifetime, contexts) => context));
      var settingHelper = new DebugVisualizerSettingHelper(settingsStore);
      foreach (var debugProperty in debugProperties)
      {
        // Update counts only properties, and Execute skips the same non-property entries.
        if (!debugProperty.IsProperty)
          continue;

        if (!(debugProperty.Parent is DebugProperty2 parent))
          continue;

        // Membership is by name in the parent's pure list, even though the local variable is named
        // hex.
        var hex = settingHelper.GetPureChildren(parent);
        if (hex.Contains(debugProperty.GetName()))
          hasPure = true;
        else
          hasNoPure = true;
      }

      // Two properties both in the list give a checked item. One listed and one not hides it.
      if (hasPure && ! hasNoPure)
      {
        presentation.Image = CommonThemedIcons.MenuItemCheck.Id;
        return true;
      }

      if (!hasPure && hasNoPure)
      {
        // Nothing to do
        return true;
      }

      // Mixed selection
      presentation.Visible = false;
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var debugProperties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (debugProperties.IsNullOrEmpty())
        return;

      // Solution, descriptor and node are fetched once before the loop. The node is the first
      // selected tree node cast to DebugPropertyNode, or null if there is none or it is of another
      // type.
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as DebugDataTipDescriptor;
      var node = context.GetData(TreeModelBrowser.TREE_MODEL_NODES)?.FirstOrDefault() as DebugPropertyNode;

      var settingsStore = context.GetComponent<ISettingsStore>().BindToContextTransient(
        ContextRange.Smart((lifetime, contexts) => context));
      var settingHelper = new DebugVisualizerSettingHelper(settingsStore);
      foreach (var debugProperty in debugProperties)
      {
        if (!debugProperty.IsProperty)
          continue;

        if (!(debugProperty.Parent is DebugProperty2 parent))
          continue;

        // The stored list is copied so it can be edited, then written back for this parent.
        var pure = settingHelper.GetPureChildren(parent).ToList();
        if (pure.Contains(debugProperty.GetName()))
        {
          pure.Remove(debugProperty.GetName());
        }
        else
        {
          pure.Add(debugProperty.GetName());

          // Reevaluation is queued only when a name is added and all three values are present.
          // Removing a name queues nothing.
          if (solution != null && descriptor != null && node != null)
          {
            // Each added name queues its own reevaluation of the same first node under a read
            // lock, so adding two names queues two.
            solution.Locks.QueueReadLock("Reevaluate", () => { descriptor.Reevaluate(node); });
          }
        }

        // Saving inside the loop lets a later property with the same parent read the list already
        // changed by an earlier one.
        settingHelper.SetPureChildren(parent, pure);
      }
    }
  }
}
