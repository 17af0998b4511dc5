/*
 * Toggles hexadecimal display for selected leaf debugger properties, storing the choice per parent
 * as a list of child names in settings. Update and Execute each bind the settings store to the
 * current data context, wrap it in DebugVisualizerSettingHelper, and walk the selection with the
 * same filter: only properties with a DebugProperty2 parent and no children count. Update shows a
 * check mark when every counted property is already in its parent's list. Execute adds or removes
 * each name and then refreshes the tree.
 */
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;
using JetBrains.Application.DataContext;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.DebugPropertyHexadecimalPropertyAction", typeof(Strings), "HexadecimalPropertyActionText",
    DescriptionResourceName = "HexadecimalPropertyActionText")]
  public class DebugPropertyHexadecimalPropertyAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var debugProperties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (debugProperties.IsNullOrEmpty())
        return false;

      // The two flags classify the counted properties. If none pass the filter, both flags stay
      // false and the item is hidden, just as for a mixed selection.
      var hasNoHexadecimal = false;
      var hasHexadecimal = false;
      var settingsStore = context.GetComponent<ISettingsStore>().BindToContextTransient(
        ContextRange.Smart((lifetime, contexts) => context));
      var settingHelper = new DebugVisualizerSettingHelper(settingsStore);
      foreach (var debugProperty in debugProperties)
      {
        if (!(debugProperty.Parent is DebugProperty2 parent))
          continue;

        // Properties with children are skipped, so hexadecimal marking applies only to leaf
        // values.
        if (debugProperty.HasChildren)
          continue;

        // Membership is checked by name within the parent's list, so two children with the same
        // name share one entry.
        var hex = settingHelper.GetHexadecimalChildren(parent);
        if (hex.Contains(debugProperty.GetName()))
          hasHexadecimal = true;
        else
          hasNoHexadecimal = true;
      }

      // Two selected leaves that are both in the list give a checked item. One in and one out
      // hides the item, so Execute is not offered for a mixed set.
      if (hasHexadecimal && !hasNoHexadecimal)
      {
        presentation.Image = CommonThemedIcons.MenuItemCheck.Id;
        return true;
      }

      if (!hasHexadecimal && hasNoHexadecimal)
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

      var settingsStore = context.GetComponent<ISettingsStore>().BindToContextTransient(
        ContextRange.Smart((lifetime, contexts) => context));
      var settingHelper = new DebugVisualizerSettingHelper(settingsStore);
      foreach (var debugProperty in debugProperties)
      {
        if (!(debugProperty.Parent is DebugProperty2 parent))
          continue;

        if (debugProperty.HasChildren)
          continue;

        // The stored list is copied with ToList so it can be edited, then written back. Each
        // property is toggled independently of the others.
        var hex = settingHelper.GetHexadecimalChildren(parent).ToList();
        if (hex.Contains(debugProperty.GetName()))
        {
          hex.Remove(debugProperty.GetName());
        }
        else
        {
          hex.Add(debugProperty.GetName());
        }

        // Saving inside the loop means a later property with the same parent reads the list
        // already updated by an earlier one.
        settingHelper.SetHexadecimalChildren(parent, hex);
      }

      // The tree is refreshed once after all lists are saved so the nodes pick up the new display
      // format.
      var treeViewController = (DebugDataTipDescriptor) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      treeViewController?.UpdateTree(context.GetData(ProjectModelDataConstants.SOLUTION));
    }
  }
}
