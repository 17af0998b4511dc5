/*
 * Turns the nodes of the copy-local tree into display text and icons. The constructor registers
 * one handler per node value type, and the StructuredPresenter picks the handler that matches each
 * node's data. There are handlers for plain strings, projects, configuration/platform groups, and
 * individual copy task results. All text is marked as non-localizable.
 */
using JetBrains.Application.I18n;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  class CopyLocalFilesPresetner : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    public CopyLocalFilesPresetner()
    {
      Present<string>(Present);
      Present<IProject>(Present);
      Present<CopyTasksInfoForConfig>(Present);
      Present<CopyTaskResultViewModel>(Present);
    }


    void Present(string value, IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      item.RichText = value.NON_LOCALIZABLE();
    }


    void Present(IProject value, IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      item.RichText = value.Name.NON_LOCALIZABLE();
    }


    void Present(CopyTasksInfoForConfig value, IPresentableItem item, TreeModelNode structureelement,
      PresentationState state)
    {
      // For Configuration "Debug" and Platform "AnyCPU" this gives "Debug : AnyCPU". When global
      // properties are present they are appended, giving "Debug : AnyCPU. Properties: ...".
      item.RichText = (value.Configuration + " : " + value.Platform).NON_LOCALIZABLE();
      if (value.CopyTasksInfo == null || value.CopyTasksInfo.CopyTaskGlobalProperties == null)
        return;
      item.RichText =
        "{0}. Properties: {1}".NON_LOCALIZABLE()
          .Format(item.RichText, value.CopyTasksInfo.CopyTaskGlobalProperties);
    }


    void Present(CopyTaskResultViewModel value, IPresentableItem item, TreeModelNode structureelement,
      PresentationState state)
    {
      item.RichText = value.ToString().NON_LOCALIZABLE();

      // A null consistency value leaves only the plain ToString text and adds no icon.
      var isConsistent = value.IsConsistent.Value;
      if (isConsistent == null)
        return;
      // With consistent true and valid false, text "X" becomes "isConsistent: True. isValid:
      // False. X".
      item.RichText =
        "isConsistent: {0}. isValid: {1}. {2}".NON_LOCALIZABLE().Format(isConsistent, value.IsValid,
          item.RichText);

      // Redundant items get a bulb icon instead of the success or error icon, so the validity
      // marker is not added for them.
      if (value.Redundant)
      {
        item.RichText = "Redundant {0}".NON_LOCALIZABLE().Format(item.RichText);
        item.Images.Add(JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons.Bulb.Id);
      }
      else
      {
        item.Images.Add(isConsistent.Value
          ? JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons.Success.Id
          : JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons.Error.Id);

        if(!value.IsValid)
          item.Images.Add(JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons.ErrorOn.Id);
      }
    }
    
  }
}
