// Stand-in for the Razor typing assist's tracker of a renamed tag (the language engine's typing assists, not rebuilt):
// made with the services the real one edits documents with; no tag's rename is followed here.
using JetBrains.Application.changes;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Lookup;
using JetBrains.MelbeTra.Feature.Services.TypingAssist;
using JetBrains.MelbeTra.Psi.CachingLexers;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.Razor.TypingAssist
{
  public class RazorChangedTagNameTracker
  {
    public RazorChangedTagNameTracker(ISolution solution, ISettingsStore settingsStore, CachingLexerService cachingLexerService,
      ICommandProcessor commandProcessor, TextControlTypingHandlers textControlTypingHandlers, Lifetime lifetime,
      ITextControlManager textControlManager, IShellLocks shellLocks, IActionManager actionManager,
      IEnsureWritableHandler ensureWritableHandler, DocumentManager documentManager, ILookupWindowManager lookupWindowManager,
      IPsiFiles psiFiles, ChangeManager changeManager, ITypingAssistManager typingAssistManager)
    {
    }
  }
}
