// Stand-in for the platform's document: the text of a file being edited, with the encoding it is saved in.
using System;
using System.Text;
using JetBrains.DataFlow;
using JetBrains.Text;
using JetBrains.Util;

namespace JetBrains.DocumentModel
{
  public interface IDocument
  {
    IBuffer Buffer { get; }

    /// <summary>Null when the document's encoding is not known.</summary>
    Encoding Encoding { get; }

    void SetText(string text);

    string GetText();

    int GetTextLength();

    /// <summary>The range of the whole text.</summary>
    TextRange DocumentRange { get; }

    void InsertText(int offset, string text);

    /// <summary>The stamp of the document's last change.</summary>
    JetBrains.Application.Changes.ModificationStamp LastModificationStamp { get; }

    /// <summary>What the document is named by (its file, say).</summary>
    string Moniker { get; }

    event DocumentChangedEventHandler DocumentChanged;

    /// <summary>Told of each change before the text is changed.</summary>
    event DocumentChangedEventHandler BeforeDocumentChanged;
  }
}
