using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor
{
  /// <summary>
  /// What the templates' filter panel shows and has selected: the settings layer, the kind of templates, the scope
  /// category and category (tag) shown, and the selected templates and quick list items.
  /// </summary>
  public class TemplateFilter
  {
    public TemplateFilter(IContextBoundSettingsStore boundSettingsStore, TemplateApplicability applicability,
      IScopeCategoryUIProvider scopeCategoryUIProvider, string tag, IList<Template> selectedTemplates, IList<Guid> selectedQuickItems)
    {
      BoundSettingsStore = boundSettingsStore;
      Applicability = applicability;
      ScopeCategoryUIProvider = scopeCategoryUIProvider;
      Tag = tag;
      SelectedTemplates = selectedTemplates;
      SelectedQuickItems = selectedQuickItems;
    }

    public IContextBoundSettingsStore BoundSettingsStore { get; }

    public TemplateApplicability Applicability { get; }

    public IScopeCategoryUIProvider ScopeCategoryUIProvider { get; }

    public string Tag { get; }

    public IList<Template> SelectedTemplates { get; }

    public IList<Guid> SelectedQuickItems { get; }

    /// <summary>The one selected template; none when none or several are.</summary>
    public Template SelectedTemplate => SelectedTemplates.Count == 1 ? SelectedTemplates.Single() : null;
  }
}
