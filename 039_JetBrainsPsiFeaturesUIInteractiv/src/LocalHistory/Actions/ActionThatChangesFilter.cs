/*
 * Each derived action names one bool setting of LocalHistorySettingsKey. Update enables the action
 * only when the context holds a solution. Execute reads that setting from the settings store of
 * the solution's history manager and writes back its negation. OpenSettingsAction just opens the
 * options modally on the local history's page.
 */
using System;
using System.Linq.Expressions;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Actions
{
  /// <summary>Shows or hides a type of history items: turns the filter's setting of the solution over.</summary>
  public abstract class ActionThatChangesFilter : IExecutableAction
  {
    protected abstract Expression<Func<LocalHistorySettingsKey, bool>> SettingsKeyExpression { get; }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.GetData(ProjectModelDataConstants.SOLUTION) != null;

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var settings = context.GetData(ProjectModelDataConstants.SOLUTION).GetComponent<ILocalHistoryManager>().SettingsStore;
      // The same expression is read and then written, so true becomes false and false becomes
      // true.
      settings.SetValue(SettingsKeyExpression, !settings.GetValue(SettingsKeyExpression));
    }
  }

  /// <summary>Opens the options on the local history's page.</summary>
  public static class OpenSettingsAction
  {
    public static void OpenSettings(JetBrains.Application.UI.Options.OptionsDialog.OptionsManager optionsManager) =>
      optionsManager.ShowOptionsModal(LocalHistoryManager.OPTIONS_PAGE_ID);
  }
}
