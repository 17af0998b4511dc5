/*
 * Provides the Visual Studio 16 variant of the Razor changed-tag-name tracker. It takes all of its
 * behaviour from the shared base tracker. It also declares that it hides the Vs11 variant, so the
 * component container uses this class in place of that one. The class adds no members of its own,
 * and its constructor only forwards dependencies.
 */
using JetBrains.Application.Components;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.changes;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.PsiFeatures.VisualStudio.SinceVs11.TypingAssist.Razor;
using JetBrains.MelbeTra.Feature.Services.Lookup;
using JetBrains.MelbeTra.Feature.Services.Razor.TypingAssist;
using JetBrains.MelbeTra.Feature.Services.TypingAssist;
using JetBrains.MelbeTra.Psi.CachingLexers;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TypingAssist.Razor
{
    /// <summary>
    /// Registered as a solution component that the container may create asynchronously from any
    /// thread. IHideImplementation names the Vs11 tracker that this one stands in for.
    /// </summary>
    [SolutionComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
    public class RazorChangedTagNameTrackerVs16 : RazorChangedTagNameTracker,
                                                  IHideImplementation<RazorChangedTagNameTrackerVs11>
    {
        /// <summary>
        /// Takes exactly the base tracker's dependencies and passes each one through unchanged and
        /// in the same order. Any change to the base constructor's parameter list must be mirrored
        /// here, or this class will not compile.
        /// </summary>
        public RazorChangedTagNameTrackerVs16(ISolution solution, ISettingsStore settingsStore,
            CachingLexerService cachingLexerService, ICommandProcessor commandProcessor,
            TextControlTypingHandlers textControlTypingHandlers, Lifetime lifetime,
            ITextControlManager textControlManager, IShellLocks shellLocks, IActionManager actionManager,
            IEnsureWritableHandler ensureWritableHandler, DocumentManager documentManager,
            ILookupWindowManager lookupWindowManager, IPsiFiles psiFiles, ChangeManager changeManager,
            ITypingAssistManager typingAssistManager)
            : base(solution, settingsStore, cachingLexerService, commandProcessor, textControlTypingHandlers, lifetime,
                textControlManager, shellLocks, actionManager, ensureWritableHandler, documentManager, lookupWindowManager,
                psiFiles, changeManager, typingAssistManager)
        {
        }
    }
}
