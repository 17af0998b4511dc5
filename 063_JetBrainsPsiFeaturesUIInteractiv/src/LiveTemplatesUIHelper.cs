/*
 * Implements the live template UI operations as modal dialogs: choosing scope points, macros and
 * templates, editing a type-valued macro parameter, entering a file name, and picking template
 * fields. Each method builds its dialog, shows it and turns the outcome into a return value, with
 * null or false when the user does not confirm. Dialogs created in a lifetime are released when
 * that lifetime ends or their using block exits. GetMasterpageEntityName follows the same naming
 * steps as the file template manager, but uses its own validator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.StdApplicationUI;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.FileTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Macros;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.MelbeTra.LiveTemplates.TemplateBuilder;
using JetBrains.MelbeTra.LiveTemplates.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.UI.PopupLayout;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  [ShellComponent]
  public class LiveTemplatesUIHelper : ILiveTemplatesUIHelper, IHideImplementation<DummyLiveTemplatesUIHelper>
  {
    private readonly IUIApplication myEnvironment;
    private readonly EnterNameDialog myDialog;

    public LiveTemplatesUIHelper([NotNull] IUIApplication environment, [NotNull] EnterNameDialog dialog)
    {
      myEnvironment = environment ?? throw new ArgumentNullException(nameof(environment));
      myDialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
    }

    /// <summary>
    /// Returns null unless the dialog result is true. Otherwise it returns an array copy of the
    /// selected points.
    /// </summary>
    [CanBeNull]
    public ICollection<ITemplateScopePoint> SelectScopePoints(ScopeFilter scopeFilter, IEnumerable<ITemplateScopePoint> scopePoints)
    {
      var dlg = new JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope.ScopeSelectorDialog(
        scopeFilter, myEnvironment.MainWindow.GetActiveWindow());

      dlg.SelectPoints(scopePoints);
      var result = dlg.ShowDialog();
      if (!result.HasValue || !result.Value) return null;

      return dlg.GetSelectedPoints().ToArray();
    }

    /// <summary>
    /// selectedMacro is set to null first, so the out value is assigned on every path and stays
    /// null on false.
    /// </summary>
    public bool ChooseNewMacro(Lifetime chooseLifetime, ICollection<ITemplateScopePoint> templateScopePoints,
                               IMacroDefinition prevMacro, out IMacroDefinition selectedMacro)
    {
      selectedMacro = null;

      IWin32Window parentWindow = myEnvironment.MainWindow.GetActiveWindow();
      JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.MacroChooserDialog dlg = new JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.MacroChooserDialog(chooseLifetime, templateScopePoints, MacroManager.Instance, prevMacro, parentWindow);
      bool? res = dlg.ShowDialog();
      if (res == null || !res.Value)
        return false;

      selectedMacro = dlg.SelectedMacro;
      return true;
    }


    /// <summary>
    /// onSelect runs only for a non-null choice, inside the using block, before the dialog is
    /// disposed.
    /// </summary>
    public Template ChooseTemplate(IContextBoundSettingsStore boundStore,
                                   IEnumerable<QuickListSupport> instanceQuickListSupports,
                                   TemplateApplicability templateApplicability, Action<Template> onSelect)
    {
      using (var dlg = new TemplateChooserDialog(instanceQuickListSupports, null, boundStore, templateApplicability))
      {
        var result = dlg.ShowDialog(myEnvironment);
        if (result != null && onSelect != null)
          onSelect(result);
        return result;
      }
    }

    /// <summary>
    /// Same as the overload above, but the dialog gets real scope points and a data context, and it
    /// lives inside a lifetime created by Lifetime.Using for this call.
    /// </summary>
    public Template ChooseTemplate(IEnumerable<QuickListSupport> instanceQuickListSupports,
                                   IEnumerable<ITemplateScopePoint> enumerateRealScopePoints,
                                   Func<Lifetime, DataContexts, IDataContext> dataContext,
                                   TemplateApplicability templateApplicability, Action<Template> onSelect)
    {
      var result = Lifetime.Using(lt =>
      {
        using (var dlg = new TemplateChooserDialog(lt, instanceQuickListSupports, enumerateRealScopePoints,
                                                   dataContext, templateApplicability))
        {
          var template = dlg.ShowDialog(myEnvironment);
          if (template != null && onSelect != null)
            onSelect(template);
          return template;
        }
      });
      return result;
    }

    /// <summary>
    /// Returns a new ConstantMacroParameter holding the text typed in the popup, or null unless the
    /// popup closes with OK.
    /// </summary>
    public ConstantMacroParameter GetMacroParameterWithSolution(
      ConstantMacroParameter constantMacroParameter,
      ISolution solution,
      IShellLocks locks,
      [CanBeNull] IMainWindow mainWindow,
      IMainWindowPopupWindowContext mainWindowPopupWindowContext,
      IMainWindowPopupWindowContext windowPopupWindowContext,
      IWindowsHookManager windowsHookManager,
      IUIApplication uiApplication,
      ITooltipManager tooltipManager)
    {
      var result = Lifetime.Using(lifetime =>
      {
        var typeChooserPopupDialog = new JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker.CompletionPickerPopupDialog(uiApplication, tooltipManager, windowsHookManager, windowPopupWindowContext,
          Shell.Instance.GetComponent<PopupWindowManager>(), solution);
        // Disposal of the popup is tied to the lifetime, so it is released when Lifetime.Using
        // ends, on both the null and the value return.
        lifetime.AddDispose(typeChooserPopupDialog);
        // The chooser settings get mainWindowPopupWindowContext, while the popup itself got
        // windowPopupWindowContext. The two parameters are used for different purposes and are not
        // interchangeable.
        typeChooserPopupDialog.Settings.Value = TypeChooser.CreateSettings(lifetime, solution, LibrariesFlag.SOURCE_AND_REFERENCE_ASSEMBLIES, UnknownLanguage.Instance, locks, mainWindowPopupWindowContext);

        // An existing parameter pre-fills the chooser text, so the user edits its current value
        // rather than starting from empty.
        if (constantMacroParameter != null)
          typeChooserPopupDialog.TypeChooserText.Value = constantMacroParameter.Value;

        // mainWindow may be null; the dialog then opens without an owner window.
        if (typeChooserPopupDialog.ShowDialog(mainWindow?.TryGetActiveWindow()) != DialogResult.OK)
          return null;

        return new ConstantMacroParameter(typeChooserPopupDialog.TypeChooserText.Value);
      });
      return result;
    }

    /// <summary>
    /// Same steps as FileTemplateManagerImpl.GetFileName, except that the default name is derived
    /// inside acceptanceContext.ProjectFolder and checked with this class's ValidateFileName.
    /// </summary>
    public async Task<string> GetMasterpageEntityName(Template template, TemplateAcceptanceContext acceptanceContext)
    {
      string extension = FileTemplateProperties.Extension.Get(template).Trim();
      string filenameWithoutExtension = FileTemplateProperties.FileName.Get(template).Trim();
      var defaultName = JetBrains.MelbeTra.Feature.Services.Util.AddNewItemHelper.SuggestDerivedName(acceptanceContext.ProjectFolder, filenameWithoutExtension + "." + extension);
      FileSystemPath fn = FileSystemPath.Parse(defaultName, FileSystemPathInternStrategy.NonInterned);
      var defaultFilenameWithoutExtension = fn.NameWithoutExtension;

      var enteredName = await myDialog.GetNameOrDefault(template.Description, defaultFilenameWithoutExtension, ValidateFileName);
      if (enteredName == null)
        return null;

      // A name containing a dot is returned as entered. Otherwise the trimmed template extension
      // is appended, so "Page" becomes "Page.aspx" when Extension is "aspx".
      if (enteredName.IndexOf(".", StringComparison.Ordinal) >= 0) return enteredName;

      return enteredName + "." + extension;
    }

    /// <summary>
    /// Requires the name to pass NamingUtil.IsIdentifier and to contain no character that Path
    /// rejects in file names.
    /// </summary>
    private bool ValidateFileName([NotNull] string name)
    {
      if (!NamingUtil.IsIdentifier(name))
        return false;

      return name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
    }

    /// <summary>
    /// Returns true only on OK; in that case FieldsSelectionDialog has already written the text and
    /// context into templateBuildingData's template.
    /// </summary>
    public bool SetupTemplateBuildingData(TemplateBuildingData templateBuildingData)
    {
      using (var dlg = new FieldsSelectionDialog(templateBuildingData, myEnvironment))
      {
        var result = dlg.ShowDialog(myEnvironment.MainWindow.TryGetActiveWindow());
        return result == DialogResult.OK;
      }
    }
  }
}
