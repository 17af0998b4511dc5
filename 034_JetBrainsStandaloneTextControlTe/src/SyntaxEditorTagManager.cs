using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application;
using JetBrains.DocumentModel;
using JetBrains.Standalone.TextControl.TextControl.Services.Highlightings;
using JetBrains.TextControl.DocumentMarkup;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// The tags of the documents' highlighters in their editors' text, one container per editor document, which a
  /// layer's tagger can read. Written from its caller (the document model's change listener).
  /// </summary>
  [ShellComponent]
  public class SyntaxEditorTagManager
  {
    private readonly ConditionalWeakTable<IEditorDocument, HighlighterTags> myTags = new ConditionalWeakTable<IEditorDocument, HighlighterTags>();

    public IRangeableActiproTagContainer<HighlighterTag> GetTags(IEditorDocument editorDocument) => myTags.GetOrCreateValue(editorDocument);

    /// <summary>Each highlighter of the document, tagged over its range in the editor's current text.</summary>
    public void SetTags(IEditorDocument editorDocument, IDocument document, IEnumerable<IHighlighter> highlighters)
    {
      var snapshot = editorDocument.CurrentSnapshot;
      var tags = highlighters.Select(highlighter => new TagSnapshotRange<HighlighterTag>(
        highlighter.Range.ToActiproTextSnapshotRange(document, snapshot), new HighlighterTag(highlighter))).ToList();
      var container = myTags.GetOrCreateValue(editorDocument);
      lock (container)
        container.Tags = tags;
    }

    /// <summary>Drops the tags that overlap the range (text about to change under them).</summary>
    public void RemoveTags(IEditorDocument editorDocument, TextSnapshotRange range)
    {
      var container = myTags.GetOrCreateValue(editorDocument);
      lock (container)
        container.Tags = container.Tags.Where(tag => !tag.SnapshotRange.OverlapsWith(range)).ToList();
    }

    public void Forget(IEditorDocument editorDocument) => myTags.Remove(editorDocument);

    private sealed class HighlighterTags : IRangeableActiproTagContainer<HighlighterTag>
    {
      public List<TagSnapshotRange<HighlighterTag>> Tags = new List<TagSnapshotRange<HighlighterTag>>();

      public IEnumerable<TagSnapshotRange<HighlighterTag>> GetBySnapshotRange(TextSnapshotRange snapshotRange)
      {
        lock (this)
          return Tags.Where(tag => tag.SnapshotRange.OverlapsWith(snapshotRange)).ToList();
      }
    }

    /// <summary>A highlighter's tag, classifying its text.</summary>
    public sealed class HighlighterTag : IClassificationTag
    {
      public HighlighterTag(IHighlighter highlighter)
      {
        Highlighter = highlighter;
      }

      public IHighlighter Highlighter { get; }
    }
  }
}
