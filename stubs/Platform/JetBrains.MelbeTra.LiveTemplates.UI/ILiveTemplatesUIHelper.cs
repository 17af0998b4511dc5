// Stand-in for the live templates engine's contract of its UI (an engine, not rebuilt): the dialogs the engine asks
// for the scope points, a macro, a template, a macro's type parameter, a file's name and a built template's fields.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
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
  /// Declares one member per choice the engine needs from its UI. The two ChooseTemplate overloads
  /// differ only in their context: one takes a bound settings store, the other the real scope
  /// points and a data-context factory. Both also take a callback for the template that is chosen.
  /// </summary>
  public interface ILiveTemplatesUIHelper
  {
    ICollection<ITemplateScopePoint> SelectScopePoints(ScopeFilter scopeFilter, IEnumerable<ITemplateScopePoint> scopePoints);

    bool ChooseNewMacro(Lifetime chooseLifetime, ICollection<ITemplateScopePoint> templateScopePoints, IMacroDefinition prevMacro,
      out IMacroDefinition selectedMacro);

    Template ChooseTemplate(IContextBoundSettingsStore boundStore, IEnumerable<QuickListSupport> instanceQuickListSupports,
      TemplateApplicability templateApplicability, Action<Template> onSelect);

    Template ChooseTemplate(IEnumerable<QuickListSupport> instanceQuickListSupports, IEnumerable<ITemplateScopePoint> enumerateRealScopePoints,
      Func<Lifetime, DataContexts, IDataContext> dataContext, TemplateApplicability templateApplicability, Action<Template> onSelect);

    ConstantMacroParameter GetMacroParameterWithSolution(ConstantMacroParameter constantMacroParameter, ISolution solution, IShellLocks locks,
      IMainWindow mainWindow, IMainWindowPopupWindowContext mainWindowPopupWindowContext, IMainWindowPopupWindowContext windowPopupWindowContext,
      IWindowsHookManager windowsHookManager, IUIApplication uiApplication, ITooltipManager tooltipManager);

    Task<string> GetMasterpageEntityName(Template template, TemplateAcceptanceContext acceptanceContext);

    bool SetupTemplateBuildingData(TemplateBuildingData templateBuildingData);
  }
}
