// Stand-in for the live templates engine's UI where no interactive UI is (an engine, not rebuilt): every dialog is
// cancelled.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Macros;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.LiveTemplates.TemplateBuilder;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.LiveTemplates.UI
{
  /// <summary>
  /// Answers each of the engine's UI requests with nothing: null for the scope points, template and
  /// macro parameter, a null selected macro with false, an already completed task holding a null
  /// name, and false from the setup of the building data.
  /// </summary>
  [ShellComponent]
  public class DummyLiveTemplatesUIHelper : ILiveTemplatesUIHelper
  {
    public ICollection<ITemplateScopePoint> SelectScopePoints(ScopeFilter scopeFilter, IEnumerable<ITemplateScopePoint> scopePoints) => null;

    public bool ChooseNewMacro(Lifetime chooseLifetime, ICollection<ITemplateScopePoint> templateScopePoints, IMacroDefinition prevMacro,
      out IMacroDefinition selectedMacro)
    {
      selectedMacro = null;
      return false;
    }

    public Template ChooseTemplate(IContextBoundSettingsStore boundStore, IEnumerable<QuickListSupport> instanceQuickListSupports,
      TemplateApplicability templateApplicability, Action<Template> onSelect) => null;

    public Template ChooseTemplate(IEnumerable<QuickListSupport> instanceQuickListSupports, IEnumerable<ITemplateScopePoint> enumerateRealScopePoints,
      Func<Lifetime, DataContexts, IDataContext> dataContext, TemplateApplicability templateApplicability, Action<Template> onSelect) => null;

    public ConstantMacroParameter GetMacroParameterWithSolution(ConstantMacroParameter constantMacroParameter, ISolution solution, IShellLocks locks,
      IMainWindow mainWindow, IMainWindowPopupWindowContext mainWindowPopupWindowContext, IMainWindowPopupWindowContext windowPopupWindowContext,
      IWindowsHookManager windowsHookManager, IUIApplication uiApplication, ITooltipManager tooltipManager) => null;

    public Task<string> GetMasterpageEntityName(Template template, TemplateAcceptanceContext acceptanceContext) => Task.FromResult<string>(null);

    public bool SetupTemplateBuildingData(TemplateBuildingData templateBuildingData) => false;
  }
}
