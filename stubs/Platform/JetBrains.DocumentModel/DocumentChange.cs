// Stand-in for the platform's description of an edit to a document.
using JetBrains.Util;

namespace JetBrains.DocumentModel
{
  public class DocumentChange
  {
    public DocumentChange(IDocument document)
    {
      Document = document;
    }

    /// <summary>An edit that replaced the text of the old extent by the new text.</summary>
    public DocumentChange(IDocument document, TextRange oldExtent, string oldText, string newText, TextModificationSide modificationSide) : this(document)
    {
      OldExtent = oldExtent;
      OldText = oldText;
      NewText = newText;
      ModificationSide = modificationSide;
    }

    public IDocument Document { get; }

    /// <summary>The range of the old text that was replaced.</summary>
    public TextRange OldExtent { get; }

    public int OldLength => OldExtent.Length;

    /// <summary>Null when the old text is not known.</summary>
    public string OldText { get; }

    public string NewText { get; }

    public TextModificationSide ModificationSide { get; }
  }
}
