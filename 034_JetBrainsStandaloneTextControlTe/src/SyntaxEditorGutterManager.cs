using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application;
using JetBrains.DocumentModel;
using JetBrains.TextControl.DocumentMarkup;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// The lines of the editors' text that the documents' highlighters begin on, where the gutter shows their marks.
  /// Written from its caller (the document model's change listener).
  /// </summary>
  [ShellComponent]
  public class SyntaxEditorGutterManager
  {
    private readonly ConditionalWeakTable<IEditorDocument, int[]> myMarkedLines = new ConditionalWeakTable<IEditorDocument, int[]>();

    public IReadOnlyList<int> GetMarkedLines(IEditorDocument editorDocument) =>
      myMarkedLines.TryGetValue(editorDocument, out var lines) ? lines : new int[0];

    public void SetMarks(IEditorDocument editorDocument, IDocument document, IEnumerable<IHighlighter> highlighters)
    {
      var snapshot = editorDocument.CurrentSnapshot;
      var lines = highlighters.Select(highlighter => highlighter.Range.ToActiproTextRange(document, snapshot).StartOffset)
        .Select(offset => snapshot.OffsetToPosition(offset).Line).Distinct().OrderBy(line => line).ToArray();
      myMarkedLines.Remove(editorDocument);
      myMarkedLines.Add(editorDocument, lines);
    }
  }
}
