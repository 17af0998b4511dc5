/*
 * Mirrors edits of a JetBrains IDocument into the Actipro editor document and re-broadcasts them
 * to a change listener. On BeforeDocumentChanged it fires the before-change signal. It then
 * builds, but does not apply, an Actipro replacement for the old extent against the current
 * snapshot. On DocumentChanged it applies that pending change and fires the on-change signal. Both
 * signals feed a SyntaxEditorDocumentModelChangeListener that works with the gutter, tag, layer
 * and hint helpers. Because the pending change in myActiproTextChange links the two events, they
 * must arrive in strict before/after pairs.
 */
using System;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.Services.Highlightings;
using JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Standalone.TextControl.TextControl
{
  [UsedImplicitly]
  public class SyntaxEditorTextControlDocumentModel
  {
    /// <summary>
    /// RetainSelection keeps the editor's selection when a mirrored change is applied.
    /// </summary>
    private static readonly TextChangeOptions ChangeOptions = new TextChangeOptions {RetainSelection = true};

    private readonly IShellLocks myInvocator;
    private readonly IEditorDocument mySyntaxEditorDocument;
    private readonly ISignal<DocumentChange> myBeforeChangeSignal;
    private readonly ISignal<DocumentChange> myOnChangeSignal;

    // This document change can be submited only in DocumentChanged event
    private ITextChange myActiproTextChange;

    public SyntaxEditorTextControlDocumentModel([NotNull] Lifetime lifetime, [NotNull] IShellLocks invocator,
      [NotNull] IDocument document, [NotNull] IDocumentMarkupManager documentMarkupManager,
      [NotNull] SyntaxEditor syntaxEditor, [NotNull] SyntaxEditorGutterManager gutterManager,
      [NotNull] SyntaxEditorTagManager tagManager)
    {
      // Construction requires read access to the shell locks.
      invocator.AssertReadAccessAllowed();

      if (invocator == null)
        throw new ArgumentNullException("invocator");

      if (document == null)
        throw new ArgumentNullException("document");

      if (documentMarkupManager == null)
        throw new ArgumentNullException("documentMarkupManager");

      if (syntaxEditor == null)
        throw new ArgumentNullException("syntaxEditor");

      if (gutterManager == null)
        throw new ArgumentNullException("gutterManager");

      if (tagManager == null)
        throw new ArgumentNullException("tagManager");

      myInvocator = invocator;
      mySyntaxEditorDocument = syntaxEditor.Document;
      // Both signals live only as long as the given lifetime.
      myBeforeChangeSignal = new Signal<DocumentChange>(lifetime, "ActiProTextControlDocumentModelImpl.myBeforeChangeSignal");
      myOnChangeSignal = new Signal<DocumentChange>(lifetime, "ActiProTextControlDocumentModelImpl.myOnChangeSignal");

      var layerManager = mySyntaxEditorDocument.Language.GetService<SyntaxEditorLayerManager>();
      // The hint provider is looked up in the Actipro document's property bag using its type as
      // the key.
      var hintProvider = (SyntaxEditorHintProvider) mySyntaxEditorDocument.Properties[typeof(SyntaxEditorHintProvider)];

      var documentModelChangeListener = new SyntaxEditorDocumentModelChangeListener(lifetime, invocator, document,
        syntaxEditor, gutterManager, tagManager, layerManager,
        hintProvider, documentMarkupManager);

      // Both document handlers are attached for the lifetime and detached when it ends.
      lifetime.Bracket(() => { document.BeforeDocumentChanged += BeforeDocumentChanged; },
        () => { document.BeforeDocumentChanged -= BeforeDocumentChanged; });

      lifetime.Bracket(() => { document.DocumentChanged += DocumentChanged; },
        () => { document.DocumentChanged -= DocumentChanged; });

      // Each change is wrapped in a RowModelChangeInfo before it reaches the listener.
      myOnChangeSignal.Advise(lifetime,
        change => { documentModelChangeListener.OnDocumentChange(change, new RowModelChangeInfo(change)); });
      myBeforeChangeSignal.Advise(lifetime, documentModelChangeListener.BeforeDocumentChange);
    }

    private void DocumentChanged(object sender, EventArgs<DocumentChange> args)
    {
      myInvocator.AssertReadAccessAllowed();
      // A missing pending change is only logged; the on-change signal still fires.
      Logger.Assert(myActiproTextChange != null, "No changes to submit to document.");
      if (myActiproTextChange != null)
      {
        // Exceptions from Apply are caught and logged, so the pending change is still cleared and
        // the signal still fires.
        Logger.Catch(() => myActiproTextChange.Apply());
      }
      myActiproTextChange = null;

      myOnChangeSignal.Fire(args.Value);
    }

    private void BeforeDocumentChanged(object sender, EventArgs<DocumentChange> args)
    {
      myInvocator.AssertReadAccessAllowed();
      myBeforeChangeSignal.Fire(args.Value);

      // The Actipro change must be built here, before the JetBrains document changes. Converting
      // the old extent calls document.GetCoordsByOffset, which needs the pre-change text.
      Logger.Assert(myActiproTextChange == null, "Last document change not submited.");
      myActiproTextChange = MakeDocumentChange(args.Value);
    }

    [NotNull]
    private ITextChange MakeDocumentChange(DocumentChange change)
    {
      // Checks that the new text length matches the declared NewLength; the content is logged as
      // sensitive data.
      Logger.AssertWithSensitiveData(change.NewText.Length == change.NewLength,
        "Change incorrect: content [<Content>], expected length [{0}]", Pair.Of("Content", (object) change.NewText),
        change.NewLength);


      // The old extent becomes an Actipro range through line and column. ReplaceText only records
      // the replacement, and it takes effect when DocumentChanged calls Apply.
      var range = change.OldExtent.ToActiproTextSnapshotRange(change.Document, mySyntaxEditorDocument.CurrentSnapshot);
      var activeChange = mySyntaxEditorDocument.CreateTextChange(TextChangeTypes.Custom, ChangeOptions);
      activeChange.ReplaceText(range, change.NewText);

      return activeChange;
    }
  }
}
