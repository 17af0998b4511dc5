// Stand-in for the platform's document implementation: holds the text in a buffer and tells the DocumentChanged handlers of each edit.
using System;
using System.Text;
using JetBrains.DataFlow;
using JetBrains.Text;
using JetBrains.Util;

namespace JetBrains.DocumentModel
{
  /// <summary>
  /// Each edit replaces the whole buffer and tells handlers a change with no offsets or texts,
  /// unlike the platform's document, whose changes carry them.
  /// </summary>
  public class Document : IDocument
  {
    public Document(string text, Encoding encoding)
    {
      Buffer = new StringBuffer(text);
      Encoding = encoding;
      LastModificationStamp = TimeStamp.NextValue;
    }

    public JetBrains.Application.Changes.ModificationStamp LastModificationStamp { get; private set; }

    public string Moniker => GetType().Name;

    public IBuffer Buffer { get; private set; }

    public Encoding Encoding { get; }

    public string GetText()
    {
      var chars = new char[Buffer.Length];
      Buffer.CopyTo(0, chars, 0, chars.Length);
      return new string(chars);
    }

    public int GetTextLength() => Buffer.Length;

    public TextRange DocumentRange => new TextRange(0, GetTextLength());

    public void InsertText(int offset, string text) => SetText(GetText().Insert(offset, text));

    public void SetText(string text)
    {
      BeforeDocumentChanged?.Invoke(this, new EventArgs<DocumentChange>(new DocumentChange(this)));
      Buffer = new StringBuffer(text);
      LastModificationStamp = TimeStamp.NextValue;
      DocumentChanged?.Invoke(this, new EventArgs<DocumentChange>(new DocumentChange(this)));
    }

    public event DocumentChangedEventHandler DocumentChanged;

    public event DocumentChangedEventHandler BeforeDocumentChanged;
  }
}
