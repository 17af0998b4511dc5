/*
 * Deletes the templates or quicklist items selected in the current filter. Update enables the
 * action when either selection is non-empty and otherwise defers to nextUpdate. Execute asks for a
 * yes/no confirmation, then deletes each selected template that the stored-templates provider also
 * confirms. It then removes matching references from the quicklist of the filter's main scope
 * point and saves that quicklist back to the same settings store. With nothing selected, Execute
 * passes control to nextExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  [ActionAttribute("LiveTemplates.Delete", "Delete", Icon = typeof(CommonThemedIcons.Delete), Id = 0x00A8)]
  public class DeleteTemplatesActionHandler : IExecutableAction, INeedMainThreadToUpdateAction
  {
    private readonly StoredTemplatesProvider myStoredTemplatesProvider;

    public DeleteTemplatesActionHandler()
    {
      // The provider singleton is captured once when the handler is constructed and reused by
      // every Execute.
      myStoredTemplatesProvider = StoredTemplatesProvider.Instance;
    }
    
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      TemplateFilter templateFilter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      if (templateFilter != null)
      {
        if (templateFilter.SelectedTemplates.Count > 0 || templateFilter.SelectedQuickItems.Count > 0)
          return true;
      }
      // Without a selection, the chained handler decides whether the action is enabled.
      return nextUpdate();
    }

    /// <summary>
    /// A count of 1 gives "1 template", while 3 gives "3 templates" and 0 gives "0 templates".
    /// </summary>
    private static string CreatePluralForm(int cnt, string singular, string plural)
    {
      return String.Format("{0} {1}", cnt, cnt == 1 ? singular : plural);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      TemplateFilter templateFilter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      if (templateFilter == null)
        return;

      var selectedTemplates = templateFilter.SelectedTemplates;
      var selectedQuickItemUids = templateFilter.SelectedQuickItems;

      if (selectedTemplates.Count > 0 || selectedQuickItemUids.Count > 0)
      {
        // When templates are selected, the message counts only them, and quicklist items are
        // counted only if no template is selected. Answering No returns before anything is
        // changed.
        if (!MessageBox.ShowYesNo(string.Format("Are you sure you want to delete {0}?",
          selectedTemplates.Count > 0
            ? CreatePluralForm(selectedTemplates.Count, "template", "templates")
            : CreatePluralForm(selectedQuickItemUids.Count, "quicklist item", "quicklist items")),
          "Delete Confirmation"))
        {
          return;
        }

        IContextBoundSettingsStore boundSettingsStore = templateFilter.BoundSettingsStore;

        // Where is lazy, so ConfirmTemplateDelete runs for each template just before its deletion,
        // and any template it rejects is skipped.
        foreach (Template template in selectedTemplates.Where(template =>
          myStoredTemplatesProvider.ConfirmTemplateDelete(template)))
        {
          myStoredTemplatesProvider.DeleteTemplate(template, boundSettingsStore);
        }

        if (selectedQuickItemUids.Count > 0)
        {
          // The quicklist is looked up by the UID of the filter's main scope point, so
          // ScopeCategoryUIProvider is dereferenced whenever quicklist items are selected.
          QuickListEx quickListEx = myStoredTemplatesProvider.LoadQuickList(boundSettingsStore,
            templateFilter.ScopeCategoryUIProvider.MainPoint.QuickListUID);

          // Matches are gathered into a separate list first, because removing them while
          // enumerating TemplateReferences would modify the collection being enumerated.
          List<TemplateReference> templateReferencesToRemove = new List<TemplateReference>();

          // If no quicklist is found, the selected item UIDs are ignored and nothing is saved.
          if (quickListEx != null)
          {
            foreach (Guid uid in selectedQuickItemUids)
            {
              IEnumerable<TemplateReference> templateReferences =
                quickListEx.TemplateReferences.Where(reference => reference.UID.Equals(uid));

              templateReferencesToRemove.AddRange(templateReferences);
            }

            quickListEx.TemplateReferences.RemoveRange(templateReferencesToRemove);

            // The quicklist is saved to the filter's bound store, the same store it was loaded
            // from.
            quickListEx.SaveToStore(boundSettingsStore);
          }
        }
      }
      else
      {
        // With nothing selected, the request falls through to the next handler.
        nextExecute();
      }
    }
  }
}
