// Stand-in for the platform's manager of the documents' markups: a markup for each document, which keeps the highlighters
// added to it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Application;
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace JetBrains.TextControl.DocumentMarkup
{
  [ShellComponent]
  public class DocumentMarkupManager : IDocumentMarkupManager
  {
    private readonly ConditionalWeakTable<IDocument, Markup> myMarkups = new ConditionalWeakTable<IDocument, Markup>();

    public IDocumentMarkup GetMarkupModel(IDocument document) => myMarkups.GetValue(document, _ => new Markup());

    private sealed class Markup : IDocumentMarkup
    {
      private readonly List<IHighlighter> myHighlighters = new List<IHighlighter>();

      public IHighlighter AddHighlighter(string attributeId, DocumentRange range)
      {
        var highlighter = new Highlighter(attributeId, range.TextRange);
        lock (myHighlighters)
          myHighlighters.Add(highlighter);
        return highlighter;
      }

      /// <summary>
      /// This stub drops the key, the error stripe attributes and the gutter mark, while the
      /// platform's markup keeps them with the highlighter it adds.
      /// </summary>
      public IHighlighter AddHighlighterRegistered(object key, TextRange range, AreaType areaType, int layer, string attributeId,
        ErrorStripeAttributes errorStripeAttributes = null, object tooltip = null, object gutterMark = null, UserDataWrapper userData = null)
      {
        var highlighter = new Highlighter(attributeId, range) {AreaType = areaType, Layer = layer, UserData = userData, ToolTip = tooltip};
        lock (myHighlighters)
          myHighlighters.Add(highlighter);
        return highlighter;
      }

      public void RemoveHighlighter(IHighlighter highlighter)
      {
        lock (myHighlighters)
          myHighlighters.Remove(highlighter);
      }

      public void RemoveAllHighlighters()
      {
        lock (myHighlighters)
          myHighlighters.Clear();
      }

      public IEnumerable<IHighlighter> GetHighlightersEnumerable()
      {
        lock (myHighlighters)
          return myHighlighters.ToArray();
      }
    }

    private sealed class Highlighter : IHighlighter
    {
      public Highlighter(string attributeId, TextRange range)
      {
        AttributeId = attributeId;
        Range = range;
      }

      public string AttributeId { get; }

      public TextRange Range { get; }

      public AreaType AreaType { get; set; }

      public int Layer { get; set; }

      public UserDataWrapper UserData { get; set; }

      public object ToolTip { get; set; }
    }
  }
}
