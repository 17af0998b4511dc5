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

    /// <summary>An edit of the document at the stamp that replaced the old length of text at the start by the new text.</summary>
    public DocumentChange(IDocument document, int startOffset, int oldLength, string newText, JetBrains.Application.Changes.ModificationStamp oldModificationStamp,
      TextModificationSide modificationSide = TextModificationSide.NotSpecified)
      : this(document, new TextRange(startOffset, startOffset + oldLength), null, newText, modificationSide)
    {
      OldModificationStamp = oldModificationStamp;
    }

    public IDocument Document { get; }

    public int StartOffset => OldExtent.StartOffset;

    public int NewLength => NewText?.Length ?? 0;

    /// <summary>The stamp of the document before the edit.</summary>
    public JetBrains.Application.Changes.ModificationStamp OldModificationStamp { get; }

    /// <summary>The range of the old text that was replaced.</summary>
    public TextRange OldExtent { get; }

    public int OldLength => OldExtent.Length;

    /// <summary>Null when the old text is not known.</summary>
    public string OldText { get; }

    public string NewText { get; }

    public TextModificationSide ModificationSide { get; }
  }
}
