/*
 * Lays out the same action-bar-over-border grid as the normalized stack trace view, but fills the
 * border with a session that keeps the text exactly as given. Line wrapping there follows the
 * WrapLines option passed in.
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
  public class StackTraceViewAvalonControlWithoutNormalization : Grid
  {
    internal StackTraceViewAvalonControlWithoutNormalization([NotNull] Lifetime lifetime, StackTraceOptions options,
      StackTraceSessionFactory factory,
      IShellLocks shellLocks,
      [NotNull] ResultListManager resultListManager,
      IActionBarManager actionBarManager,
      string text)
    {
      var actionBar = actionBarManager.CreateActionBar(lifetime, actionBarManager.ActionManager.Defs.GetActionDefById("StackTraceExplorer.ActionBar") as IActionGroupDef,true, () => EmptyList<JetBrains.Application.DataContext.IDataRule>.InstanceList).Control;
      var textControlBorder = new Border();

      this.AddRowChild(null, actionBar);
      this.AddRowChild("*", textControlBorder);

      // Passes options.WrapLines as the session's word-wrap property. The session is built under a
      // read lock, possibly queued, so it can appear after the constructor returns.
      shellLocks.ExecuteOrQueueReadLock(lifetime, "Update Content of Stack Trace Explorer", () => factory.CreateStackTraceSessionWithoutNormalization(textControlBorder, lifetime, text, options.WrapLines, resultListManager));
    }
  }
}
