using System.Linq;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.Services.Highlightings;
using JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// Keeps the editor's tags and gutter marks in step with the highlighters of the document's markup: the tags over the
  /// changed text are dropped before a change, and once the editor has the change the highlighters are laid again over
  /// its text. It is the hint container of the document's hint provider: the tooltip of a laid highlighter over the
  /// position. Written from its caller (the document model).
  /// </summary>
  internal class SyntaxEditorDocumentModelChangeListener : IDocumentModelChangeListener, ISyntaxEditorHintContainer
  {
    private readonly IShellLocks myLocks;
    private readonly IDocument myDocument;
    private readonly IEditorDocument myEditorDocument;
    private readonly SyntaxEditorGutterManager myGutterManager;
    private readonly SyntaxEditorTagManager myTagManager;
    private readonly IDocumentMarkup myMarkup;

    public SyntaxEditorDocumentModelChangeListener(Lifetime lifetime, IShellLocks locks, IDocument document, SyntaxEditor syntaxEditor,
      SyntaxEditorGutterManager gutterManager, SyntaxEditorTagManager tagManager, SyntaxEditorLayerManager layerManager,
      SyntaxEditorHintProvider hintProvider, IDocumentMarkupManager documentMarkupManager)
    {
      myLocks = locks;
      myDocument = document;
      myEditorDocument = syntaxEditor.Document;
      myGutterManager = gutterManager;
      myTagManager = tagManager;
      myMarkup = documentMarkupManager.GetMarkupModel(document);
      LayHighlighters();
      hintProvider?.AttachContainer(this);
      lifetime.OnTermination(() => myTagManager.Forget(myEditorDocument));
    }

    public void BeforeDocumentChange(DocumentChange change)
    {
      myLocks.AssertReadAccessAllowed();
      myTagManager.RemoveTags(myEditorDocument, change.OldExtent.ToActiproTextSnapshotRange(myDocument, myEditorDocument.CurrentSnapshot));
    }

    public void OnDocumentChange(DocumentChange change, RowModelChangeInfo info)
    {
      myLocks.AssertReadAccessAllowed();
      LayHighlighters();
    }

    private void LayHighlighters()
    {
      var highlighters = myMarkup.GetHighlightersEnumerable();
      myTagManager.SetTags(myEditorDocument, myDocument, highlighters);
      myGutterManager.SetMarks(myEditorDocument, myDocument, highlighters);
    }

    public SyntaxEditorHint GetHint(TextPosition position, ITextSnapshot snapshot)
    {
      var offset = snapshot.PositionToOffset(position);
      var tag = myTagManager.GetTags(myEditorDocument).GetBySnapshotRange(new TextSnapshotRange(snapshot, new TextRange(offset, offset)))
        .FirstOrDefault(found => found.Tag.Highlighter.ToolTip != null && offset < found.SnapshotRange.TextRange.EndOffset);
      return tag == null ? null : new SyntaxEditorHint(tag.SnapshotRange.TextRange, tag.Tag.Highlighter.ToolTip.ToString());
    }
  }
}
