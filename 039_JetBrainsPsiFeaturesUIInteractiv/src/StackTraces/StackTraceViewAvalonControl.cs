/*
 * Lays out a stack trace explorer view as a grid with the action bar in an auto-sized top row and
 * a border filling the remaining height below it. The border receives the text control of a
 * session built from normalized text.
 */
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.DataFlow;
using JetBrains.IDE.ResultList;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace;
using JetBrains.UI.Components;
using JetBrains.UI.Extensions;
using JetBrains.Util;


namespace JetBrains.PsiFeatures.UIInteractive.Core.StackTraces
{
  public class StackTraceViewAvalonControl : Grid
  {
    internal StackTraceViewAvalonControl([NotNull] Lifetime lifetime,
      StackTraceSessionFactory factory,
      IShellLocks shellLocks,
      [NotNull] ResultListManager resultListManager,
      IActionBarManager actionBarManager,
      string text)
    {
      // The action bar comes from the action group registered under the
      // StackTraceExplorer.ActionBar id and is given an empty list of extra data rules.
      var actionBar = actionBarManager.CreateActionBar(lifetime, actionBarManager.ActionManager.Defs.GetActionDefById("StackTraceExplorer.ActionBar") as IActionGroupDef,true, () => EmptyList<JetBrains.Application.DataContext.IDataRule>.InstanceList).Control;
      var textControlBorder = new Border();

      this.AddRowChild(null, actionBar);
      this.AddRowChild("*", textControlBorder);

      // The session is created under a read lock, either immediately or queued, so the text
      // control may appear in the border only after the constructor has returned.
      shellLocks.ExecuteOrQueueReadLock(lifetime, "Update Content of Stack Trace Explorer", () => factory.CreateStackTraceSession(textControlBorder, lifetime, text, resultListManager));
    }
  }
}
