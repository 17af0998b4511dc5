// Stand-in for the product's work of a code preview that builds, off the UI, the ranges of a file to show and their
// highlighters and then gives them to the panel (the preview's engine, not rebuilt: the work runs when Run is called).
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public abstract class AsyncShowActionBase
  {
    protected AsyncShowActionBase(CodePanel panel, OneToListMap<DocumentRange, IHighlighter> highlightingMap, List<DocumentRange> ranges,
      IList<DocumentRange> highlightedRanges)
    {
      Panel = panel;
      HighlightingMap = highlightingMap;
      Ranges = ranges;
      HighlightedRanges = highlightedRanges ?? new List<DocumentRange>();
    }

    protected CodePanel Panel { get; }

    protected OneToListMap<DocumentRange, IHighlighter> HighlightingMap { get; }

    protected List<DocumentRange> Ranges { get; }

    protected IList<DocumentRange> HighlightedRanges { get; }

    protected ISolution Solution => Panel.Solution;

    protected abstract void Action();

    public void Run() => Action();
  }
}
