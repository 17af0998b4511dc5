/*
 * For every text control the manager exposes, installs a fallback action handler and subscribes
 * three forwarded transport requests: filling virtual space up to the caret, emulating an action
 * by id through the action executor, and emulating typing through the typing executor.
 * Subscriptions are bound to the per-control lifetime that View passes in, so they end with that
 * control. Each handler returns Missing.Value because it has no result to send back.
 */
using System;
using System.Reflection;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using static JetBrains.Application.UI.ActionSystem.Text.TextControlActions.Schema;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.Actions;
using JetBrains.TextControl.BaseImpl;
using JetBrains.TextControl.Transport;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.Alter
{
    [ShellComponent(Instantiation.DemandAnyThreadSafe)]
    public class TextControlActionHandlersAlter
    {
        private static readonly ILogger ourLog = Logger.GetLogger<TextControlActionHandlersAlter>();

        public TextControlActionHandlersAlter(Lifetime lifetimeComponent, ITextControlManager textControlManager,
            TypingExecutorAlter typingExecutor, TextControlActionExecutorAlter actionExecutor, IShellLocks locks)
        {
            textControlManager.TextControls.View(lifetimeComponent, (lifetime, tc) =>
            {
                // Stored as user data on the control under the final-handler key; when consulted
                // it only logs and yields no action.
                tc.PutData(TextControlActionsFinalHandler.TextControlActionsFinalHandlerUserDataKey,
                    new TextControlActionsFinalHandler(FinalActionHandler));

                tc.Transport.FwdFillVirtualSpaceUntilCaret.Advise(lifetime, TransportTextControl.TmpAllSyncCallsTransactionReuseKey, h =>
                {
                    // The using statement has no braces, so the read lock covers just the
                    // following fill call.
                    using (locks.UsingReadLock())
                    UselessTextControl.FrontendServices.FillVirtualSpaceUntilCaret(tc.Transport, tc.Document);
                    return Missing.Value;
                });

                tc.Transport.FwdEmulateAction.Advise(lifetime, TransportTextControl.TmpAllSyncCallsTransactionReuseKey, actionId =>
                {
                    actionExecutor.Do(actionId, tc);
                    return Missing.Value;
                });

                tc.Transport.FwdEmulateTypingSync.Advise(lifetime, TransportTextControl.TmpAllSyncCallsTransactionReuseKey, h =>
                {
                    typingExecutor.Do(tc, h);
                    return Missing.Value;
                });
            });
        }

        /// <summary>
        /// Returning null signals that no action exists to run; the verbose log names the quoted
        /// action id.
        /// </summary>
        private Action FinalActionHandler(Entry actioninfo, IDataContext datacontext)
        {
            ourLog.Verbose($"No action handler for {actioninfo.ActionId.QuoteIfNeeded()}");
            return null;
        }
    }
}
