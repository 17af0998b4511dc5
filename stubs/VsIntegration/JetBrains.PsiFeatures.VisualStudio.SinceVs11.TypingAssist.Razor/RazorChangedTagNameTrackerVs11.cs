// Stand-in for the IDE integration's Razor tag name tracker for Visual Studio 2012-2017 (a base layer, not rebuilt): the
// typing assist's tracker as a solution's component.
using JetBrains.Application.changes;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Lookup;
using JetBrains.MelbeTra.Feature.Services.Razor.TypingAssist;
using JetBrains.MelbeTra.Feature.Services.TypingAssist;
using JetBrains.MelbeTra.Psi.CachingLexers;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs11.TypingAssist.Razor
{
  [SolutionComponent]
  public class RazorChangedTagNameTrackerVs11 : RazorChangedTagNameTracker
  {
    public RazorChangedTagNameTrackerVs11(ISolution solution, ISettingsStore settingsStore, CachingLexerService cachingLexerService,
      ICommandProcessor commandProcessor, TextControlTypingHandlers textControlTypingHandlers, Lifetime lifetime,
      ITextControlManager textControlManager, IShellLocks shellLocks, IActionManager actionManager,
      IEnsureWritableHandler ensureWritableHandler, DocumentManager documentManager, ILookupWindowManager lookupWindowManager,
      IPsiFiles psiFiles, ChangeManager changeManager, ITypingAssistManager typingAssistManager)
      : base(solution, settingsStore, cachingLexerService, commandProcessor, textControlTypingHandlers, lifetime,
        textControlManager, shellLocks, actionManager, ensureWritableHandler, documentManager, lookupWindowManager, psiFiles,
        changeManager, typingAssistManager)
    {
    }
  }
}
