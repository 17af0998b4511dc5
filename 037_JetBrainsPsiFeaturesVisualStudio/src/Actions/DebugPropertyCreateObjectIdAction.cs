/*
 * Toggles object IDs on the debugger properties selected in a debug data tip tree. Update reads
 * the DEBUG_PROPERTIES selection and labels the item as either making or deleting IDs. Execute
 * reads the same selection, flips each eligible property and refreshes the tree.
 */
using JetBrains.Application.I18n;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Features.Inspections.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.CreateObjectID",
    typeof(Strings),
    "CreateObjectIdActionText",
    DescriptionResourceName = "CreateObjectIdActionText",
    Icon = typeof(FeaturesInspectionsThemedIcons.AnonymousBookmarkNew))]
  public class DebugPropertyCreateObjectIdAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var debugProperties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (debugProperties == null)
        return false;

      // Two flags summarize the selection. Properties that cannot have an object ID set neither
      // flag, so a selection made only of such properties falls into the hidden branch.
      var hasOid = false;
      var hasNoOid = false;
      foreach (var debugProperty in debugProperties)
      {
        if (debugProperty.CanHaveObjectID)
        {
          if (debugProperty.HasObjectID)
            hasOid = true;
          else
            hasNoOid = true;
        }
      }

      // Only a uniform selection gets a label. Two properties without IDs give the make text; one
      // with an ID and one without sets both flags and hides the item.
      if (hasNoOid && ! hasOid)
        presentation.Text = Strings.MakeObjectID_Text;
      else if (!hasNoOid & hasOid)
        presentation.Text = Strings.DeleteObjectID_Text;
      else
      {
        presentation.Visible = false;
        return false;
      }

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var debugProperties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);

      // Each eligible property is flipped on its own, so on a uniform selection the result matches
      // the label Update chose.
      foreach (var debugProperty in debugProperties)
      {
        if (debugProperty.CanHaveObjectID)
        {
          if (debugProperty.HasObjectID)
            debugProperty.DeleteObjectID();
          else
            debugProperty.MakeObjectID();
        }
      }

      // The tree is refreshed after the changes so its nodes show the new object IDs. The
      // conditional call skips the refresh when no descriptor is present.
      var treeViewController = (DebugDataTipDescriptor) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      treeViewController?.UpdateTree(context.GetData(ProjectModelDataConstants.SOLUTION));
    }
  }
}
