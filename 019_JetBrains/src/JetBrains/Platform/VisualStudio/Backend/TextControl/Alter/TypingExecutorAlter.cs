/*
 * Runs a typing request from the alter protocol. It looks up the text control by id and ignores
 * disjoint selections. Otherwise it routes the character through the typing handlers as user
 * typing. A static counter on FinalTypingHandlerAlter is reset before typing and checked
 * afterwards; if it is still zero, a no-op commit is issued.
 */
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.MelbeTra.Feature.Services.TypingAssist;
using JetBrains.Platform.VisualStudio.Backend.Shell;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Common.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;
using JetBrains.TextControl;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.Alter
{
    [ShellComponent]
    public class TypingExecutorAlter : TypedBackendAlterExecutor<AlterTypingRequest>
    {
        private readonly TextControlTypingHandlers myTextControlTypingHandlers;
        private readonly ITextControlManager myTextControlManager;

        public TypingExecutorAlter(TextControlTypingHandlers textControlTypingHandlers, ITextControlManager textControlManager)
        {
            myTextControlTypingHandlers = textControlTypingHandlers;
            myTextControlManager = textControlManager;
        }

        public override void Do(BackendAlter alter, AlterTypingRequest request)
        {
            // NotNull asserts the id resolved to a live control before anything else is touched.
            var textControl = myTextControlManager.TryGetTextControlById(request.TextControlId).NotNull("myTextControlManager.TryGetTextControlById(request.TextControlId)");
            var symbol = request.Symbol;
            // With a disjoint selection the request returns with neither typing nor a commit.
            if (textControl.Selection.IsDisjoint())
            {
                return;
            }

            // Reset first so the check below counts only increments made during this call.
            FinalTypingHandlerAlter.ExplicitTypingHandlerCounter = 0;
            // Logger.Catch logs a failure instead of propagating it, so the counter check still
            // runs.
            Logger.Catch(() => Do(textControl, symbol));
            if (FinalTypingHandlerAlter.ExplicitTypingHandlerCounter == 0)
            {
                alter.Commit("Nop commit to undo side effects (typing)", new NopAlterRequest());
            }
        }

        /// <summary>
        /// Also called directly by the emulate-typing transport subscription.
        /// </summary>
        public void Do(ITextControl textControl, char c)
        {
            myTextControlTypingHandlers.Type(textControl, c, TypingHandlerModificationKind.User);
        }
    }
}
