/*
 * Menu action, registered with id 4644 and a document icon, that supplies its base filter action
 * with the ShowTextualChanges setting as the boolean it works on. All other behavior lives in
 * ActionThatChangesFilter.
 */
using System.Linq.Expressions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.changes;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Tooltips;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Actions;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual
{
  [Action("Show Textual Changes", Icon = typeof(CommonThemedIcons.Document), Id = 4644)]
  public class ShowTextualChangesAction : ActionThatChangesFilter
  {
    protected override Expression<System.Func<LocalHistorySettingsKey, bool>> SettingsKeyExpression => key => key.ShowTextualChanges;
  }
}
