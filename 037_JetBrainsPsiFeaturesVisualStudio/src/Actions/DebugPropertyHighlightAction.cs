/*
 * Toggles highlighting of selected debugger properties, stored per parent as a list of child names
 * through DebugVisualizerSettingHelper over a context-bound settings store. Unlike the hexadecimal
 * action, properties with children are not skipped; the only filter is a DebugProperty2 parent.
 * Update checks the item when all counted properties are highlighted, shows it unchecked when none
 * are, and hides it otherwise. Execute flips each name and refreshes the tree.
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
  [Action("DebugProperty.DebugPropertyHighlightAction", typeof(Strings), "HighlightPropertyActionText",
    DescriptionResourceName = "HighlightPropertyActionText")]
  public class DebugPropertyHighlightAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var debugProperties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (debugProperties.IsNullOrEmpty())
        return false;

      // Both flags stay false when no selected property has a DebugProperty2 parent, and that case
      // falls through to the hidden branch.
      var hasNoHighlight = false;
      var hasHighlight = false;
      var settingsStore = context.GetComponent<ISettingsStore>().BindToContextTransient(
        ContextRange.Smart((lifetime, contexts) => context));
      var settingHelper = new DebugVisualizerSettingHelper(settingsStore);
      foreach (var debugProperty in debugProperties)
      {
        if (!(debugProperty.Parent is DebugProperty2 parent))
          continue;

        // The lookup is by name within the parent's list. A property named Count under a parent
        // whose list holds Count sets hasHighlight.
        var highlight = settingHelper.GetHighlightedChildren(parent);
        if (highlight.Contains(debugProperty.GetName()))
          hasHighlight = true;
        else
          hasNoHighlight = true;
      }

      // Every counted property highlighted gives a checked item. If both flags are set, the item
      // is hidden instead.
      if (hasHighlight && !hasNoHighlight)
      {
        presentation.Image = CommonThemedIcons.MenuItemCheck.Id;
        return true;
      }

      if (!hasHighlight && hasNoHighlight)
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

        // The stored list is copied so it can be edited. The name is read once and reused for both
        // the check and the update.
        var highlight = settingHelper.GetHighlightedChildren(parent).ToList();
        var name = debugProperty.GetName();
        if (highlight.Contains(name))
        {
          highlight.Remove(name);
        }
        else
        {
          highlight.Add(name);
        }

        // Writing back inside the loop lets two selected children of one parent both end up in the
        // list, because the second read sees the first one's addition.
        settingHelper.SetHighlightedChildren(parent, highlight);
      }

      // The tree is refreshed after all lists are saved so the highlighting change becomes
      // visible.
      var treeViewController = (DebugDataTipDescriptor) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      treeViewController?.UpdateTree(context.GetData(ProjectModelDataConstants.SOLUTION));
    }
  }
}
