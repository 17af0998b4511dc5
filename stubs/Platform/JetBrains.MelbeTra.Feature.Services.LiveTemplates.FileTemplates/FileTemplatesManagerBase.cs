// Stand-in for the live templates engine's manager of file templates (an engine, not rebuilt): a new file in a
// project's folder from a template, the one given or the one the UI has chosen for the place's scope points, named as
// the UI asks, with the template's text; the quick lists of the scope categories for the chooser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.changes;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.LiveTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.MelbeTra.LiveTemplates.FileTemplates;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.FileTemplates
{
  public abstract class FileTemplatesManagerBase
  {
    protected FileTemplatesManagerBase(Lifetime lifetime, IActionManager actionManager, TemplateScopeManager scopeManager,
      LiveTemplatesManager liveTemplatesManager, IEnumerable<IScopeCategoryUIProvider> scopeCategoryUIProviders,
      IEnumerable<IFileTemplatesSupport> fileTemplateSupporters, ISettingsStore settingsStore,
      StoredTemplatesProvider storedTemplatesProvider, ChangeManager changeManager, IEnumerable<ISectionFilenameSelector> fileNameSelectors,
      BulbMenuComponent bulbMenuComponent, IMainWindowPopupWindowContext mainWindowPopupWindowContext, IShellLocks shellLocks)
    {
      QuickListSupports = scopeCategoryUIProviders.Select(provider => new QuickListSupport(provider.MainPoint, context => true)).ToList();
    }

    /// <summary>The quick lists of the scope categories.</summary>
    protected IEnumerable<QuickListSupport> QuickListSupports { get; }

    /// <summary>The name of the new file, with its extension; null when the user cancels.</summary>
    protected abstract Task<string> GetFileName(Template template, ProjectFolderWithLocation targetFolder);

    /// <summary>The template chosen for the place's scope points; null when none is.</summary>
    protected abstract Template GetTemplate(List<ITemplateScopePoint> realScopePoints, Func<Lifetime, DataContexts, IDataContext> dataContext);

    /// <summary>The new file, with the text of the template (null: the one chosen for the points); null when no template
    /// is chosen or no name given.</summary>
    public async Task<FileSystemPath> CreateFileFromTemplateAsync(ProjectFolderWithLocation targetFolder, List<ITemplateScopePoint> realScopePoints,
      Func<Lifetime, DataContexts, IDataContext> dataContext, Template template = null)
    {
      template = template ?? GetTemplate(realScopePoints, dataContext);
      if (template == null)
        return null;
      var name = await GetFileName(template, targetFolder);
      if (name == null)
        return null;
      var path = targetFolder.Location.Combine(name);
      File.WriteAllText(path.FullPath, template.Text ?? "");
      return path;
    }
  }
}
