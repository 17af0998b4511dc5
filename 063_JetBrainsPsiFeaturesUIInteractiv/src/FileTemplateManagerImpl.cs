/*
 * Supplies the interactive parts of file template creation to its base class: asking the user for
 * a file name and choosing a template by dialog. GetFileName builds a default name from the
 * template's FileName and Extension properties and shows it in the name dialog together with
 * ValidateFileName. It then adds the extension unless the entered name already contains a dot.
 * GetTemplate opens a template chooser limited to file templates, for the lifetime of one call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.StdApplicationUI;
using JetBrains.Application.changes;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.FileTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.LiveTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.LiveTemplates.FileTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  [ShellComponent]
  public class FileTemplateManagerImpl : FileTemplatesManagerBase
  {
    /// <summary>
    /// Shared name prompt; GetFileName awaits it and hands it ValidateFileName as the check on
    /// input.
    /// </summary>
    [NotNull] private readonly EnterNameDialog myEnterNameDialog;
    [NotNull] private readonly IUIApplication myApplication;

    public FileTemplateManagerImpl(Lifetime lifetime,
                                   [NotNull] EnterNameDialog enterNameDialog,
                                   [NotNull] IActionManager actionManager,
                                   [NotNull] TemplateScopeManager scopeManager,
                                   [NotNull] IUIApplication application,
                                   [NotNull] LiveTemplatesManager liveTemplatesManager,
                                   [NotNull] IEnumerable<IScopeCategoryUIProvider> scopeCategoryUIProviders,
                                   [NotNull] IEnumerable<IFileTemplatesSupport> fileTemplateSupporters,
                                   [NotNull] ISettingsStore settingsStore,
                                   [NotNull] StoredTemplatesProvider storedTemplatesProvider,
                                   [NotNull] ChangeManager changeManager,
                                   [NotNull] IEnumerable<ISectionFilenameSelector> fileNameSelectors,
                                   [NotNull] BulbMenuComponent bulbMenuComponent,
                                   [NotNull] IMainWindowPopupWindowContext mainWindowPopupWindowContext)
      : base(lifetime, actionManager, scopeManager, liveTemplatesManager, scopeCategoryUIProviders,
        fileTemplateSupporters, settingsStore, storedTemplatesProvider, changeManager,
        fileNameSelectors, bulbMenuComponent, mainWindowPopupWindowContext, application.ShellLocks)
    {
      myEnterNameDialog = enterNameDialog ?? throw new ArgumentNullException(nameof(enterNameDialog));
      myApplication = application ?? throw new ArgumentNullException(nameof(application));
    }

    /// <summary>
    /// Returns null when the name dialog gives null, so the base class can tell that no name was
    /// entered.
    /// </summary>
    protected override async Task<string> GetFileName(Template template, ProjectFolderWithLocation targetFolder)
    {
      // Both properties are trimmed, so stray spaces never reach the suggested name or the
      // appended extension.
      string extension = FileTemplateProperties.Extension.Get(template).Trim();
      string filenameWithoutExtension = FileTemplateProperties.FileName.Get(template).Trim();
      // The default is derived from the target folder's contents; only its name without extension
      // is offered, and the extension is added back after input.
      var defaultName = JetBrains.MelbeTra.Feature.Services.Util.AddNewItemHelper.SuggestDerivedName(targetFolder.Folder, filenameWithoutExtension + "." + extension);
      FileSystemPath fn = FileSystemPath.Parse(defaultName, FileSystemPathInternStrategy.NonInterned);
      var defaultFilenameWithoutExtension = fn.NameWithoutExtension;


      var enteredName = await myEnterNameDialog.GetNameOrDefault(template.Description, defaultFilenameWithoutExtension, ValidateFileName);
      if (enteredName == null)
        return null;

      // A name containing a dot is returned unchanged and gets no extension. For example, with
      // Extension "cs", "Foo" becomes "Foo.cs".
      if (enteredName.IndexOf(".", StringComparison.Ordinal) >= 0) return enteredName;

      return enteredName + "." + extension;
    }

    /// <summary>
    /// Rejects blank names, any name containing a dot, and names with characters that Path rejects,
    /// such as "a/b". This blocks extensions typed by the user.
    /// </summary>
    private bool ValidateFileName([NotNull] string name)
    {
      if (string.IsNullOrWhiteSpace(name))
        return false;

      if (name.Contains('.'))
        return false;

      return name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
    }

    /// <summary>
    /// Lifetime.Using ends the lifetime after the lambda returns; the using block disposes the
    /// dialog first. The result is whatever template the dialog returns.
    /// </summary>
    protected override Template GetTemplate(List<ITemplateScopePoint> realScopePoints, Func<Lifetime, DataContexts, IDataContext> dataContext)
    {
      return Lifetime.Using(lt =>
      {
        using (var dlg = new TemplateChooserDialog(lt, QuickListSupports, realScopePoints, dataContext, TemplateApplicability.FILE))
        {
          return dlg.ShowDialog(myApplication);
        }
      });
    }
  }
}
