// Stand-in for the product's panel of a code preview (a view, not rebuilt): the ranges of a file it shows, their
// highlighters and the place it scrolls to.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public class CodePanel
  {
    public CodePanel(ISolution solution)
    {
      Solution = solution;
    }

    public ISolution Solution { get; }

    public IList<DocumentRange> DisplayedRanges { get; private set; } = new List<DocumentRange>();

    public OneToListMap<DocumentRange, IHighlighter> Highlighting { get; private set; }

    /// <summary>The place shown; the invalid range for the top of the first range.</summary>
    public DocumentRange RangeToShow { get; private set; } = DocumentRange.InvalidRange;

    public void Display(List<DocumentRange> ranges, OneToListMap<DocumentRange, IHighlighter> highlighting, DocumentRange rangeToShow)
    {
      DisplayedRanges = ranges;
      Highlighting = highlighting;
      RangeToShow = rangeToShow;
    }
  }
}
