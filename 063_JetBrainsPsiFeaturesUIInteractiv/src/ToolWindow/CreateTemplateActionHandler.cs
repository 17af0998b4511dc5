/*
 * Adds the "New Template" action to the templates explorer. Update enables it only when the
 * context holds a filter panel, a current filter and that filter's scope-category provider.
 * Execute builds a blank template from the filter's applicability, category tag and default
 * scopes. It then hands the template to the template editor manager together with the filter's
 * bound settings store.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Storages;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scopes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists;
using JetBrains.MelbeTra.LiveTemplates.UI.TemplateEditor;
using JetBrains.MelbeTra.LiveTemplates.Resources;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  [ActionAttribute("LiveTemplates.CreateTemplate", "New Template", Icon = typeof(LiveTemplatesThemedIcons.AddLiveTemplate), Id = 0xA6)]
  public class CreateTemplateActionHandler : IExecutableAction, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      TemplatesFilterPanel templatesFilterPanel = context.GetData(TemplatesExplorerTabControl.TemplatesFilterPanelDataConstant);
      // With no filter panel the action is reported as unavailable directly, and nextUpdate is
      // never consulted.
      if (templatesFilterPanel == null)
        return false;
      TemplateFilter filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      if (filter == null)
        return false;
      if (filter.ScopeCategoryUIProvider == null)
        return false;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Execute fetches only the filter, not the panel, so it must repeat the filter and provider
      // checks itself.
      TemplateFilter filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      if (filter == null)
        return;
      if (filter.ScopeCategoryUIProvider == null)
        return;

      // Shortcut and description start empty, and the body is the default text of the storage
      // descriptor for the filter's applicability, which is also the template's only
      // applicability.
      Template template = new Template("", "",
          Shell.Instance.GetComponent<StoragesLegacyHacks>().GetDescriptor(filter.Applicability).DefaultTemplateText,
          true, true, false, new[] { filter.Applicability });
      // A null or empty tag adds no category, so the template stays uncategorised.
      if (!string.IsNullOrEmpty(filter.Tag))
        template.Categories.Add(filter.Tag);
      // The provider's default scope points make the new template apply to the scope currently
      // chosen in the filter.
      if (filter.ScopeCategoryUIProvider != null) template.SetScopePoints(filter.ScopeCategoryUIProvider.BuildDefaultScopes());
      TemplateEditorManager.Instance.CreateTemplate(template, filter.BoundSettingsStore);
    }
  }
}
