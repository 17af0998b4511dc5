// Stand-in for the product's ranges that a code preview shows: a range stretched to the whole lines it touches; a
// declaration's lines, or the lines of a range where there is no declaration.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public static class CodeRangeBuilder
  {
    public static DocumentRange AdjustRange(DocumentRange range)
    {
      if (!range.IsValid())
        return range;
      var text = range.Document.GetText();
      var start = range.TextRange.StartOffset == 0 ? 0 : text.LastIndexOf('\n', range.TextRange.StartOffset - 1) + 1;
      var end = text.IndexOf('\n', range.TextRange.EndOffset);
      return new DocumentRange(range.Document, new TextRange(start, end < 0 ? text.Length : end));
    }

    public static void BuildRanges(ITypeMemberDeclaration declaration, List<DocumentRange> ranges, OneToListMap<DocumentRange, IHighlighter> highlighting) =>
      ranges.Add(AdjustRange(declaration.GetDocumentRange()));

    public static void BuildDefaultRange(IProjectFile projectFile, DocumentRange range, List<DocumentRange> ranges) => ranges.Add(AdjustRange(range));
  }
}
